/*
 * Immutable bundle of the window handle, file stream and view state for one PlayWave call, so they
 * can be passed as a single object. Values are set once in the constructor and exposed through
 * read-only properties.
 */
using System;
using System.IO;
using System.Windows.Threading;

namespace CA301UI.CameraSetting.Controller
{
    public class PlaySoundDataWk
    {
        private IntPtr m_windowHandle = System.IntPtr.Zero;
        public IntPtr WindowHandle
        {
            get { return m_windowHandle; }
        }

        private FileStream m_fileStream = null;
        public FileStream FileStream
        {
            get { return m_fileStream; }
        }

        private CA301UI.Common.Controls.ViewStateType m_viewStateType = CA301UI.Common.Controls.ViewStateType.NONE;
        public CA301UI.Common.Controls.ViewStateType ViewStateType
        {
            get { return m_viewStateType; }
        }

        /// <summary>
        /// Stores the values as given: a null stream or a zero handle is not rejected here, and the
        /// view state otherwise defaults to NONE.
        /// </summary>
        public PlaySoundDataWk(IntPtr windowHandle, FileStream fileStream, CA301UI.Common.Controls.ViewStateType viewStateType)
        {
            this.m_windowHandle = windowHandle;
            this.m_fileStream = fileStream;
            this.m_viewStateType = viewStateType;
        }
    }
}
