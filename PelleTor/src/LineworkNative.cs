/*
 * The other half of Linework: creating and releasing the native linework, adding layers, and
 * writing it as a .ln3 file.
 */
using System;
using System.Runtime.InteropServices;

namespace PelleTor
{
    public partial class Linework
    {
        public unsafe Linework()
        {
            this._selvatroLinework = NativeMethods.LineworkNew();
        }

        private unsafe void DisposeNative()
        {
            NativeMethods.LineworkDelete(this._selvatroLinework);
            this._selvatroLinework = null;
        }

        public unsafe int AddLayer(string name)
        {
            var num = NativeMethods.LineworkAddLayer(this._selvatroLinework, name);
            GC.KeepAlive(this);
            return num;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool WriteLN3(string path)
        {
            var flag = NativeMethods.LineworkWriteLN3(this._selvatroLinework, path);
            GC.KeepAlive(this);
            return flag;
        }
    }
}
