/*
 * The other half of Tin: creating and releasing the native surface model, its extents, points and
 * triangles, and building one from flat arrays and writing it as a .tn3 file.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace PelleTor
{
    public partial class Tin
    {
        public unsafe Tin()
        {
            this._selvatroTin = NativeMethods.TinNew();
        }

        private unsafe void DisposeNative()
        {
            NativeMethods.TinDelete(this._selvatroTin);
            this._selvatroTin = null;
        }

        /// <summary>The bounding rectangle of the points in x and y; Rect.Empty when there are none.</summary>
        public unsafe Rect Extents
        {
            get
            {
                var rect = NativeMethods.TinGetExtents(this._selvatroTin, out var minX, out var minY, out var maxX, out var maxY)
                    ? new Rect(new Point(minX, minY), new Point(maxX, maxY))
                    : Rect.Empty;
                GC.KeepAlive(this);
                return rect;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetNthPoint(int index, out double x, out double y, out double z)
        {
            var flag = NativeMethods.TinGetNthPoint(this._selvatroTin, index, out x, out y, out z);
            GC.KeepAlive(this);
            return flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetNthTriangle(int index, out int p1, out int p2, out int p3)
        {
            var flag = NativeMethods.TinGetNthTriangle(this._selvatroTin, index, out p1, out p2, out p3);
            GC.KeepAlive(this);
            return flag;
        }

        /// <summary>xyz holds x, y, z per point; triangles three point indices per triangle.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetTinData(string name, double[] xyz, int[] triangles, int[] breakLines)
        {
            var flag = NativeMethods.TinSetTinData(this._selvatroTin, name, xyz, xyz.Length, triangles, triangles.Length, breakLines, breakLines.Length);
            GC.KeepAlive(this);
            return flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool WriteTN3(string path)
        {
            var flag = NativeMethods.TinWriteTN3(this._selvatroTin, path);
            GC.KeepAlive(this);
            return flag;
        }
    }
}
