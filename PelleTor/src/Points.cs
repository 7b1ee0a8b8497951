/*
 * Reads the name and total point count of a native point group through the _selvatroPoints handle,
 * keeping the wrapper reachable across each native call.
 */
using System;
using System.Runtime.InteropServices;

namespace PelleTor
{
    public partial class Points : IDisposable
    {
        // ReSharper disable once InconsistentNaming
        internal unsafe CSelvatroPoints *_selvatroPoints;

        /// <summary>
        /// The native characters are copied up to their terminating null into a new managed string,
        /// so the returned value no longer depends on the native buffer.
        /// </summary>
        public unsafe string Name
        {
            get
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                var str = new string(NativeMethods.PointsGetName(this._selvatroPoints));
                GC.KeepAlive(this);
                return str;
            }
        }

        public unsafe short TotalNumberOfPoints
        {
            get
            {
                // The total is narrowed to short, so values above 32767 wrap negative.
                var num = (short) NativeMethods.PointsGetTotalNumberOfPoints(this._selvatroPoints);
                GC.KeepAlive(this);
                return num;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                this.DisposeNative();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
