using System.IO;
using System.Xml.Serialization;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// Describes a tile pyramid in its folder: the original bitmap's size, the tile width, the layers
    /// present (layer n has tiles covering 2^n * TileWidth pixels) and the tiles' file extension.
    /// </summary>
    public class MapTilePyramidInfo
    {
        public const string FileName = "pyramid.xml";

        public int TileWidth { get; set; }
        public int OriginalBitmapWidth { get; set; }
        public int OriginalBitmapHeight { get; set; }
        public int UpperLayer { get; set; }
        public int LowerLayer { get; set; }
        public string BitmapExtension { get; set; }

        public void Save(string folder)
        {
            using (var stream = File.Create(Path.Combine(folder, FileName)))
                new XmlSerializer(typeof(MapTilePyramidInfo)).Serialize(stream, this);
        }

        public static MapTilePyramidInfo Load(string folder)
        {
            using (var stream = File.OpenRead(Path.Combine(folder, FileName)))
                return (MapTilePyramidInfo)new XmlSerializer(typeof(MapTilePyramidInfo)).Deserialize(stream);
        }
    }
}
