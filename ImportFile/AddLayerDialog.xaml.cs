/*
 * Lets the user pick a source file, chooses an importer for it and fills the MapLayerInfo bound to
 * the window. The file picker opens once the window is rendered and again from the browse button.
 * After metadata is extracted, the DataContext is reset so the bindings reread the changed object.
 * A world file can then be loaded into the same bounding box, and OK or cancel close the window
 * with a DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.IO;
using System.ComponentModel;
using valtaZo.Sylar.SiteMap.Infrastructure;
using System.Windows.Interop;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.ImportFile {
	/// <summary>
	/// Presents the user with a UI for importing a map layer into the site.
	/// </summary>
	public partial class AddLayerDialog : Window {
		private MapLayerInfo _info;
		/// <summary>
		/// Kept as a list in the same order as the filter entries, so a filter position picked in
		/// the file dialog maps back to one importer.
		/// </summary>
		private IList<ILayerDataImporter> _layerDataImporters;

		public AddLayerDialog(MapLayerInfo info, IEnumerable<ILayerDataImporter> layerDataImporters, IEnumerable<Tuple<long, String>> spatialReferenceSystems) {
			_info = info;
			_layerDataImporters = layerDataImporters.ToList<ILayerDataImporter>();

			if (info == null) {
				throw new ArgumentNullException("info");
			}

			InitializeComponent();

			mapGridsComboBox.ItemsSource = spatialReferenceSystems;

			DataContext = info;
		}

		protected override void OnContentRendered(EventArgs e) {
			base.OnContentRendered(e);

			Browse();
		}

		private void _browseButton_Click(object sender, RoutedEventArgs e) {
			Browse();
		}

		private void Browse() {
			var dialog = new Microsoft.Win32.OpenFileDialog() {
			                                                  	Filter = CreateFilterString(_layerDataImporters),
																CheckFileExists = true,
																Multiselect = false,
			                                                  };

			if (dialog.ShowDialog() == true) {
				_info.SourcePath = dialog.FileName;

				// FilterIndex counts from 1 and the filter lists importers in list order, so
				// FilterIndex - 1 is the importer whose filter the user picked. For example, the
				// second filter selects index 1. If that importer rejects the extension, the first
				// importer that accepts it is used instead.
				ILayerDataImporter layerDataImporter = null;

				//try to match a layer data importer based on user filter and file extension
				if (_layerDataImporters.ElementAt(dialog.FilterIndex - 1).CanImport(dialog.FileName)) {
					layerDataImporter = _layerDataImporters.ElementAt(dialog.FilterIndex - 1);
				}
				else {
					//if not successful, try to find a match based on file extension only
					layerDataImporter = _layerDataImporters.FirstOrDefault(i => i.CanImport(dialog.FileName));
				}

				try {
					if (layerDataImporter == null) {
						throw new ApplicationException("Don't know how to import layer content from the file: " + dialog.FileName);
					}

					ExtractMetadata(layerDataImporter, dialog.FileName, _info);

					// WPF does not treat setting DataContext to the same object as a change, so it
					// is cleared first to make every binding reread the updated info.
					DataContext = null;
					DataContext = _info;
				}
				catch (Exception x) {
					MessageBox.Show(string.Concat("Failed to import file '", dialog.FileName, "': ", x.Message), "iControl Error");
				}
			}
		}

		/// <summary>
		/// Writes one description(pattern)|pattern pair per importer, in order, for example "DXF
		/// Files(*.dxf)|*.dxf". The bar between pairs is left off after the last importer so there
		/// is no empty trailing entry.
		/// </summary>
		private static string CreateFilterString(IEnumerable<ILayerDataImporter> layerDataImporters) {
			var sb = new StringBuilder();
			foreach (var layerDataImporter in layerDataImporters) {
				sb.Append(layerDataImporter.FileType);
				sb.Append("(");
				sb.Append(layerDataImporter.Filter);
				sb.Append(")|");
				sb.Append(layerDataImporter.Filter);

				if (layerDataImporter != layerDataImporters.Last()) {
					sb.Append("|");
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Fills the file-level fields first, then lets the importer set format-specific values
		/// such as size and bounding box. The world file step runs last because it is handed the
		/// width, height and bounding box that the importer has just set.
		/// </summary>
		private static void ExtractMetadata(ILayerDataImporter importer, string path, MapLayerInfo info) {
			var fileInfo = new FileInfo(path);
			info.Importer = importer.GetType().FullName;
			info.SourcePath = path;
			info.SourceFileCreationTime = fileInfo.CreationTime;
			info.SourceFileLength = fileInfo.Length;
			info.SourceFileLastWriteTime = fileInfo.LastWriteTime;
			importer.ExtractMetadata(path, info);
			WorldFileHelper.TryLoadWorldFile(path, info.OriginalBitmapWidth, info.OriginalBitmapHeight, info.BoundingBox);
		}

		private void _importWorldFileButton_Click(object sender, RoutedEventArgs e) {
			var dialog = new Microsoft.Win32.OpenFileDialog() {
				Filter = "World Files|*.*",
				CheckFileExists = true,
				Multiselect = false,
			};

			if (dialog.ShowDialog() == true) {
				try {
					WorldFileHelper.LoadWorldFile(dialog.FileName, _info.OriginalBitmapWidth, _info.OriginalBitmapHeight, _info.BoundingBox);

					DataContext = null;
					DataContext = _info;
				}
				catch (Exception x) {
					MessageBox.Show("Failed to import world file '" + dialog.FileName + "': " + x.Message, "iControl error");
				}
			}
		}

		private bool CanImportWorldFile() {
			return _info.OriginalBitmapHeight > 0 && _info.OriginalBitmapWidth > 0;
		}

		private void ExecuteCancel() {
			// DialogResult can only be set on a window shown with ShowDialog and throws otherwise,
			// so it is set only when the thread is modal.
			if (ComponentDispatcher.IsThreadModal) {
				DialogResult = false;
			}
			Close();
		}

		private void Window_Error(object sender, System.Windows.Controls.ValidationErrorEventArgs e) { }

		private void mapGridsComboBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e) { }

		private void BoundingBox_PropertyChanged(object sender, PropertyChangedEventArgs e) { }

		private void _okButton_Click(object sender, RoutedEventArgs e) {
			DialogResult = true;
			Close();
		}
	}
}
