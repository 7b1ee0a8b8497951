/*
 * Stand-in for netDxf's AciColor: an AutoCAD Color Index and its RGB colour.
 */
using System;
using System.Drawing;

namespace netDxf
{
    /// <summary>
    /// Holds only an index here, unlike netDxf's AciColor, which can also carry a true colour
    /// through UseTrueColor and a constructor taking a Color.
    /// </summary>
    public class AciColor
    {
        static readonly int[] Basic = { 0x000000, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
        static readonly int[] Greys = { 51, 91, 132, 173, 214, 255 };
        static readonly double[] Shades = { 255, 204, 153, 127, 76 };

        public AciColor(short index) { Index = index; }

        public static AciColor ByLayer => new AciColor(256);
        public static AciColor ByBlock => new AciColor(0);

        public short Index { get; }

        // 10-249: 24 hues 15 degrees apart, each in five shades, full and half saturated; 250-255: greys.
        public Color ToColor()
        {
            if (Index < 1 || Index > 255)
                return Color.White;
            if (Index < 10)
                return Color.FromArgb(Basic[Index] >> 16, (Basic[Index] >> 8) & 0xFF, Basic[Index] & 0xFF);
            if (Index >= 250)
                return Color.FromArgb(Greys[Index - 250], Greys[Index - 250], Greys[Index - 250]);
            double h = (Index / 10 - 1) * 15 / 60.0, v = Shades[Index % 10 / 2], s = Index % 2 == 0 ? 1 : 0.5;
            Func<int, int> channel = n =>
            {
                double k = (n + h) % 6;
                return (int)(v * (1 - s + s * (1 - Math.Max(0, Math.Min(1, Math.Min(k, 4 - k))))));
            };
            return Color.FromArgb(channel(5), channel(3), channel(1));
        }
    }
}
