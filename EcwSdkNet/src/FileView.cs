/*
 * Reads a native compressed-image view one line at a time into caller-given buffers as BGR or
 * BGRA, reporting each read as a bool. It raises ImageDataAvailableEvent when OnImageDataAvailable
 * is called, and releases the view on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

namespace EcwSdkNet
{
    public partial class FileView : IDisposable
    {
        unsafe NCSFileViewStruct* m_pNCSFileView;
        FileInfo m_FileInfo;
        Action<FileView> m_ImageDataAvailable;

        internal void OnImageDataAvailable()
        {
            // Copying to a local first means a concurrent remove cannot null the delegate between
            // the check and the call.
            Action<FileView> handler = m_ImageDataAvailable;
            if (handler != null)
                handler(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool ReadViewLineBGR(IntPtr pBGR)
        {
            NCSEcwReadStatus eReadStatus = NativeMethods.NCScbmReadViewLineBGR(m_pNCSFileView, pBGR);
            // Keeps this object reachable until the native read has returned.
            GC.KeepAlive(this);
            // Only NCSECW_READ_OK gives true; every other status gives false.
            return (eReadStatus == NCSEcwReadStatus.NCSECW_READ_OK);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool ReadViewLineBGRA(IntPtr pBGRA)
        {
            NCSEcwReadStatus eReadStatus = NativeMethods.NCScbmReadViewLineBGRA(m_pNCSFileView, pBGRA);
            GC.KeepAlive(this);
            return (eReadStatus == NCSEcwReadStatus.NCSECW_READ_OK);
        }

        public event Action<FileView> ImageDataAvailableEvent
        {
            // Synchronized locks the instance, so concurrent add and remove calls cannot lose a
            // handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ImageDataAvailable = (Action<FileView>)Delegate.Combine(m_ImageDataAvailable, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ImageDataAvailable = (Action<FileView>)Delegate.Remove(m_ImageDataAvailable, value);
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // DisposeView runs only on an explicit Dispose, never when disposing is false.
            if (disposing)
                DisposeView();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
