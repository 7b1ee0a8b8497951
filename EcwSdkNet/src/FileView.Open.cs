/*
 * The rest of FileView: opens the view through the NCS library, keeps the image's info, sets the
 * part of the image and the size the lines are read at, and closes the view.
 */
using System;
using System.IO;

namespace EcwSdkNet
{
    public partial class FileView
    {
        // Kept with the view so the callback the library holds stays alive.
        readonly NativeMethods.RefreshCallback m_Refresh;
        readonly uint m_nBands;

        unsafe internal FileView(string path, bool progressive)
        {
            if (progressive)
                m_Refresh = view => { OnImageDataAvailable(); return NCSEcwReadStatus.NCSECW_READ_OK; };
            NCSFileViewStruct* pView;
            Check(NativeMethods.NCScbmOpenFileView(path, &pView, m_Refresh), path);
            m_pNCSFileView = pView;
            NCSFileViewFileInfo* pInfo;
            Check(NativeMethods.NCScbmGetViewFileInfo(pView, &pInfo), path);
            m_FileInfo = new FileInfo(*pInfo);
            m_nBands = pInfo->nBands;
        }

        public FileInfo Info
        {
            get { return m_FileInfo; }
        }

        // Views the image cells tlx..brx, tly..bry (inclusive) at width x height; reading starts at its first line.
        unsafe public void SetFileView(uint tlx, uint tly, uint brx, uint bry, uint width, uint height)
        {
            uint* bands = stackalloc uint[(int)m_nBands];
            for (uint i = 0; i < m_nBands; i++)
                bands[i] = i;
            Check(NativeMethods.NCScbmSetFileView(m_pNCSFileView, m_nBands, bands, tlx, tly, brx, bry, width, height), "SetFileView");
            GC.KeepAlive(this);
        }

        unsafe void DisposeView()
        {
            if (m_pNCSFileView != null)
            {
                NativeMethods.NCScbmCloseFileView(m_pNCSFileView);
                m_pNCSFileView = null;
            }
        }

        static void Check(int error, string what)
        {
            if (error != 0)
                throw new IOException($"ECW SDK error {error}: {what}");
        }
    }
}
