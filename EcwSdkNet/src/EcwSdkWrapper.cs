/*
 * Opens views on ECW / JPEG 2000 images, and describes the image a view is on.
 */
namespace EcwSdkNet
{
    public static class EcwSdkWrapper
    {
        // A progressive view raises FileView.ImageDataAvailableEvent as the image data arrives.
        public static FileView OpenFileView(string path, bool progressive)
        {
            return new FileView(path, progressive);
        }
    }

    // The SDK's cell units, with its values.
    public enum CellSizeUnits { Invalid = 0, Meters = 1, Degrees = 2, Feet = 3, Unknown = 4 }

    public class FileInfo
    {
        internal FileInfo(NCSFileViewFileInfo info)
        {
            SizeX = info.nSizeX;
            SizeY = info.nSizeY;
            CellSizeUnit = info.eCellSizeUnits;
            CellIncrementX = info.fCellIncrementX;
            CellIncrementY = info.fCellIncrementY;
            OriginX = info.fOriginX;
            OriginY = info.fOriginY;
        }

        public uint SizeX { get; }
        public uint SizeY { get; }
        public CellSizeUnits CellSizeUnit { get; }
        public double CellIncrementX { get; }
        public double CellIncrementY { get; }
        public double OriginX { get; }
        public double OriginY { get; }
    }
}
