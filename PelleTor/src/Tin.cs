/*
 * Reads the name and the point and triangle counts of a native surface model through the
 * _selvatroTin handle. Each getter makes one native call, then keeps the wrapper reachable until
 * that call has returned.
 */
using System;
using System.Runtime.InteropServices;

namespace PelleTor
{
    public partial class Tin : IDisposable
    {
        // ReSharper disable once InconsistentNaming
        internal unsafe SelvatroTIN *_selvatroTin;

        /// <summary>
        /// The name is copied into a managed string up to the native terminating null, in the same
        /// way as the point group name.
        /// </summary>
        public unsafe string Name
        {
            get
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                var str = new string(NativeMethods.TinGetName(this._selvatroTin));
                GC.KeepAlive(this);
                return str;
            }
        }

        public unsafe int NumberOfPoints
        {
            get
            {
                // Unlike the point group total, these counts stay int, so no narrowing applies.
                var num = NativeMethods.TinGetNumberOfPoints(this._selvatroTin);
                GC.KeepAlive(this);
                return num;
            }
        }

        public unsafe int NumberOfTriangles
        {
            get
            {
                var num = NativeMethods.TinGetNumberOfTriangles(this._selvatroTin);
                GC.KeepAlive(this);
                return num;
            }
        }

        /// <summary>
        /// Native state is released only when disposing is true.
        /// </summary>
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
