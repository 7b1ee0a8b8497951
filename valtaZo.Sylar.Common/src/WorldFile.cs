using System.Globalization;
using System.IO;
using System.Linq;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// An image's world file: six lines giving the pixel size along x, the rotation terms, the pixel size
    /// along y (negative for north-up images) and the map position of the upper left pixel.
    /// </summary>
    public class WorldFile
    {
        public double PixelSizeX { get; private set; }
        public double RotationAboutY { get; private set; }
        public double RotationAboutX { get; private set; }
        public double PixelSizeY { get; private set; }
        public double Easting { get; private set; }
        public double Northing { get; private set; }

        public static WorldFile ReadFile(string fileName)
        {
            var values = File.ReadLines(fileName).Where(l => l.Trim().Length > 0).Take(6)
                .Select(l => double.Parse(l.Trim(), CultureInfo.InvariantCulture)).ToArray();
            if (values.Length < 6)
                throw new InvalidDataException("A world file has six values: " + fileName);
            return new WorldFile
            {
                PixelSizeX = values[0],
                RotationAboutY = values[1],
                RotationAboutX = values[2],
                PixelSizeY = values[3],
                Easting = values[4],
                Northing = values[5]
            };
        }
    }
}
