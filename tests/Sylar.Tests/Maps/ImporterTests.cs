/*
 * Tests for parts of map layer import that are private or need no UI: choosing an importer for a
 * file, counting the tiles of a pyramid, and finding the world file for an image. The private
 * methods are reached through reflection, so the names passed to GetMethod must match the code.
 */
using System;
using System.Reflection;
using valtaZo.Sylar.ImportFile;
using valtaZo.Sylar.SiteMap.Infrastructure;
using Xunit;

namespace Sylar.Tests.Maps
{
    public class ImporterTests
    {
        [Fact]
        public void UnknownFileTypeIsRefused()
        {
            // ImportFile lists its importers by reflection over its exe, which needs WPF; the ECW ones need it to load.
            var importers = new ILayerDataImporter[] { new CommonGraphicsFileImporter(), new DxfFileImporter() };
            var findImporter = typeof(valtaZo.Sylar.ImportFile.ImportFile).GetMethod("FindImporter", BindingFlags.NonPublic | BindingFlags.Static);

            // Invoke wraps whatever the method throws in a TargetInvocationException; the real
            // error is its inner exception.
            var x = Assert.Throws<TargetInvocationException>(() => findImporter.Invoke(null, new object[] { importers, new MapLayerInfo { SourcePath = "site.abc" } }));

            Assert.IsType<ApplicationException>(x.InnerException);
            Assert.Equal("No importer capable of importing 'site.abc' found", x.InnerException.Message);
        }

        [Fact]
        public void BitmapSmallerThanHalfATileMakesAOneTilePyramid()
        {
            var countTiles = typeof(MapTilePyramidBuilderService).GetMethod("CalculateNumberOfTiles", BindingFlags.NonPublic | BindingFlags.Instance);

            // Called with 100, 60 and 256, the count is 1.
            Assert.Equal(1, countTiles.Invoke(new MapTilePyramidBuilderService(), new object[] { 100, 60, 256 }));
        }

        [Fact]
        public void AFourLetterImageExtensionFindsItsThreeLetterWorldFile()
        {
            var folder = MapFiles.NewFolder();
            // The six world-file lines are pixel size 2, two rotation terms of 0, pixel size -2,
            // and the upper-left coordinates 1000 and 5000.
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "site.tfw"), "2\n0\n0\n-2\n1000\n5000\n");
            var box = new valtaZo.Sylar.Infrastructure.BoundingBox();

            // For site.tiff the helper finds site.tfw, and the box's upper-left becomes that
            // file's 1000, 5000.
            Assert.True(valtaZo.Sylar.Common.WorldFileHelper.TryLoadWorldFile(System.IO.Path.Combine(folder, "site.tiff"), 10, 5, box));
            Assert.Equal(new System.Windows.Point(1000, 5000), box.UpperLeft);
            // A path with no extension finds no world file and returns false.
            Assert.False(valtaZo.Sylar.Common.WorldFileHelper.TryLoadWorldFile(System.IO.Path.Combine(folder, "site"), 10, 5, new valtaZo.Sylar.Infrastructure.BoundingBox()));
        }
    }
}
