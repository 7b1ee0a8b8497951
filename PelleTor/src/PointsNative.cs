/*
 * The other half of Points: creating and releasing the native point group, adding layers and
 * points, and writing it as a .pt3 file.
 */
using System;
using System.Runtime.InteropServices;

namespace PelleTor
{
    public partial class Points
    {
        public unsafe Points()
        {
            this._selvatroPoints = NativeMethods.PointsNew();
        }

        private unsafe void DisposeNative()
        {
            NativeMethods.PointsDelete(this._selvatroPoints);
            this._selvatroPoints = null;
        }

        public unsafe int AddLayer(string name)
        {
            var num = NativeMethods.PointsAddLayer(this._selvatroPoints, name);
            GC.KeepAlive(this);
            return num;
        }

        /// <summary>index is the point's number in the file; the point goes to the given layer.</summary>
        public unsafe int AddPoint(int layer, int index, string name, double x, double y, double z)
        {
            var num = NativeMethods.PointsAddPoint(this._selvatroPoints, layer, index, name, x, y, z);
            GC.KeepAlive(this);
            return num;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool WritePT3(string path)
        {
            var flag = NativeMethods.PointsWritePT3(this._selvatroPoints, path);
            GC.KeepAlive(this);
            return flag;
        }
    }
}
