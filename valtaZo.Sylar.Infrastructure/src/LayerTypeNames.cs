/*
 * A shared string constant that names the bitmap tile pyramid layer type.
 */
namespace valtaZo.Sylar.Infrastructure
{
    public static class LayerTypeNames
    {
        public const string BitmapTilePyramid = "bitmap-tile-pyramid";
    }
}
