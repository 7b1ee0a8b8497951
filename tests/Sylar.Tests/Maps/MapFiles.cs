using System;
using System.IO;

namespace Sylar.Tests.Maps
{
    // Files the map tests start from, written into a fresh temporary folder.
    static class MapFiles
    {
        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "sylar-maps-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // A line from (10,20) to (110,70) and a circle of radius 30 at (50,50): extents x 10..110, y 20..80.
        public static string WriteDxf(string folder, string name = "site.dxf", bool empty = false)
        {
            var entities = empty ? "" : "0\nLINE\n8\n0\n10\n10\n20\n20\n11\n110\n21\n70\n0\nCIRCLE\n8\n0\n10\n50\n20\n50\n40\n30\n";
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, "0\nSECTION\n2\nENTITIES\n" + entities + "0\nENDSEC\n0\nEOF\n");
            return path;
        }
    }
}
