/*
 * Declares the rest of the control's shared state: the current sort, the lock objects that
 * coordinate UI and worker threads, and start-up, focus-reset and zoom sentinels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CA301UI.Common.Controls;
using C3SUtilNameSpace;
using System.Threading;
using System.Windows.Threading;

namespace CA301UI.WebUpload.View
{
    /// <summary>
    /// V6100_ThumbnailView.xaml の相互作用ロジック
    /// </summary>
    public partial class V6100_ThumbnailView : UserControl
    {
        /// <summary>
        /// Sort used by every partition and bundle query; it changes only through _SortKindChanged.
        /// </summary>
        private c3sutilSortKind m_sortKind = c3sutilSortKind.C3SUTIL_SORT_KIND_PLAY_CAMERA;

        private readonly object m_asyncObj_Sakiyomi = new object();
        private readonly object m_asyncObj_StockList = new object();
        private readonly object m_asyncObj_Dispose = new object();
        private readonly object m_asyncObj_IndexChange = new object();

        private bool m_initializeFlag = true;
        /// <summary>
        /// int.MinValue means no pending focus restore.
        /// </summary>
        private int m_resetFocus = int.MinValue;
        /// <summary>
        /// double.MinValue means no zoom saved for the bundle view.
        /// </summary>
        private double m_bkSliderValueByBundle = double.MinValue;

        private Mutex m_muyMutex = null;
        private Storyboard m_rotatePreviewStoryboard = null;

        private IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);
    }
}
