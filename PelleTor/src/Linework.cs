/*
 * Adds polylines and their vertices through the native linework handle in _selvatroLinework. Each
 * call passes that handle to NativeMethods, keeps the wrapper reachable until the call has
 * returned, and returns the native result unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace PelleTor
{
    public partial class Linework : IDisposable
    {
        internal unsafe SelvatroLinework *_selvatroLinework;

        public unsafe int AddPolyline(int layer)
        {
            // uint.MaxValue is always passed as the third argument, and the layer is forwarded as
            // given.
            var num = NativeMethods.LineworkAddPolyline(this._selvatroLinework, layer, uint.MaxValue);
            GC.KeepAlive(this);
            return num;
        }

        public unsafe int AddPolylineVertex(int layer, int nLine, double x, double y, double z)
        {
            // The vertex goes to polyline nLine on the given layer, and 0.0 is always passed as
            // the final value.
            var num = NativeMethods.LineworkAddPolylineVertex(this._selvatroLinework, layer, nLine, x, y, z, 0.0);
            GC.KeepAlive(this);
            return num;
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
