/*
 * The NCS C interface of the ECW SDK (native library NCSEcw) that FileView calls.
 */
using System;
using System.Runtime.InteropServices;

namespace EcwSdkNet
{
    // The SDK's view handle, only ever used through a pointer.
    internal struct NCSFileViewStruct { }

    /// <summary>
    /// The status a refresh callback returns and the line reads give back; FileView's progressive
    /// callback always answers NCSECW_READ_OK.
    /// </summary>
    internal enum NCSEcwReadStatus { NCSECW_READ_OK = 0, NCSECW_READ_FAILED = 1, NCSECW_READ_CANCELLED = 2 }

    // The leading fields of the SDK's NCSFileViewFileInfo, which the view owns.
    [StructLayout(LayoutKind.Sequential)]
    internal struct NCSFileViewFileInfo
    {
        /// <summary>
        /// Field order and sizes must match the SDK struct, because FileView reads it through the
        /// library's pointer; reordering or resizing a field shifts every field after it.
        /// </summary>
        public uint nSizeX, nSizeY;
        public ushort nBands, nCompressionRate;
        /// <summary>
        /// A C# enum is int-sized by default, which gives this field the size of the SDK's enum
        /// field.
        /// </summary>
        public CellSizeUnits eCellSizeUnits;
        public double fCellIncrementX, fCellIncrementY, fOriginX, fOriginY;
    }

    internal static unsafe class NativeMethods
    {
        const string Dll = "NCSEcw";

        /// <summary>
        /// The marshaller builds a native thunk for the delegate, which stays callable only while
        /// the delegate object is referenced.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate NCSEcwReadStatus RefreshCallback(NCSFileViewStruct* view);

        /// <summary>
        /// BestFitMapping false keeps characters outside the ANSI code page from being swapped for
        /// look-alike characters in the path the library gets.
        /// </summary>
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, BestFitMapping = false)]
        internal static extern int NCScbmOpenFileView(string path, NCSFileViewStruct** view, RefreshCallback refresh);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int NCScbmGetViewFileInfo(NCSFileViewStruct* view, NCSFileViewFileInfo** info);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int NCScbmSetFileView(NCSFileViewStruct* view, uint nBands, uint* bandList, uint tlx, uint tly, uint brx, uint bry, uint sizeX, uint sizeY);

        /// <summary>
        /// bgr points to a caller buffer of one view line: 3 bytes per pixel here and 4 in the BGRA
        /// read, for the width given to NCScbmSetFileView.
        /// </summary>
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        internal static extern NCSEcwReadStatus NCScbmReadViewLineBGR(NCSFileViewStruct* view, IntPtr bgr);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        internal static extern NCSEcwReadStatus NCScbmReadViewLineBGRA(NCSFileViewStruct* view, IntPtr bgra);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int NCScbmCloseFileView(NCSFileViewStruct* view);
    }
}
