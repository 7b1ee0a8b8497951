using System;
using System.IO;
using System.Linq;
using valtaZo.Sylar.SiteMap.Infrastructure;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using netDxf;

namespace valtaZo.Sylar.ImportFile {
	public class DxfFileImporter : ILayerDataImporter {
		private const string FILE_TYPE_DESCRIPTION = "DXF Files";
		private const string FILTER = "*.dxf";
		private const string LAYER_TYPE = "content-dxf-file";

		/// <summary>
		///   Determine if the importer can handle the specified file based on file extension.
		/// </summary>
		/// <param name="path">
		///   The path to file.
		/// </param>
		/// <returns>
		///   true = the importer can import the specified file.
		/// </returns>
		public bool CanImport(string path) {
			var fileExtension = Path.GetExtension(path).ToLower();
			return Filter.Replace("*", "").ToLower().Split(';').Contains(fileExtension);
		}

		/// <summary>
		///   Extract import metadata from the dxf file.
		/// </summary>
		/// <param name="path">
		///   the path to the dxf file
		/// </param>
		/// <param name="info">
		///   the LayerInfo to populate
		/// </param>
		public void ExtractMetadata(string path, MapLayerInfo info) {
			info.Format = LAYER_TYPE;
		    try {
		        var dxf = DxfDocument.Load(path);
		        var extents = new System.Windows.Rect();
		        DxfUtils.DeduceDrawingExtents(dxf, ref extents);
		        info.BoundingBox = new BoundingBox(extents.X, extents.Y, extents.X + extents.Width, extents.Y - extents.Height);
		    }
		    catch (Exception e) {
		        throw new ApplicationException(e.Message + " Note that the file must be in one of the following formats: AutoCad2000, AutoCad2004, AutoCad2007, AutoCad2010 or AutoCad2013.",e);
		    }
		}

		/// <summary>
		///   Copy the dxf file to the destination folder.
		/// </summary>
		/// <param name="path">
		///   the file to copy
		/// </param>
		/// <param name="destinationFolder">
		///   where to copy the file to
		/// </param>
		public void Import(string path, string destinationFolder) {
			var destinationPath = Path.Combine(destinationFolder, Path.GetFileName(path));
			File.Copy(path, destinationPath, true);
		}

		/// <summary>
		///   Gets the type of the file. e.g. "ECW File"
		/// </summary>
		public string FileType {
			get { return FILE_TYPE_DESCRIPTION; }
		}

		/// <summary>
		///   Gets the filter that can be used to limit accepted files.
		///   e.g. "*.ecw"
		/// </summary>
		public string Filter {
			get { return FILTER; }
		}

		/// <summary>
		///   Read-only - map layer type. It will dictate what type of map layer to create.
		/// </summary>
		public string LayerType {
			get { return LAYER_TYPE; }
		}
	}
}
