/*
 * Tests for DXF handling: working out a drawing's extents, the metadata the DXF importer records
 * for a map layer, and re-importing into a folder that already holds a copy. Each test writes its
 * drawing with MapFiles into a fresh temporary folder. The expected extents follow from the line
 * and circle written there.
 */
using System.IO;
using System.Windows;
using netDxf;
using valtaZo.Sylar.ImportFile;
using DxfUtils = valtaZo.Sylar.Modules.Dxf.DxfUtils;
using valtaZo.Sylar.SiteMap.Infrastructure;
using Xunit;

namespace Sylar.Tests.Maps
{
    public class DxfTests
    {
        [Fact]
        public void DrawingExtentsCoverEveryEntity()
        {
            var dxf = DxfDocument.Load(MapFiles.WriteDxf(MapFiles.NewFolder()));
            var extents = new Rect();

            DxfUtils.DeduceDrawingExtents(dxf, ref extents);

            // Rect takes x, y, width and height: x runs 10..110 for a width of 100, y runs 20..80
            // for a height of 60, and y holds the top edge, 80.
            Assert.Equal(new Rect(10, 80, 100, 60), extents);
        }

        [Fact]
        public void EmptyDrawingLeavesExtentsAlone()
        {
            var dxf = DxfDocument.Load(MapFiles.WriteDxf(MapFiles.NewFolder(), empty: true));
            var extents = new Rect();

            DxfUtils.DeduceDrawingExtents(dxf, ref extents);

            // With no entities, the extents passed in come back unchanged.
            Assert.Equal(new Rect(), extents);
        }

        [Fact]
        public void ImporterPlacesTheLayerAtTheDrawingExtents()
        {
            var info = new MapLayerInfo();

            new DxfFileImporter().ExtractMetadata(MapFiles.WriteDxf(MapFiles.NewFolder()), info);

            Assert.Equal("content-dxf-file", info.Format);
            // The same extents as a layer box: upper-left (10, 80), lower-right (110, 20).
            Assert.Equal(new Point(10, 80), info.BoundingBox.UpperLeft);
            Assert.Equal(new Point(110, 20), info.BoundingBox.LowerRight);
        }

        [Fact]
        public void ImportingAgainReplacesTheCopy()
        {
            var source = MapFiles.WriteDxf(MapFiles.NewFolder());
            var layerFolder = MapFiles.NewFolder();
            var importer = new DxfFileImporter();

            importer.Import(source, layerFolder);
            // Importing a second time into the same folder must overwrite site.dxf rather than
            // fail, and the copy must match the source.
            importer.Import(source, layerFolder);

            Assert.Equal(File.ReadAllText(source), File.ReadAllText(Path.Combine(layerFolder, "site.dxf")));
        }
    }
}
