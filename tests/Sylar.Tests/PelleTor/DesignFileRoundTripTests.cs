/*
 * Writes two points, one polyline and a one-triangle TIN into separate files with the design-file
 * library, then writes by hand a project file that names a coordinate system and a localization
 * and includes those three files, and reads the project back. Each writer is disposed before the
 * project is read, and the finally block removes the temporary folder whatever the outcome. The
 * asserts check that values, names, layer numbering, the TIN and the localization come back as
 * written.
 */
using System.IO;
using System.Windows;
using PelleTor;
using Xunit;

namespace Sylar.Tests.DesignFiles
{
    public class DesignFileRoundTripTests
    {
        [Fact]
        public void PointsLineworkAndTinWrittenThroughPelleTorReadBackAsAProject()
        {
            // A random name under the temp path gives each run its own folder.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                using (var points = new Points())
                {
                    var layer = points.AddLayer("Dozer 1");
                    // The arguments after the index are the name, then east, north and height, as
                    // GetPoint below returns them.
                    points.AddPoint(layer, 0, "7", 100.5, 200.25, 10);
                    points.AddPoint(layer, 1, "8", 101, 201, 11);
                    Assert.True(points.WritePT3(Path.Combine(dir, "a.pt3")));
                }
                using (var linework = new Linework())
                {
                    var layer = linework.AddLayer("Dozer 1");
                    var line = linework.AddPolyline(layer);
                    linework.AddPolylineVertex(layer, line, 1, 2, 3);
                    linework.AddPolylineVertex(layer, line, 4, 5, 6);
                    Assert.True(linework.WriteLN3(Path.Combine(dir, "l.ln3")));
                }
                using (var tin = new Tin())
                {
                    // The vertices are x, y, z triples (0,0,1), (10,0,2) and (0,20,3), and there
                    // is one triangle over indices 0, 1, 2.
                    tin.SetTinData("iControl", new double[] { 0, 0, 1, 10, 0, 2, 0, 20, 3 }, new[] { 0, 1, 2 }, new int[0]);
                    Assert.True(tin.WriteTN3(Path.Combine(dir, "s.tn3")));
                }
                // The include lines pull in the three files; the name, coordsys and localization
                // lines feed Name, TryGetCoordSystemInfo and TryGetLocalization below.
                File.WriteAllText(Path.Combine(dir, "site.tp3"), "SELVATRO-STANDIN TP3\nname Site\ncoordsys UTM 55S\tGDA94\tAUSGeoid09\n" +
                    "localization 4 1000 2000 -0.5 2.5 1 0 0 0 0 0 0\ninclude a.pt3\ninclude l.ln3\ninclude s.tn3\n");

                using (var project = new Project())
                {
                    Assert.True(project.ReadTP3(Path.Combine(dir, "site.tp3"), out var status));
                    // Two layers are expected, one from the points file and one from the linework
                    // file; the TIN reports NoLayer below.
                    Assert.Equal((0, "Site", 2, 2u), (status, project.Name, (int)project.NumberOfLayers, project.NumberOfPoints));
                    // Layer 0, point 1 is the second point written.
                    Assert.True(project.GetPoint(0, 1, out var e, out var n, out var z, out var name, out _, out _));
                    Assert.Equal((101.0, 201.0, 11.0, "8"), (e, n, z, name));
                    // Layer 1 is the linework's layer; polyline 0, vertex 1 is the second vertex,
                    // (4, 5, 6).
                    Assert.True(project.GetPolylineVertex(1, 0, 1, out e, out n, out z));
                    Assert.Equal((4.0, 5.0, 6.0), (e, n, z));
                    Assert.True(project.TryGetCoordSystemInfo(out var projection, out var datum, out var geoid));
                    Assert.Equal(("UTM 55S", "GDA94", "AUSGeoid09"), (projection, datum, geoid));

                    Assert.True(project.TryGetTin(0, out var tinLayer, out var read, out _));
                    Assert.Equal((project.NoLayer, "iControl", 1), (tinLayer, read.Name, read.NumberOfTriangles));
                    // The extents span x from 0 to 10 and y from 0 to 20, the bounds of the three
                    // vertices.
                    Assert.Equal(new Rect(0, 0, 10, 20), read.Extents);
                    read.GetNthPoint(2, out var x, out var y, out z);
                    read.GetNthTriangle(0, out var a, out var b, out var c);
                    Assert.Equal((0.0, 20.0, 3.0, 0, 1, 2), (x, y, z, a, b, c));

                    Assert.True(project.TryGetLocalization(out var localization));
                    // Forwarding the localization's own origin at height 5 is expected to give
                    // north 2000 and east 1000, with the height unchanged.
                    localization.Forward(localization.OriginLat, localization.OriginLon, 5, out var north, out var east, out var height);
                    Assert.Equal((2000.0, 1000.0, 5.0), (north, east, height));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
