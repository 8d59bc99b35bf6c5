/*
 * Runs the main window of the camera companion app: it builds the window, loads settings, connects
 * the boot camera, chooses the first view and turns user actions into background work against the
 * shared camera manager. Each action from MainController reaches _ActionEvent, which starts at
 * most one worker thread. The worker marshals every dialog onto the window's dispatcher, calls the
 * camera manager, then takes m_asyncObj_MainDispose to restore the background and call the
 * action's completion callback, unless the window is exiting. Closing has two phases: the first
 * close request is cancelled and a teardown thread releases views, dialogs, hooks and the camera
 * before closing again with m_isInternalExit set. Alert dialogs are static and serialized, and an
 * optional background loop fragments groups one at a time and pauses around transfers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using System.Drawing;
using CA301UI.Common;
using CA301UI.Common.Controls;
using CA301UI.WebUpload.View;
using CA301UI.CameraToPC.View;
using CA301UI.OrganizeImages.View;

namespace CA301UI
{
    /// <summary>
    /// Owns one MainWindow plus the static camera manager, settings and alert state shared with the
    /// rest of the UI; the public static members are reachable from views that never see the
    /// controller instance.
    /// </summary>
    public class MainWindow_Controller : IDisposable
    {
        #region Constant¶

        /// <summary>
        /// Registers the main window handle so Windows posts WM_WTSSESSION_CHANGE to it; the flag 0
        /// asks only for the current session's events, and WindowProc reacts to them.
        /// </summary>
        [DllImport("Wtsapi32.dll")]
        private static extern bool WTSRegisterSessionNotification(IntPtr hWnd, int dwFlags);
        [DllImport("Wtsapi32.dll")]
        private static extern bool WTSUnRegisterSessionNotification(IntPtr hWnd);

        /// <summary>
        /// WindowProc closes the app when WM_POWERBROADCAST arrives with PBT_APMSUSPEND in wParam,
        /// that is, when the system is about to suspend.
        /// </summary>
        private const int WM_POWERBROADCAST = 0x218;
        private const int PBT_APMSUSPEND = 4;

        /// <summary>
        /// Session-change codes carried in wParam of WM_WTSSESSION_CHANGE; WindowProc closes the
        /// app on any of the four listed here, including unlock.
        /// </summary>
        private const int WM_WTSSESSION_CHANGE = 0x2B1;
        private const int WTS_CONSOLE_DISCONNECT = 0x2;
        private const int WTS_SESSION_LOGOFF = 0x6;
        private const int WTS_SESSION_LOCK = 0x7;
        private const int WTS_SESSION_UNLOCK = 0x8;

        #endregion

        #region Private Define¶

        /// <summary>
        /// Parameter bundle handed from _ActionEvent to a worker thread as the single Thread.Start
        /// argument: the sending view (whose SelectIndexList the worker reads), the callback to run
        /// when the action ends, and a window rectangle that only the web-upload action fills in.
        /// </summary>
        private class ActionDataWk
        {
            public object m_senderObject;
            public ActionComplete m_actionComplete;
            public Rectangle m_windowRect;

            /// <summary>
            /// Two-argument form for actions that need no window rectangle; it leaves
            /// Rectangle.Empty.
            /// </summary>
            public ActionDataWk(object sender, ActionComplete actionComplete)
                : this(sender, actionComplete, Rectangle.Empty)
            {
            }

            public ActionDataWk(object sender, ActionComplete actionComplete,
                                Rectangle windowRect)
            {
                m_senderObject = sender;
                m_actionComplete = actionComplete;
                m_windowRect = windowRect;
            }
        }

        /// <summary>
        /// Looks up localized strings once, in the constructor, from the given element's resources.
        /// FindResource throws when a key cannot be found, and "as String" yields null when the
        /// resource is not a string, so every field is either the text or null.
        /// </summary>
        public class FindStringWk
        {
            public string m_AllImages;
            public string m_Unimported;
            public string m_CaptureDate;
            public string m_Folder;
            public string m_FileType;
            public string m_FilterLabel_JPEG_MOV;
            public string m_FilterLabel_JPEG;
            public string m_FilterLabel_MOV;
            public string m_FileType_JPEG;
            public string m_FileType_RAW;
            public string m_FileType_MOVIE;
            public string m_FileType_SOUND;

            public FindStringWk(FrameworkElement fm)
            {
                m_AllImages = fm.FindResource("vx1xx_v_VirtualFolder_AllImages_str") as String;
                m_Unimported = fm.FindResource("vx1xx_v_VirtualFolder_Unimported_str") as String;
                m_CaptureDate = fm.FindResource("vx1xx_v_VirtualFolder_CaptureDatte_str") as String;
                m_Folder = fm.FindResource("vx1xx_v_VirtualFolder_Folder_str") as String;
                m_FileType = fm.FindResource("vx1xx_v_VirtualFolder_Type_str") as String;
                m_FilterLabel_JPEG_MOV = fm.FindResource("FileOpenDialog_v_FilterLabel_JPEG+MOV_str") as String;
                m_FilterLabel_JPEG = fm.FindResource("FileOpenDialog_v_FilterLabel_JPEG_str") as String;
                m_FilterLabel_MOV = fm.FindResource("FileOpenDialog_v_FilterLabel_MOV_str") as String;
                m_FileType_JPEG = fm.FindResource("vx1xx_v_VirtualFolder_Type-JPEG_str") as String;
                m_FileType_RAW = fm.FindResource("vx1xx_v_VirtualFolder_Type-RAW_str") as String;
                m_FileType_MOVIE = fm.FindResource("vx1xx_v_VirtualFolder_Type-MOVIE_str") as String;
                m_FileType_SOUND = fm.FindResource("vx1xx_v_VirtualFolder_Type-SOUND_str") as String;
            }
        }

        /// <summary>
        /// Describes the progress dialog to open; it travels as the sender argument of a
        /// ProgressKind.Start call to _ProgressCBR. m_isCancel decides whether the cancel button is
        /// shown, and m_cancelEvent is the event set when that button is pressed.
        /// </summary>
        public class DLGDataWk
        {
            public CommonExecutionWindow.DIALOG_MODE m_dlgData;
            public bool m_flag;
            public bool m_isCancel;
            public ManualResetEvent m_cancelEvent;
            /// <summary>
            /// Shorthand that shows the cancel button (isCancel = true).
            /// </summary>
            public DLGDataWk(CommonExecutionWindow.DIALOG_MODE dlgMode, bool flag, ManualResetEvent cancelEvent)
                : this(dlgMode, flag, true, cancelEvent)
            {
            }

            public DLGDataWk(CommonExecutionWindow.DIALOG_MODE dlgMode, bool flag, bool isCancel, ManualResetEvent cancelEvent)
            {
                m_dlgData = dlgMode;
                m_flag = flag;
                m_isCancel = isCancel;
                m_cancelEvent = cancelEvent;
            }
        }

        /// <summary>
        /// Snapshot of one progress report, built on the caller's thread and passed through
        /// Dispatcher.Invoke to the dialog update.
        /// </summary>
        private class ProgressDataWk
        {
            private ulong m_transedSize;
            private ulong m_totalTransSize;
            private int m_transedCount;
            private int m_totalTransCount;

            public ProgressDataWk(ulong transedSize, ulong totalTransSize, int transedCount, int totalTransCount)
            {
                m_transedSize = transedSize;
                m_totalTransSize = totalTransSize;
                m_transedCount = transedCount;
                m_totalTransCount = totalTransCount;
            }

            /// <summary>
            /// Percentage done, derived from sizes rather than counts: 3 of 4 gives 75.0, which
            /// _AsyncSetProgressDlgValue truncates to 75. A zero in either value returns 0, so a
            /// zero total never reaches the division.
            /// </summary>
            public double TransPercent
            {
                get
                {
                    if (m_transedSize == 0 || m_totalTransSize == 0)
                    {
                        return (0.0f);
                    }
                    return ((double)m_transedSize / (double)m_totalTransSize) * 100.0f;
                }
            }

            public int TransedCount
            {
                get { return m_transedCount; }
            }

            public int TotalTransCount
            {
                get { return m_totalTransCount; }
            }
        }

        /// <summary>
        /// Carries both the dialog result and the chosen paths back out of Dispatcher.Invoke, which
        /// can return only one object.
        /// </summary>
        private class SelectDlgDataWk
        {
            public bool m_dlgRes;
            public string[] m_selectPathArray;
            public SelectDlgDataWk(bool dlgRes, string[] selPathArr)
            {
                m_dlgRes = dlgRes;
                m_selectPathArray = selPathArr;
            }
        }

        /// <summary>
        /// Wraps the WPF window's HWND as an IWin32Window so the WinForms OpenFileDialog can be
        /// shown as modal to the main window. A null window, or one whose native handle is not
        /// created yet, gives IntPtr.Zero.
        /// </summary>
        private class WinFormWrapper : IWin32Window
        {
            private IntPtr m_hwnd = IntPtr.Zero;

            public WinFormWrapper(Window wpfWindow)
            {
                if (wpfWindow != null)
                {
                    System.Windows.Interop.WindowInteropHelper helper;
                    helper = new System.Windows.Interop.WindowInteropHelper(wpfWindow);
                    m_hwnd = helper.Handle;
                }
            }

            public IntPtr Handle
            {
                get { return m_hwnd; }
            }
        }

        /// <summary>
        /// Delegate shapes used with Dispatcher.Invoke so each method can re-enter itself on the UI
        /// thread with the same arguments.
        /// </summary>
        private delegate bool boolDispatcher_UIErr(UIError err);
        private delegate void voidDispatcher();
        private delegate void voidDispatcher_CompDlgMode_bool(CommonCompleteWindow.DIALOG_MODE dlgMode, bool flag);
        private delegate void voidDispatcher_ConfDlgMode_bool(CommonConfirmationWindow.DIALOG_MODE dlgMode, CommonConfirmationWindow.TRANSFER_MODE transMode, bool flag);
        private delegate void voidDispatcher_ProgDlgMode_bool(CommonExecutionWindow.DIALOG_MODE dlgMode, bool flag, bool isCancel);
        private delegate void voidDispatcher_SetProgValue(ProgressDataWk progressDataWk);

        #endregion

        #region Private member¶

        /// <summary>
        /// Static copy of the window so static members such as ShowAlertDialog and
        /// SetEnabledMainWindow can reach it; each new controller overwrites it.
        /// </summary>
        private static MainWindow m_staticMainWindow = null;

        /// <summary>
        /// m_errConfirm is the alert currently open. m_wait4OpenErrConfirm starts signaled; an
        /// alert resets it before opening and its window's Loaded event sets it again, so the next
        /// caller waits only until the previous alert has been drawn.
        /// </summary>
        private static ErrConfirmManager m_errConfirm = null;
        private static readonly Object m_asyncObj_ErrConfirm = new Object();
        private static readonly Object m_asyncObj_CloseErrConfirm = new Object();
        private static ManualResetEvent m_wait4OpenErrConfirm = new ManualResetEvent(true);
        /// <summary>
        /// Once an alert is shown with isKing true (the camera-disconnect alert), every later
        /// ShowAlertDialog call returns false without showing anything.
        /// </summary>
        private static bool m_isKing = false;

        /// <summary>
        /// Used by Show when no usable saved window rectangle exists, or when the saved size is
        /// larger than the primary screen.
        /// </summary>
        private readonly WindowStartupLocation M_WINDOW_START_LOCATION = WindowStartupLocation.CenterScreen;
        private readonly System.Windows.Size M_WINDOW_START_SIZE = new System.Windows.Size(874, 736);

        /// <summary>
        /// m_asyncObj_Close serializes the Closing handler. m_asyncObj_MainDispose is held for the
        /// whole teardown and for each worker's final UI step, so a worker either finishes its
        /// callback before teardown starts or sees m_isMainWindowExit and skips it.
        /// </summary>
        private readonly Object m_asyncObj_Close = new Object();
        private static readonly Object m_asyncObj_MainDispose = new Object();

        private bool m_isDispose = false;
        private MainWindow m_mainWindow;
        /// <summary>
        /// Created here and preset with the default pictures path by the constructor.
        /// </summary>
        private FolderBrowserDialog m_camToPCLocDlg = new FolderBrowserDialog();
        private System.Windows.Forms.OpenFileDialog m_openFileDialog;

        private MainController m_mainUIController;

        public static FindStringWk m_findStringWk = null;

        /// <summary>
        /// m_isMainWindowExit turns on at the first close request and makes workers and dialog
        /// helpers skip UI work. m_isInternalExit is set by teardown just before its own close, so
        /// the Closing handler lets that close through. m_isExitCamera makes teardown show the
        /// disconnect alert.
        /// </summary>
        private bool m_isInitialize = false;
        private bool m_isMainWindowExit = false;
        private bool m_isInternalExit = false;
        private bool m_isExitCamera = false;

        /// <summary>
        /// While true, _progressDlg_Closing cancels any close of the progress dialog; only
        /// _ProgressDlgClose clears it, so the user cannot close the dialog mid-operation.
        /// </summary>
        private bool m_isDlgCloseCancel = false;

        /// <summary>
        /// Working folders under the user's temp directory: the Cache subfolder is given to
        /// AddCamera in Initialize, and UploadFiles receives the files copied for web upload
        /// together with the M_MUY_FILENAME list written by _Async_StartTrans_Muy.
        /// </summary>
        public static readonly string M_UI_TEMPORARY_PATH =
            System.IO.Path.GetTempPath() + "CameraWindowDC8\\";
        private static readonly string M_TEMPORARY_PATH =
            M_UI_TEMPORARY_PATH + "Cache\\";
        public static readonly string M_MUY_TRANSPATH =
            M_UI_TEMPORARY_PATH + "UploadFiles\\";
        public static readonly string M_APP_FILEPATH =
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
            "\\Fabrikam Corp\\CameraWindowDC8\\";
        public static readonly UInt64 M_LIMIT_FREE_SPACE = 104857600; // 100MB
        public static readonly int M_SHOW_PROGRESS_TIME = 500;  //ms
        public static readonly String M_MUY_FILENAME = "UploadList.xml";

        /// <summary>
        /// Default thumbnail sizes exposed to the views, 160x120 and 48x36.
        /// </summary>
        public static readonly System.Windows.Size m_defThmSize = new System.Windows.Size(160, 120);
        public static readonly System.Windows.Size m_defMicroThmSize = new System.Windows.Size(48, 36);
        
        /// <summary>
        /// Static and replaced by each constructor, so every view shares the one camera manager and
        /// settings object created last.
        /// </summary>
        public static CarpManager m_carpManager = null;
        public static AppSettings m_appSettings = null;

        /// <summary>
        /// Folder of the last file chosen in the PC-to-camera dialog; reused as the next start
        /// folder while it still exists.
        /// </summary>
        private string m_defaultDir;

        /// <summary>
        /// The same delegate instance is registered with the camera manager in Initialize and
        /// passed to RemoveGroup, so manager-driven progress also lands in _ProgressCBR.
        /// </summary>
        private CarpManager.ProgressCBR m_progressCBR;
        private CommonConfirmationWindow m_confirmDlg;
        private CommonExecutionWindow m_progressDlg;
        private CommonCompleteWindow m_completeDlg;

        /// <summary>
        /// Fallback images for broken files and for sound-only items, loaded in the constructor;
        /// each stays null if its resource lookup fails.
        /// </summary>
        public static BitmapImage m_errThmImage = null;
        public static BitmapImage m_errDispImage = null;
        public static System.Windows.Size m_errDispImageSize = new System.Windows.Size(400, 300);

        public static BitmapImage m_onlySoundThmImage = null;
        public static BitmapImage m_onlySoundDispImage = null;
        public static System.Windows.Size m_onlySoundDispImageSize = new System.Windows.Size(400, 300);

        /// <summary>
        /// Written by _ShowConfirmDlg on the UI thread and read by the worker once the synchronous
        /// Invoke has returned.
        /// </summary>
        private bool m_dlgRes = false;

        /// <summary>
        /// A new action is ignored while m_actionThread is alive. m_waitStartThread is a start
        /// handshake: the starter blocks on it until the worker's first statement sets it, then
        /// closes it.
        /// </summary>
        private Thread m_actionThread = null;
        private ManualResetEvent m_waitStartThread = null;
        /// <summary>
        /// m_waitStartProgThread is the same handshake for the progress-dialog thread;
        /// m_progressCancelEvent is the event that the dialog's cancel button sets.
        /// </summary>
        private ManualResetEvent m_waitStartProgThread = null;
        private ManualResetEvent m_progressCancelEvent = null;

        /// <summary>
        /// Window handle, its HwndSource and the hook delegate are kept so _UnRegisterWindowProc
        /// can remove exactly the hook that was added.
        /// </summary>
        private IntPtr m_mainWindowHandle = IntPtr.Zero;
        private System.Windows.Interop.HwndSource m_mainWindowHwndSource = null;
        private System.Windows.Interop.HwndSourceHook m_mainWindowHwndSourceHook = null;
        /// <summary>
        /// Set by WindowProc when suspend or a session change closes the app; it stops a second
        /// close from the same path and stops ExecApplication from launching another program.
        /// </summary>
        private bool m_isAppExitByWindowProc = false;

        /// <summary>
        /// Filled by SetData4Opening and read only by _MainWindow_Loaded to decide whether the
        /// saved start view is usable.
        /// </summary>
        private int m_totalCount = 0;
        private CarpManager.MEMORYCARD_STATE m_cardState = CarpManager.MEMORYCARD_STATE.NON_CARD;

        /// <summary>
        /// MAX_PATH is the StringBuilder capacity handed to SHGetSpecialFolderPath, and
        /// CSIDL_MYPICTURES selects the user's Pictures folder.
        /// </summary>
        private static readonly int MAX_PATH = 260;
        private static readonly int CSIDL_MYPICTURES = 0x27;

        /// <summary>
        /// Shell call in default, Unicode and ANSI forms; GetDefaultTransPath tries the Unicode
        /// form first, then the ANSI one.
        /// </summary>
        [DllImport("Shell32.dll")]
        private static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, StringBuilder lpszPath, int nFolder, bool fCreate);
        [DllImport("Shell32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SHGetSpecialFolderPathW(IntPtr hwndOwner, StringBuilder lpszPath, int nFolder, bool fCreate);
        [DllImport("Shell32.dll", CharSet = CharSet.Ansi)]
        private static extern bool SHGetSpecialFolderPathA(IntPtr hwndOwner, StringBuilder lpszPath, int nFolder, bool fCreate);

        /// <summary>
        /// Per-user Explorer "Shell Folders" registry key and the My Pictures value, the last
        /// fallback in GetDefaultTransPath.
        /// </summary>
        private static readonly string REG_SHELLFOLDER_KEY =
            @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        private static readonly string REG_SHELLFOLDER_MYPICTURES_VALUE = "My Pictures";

        /// <summary>
        /// The fragment thread and the event it sets once it is running, so _Start_Fragment_Thread
        /// returns only after the loop exists.
        /// </summary>
        private Thread m_fragmentThread = null;
        private ManualResetEvent m_wait4ThreadStart = null;

        /// <summary>
        /// Holds m_wait4FragmentLoop and m_exit4FragmentLoop so each loop iteration wakes on
        /// whichever is set first.
        /// </summary>
        private WaitHandle[] m_waitHandleArray;

        /// <summary>
        /// Gate for the fragment loop: set lets it continue, reset pauses it before the next group.
        /// It is created unsignaled, so no group is fragmented until ResumeFragment is first
        /// called.
        /// </summary>
        private ManualResetEvent m_wait4FragmentLoop = null;

        /// <summary>
        /// Set once by _End_Fragment_Thread to break the loop even while the gate is closed.
        /// </summary>
        private ManualResetEvent m_exit4FragmentLoop = null;

        /// <summary>
        /// Set when the fragment loop ends, whether it finished every group, had none to do, or was
        /// told to exit; IsFragment and Wait4FragmentSp read it.
        /// </summary>
        private ManualResetEvent m_wait4FragmentSp = new ManualResetEvent(false);

        #endregion

        #region Construct, Destruct¶

        /// <summary>
        /// Creates a fresh MainWindow for this controller.
        /// </summary>
        public MainWindow_Controller()
            : this(null)
        {
        }

        /// <summary>
        /// Wires the window's events first, then creates and loads the shared manager and settings,
        /// then MainController (which needs the window) and the localized strings (which need the
        /// window's resources). Image lookups are wrapped because FindResource throws when a key is
        /// absent.
        /// </summary>
        public MainWindow_Controller(MainWindow mainWindow)
        {
            if (mainWindow == null)
            {
                m_mainWindow = new MainWindow();
            }
            else
            {
                m_mainWindow = mainWindow;
            }

            m_staticMainWindow = m_mainWindow;
            m_mainWindow.Loaded += new RoutedEventHandler(_MainWindow_Loaded);
            m_mainWindow.Closing += new System.ComponentModel.CancelEventHandler(_MainWindow_Closing);
            m_mainWindow.Complete_UnMaxWindow += new System.EventHandler(_mainWindow_Complete_UnMaxWindow);

            // These static fields are overwritten here, so a second controller would replace the
            // manager and settings used by the first.
            m_carpManager = new CarpManager();
            m_appSettings = new AppSettings();
            m_appSettings.LoadAppSettings();
            m_appSettings.LoadAPPRegInfo();

            m_mainUIController = new MainController(this, m_mainWindow);
            m_mainUIController.ActionEvent += new ParentActionEvent(_ActionEvent);

            m_progressCBR = new CarpManager.ProgressCBR(_ProgressCBR);

            m_findStringWk = new FindStringWk(m_mainWindow);

            string defTransPath;
            // The returned error is ignored; on failure defTransPath stays empty and the folder
            // dialog just opens without a preset folder.
            GetDefaultTransPath(out defTransPath, true);
            m_camToPCLocDlg.SelectedPath = defTransPath;

            m_openFileDialog = new System.Windows.Forms.OpenFileDialog();

            try { m_errThmImage = m_mainWindow.FindResource("BrokenImageThumbnail") as BitmapImage; }
            catch { m_errThmImage = null; }
            try { m_errDispImage = m_mainWindow.FindResource("BrokenImagePreivew") as BitmapImage; }
            catch { m_errDispImage = null; }

            try { m_onlySoundThmImage = m_mainWindow.FindResource("OnlySoundImageThumbnail") as BitmapImage; }
            catch { m_onlySoundThmImage = null; }
            try { m_onlySoundDispImage = m_mainWindow.FindResource("OnlySoundImagePreivew") as BitmapImage; }
            catch { m_onlySoundDispImage = null; }
        }

        /// <summary>
        /// Dispose only records disposal and suppresses this finalizer; no other resource is
        /// released here, since window and camera teardown happen in _AsyncDestroyMainWindow.
        /// </summary>
        ~MainWindow_Controller()
        {
            Dispose();
        }

        #endregion

        #region Public Method¶

        public void Dispose()
        {
            if (m_isDispose)
            {
                return;
            }

            m_isDispose = true;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Chooses the first view, falling back to the tool menu when the saved one cannot work.
        /// For example, a saved CameraToPC view with a card present but totalCount 0 becomes
        /// ToolMenu; OrganizeImage survives a locked card only when it holds images; Muy also needs
        /// the uploader installed and GetMovieGroupCount above zero.
        /// </summary>
        private void _MainWindow_Loaded(Object sender, RoutedEventArgs e)
        {
            CarpManager carpManager = m_carpManager;
            int totalCount = m_totalCount;
            CarpManager.MEMORYCARD_STATE cardState = m_cardState;
            StartView startView = m_appSettings.GetStartTransView();
            switch (startView)
            {
                case StartView.OrganizeImage:
                    if (cardState == CarpManager.MEMORYCARD_STATE.NON_CARD)
                    {
                        startView = StartView.ToolMenu;
                    }
                    else if (totalCount == 0 && cardState == CarpManager.MEMORYCARD_STATE.LOCK_CARD)
                    {
                        startView = StartView.ToolMenu;
                    }
                    break;
                case StartView.CameraToPC:
                    if (cardState == CarpManager.MEMORYCARD_STATE.NON_CARD)
                    {
                        startView = StartView.ToolMenu;
                    }
                    else if (totalCount == 0)
                    {
                        startView = StartView.ToolMenu;
                    }
                    break;
                case StartView.Muy:
                    if (!m_appSettings.RegInfo4MUY.IsInstalled)
                    {
                        startView = StartView.ToolMenu;
                    }
                    else if (cardState == CarpManager.MEMORYCARD_STATE.NON_CARD || totalCount == 0)
                    {
                        startView = StartView.ToolMenu;
                    }
                    else if (carpManager.GetMovieGroupCount() == 0)
                    {
                        startView = StartView.ToolMenu;
                    }
                    break;
            }

            // Only Mode_A starts the fragment loop, and it starts before the first view is shown.
            if (carpManager.AppliMode == CarpManager.AppMode.Mode_A)
            {
                _Start_Fragment_Thread();
            }

            TransStartView(startView);

            // Hooked last because the window handle exists only once the window is loaded.
            _RegisterWindowProc();
        }

        /// <summary>
        /// Handles every close of the main window under m_asyncObj_Close. The first close from
        /// outside is cancelled and handed to a teardown thread; the close issued by that thread
        /// after m_isInternalExit is set passes; any further close while teardown runs, such as a
        /// second click, is cancelled.
        /// </summary>
        private void _MainWindow_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_Close);
            try
            {
                if (!m_isMainWindowExit && !m_isInternalExit)
                {
                    // ×クローズの時
                    m_isMainWindowExit = true;
                    // Disabling the window blocks input during teardown; the close is then
                    // cancelled so the window stays up while _AsyncDestroyMainWindow works on
                    // another thread.
                    m_mainWindow.IsEnabled = false;

                    // WPF描画が崩れるため待つ表示
                    e.Cancel = true;
                    Thread exitThread = new Thread(_AsyncDestroyMainWindow);
                    exitThread.Start();

                    return;
                }

                if (m_isInternalExit)
                {
                    // 内部クローズの時
                    return;
                }
                // Reached when an exit is already in progress but teardown has not yet set
                // m_isInternalExit, so this close request is dropped.
                e.Cancel = true;
            }
            finally
            {
                Monitor.Exit(m_asyncObj_Close);
            }
        }

        /// <summary>
        /// Routes a view's request to its starter. Each starter runs on the caller's thread,
        /// returns once its worker has started, and does nothing if another action is still
        /// running; action types not listed are ignored.
        /// </summary>
        private void _ActionEvent(object sender,
                                  ActionType actionType,
                                  ActionComplete actionComplete)
        {
            ActionDataWk dataWk = new ActionDataWk(sender, actionComplete);

            switch (actionType)
            {
                case ActionType.Menu_AllTrans:
                    _StartMenuTrans_AllTrans(dataWk);
                    break;
                case ActionType.Menu_UnTrans:
                    _StartMenuTrans_Untrans(dataWk);
                    break;

                case ActionType.SelectTrans:
                    _StartTrans_Select(dataWk);
                    break;
                case ActionType.PC2Camera:
                    _StartPC2Camera(dataWk);
                    break;
                case ActionType.RotateAngle_Right:
                    _StartRotateAngle_Right(dataWk);
                    break;
                case ActionType.RotateAngle_Left:
                    _StartRotateAngle_Left(dataWk);
                    break;
                case ActionType.Protect:
                    _StartProtect(dataWk);
                    break;
                case ActionType.Unprotect:
                    _StartUnprotect(dataWk);
                    break;
                case ActionType.Delete:
                    _StartDelete(dataWk);
                    break;
                case ActionType.TransMuy:
                    _StartTrans_Muy(dataWk);
                    break;
            }
        }

        /// <summary>
        /// Forwards the window's un-maximize completion to the three view controllers.
        /// </summary>
        private void _mainWindow_Complete_UnMaxWindow(object sender, System.EventArgs e)
        {
            m_mainUIController.Complete_UnMaxWindow_V1100();
            m_mainUIController.Complete_UnMaxWindow_V2210();
            m_mainUIController.Complete_UnMaxWindow_V6300();
        }

        public bool IsInitialize
        {
            get { return m_isInitialize; }
        }

        public bool IsMainWindowExit
        {
            get { return m_isMainWindowExit; }
        }

        /// <summary>
        /// Non-blocking check (WaitOne with a zero timeout) of whether the fragment loop has ended.
        /// </summary>
        public bool IsFragment
        {
            get
            {
                bool flag = false;
                if (m_wait4FragmentSp.WaitOne(0, false))
                {
                    flag = true;
                }
                return flag;
            }
        }

        /// <summary>
        /// Connects the boot camera in a fixed order: subscribe to removal, initialize the manager,
        /// add the camera with the cache folder, then set the subfolder type, subscribe DO events
        /// and register the progress callback. The first failing step returns its error and skips
        /// the rest; a failing web-upload limit file load only records an empty version.
        /// </summary>
        public UIError Initialize(string bootCameraInternalName)
        {
            UIError err = new UIError();

            m_carpManager.RemoveCameraEvent += new EventHandler(_RemoveCameraEvent);

            err = m_carpManager.Initialize();
            if (!err.IsError)
            {
                err = m_carpManager.AddCamera(bootCameraInternalName, M_TEMPORARY_PATH);
                if (!err.IsError)
                {
                    m_carpManager.SetSubFolderType(m_appSettings.subFolderNameType);
                    m_carpManager.DOEvent += new CarpManager.DOEventCBR(_DOEvent);
                    err = m_carpManager.RegisterTransProgressCB(m_progressCBR);

                    if (!err.IsError)
                    {
                        IAppRegistryInfo4MUY regInfo = m_appSettings.RegInfo4MUY as IAppRegistryInfo4MUY;
                        if (regInfo.LimitedXmlPath != String.Empty)
                        {
                            UIError err2;
                            String version;
                            err2 = m_carpManager.LoadLimitedXml4Muy(regInfo.LimitedXmlPath, out version);
                            if (err2.IsError)
                            {
                                version = String.Empty;
                            }
                            regInfo.SetLimitedXmlVersion(version);
                        }
                    }
                }
            }

            return err;
        }

        /// <summary>
        /// Shuts down and disposes the shared camera manager.
        /// </summary>
        public void Uninitialize()
        {
            CarpManager carpMngWk = m_carpManager;

            if (carpMngWk != null)
            {
                carpMngWk.Uninitialize();
                carpMngWk.Dispose();
                carpMngWk = null;
            }
        }

        public void Show()
        {
            // 最後の起動サイズ、位置を展開
            Rect windowRect, lastRect = m_appSettings.lastWindowRect;
            // A saved rectangle with zero width or height means none was stored, and the window
            // falls back to CenterScreen. Only the primary screen's bounds are checked.
            if (lastRect.Width > 0 && lastRect.Height > 0)
            {
                windowRect = new Rect(0, 0, Screen.PrimaryScreen.Bounds.Width,
                                                    Screen.PrimaryScreen.Bounds.Height);
                // A saved size larger than the screen is replaced by the 874x736 start size for
                // the position checks below, and the window keeps its own size.
                if (windowRect.Width < lastRect.Width ||
                    windowRect.Height < lastRect.Height)
                {
                    lastRect.Width = M_WINDOW_START_SIZE.Width;
                    lastRect.Height = M_WINDOW_START_SIZE.Height;
                }
                else
                {
                    m_mainWindow.Width = lastRect.Width;
                    m_mainWindow.Height = lastRect.Height;
                }
                m_mainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                // Centers the window when the saved rectangle would leave the screen. Example:
                // screen 1920x1080, saved 900x700 at (1200, 500): 1200 + 900 = 2100 > 1920, so
                // Left = 960 - 450 = 510 and Top = 540 - 350 = 190.
                if (windowRect.Width < (lastRect.X + lastRect.Width) ||
                    windowRect.Height < (lastRect.Y + lastRect.Height) ||
                    lastRect.X < 0 || lastRect.Y < 0)
                {
                    m_mainWindow.Left = (windowRect.Width / 2) - (lastRect.Width / 2);
                    m_mainWindow.Top = (windowRect.Height / 2) - (lastRect.Height / 2);
                }
                else
                {
                    m_mainWindow.Left = lastRect.X;
                    m_mainWindow.Top = lastRect.Y;
                }
                // 前回最大化して終了したときは、最大化
                if (m_appSettings.lastWindowState == System.Windows.WindowState.Maximized)
                {
                    // RestoreWindowState is set as well so _SetLastWindowRect later saves the
                    // maximized state even after the window is minimized.
                    m_mainWindow.WindowState = System.Windows.WindowState.Maximized;
                    m_mainWindow.RestoreWindowState = System.Windows.WindowState.Maximized;
                }
            }
            else
            {
                m_mainWindow.WindowStartupLocation = M_WINDOW_START_LOCATION;
            }
            m_mainWindow.Show();
        }

        /// <summary>
        /// Marshals to the UI thread and closes the window, which enters _MainWindow_Closing and
        /// starts teardown the first time.
        /// </summary>
        public void Close()
        {
            _MainWindowClose();
        }

        /// <summary>
        /// Callers pass resource key names as the message, as ShowAlertDlg4UIError does. Returns
        /// the dialog's result, or false when a king alert has already been shown.
        /// </summary>
        public static bool ShowAlertDialog(string message,
            ErrConfirmManager.IconModeType iconType,
            ErrConfirmManager.ButtonModeType buttonType)
        {
            ErrConfirmDataWK errConfirmDataWK = new ErrConfirmDataWK();
            errConfirmDataWK.SetNormalDialogMessage(null, message, iconType, buttonType);

            return ShowAlertDialog(errConfirmDataWK, false);
        }

        /// <summary>
        /// isChecked goes in as the checkbox's initial state and comes back with the user's choice;
        /// it is left unchanged when the result is not an ErrConfirmResultWK4Normal.
        /// </summary>
        public static bool ShowAlertDialog(string message,
            ErrConfirmManager.IconModeType iconType,
            ErrConfirmManager.ButtonModeType buttonType,
            ref bool isChecked,
            String checkBoxMsg)
        {
            ErrConfirmDataWK errConfirmDataWK = new ErrConfirmDataWK();
            errConfirmDataWK.SetNormalDialogMessageWithCheckBox(null, message, iconType, buttonType, isChecked, checkBoxMsg);

            ErrConfirmResultWK result;
            bool ret = ShowAlertDialog(errConfirmDataWK, false, out result);
            ErrConfirmResultWK4Normal cbRes = result as ErrConfirmResultWK4Normal;
            if (cbRes != null)
            {
                isChecked = cbRes.IsChecked;
            }

            return ret;
        }

        /// <summary>
        /// Variant that shows sound-effect file details in place of a plain message.
        /// </summary>
        public static bool ShowAlertDialog(string fileFormat,
            string bitsPerSample,
            string samplesPerSec,
            string startSoundDataSize,
            string shutterSoundDataSize,
            string operationSoundDataSize,
            string selfTimerSoundDataSize,
            ErrConfirmManager.IconModeType iconType,
            ErrConfirmManager.ButtonModeType buttonType)
        {

            ErrConfirmDataWK errConfirmDataWK = new ErrConfirmDataWK();
            errConfirmDataWK.SetSoundEffectInformationDialogMessage(null,
                fileFormat, bitsPerSample, samplesPerSec, startSoundDataSize,
                shutterSoundDataSize, operationSoundDataSize, selfTimerSoundDataSize,
                iconType, buttonType);

            return ShowAlertDialog(errConfirmDataWK, false);
        }

        static private bool ShowAlertDialog(ErrConfirmDataWK errConfirmDataWK, bool isKing)
        {
            ErrConfirmResultWK result;
            return ShowAlertDialog(errConfirmDataWK, isKing, out result);
        }

        /// <summary>
        /// Core of every alert. The lock plus event let a caller start only after the previous
        /// alert's window has loaded. A set m_isKing re-signals the event and returns false.
        /// Otherwise any alert still open is closed and replaced, the new one is owned by the
        /// static main window, and ShowModal blocks this thread until it is dismissed.
        /// </summary>
        static private bool ShowAlertDialog(ErrConfirmDataWK errConfirmDataWK, bool isKing, out ErrConfirmResultWK result)
        {
            bool ret = false;

            Monitor.Enter(m_asyncObj_ErrConfirm);
            try
            {
                m_wait4OpenErrConfirm.WaitOne();
                m_wait4OpenErrConfirm.Reset();
            }
            finally
            {
                Monitor.Exit(m_asyncObj_ErrConfirm);
            }


            result = null;

            // The event was reset above, so it must be set again here or every later caller would
            // block forever.
            if (m_isKing)
            {
                m_wait4OpenErrConfirm.Set();
            }
            else
            {
                if (isKing)
                {
                    m_isKing = true;
                }

                if (m_errConfirm != null)
                {
                    m_errConfirm.CloseModal();
                    m_errConfirm = null;
                }

                m_errConfirm = new ErrConfirmManager(m_staticMainWindow);
                m_errConfirm.SetMessage(errConfirmDataWK);
                m_errConfirm.m_dlgWindow.Loaded += new RoutedEventHandler(_errDlgWindow_Loaded);

                // マルチスレッド時の不整合防止のため
                Monitor.Enter(m_asyncObj_CloseErrConfirm);
                // m_asyncObj_CloseErrConfirm is held for the whole modal show and result read.
                // After a king alert the background stays dimmed, because teardown continues
                // behind it.
                try
                {
                    m_staticMainWindow.ShowDialogBackground(true);
                    ret = m_errConfirm.ShowModal();

                    if (m_errConfirm != null)
                    {
                        m_errConfirm.GetResult(out result);
                    }
                    m_errConfirm = null;

                    if (!isKing)
                    {
                        m_staticMainWindow.ShowDialogBackground(false);
                    }
                }
                finally
                {
                    Monitor.Exit(m_asyncObj_CloseErrConfirm);
                }
            }

            return ret;
        }

        /// <summary>
        /// Fires once the alert window has loaded and released the next waiting ShowAlertDialog
        /// caller.
        /// </summary>
        static private void _errDlgWindow_Loaded(Object sender, System.Windows.RoutedEventArgs e)
        {
            // 描画されてから開きたい
            m_wait4OpenErrConfirm.Set();
        }

        /// <summary>
        /// Does nothing if settings were never created.
        /// </summary>
        public void SetStartTransView(StartView startView)
        {
            if (m_appSettings == null)
            {
                return;
            }

            m_appSettings.SetStartTransView(startView);
        }

        /// <summary>
        /// Static so any view can block or unblock input on the main window; does nothing before a
        /// controller exists.
        /// </summary>
        public static void SetEnabledMainWindow(bool isEnabled)
        {
            if (m_staticMainWindow == null)
            {
                return;
            }

            m_staticMainWindow.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Must be called before the window's Loaded event to influence the start-view choice.
        /// </summary>
        public void SetData4Opening(int totalCount, CarpManager.MEMORYCARD_STATE cardState)
        {
            m_totalCount = totalCount;
            m_cardState = cardState;
        }

        // ロック
        public bool SuspendFragment()
        {
            // Returns false when no fragment loop was started or it has already ended (Join(0) is
            // true). Otherwise it closes the gate so the loop stops before its next group; a group
            // already being fragmented finishes first.
            if (m_fragmentThread == null)
            {
                return false;
            }

            if (m_fragmentThread.Join(0))
            {
                return false;
            }

            m_wait4FragmentLoop.Reset();

            return true;
        }

        // 解除
        public bool ResumeFragment()
        {
            // Same checks as SuspendFragment, then opens the gate so the loop continues with its
            // next group.
            if (m_fragmentThread == null)
            {
                return false;
            }

            if (m_fragmentThread.Join(0))
            {
                return false;
            }

            m_wait4FragmentLoop.Set();

            return true;
        }

        /// <summary>
        /// Blocks with no timeout until the fragment loop has ended or the caller's cancel event is
        /// set, whichever comes first.
        /// </summary>
        public void Wait4FragmentSp(ManualResetEvent cancelEvent)
        {
            WaitHandle[] waitHandles = new WaitHandle[2]
            {
                m_wait4FragmentSp,
                cancelEvent
            };
            WaitHandle.WaitAny(waitHandles, -1, false);
        }
        #endregion

        #region Private Method¶

        /// <summary>
        /// Saves position, size and state for the next Show. A normal window saves its live bounds;
        /// minimized or maximized windows save RestoreBounds. A maximized window with WindowStyle
        /// None saves RestoreWindowState, and other maximized windows save Maximized.
        /// </summary>
        private void _SetLastWindowRect()
        {
            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher(_SetLastWindowRect));
                return;
            }

            switch (m_mainWindow.WindowState)
            {
                case WindowState.Normal:
                    m_appSettings.lastWindowLocation = new System.Windows.Point(m_mainWindow.Left, m_mainWindow.Top);
                    m_appSettings.lastWindowSize = new System.Windows.Size(m_mainWindow.ActualWidth, m_mainWindow.ActualHeight);
                    m_appSettings.lastWindowState = WindowState.Normal;
                    break;
                case WindowState.Minimized:
                    m_appSettings.lastWindowLocation = m_mainWindow.RestoreBounds.Location;
                    m_appSettings.lastWindowSize = m_mainWindow.RestoreBounds.Size;
                    m_appSettings.lastWindowState = m_mainWindow.RestoreWindowState;
                    break;
                case WindowState.Maximized:
                    m_appSettings.lastWindowLocation = m_mainWindow.RestoreBounds.Location;
                    m_appSettings.lastWindowSize = m_mainWindow.RestoreBounds.Size;
                    if (m_mainWindow.WindowStyle == System.Windows.WindowStyle.None)
                    {
                        m_appSettings.lastWindowState = m_mainWindow.RestoreWindowState;
                    }
                    else
                    {
                        m_appSettings.lastWindowState = System.Windows.WindowState.Maximized;
                    }
                    break;
            }
            m_appSettings.SaveAppSettings();
        }

        /// <summary>
        /// Teardown on its own thread under m_asyncObj_MainDispose. The fragment thread is joined
        /// first so no fragment work overlaps teardown; the window rectangle is saved while it is
        /// still valid, dialogs and views are destroyed, and the camera manager is shut down.
        /// Finally m_isInternalExit lets the close through and the configured program is launched.
        /// </summary>
        private void _AsyncDestroyMainWindow()
        {
            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            try
            {
                _End_Fragment_Thread();
                _SetLastWindowRect();
                m_mainUIController.Destroy_V5100();
                // Closing these dialogs makes any worker blocked in a modal ShowDialog or Invoke
                // return and then reach the locked final step, where it sees the exit flag.
                _ConfirmDlgClose();
                _ProgressDlgClose();
                _CompleteDlgClose();

                m_mainUIController.Destroy_V1100();
                m_mainUIController.Destroy_V2110();
                m_mainUIController.Destroy_V6100();

                // マルチスレッド時の不整合防止
                Monitor.Enter(App.m_asyncObj4Splash);
                // When the camera was removed, the disconnect alert is shown as a king alert under
                // the splash lock. Teardown waits here until the user dismisses it, and no other
                // alert can appear afterwards.
                try
                {
                    if (m_isExitCamera)
                    {
                        _CallRemoveCamera();
                    }
                }
                finally
                {
                    Monitor.Exit(App.m_asyncObj4Splash);
                }

                m_mainWindow.SetVisibility(false);

                _UnRegisterWindowProc();

                m_mainUIController.DestroyCameraSettingController();

                Uninitialize();

                m_mainUIController.DestroyHelpProcess();

                // Without this flag the Closing handler would cancel the close below.
                m_isInternalExit = true;
                _MainWindowClose();

                ExecApplication();
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }
        }

        /// <summary>
        /// Works from any thread by marshalling the close onto the window's dispatcher.
        /// </summary>
        private void _MainWindowClose()
        {
            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher(_AsyncMainWindowClose));
                return;
            }

            _AsyncMainWindowClose();
        }

        private void _AsyncMainWindowClose()
        {
            m_mainWindow.Close();
        }

        /// <summary>
        /// Raised by the camera manager when the camera goes away; the flag makes teardown show the
        /// disconnect alert.
        /// </summary>
        private void _RemoveCameraEvent(object sender, System.EventArgs e)
        {
            m_isExitCamera = true;
            Close();
        }

        private void _CallRemoveCamera()
        {
            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher(_CallRemoveCamera));
                return;
            }

            ErrConfirmDataWK errConfirmDataWK = new ErrConfirmDataWK();
            errConfirmDataWK.SetNormalDialogMessage(null,
                                                    "ErrorDialog_v_Msg_Disconnect_str",
                                                    ErrConfirmManager.IconModeType.Error,
                                                    ErrConfirmManager.ButtonModeType.OK);
            ShowAlertDialog(errConfirmDataWK, true);
        }

        /// <summary>
        /// Serializes only the creation of DO-event threads; the handlers themselves run
        /// concurrently.
        /// </summary>
        private readonly object m_lockObj_Do = new Object();

        /// <summary>
        /// Each DO event gets its own thread, with a 131072-byte maximum stack like every thread
        /// started here, so the manager's callback returns at once.
        /// </summary>
        private void _DOEvent(CarpManager.DOEventType doEventType)
        {
            Thread thread;
            Monitor.Enter(m_lockObj_Do);
            try
            {
                thread = new Thread(_AsyncDOEvent, 131072);
                thread.Start(doEventType);
            }
            finally
            {
                Monitor.Exit(m_lockObj_Do);
            }
        }

        private void _AsyncDOEvent(Object sender)
        {
            CarpManager.DOEventType doEventType;

            doEventType = (CarpManager.DOEventType)sender;

            switch (doEventType)
            {
                case CarpManager.DOEventType.Transfer:
                    _StartDOTrans();
                    break;

                case CarpManager.DOEventType.Cancel:
                    m_carpManager.CancelAutoTransferDO();
                    break;
            }
        }

        /// <summary>
        /// Progress sink shared by the camera manager and the local rotate and protect loops. Start
        /// needs a DLGDataWk as sender to open the dialog and is ignored otherwise; Start and Doing
        /// update the values, and End shows the final values before closing the dialog.
        /// </summary>
        private void _ProgressCBR(CarpManager.ProgressKind kind,
                                  UInt64 transedSize,
                                  UInt64 totalTransSize,
                                  int transedCount,
                                  int totalTransCount,
                                  Object sender)
        {
            switch (kind)
            {
                case CarpManager.ProgressKind.Start:
                    DLGDataWk dlgData = sender as DLGDataWk;
                    if (dlgData == null)
                    {
                        return;
                    }
                    _StartProgressDlg(dlgData);
                    _SetProgressDlgValue(transedSize, totalTransSize, transedCount, totalTransCount);
                    break;
                case CarpManager.ProgressKind.Doing:
                    _SetProgressDlgValue(transedSize, totalTransSize, transedCount, totalTransCount);
                    break;
                case CarpManager.ProgressKind.End:
                    _SetProgressDlgValue(transedSize, totalTransSize, transedCount, totalTransCount);
                    _ProgressDlgClose();
                    break;
            }
        }

        /// <summary>
        /// Opens the chosen start view. The two auto-transfer entries first open the V0200 menu
        /// view and then start the transfer over it.
        /// </summary>
        private void TransStartView(StartView startView)
        {
            switch (startView)
            {
                case StartView.ToolMenu:
                    m_mainUIController.TransView("V0200");
                    break;
                case StartView.AutoTransfer_Untrans:
                    m_mainUIController.TransView("V0200");
                    _StartAutoTrans_Untrans();
                    break;
                case StartView.AutoTransfer_All:
                    m_mainUIController.TransView("V0200");
                    _StartAutoTrans_AllTrans();
                    break;
                case StartView.OrganizeImage:
                    m_mainUIController.TransOrganizeImagesView(null, null);
                    break;
                case StartView.CameraToPC:
                    m_mainUIController.TransCameraToPCView(null, null);
                    break;
                case StartView.Print:
                    m_mainUIController.TransView("V3100");
                    break;
                case StartView.Muy:
                    m_mainUIController.TransMuyView(null, null);
                    break;
                case StartView.MyCamera_Image:
                    m_mainUIController.TransView("V4900");
                    break;
                case StartView.MyCamera_Sound:
                    m_mainUIController.TransView("V4920");
                    break;
                case StartView.MyCamera_Theme:
                    m_mainUIController.TransView("V4930");
                    break;
            }
        }

        /// <summary>
        /// Starts the program named in settings after exit unless the exit came from suspend or a
        /// session change. Launch failures are swallowed.
        /// </summary>
        private void ExecApplication()
        {
            if (m_isAppExitByWindowProc)
            {
                // ウィンドウメッセージでのアプリ終了の場合は他アプリを起動しない。
                return;
            }

            string executeFile;
            string arguments;
            bool bIsExec = m_appSettings.GetExecApplication(out executeFile, out arguments);
            if (bIsExec == true)
            {
                try
                {
                    Process.Start(executeFile, arguments);
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Adds WindowProc as a hook on the window's HwndSource and asks for session notifications.
        /// A failing WTS call is ignored, so the app still runs without session-change handling.
        /// </summary>
        private void _RegisterWindowProc()
        {
            System.Windows.Interop.WindowInteropHelper helper;
            helper = new System.Windows.Interop.WindowInteropHelper(m_mainWindow);
            m_mainWindowHandle = helper.Handle;

            m_mainWindowHwndSourceHook = new System.Windows.Interop.HwndSourceHook(WindowProc);
            m_mainWindowHwndSource = System.Windows.Interop.HwndSource.FromHwnd(m_mainWindowHandle);
            m_mainWindowHwndSource.AddHook(m_mainWindowHwndSourceHook);

            try
            {
                WTSRegisterSessionNotification(m_mainWindowHandle, 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reverses _RegisterWindowProc on the UI thread and clears the fields so a second call
        /// does nothing; errors are swallowed.
        /// </summary>
        private void _UnRegisterWindowProc()
        {
            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher(_UnRegisterWindowProc));
                return;
            }

            try
            {
                if (m_mainWindowHandle != IntPtr.Zero)
                {
                    WTSUnRegisterSessionNotification(m_mainWindowHandle);
                }

                if (m_mainWindowHwndSource != null && m_mainWindowHwndSourceHook != null)
                {
                    m_mainWindowHwndSource.RemoveHook(m_mainWindowHwndSourceHook);
                    m_mainWindowHwndSourceHook = null;
                    m_mainWindowHwndSource.Dispose();
                    m_mainWindowHwndSource = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns zero and never sets handled, so WPF still processes every message. Suspend and
        /// the listed session events close the app once; m_isAppExitByWindowProc blocks repeats and
        /// later stops ExecApplication.
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, int msg,
                        IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_POWERBROADCAST:
                    if (wParam.ToInt32() == PBT_APMSUSPEND)
                    {
                        try
                        {
                            if (!m_isAppExitByWindowProc)
                            {
                                m_isAppExitByWindowProc = true;
                                this.Close();
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                    }
                    break;
                case WM_WTSSESSION_CHANGE:
                    if (wParam.ToInt32() == WTS_SESSION_LOCK ||
                        wParam.ToInt32() == WTS_SESSION_UNLOCK ||
                        wParam.ToInt32() == WTS_SESSION_LOGOFF ||
                        wParam.ToInt32() == WTS_CONSOLE_DISCONNECT)
                    {
                        try
                        {
                            if (!m_isAppExitByWindowProc)
                            {
                                m_isAppExitByWindowProc = true;
                                this.Close();
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                    }
                    break;
            }
            return (IntPtr.Zero);
        }

        /// <summary>
        /// Starter for the auto transfer of untransferred images. The pre-checks and their alerts
        /// run on the calling thread; then the background is dimmed and the worker started.
        /// </summary>
        private void _StartAutoTrans_Untrans()
        {
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive)
                {
                    return;
                }
            }

            UIError err = _CheckStartAutoTransUntrans();
            if (err.IsError)
            {
                ShowAlertDlg4UIError(err);
                return;
            }

            err = _CheckTransPath();
            if (err.IsError)
            {
                ShowAlertDlg4UIError(err);
                return;
            }

            _HideBackground();
            m_waitStartThread = new ManualResetEvent(false);

            m_actionThread = new Thread(_Async_AutoTrans_Untrans, 131072);
            m_actionThread.Start();

            // The worker sets this event as its first statement, so closing it right after the
            // wait is allowed.
            m_waitStartThread.WaitOne();
            m_waitStartThread.Close();
            m_waitStartThread = null;
        }

        /// <summary>
        /// Auto transfer of untransferred groups: direct operation is ended, the confirm dialog
        /// runs, the transfer runs with the fragment loop paused, and the result is reported.
        /// Example: an ERROR_TRANSFER_NO_SPACE result keeps its own message, while any other
        /// failure becomes ERROR_TRANSFER_ERROR, and a user cancel shows nothing.
        /// </summary>
        private void _Async_AutoTrans_Untrans()
        {
            m_waitStartThread.Set();

            UIError err = new UIError();
            CarpManager carpManager = m_carpManager;

            carpManager.EndDirectOperation();

            _ShowConfirmDlg(CommonConfirmationWindow.DIALOG_MODE.AUTO_CAMERATOPC,
                            CommonConfirmationWindow.TRANSFER_MODE.UNTRANSFER,
                            true);
            // m_dlgRes is valid here because _ShowConfirmDlg ran synchronously through
            // Dispatcher.Invoke.
            if (!m_dlgRes)
            {
                err.SetError(ErrorComponentID.UI, UIErrorID.OPERATION_CANCELLED);
            }
            else
            {
                SuspendFragment();
                err = carpManager.UnTransferGroup();
                ResumeFragment();
            }

            if (!m_isMainWindowExit)
            {
                if (!err.IsError)
                {
                    _ShowCompleteDlg(CommonCompleteWindow.DIALOG_MODE.AUTO_CAMERATOPC, true);
                }
                else if (err.ErrorID != UIErrorID.OPERATION_CANCELLED)
                {
                    if (err.ErrorID != UIErrorID.ERROR_TRANSFER_NO_SPACE &&
                        err.ErrorID != UIErrorID.ERROR_TRANSFER_OVER_COUNT)
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_ERROR);
                    }
                    _ShowAlertDlg4UIError(err);
                }
            }

            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            // Runs under the teardown lock; once exit has begun the background, menu refresh and
            // StartDirectOperation are all skipped.
            try
            {
                if (m_isMainWindowExit)
                {
                    return;
                }

                _NormalBackground();
                m_mainUIController.UpdateMenuViewInfo();

                carpManager.StartDirectOperation();
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }
        }

        /// <summary>
        /// Same flow as _StartAutoTrans_Untrans except that the pre-check does not require
        /// untransferred images.
        /// </summary>
        private void _StartAutoTrans_AllTrans()
        {
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive)
                {
                    return;
                }
            }

            UIError err = _CheckStartAutoTransAllTrans();
            if (err.IsError)
            {
                ShowAlertDlg4UIError(err);
                return;
            }

            err = _CheckTransPath();
            if (err.IsError)
            {
                ShowAlertDlg4UIError(err);
                return;
            }

            _HideBackground();
            m_waitStartThread = new ManualResetEvent(false);

            m_actionThread = new Thread(_Async_AutoTrans_AllTrans, 131072);
            m_actionThread.Start();

            m_waitStartThread.WaitOne();
            m_waitStartThread.Close();
            m_waitStartThread = null;
        }

        /// <summary>
        /// Same sequence as _Async_AutoTrans_Untrans, but it transfers every group through
        /// AllTransferGroup and counts all groups in the confirm dialog.
        /// </summary>
        private void _Async_AutoTrans_AllTrans()
        {
            m_waitStartThread.Set();

            UIError err = new UIError();
            CarpManager carpManager = m_carpManager;

            carpManager.EndDirectOperation();

            _ShowConfirmDlg(CommonConfirmationWindow.DIALOG_MODE.AUTO_CAMERATOPC,
                            CommonConfirmationWindow.TRANSFER_MODE.ALLTRANSFER,
                            true);
            if (!m_dlgRes)
            {
                err.SetError(ErrorComponentID.UI, UIErrorID.OPERATION_CANCELLED);
            }
            else
            {
                SuspendFragment();
                err = carpManager.AllTransferGroup();
                ResumeFragment();
            }

            if (!m_isMainWindowExit)
            {
                if (!err.IsError)
                {
                    _ShowCompleteDlg(CommonCompleteWindow.DIALOG_MODE.AUTO_CAMERATOPC, true);
                }
                else if (err.ErrorID != UIErrorID.OPERATION_CANCELLED)
                {
                    if (err.ErrorID != UIErrorID.ERROR_TRANSFER_NO_SPACE &&
                        err.ErrorID != UIErrorID.ERROR_TRANSFER_OVER_COUNT)
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_ERROR);
                    }
                    _ShowAlertDlg4UIError(err);
                }
            }

            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            try
            {
                if (m_isMainWindowExit)
                {
                    return;
                }

                _NormalBackground();
                m_mainUIController.UpdateMenuViewInfo();

                carpManager.StartDirectOperation();
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }

        }

        private void _StartDOTrans()
        {
        }

        /// <summary>
        /// Menu-triggered transfer of all groups: only the destination folder is checked, and there
        /// is no confirm dialog.
        /// </summary>
        private void _StartMenuTrans_AllTrans(Object obj)
        {
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive)
                {
                    return;
                }
            }

            UIError err = _CheckTransPath();
            if (err.IsError)
            {
                ShowAlertDlg4UIError(err);
                return;
            }

            _HideBackground();
            m_waitStartThread = new ManualResetEvent(false);

            m_actionThread = new Thread(_Async_StartMenuTrans_AllTrans, 131072);
            m_actionThread.Start(obj);

            m_waitStartThread.WaitOne();
            m_waitStartThread.Close();
            m_waitStartThread = null;
        }

        /// <summary>
        /// Transfers every group with the fragment loop paused. EndDirectOperation runs after the
        /// transfer here, and only when the window is not exiting. The completion callback receives
        /// null.
        /// </summary>
        private void _Async_StartMenuTrans_AllTrans(Object obj)
        {
            m_waitStartThread.Set();

            ActionDataWk dataWk = obj as ActionDataWk;

            UIError err = new UIError();
            CarpManager carpManager = m_carpManager;

            SuspendFragment();
            err = carpManager.AllTransferGroup();
            ResumeFragment();

            if (!m_isMainWindowExit)
            {
                carpManager.EndDirectOperation();

                if (!err.IsError)
                {
                    _ShowCompleteDlg(CommonCompleteWindow.DIALOG_MODE.CAMERATOPC, true);
                }
                else if (err.ErrorID != UIErrorID.OPERATION_CANCELLED)
                {
                    if (err.ErrorID != UIErrorID.ERROR_TRANSFER_NO_SPACE &&
                        err.ErrorID != UIErrorID.ERROR_TRANSFER_OVER_COUNT)
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_ERROR);
                    }
                    _ShowAlertDlg4UIError(err);
                }
            }

            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            try
            {
                if (m_isMainWindowExit)
                {
                    return;
                }

                _NormalBackground();
                dataWk.m_actionComplete(null);

                carpManager.StartDirectOperation();
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }
        }

        /// <summary>
        /// Menu-triggered transfer of untransferred groups, checked the same way as the all-groups
        /// starter.
        /// </summary>
        private void _StartMenuTrans_Untrans(Object obj)
        {
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive)
                {
                    return;
                }
            }

            UIError err = _CheckTransPath();
            if (err.IsError)
            {
                ShowAlertDlg4UIError(err);
                return;
            }

            _HideBackground();
            m_waitStartThread = new ManualResetEvent(false);

            m_actionThread = new Thread(_Async_StartMenuTrans_Untrans, 131072);
            m_actionThread.Start(obj);

            m_waitStartThread.WaitOne();
            m_waitStartThread.Close();
            m_waitStartThread = null;
        }

        /// <summary>
        /// Same as _Async_StartMenuTrans_AllTrans except that it calls UnTransferGroup.
        /// </summary>
        private void _Async_StartMenuTrans_Untrans(Object obj)
        {
            m_waitStartThread.Set();

            ActionDataWk dataWk = obj as ActionDataWk;

            UIError err = new UIError();
            CarpManager carpManager = m_carpManager;

            SuspendFragment();
            err = carpManager.UnTransferGroup();
            ResumeFragment();

            if (!m_isMainWindowExit)
            {
                carpManager.EndDirectOperation();

                if (!err.IsError)
                {
                    _ShowCompleteDlg(CommonCompleteWindow.DIALOG_MODE.CAMERATOPC, true);
                }
                else if (err.ErrorID != UIErrorID.OPERATION_CANCELLED)
                {
                    if (err.ErrorID != UIErrorID.ERROR_TRANSFER_NO_SPACE &&
                        err.ErrorID != UIErrorID.ERROR_TRANSFER_OVER_COUNT)
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_ERROR);
                    }
                    _ShowAlertDlg4UIError(err);
                }
            }

            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            try
            {
                if (m_isMainWindowExit)
                {
                    return;
                }

                _NormalBackground();
                dataWk.m_actionComplete(null);

                carpManager.StartDirectOperation();
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }
        }

        /// <summary>
        /// Transfer of the images selected in the thumbnail view; only the destination folder is
        /// checked first.
        /// </summary>
        private void _StartTrans_Select(Object obj)
        {
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive)
                {
                    return;
                }
            }

            UIError err = _CheckTransPath();
            if (err.IsError)
            {
                ShowAlertDlg4UIError(err);
                return;
            }

            _HideBackground();
            m_waitStartThread = new ManualResetEvent(false);

            m_actionThread = new Thread(_Async_StartTrans_Select, 131072);
            m_actionThread.Start(obj);

            m_waitStartThread.WaitOne();
            m_waitStartThread.Close();
            m_waitStartThread = null;
        }

        /// <summary>
        /// Unlike the menu transfers, this does not pause the fragment loop or end and restart
        /// direct operation.
        /// </summary>
        private void _Async_StartTrans_Select(Object obj)
        {
            m_waitStartThread.Set();

            ActionDataWk dataWk = obj as ActionDataWk;

            UIError err = new UIError();
            CarpManager carpManager = m_carpManager;
            // Precondition: the sender is a V2110_ThumbnailView; any other sender makes this line
            // throw on the worker thread.
            List<int> indexList = ((obj as ActionDataWk).m_senderObject as V2110_ThumbnailView).SelectIndexList;

            err = carpManager.TransferGroup(indexList);

            if (!m_isMainWindowExit)
            {
                if (!err.IsError)
                {
                    _ShowCompleteDlg(CommonCompleteWindow.DIALOG_MODE.CAMERATOPC, true);
                }
                else if (err.ErrorID != UIErrorID.OPERATION_CANCELLED)
                {
                    if (err.ErrorID != UIErrorID.ERROR_TRANSFER_NO_SPACE &&
                        err.ErrorID != UIErrorID.ERROR_TRANSFER_OVER_COUNT)
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_ERROR);
                    }
                    _ShowAlertDlg4UIError(err);
                }
            }

            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            try
            {
                if (m_isMainWindowExit)
                {
                    return;
                }

                _NormalBackground();
                dataWk.m_actionComplete(null);
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }
        }


        /// <summary>
        /// PC-to-camera upload; no folder check and no dimmed background beforehand, because the
        /// file dialog comes first.
        /// </summary>
        private void _StartPC2Camera(Object obj)
        {
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive)
                {
                    return;
                }
            }

            m_waitStartThread = new ManualResetEvent(false);

            m_actionThread = new Thread(_Async_StartPC2Camera, 131072);
            m_actionThread.Start(obj);

            m_waitStartThread.WaitOne();
            m_waitStartThread.Close();
            m_waitStartThread = null;
        }

        /// <summary>
        /// Lets the user pick a file through the UI thread, sends it with PcToCamTrans, and reports
        /// the result. When no file was actually sent (transFile 0), the completion callback is
        /// skipped, although the complete dialog still follows err.
        /// </summary>
        private void _Async_StartPC2Camera(Object obj)
        {
            m_waitStartThread.Set();

            ActionDataWk dataWk = obj as ActionDataWk;

            UIError err = new UIError();
            CarpManager carpManager = m_carpManager;
            string[] selectPathArray = null;
            bool dlgRes = _ShowSelectFileDlg(out selectPathArray);
            List<String> selectPathList = null;
            int transFile = 0;
            if (!dlgRes)
            {
                err.SetError(ErrorComponentID.UI, UIErrorID.OPERATION_CANCELLED);
            }
            else
            {
                selectPathList = new List<string>(selectPathArray);
                transFile = 0;
                err = carpManager.PcToCamTrans(selectPathList, out transFile);
                if (transFile == 0)
                {
                    dlgRes = false;
                }
           }

            if (!m_isMainWindowExit)
            {
                if (!err.IsError)
                {
                    _ShowCompleteDlg(CommonCompleteWindow.DIALOG_MODE.PCTOCAMERA, true);
                }
                else if (err.ErrorID != UIErrorID.OPERATION_CANCELLED)
                {
                    // Same-image, no-space and not-supported results keep their own messages;
                    // every other upload error becomes ERROR_UPLOAD_ERROR.
                    if (err.ErrorID != UIErrorID.ERROR_UPLOAD_SAME_IMAGE &&
                        err.ErrorID != UIErrorID.ERROR_UPLOAD_NO_SPACE &&
                        err.ErrorID != UIErrorID.ERROR_UPLOAD_NOT_SUPPORTED)
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_UPLOAD_ERROR);
                    }
                    _ShowAlertDlg4UIError(err);
                }
            }

            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            try
            {
                if (m_isMainWindowExit)
                {
                    return;
                }

                _NormalBackground();
                if (dlgRes)
                {
                    dataWk.m_actionComplete(null);
                }
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }
        }

        private void _StartTrans_Muy(Object obj)
        {
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive)
                {
                    return;
                }
            }

            // The window rectangle is read here on the UI thread, because the worker cannot read
            // WPF properties; it is later written into the upload list.
            _HideBackground();
            (obj as ActionDataWk).m_windowRect = new Rectangle((int)(m_mainWindow.Left), (int)(m_mainWindow.Top),
                                                               (int)(m_mainWindow.ActualWidth), (int)(m_mainWindow.ActualHeight));
            m_waitStartThread = new ManualResetEvent(false);

            m_actionThread = new Thread(_Async_StartTrans_Muy, 131072);
            m_actionThread.Start(obj);

            m_waitStartThread.WaitOne();
            m_waitStartThread.Close();
            m_waitStartThread = null;
        }

        /// <summary>
        /// Prepares web-upload files: it drops ineligible selections, copies the rest into
        /// UploadFiles, and writes the list XML when at least one file was copied. The completion
        /// callback receives the XML path on success and null otherwise. flag is passed to
        /// EndCache4Muy and stays true unless the list was registered.
        /// </summary>
        private void _Async_StartTrans_Muy(Object obj)
        {
            m_waitStartThread.Set();

            ActionDataWk dataWk = obj as ActionDataWk;

            UIError err = new UIError();
            UIError errMUY = new UIError();
            List<String> destFileList = null;
            CarpManager carpManager = m_carpManager;
            // Precondition: the sender is a V6100_ThumbnailView.
            List<int> srcIndexList = ((obj as ActionDataWk).m_senderObject as V6100_ThumbnailView).SelectIndexList;
            String transPath = M_MUY_TRANSPATH;
            String xmlPath = (M_MUY_TRANSPATH) + (M_MUY_FILENAME); // フォルダパス\\ファイル名.拡張子
            String retXmlPath = null;
            bool flag = true;

            // Removes indices that IsUpload2Muy rejects; the decrement keeps position after
            // RemoveAt. Example: [2, 5, 7] with 5 rejected: at i = 1 the list becomes [2, 7], i
            // drops to 0, then i = 1 checks 7.
            for (int i = 0; i < srcIndexList.Count; i++)
            {
                if(!carpManager.IsUpload2Muy(srcIndexList[i]))
                {
                    srcIndexList.RemoveAt(i);
                    --i;
                }
            }

            err = carpManager.StartCache4Muy(transPath);
            if (!err.IsError)
            { 
                err = carpManager.TransferGroup2Muy(srcIndexList, transPath, out destFileList);
                if ((destFileList != null) && (destFileList.Count > 0))
                {
                    errMUY = carpManager.RegisterXml4Muy(xmlPath, transPath, dataWk.m_windowRect, destFileList);
                    if (!errMUY.IsError)
                    {
                        retXmlPath = xmlPath;
                        flag = false;
                    }
                }
            }

            if (!m_isMainWindowExit)
            {
                UIError existedError;
                // An XML registration failure outranks a transfer failure and is reported as
                // ERROR_MUY_EXEC_ERROR.
                if (errMUY.IsError)
                {
                    errMUY.SetError(ErrorComponentID.UI, UIErrorID.ERROR_MUY_EXEC_ERROR);
                    existedError = errMUY;
                }
                else if (err.IsError)
                {
                    existedError = err;
                }
                else
                {
                    existedError = new UIError();
                }

                if (existedError.IsError && existedError.ErrorID != UIErrorID.OPERATION_CANCELLED)
                {

                    if (existedError.ErrorID != UIErrorID.ERROR_MUY_EXEC_ERROR)
                    {
                        // Transfer errors are split by whether any file was copied. Example: a
                        // no-space error after 3 files copied gives
                        // ERROR_MUY_NO_SPACE_SOME_IMAGES, and with none copied gives
                        // ERROR_MUY_NO_SPACE_NO_IMAGE; other errors map to the TRANS_ERROR pair
                        // the same way.
                        if (existedError.ErrorID == UIErrorID.ERROR_TRANSFER_NO_SPACE)
                        {
                            if ((destFileList == null) || (destFileList.Count == 0))
                            {
                                existedError.SetError(ErrorComponentID.UI, UIErrorID.ERROR_MUY_NO_SPACE_NO_IMAGE);
                            }
                            else
                            {
                                existedError.SetError(ErrorComponentID.UI, UIErrorID.ERROR_MUY_NO_SPACE_SOME_IMAGES);
                            }
                        }
                        else
                        {
                            if ((destFileList == null) || (destFileList.Count == 0))
                            {
                                existedError.SetError(ErrorComponentID.UI, UIErrorID.ERROR_MUY_TRANS_ERROR_NO_IMAGE);
                            }
                            else
                            {
                                existedError.SetError(ErrorComponentID.UI, UIErrorID.ERROR_MUY_TRANS_ERROR_SOME_IMAGES);
                            }
                        }
                    }
                    _ShowAlertDlg4UIError(existedError);
                }
            }

            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            try
            {
                // On exit the cache is always ended with true and no callback is made.
                if (m_isMainWindowExit)
                {
                    carpManager.EndCache4Muy(true);
                    return;
                }

                carpManager.EndCache4Muy(flag);
                _NormalBackground();
                dataWk.m_actionComplete(retXmlPath);
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }
        }

        /// <summary>
        /// Starter for rotating right; the background is dimmed later by the worker, and only if
        /// something is selected.
        /// </summary>
        private void _StartRotateAngle_Right(Object obj)
        {
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive)
                {
                    return;
                }
            }

            m_waitStartThread = new ManualResetEvent(false);

            m_actionThread = new Thread(_Async_RotateAngle_Right, 131072);
            m_actionThread.Start(obj);

            m_waitStartThread.WaitOne();
            m_waitStartThread.Close();
            m_waitStartThread = null;
        }

        /// <summary>
        /// Rotates each selected image right with its own progress dialog. Progress uses the item
        /// count as the size, so 4 items show 25% after the first item starts; the bar reaches 100%
        /// while the last item is still being rotated. Cancel is checked before each item.
        /// </summary>
        private void _Async_RotateAngle_Right(Object obj)
        {
            m_waitStartThread.Set();

            ActionDataWk dataWk = obj as ActionDataWk;

            UIError err = new UIError();
            CarpManager carpManager = m_carpManager;

            ManualResetEvent cancelEvent = new ManualResetEvent(false);
            bool isShowProgDlg = false;

            List<int> executeSuccessList = null;

            List<int> indexList = null;

            // The selection can come from either thumbnail view; with neither, the error is
            // UNEXPECTED_EXCEPTION, the success list stays null and the callback receives null.
            if (indexList == null)
            {
                V1100_ThumbnailView view1 = (obj as ActionDataWk).m_senderObject as V1100_ThumbnailView;
                if (view1 != null)
                {
                    indexList = view1.SelectIndexList;
                }
            }

            if (indexList == null)
            {
                V2110_ThumbnailView view2 = (obj as ActionDataWk).m_senderObject as V2110_ThumbnailView;
                if (view2 != null)
                {
                    indexList = view2.SelectIndexList;
                }
            }

            if (indexList == null)
            {
                err.SetError(ErrorComponentID.UI, UIErrorID.UNEXPECTED_EXCEPTION);
            }
            else
            {
                if (indexList.Count > 0)
                {
                    isShowProgDlg = true;
                }

                UInt64 transedSize = 0;
                UInt64 totalTransSize = (UInt64)indexList.Count;
                int transedCount = 0;
                int totalTransCount = indexList.Count;
                if (isShowProgDlg)
                {
                    _HideBackground();
                    DLGDataWk dlgDataWk = new DLGDataWk(CommonExecutionWindow.DIALOG_MODE.ROTATION, false, cancelEvent);
                    _ProgressCBR(CarpManager.ProgressKind.Start,
                                 transedSize,
                                 totalTransSize,
                                 transedCount,
                                 totalTransCount,
                                 dlgDataWk);
                }
                executeSuccessList = new List<int>(indexList.Count);
                for (int i = 0; i < indexList.Count; i++)
                {
                    if (cancelEvent != null && cancelEvent.WaitOne(0, false))
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.OPERATION_CANCELLED);
                        break;
                    }
                    transedSize++;
                    transedCount++;
                    if (isShowProgDlg)
                    {
                        _ProgressCBR(CarpManager.ProgressKind.Doing,
                                     transedSize,
                                     totalTransSize,
                                     transedCount,
                                     totalTransCount,
                                     null);
                    }

                    // Unusable indices record ERROR_ROTATE_ERROR only if nothing worse is recorded
                    // yet, and are skipped.
                    if (carpManager.CheckNoUseIndex(indexList[i]))
                    {
                        if (!err.IsError)
                        {
                            err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ROTATE_ERROR);
                        }
                        continue;
                    }
                        
                    UIError existError = carpManager.RotateRight(indexList[i]);
                    if (existError.IsError)
                    {
                        // A non-rotate error always replaces the recorded one, while
                        // ERROR_ROTATE_ERROR is kept only when nothing is recorded yet, so any
                        // other failure outranks a not-supported one.
                        if (existError.ErrorID != UIErrorID.ERROR_ROTATE_ERROR || !err.IsError)
                        {
                            err = existError;
                        }
                    }
                    else
                    {
                        executeSuccessList.Add(indexList[i]);
                    }
                }
                if (isShowProgDlg)
                {
                    if (!err.IsError)
                    {
                        // The half-second pause on success keeps the full bar visible before the
                        // dialog closes.
                        Thread.Sleep(M_SHOW_PROGRESS_TIME);
                    }
                    _ProgressCBR(CarpManager.ProgressKind.End,
                                 transedSize,
                                 totalTransSize,
                                 transedCount,
                                 totalTransCount,
                                 null);
                }
            }

            // Closed only after ProgressKind.End, which clears the dialog state first.
            if (cancelEvent != null)
            {
                cancelEvent.Close();
                cancelEvent = null;
            }

            if (!m_isMainWindowExit)
            {
                if (err.IsError && err.ErrorID != UIErrorID.OPERATION_CANCELLED)
                {
                    // Example: 3 selected and 1 not rotatable gives the partial warning
                    // ERROR_ROTATE_NOT_SUPPORTED_SOME_IMAGES; with nothing rotated it gives
                    // ERROR_ROTATE_NOT_SUPPORTED. Other errors become ERROR_ROTATE_ERROR.
                    if (err.ErrorID == UIErrorID.ERROR_ROTATE_ERROR)
                    {
                        if (executeSuccessList.Count == 0)
                        {
                            err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ROTATE_NOT_SUPPORTED);
                        }
                        else
                        {
                            err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ROTATE_NOT_SUPPORTED_SOME_IMAGES);
                        }
                    }
                    else
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ROTATE_ERROR);
                    }
                    _ShowAlertDlg4UIError(err);
                }
            }

            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            try
            {
                if (m_isMainWindowExit)
                {
                    return;
                }

                _NormalBackground();
                // The view receives only the indices that really rotated.
                dataWk.m_actionComplete(executeSuccessList);
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }
        }

        /// <summary>
        /// Starter for rotating left, the mirror of _StartRotateAngle_Right.
        /// </summary>
        private void _StartRotateAngle_Left(Object obj)
        {
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive)
                {
                    return;
                }
            }

            m_waitStartThread = new ManualResetEvent(false);

            m_actionThread = new Thread(_Async_RotateAngle_Left, 131072);
            m_actionThread.Start(obj);

            m_waitStartThread.WaitOne();
            m_waitStartThread.Close();
            m_waitStartThread = null;

        }

        /// <summary>
        /// Identical to _Async_RotateAngle_Right, including the error ranking and the mapping to
        /// partial or full not-supported results, except that each item goes through RotateLeft.
        /// </summary>
        private void _Async_RotateAngle_Left(Object obj)
        {
            m_waitStartThread.Set();
            
            ActionDataWk dataWk = obj as ActionDataWk;

            UIError err = new UIError();
            CarpManager carpManager = m_carpManager;

            ManualResetEvent cancelEvent = new ManualResetEvent(false);
            bool isShowProgDlg = false;

            List<int> executeSuccessList = null;

            List<int> indexList = null;

            if (indexList == null)
            {
                V1100_ThumbnailView view1 = (obj as ActionDataWk).m_senderObject as V1100_ThumbnailView;
                if (view1 != null)
                {
                    indexList = view1.SelectIndexList;
                }
            }

            if (indexList == null)
            {
                V2110_ThumbnailView view2 = (obj as ActionDataWk).m_senderObject as V2110_ThumbnailView;
                if (view2 != null)
                {
                    indexList = view2.SelectIndexList;
                }
            }

            if (indexList == null)
            {
                err.SetError(ErrorComponentID.UI, UIErrorID.UNEXPECTED_EXCEPTION);
            }
            else
            {
                if (indexList.Count > 0)
                {
                    isShowProgDlg = true;
                }

                UInt64 transedSize = 0;
                UInt64 totalTransSize = (UInt64)indexList.Count;
                int transedCount = 0;
                int totalTransCount = indexList.Count;
                if (isShowProgDlg)
                {
                    _HideBackground();
                    DLGDataWk dlgDataWk = new DLGDataWk(CommonExecutionWindow.DIALOG_MODE.ROTATION, false, cancelEvent);
                    _ProgressCBR(CarpManager.ProgressKind.Start,
                                 transedSize,
                                 totalTransSize,
                                 transedCount,
                                 totalTransCount,
                                 dlgDataWk);
                }
                executeSuccessList = new List<int>(indexList.Count);
                for (int i = 0; i < indexList.Count; i++)
                {
                    if (cancelEvent != null && cancelEvent.WaitOne(0, false))
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.OPERATION_CANCELLED);
                        break;
                    }
                    transedSize++;
                    transedCount++;
                    if (isShowProgDlg)
                    {
                        _ProgressCBR(CarpManager.ProgressKind.Doing,
                                     transedSize,
                                     totalTransSize,
                                     transedCount,
                                     totalTransCount,
                                     null);
                    }


                    if (carpManager.CheckNoUseIndex(indexList[i]))
                    {
                        if (!err.IsError)
                        {
                            err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ROTATE_ERROR);
                        }
                        continue;
                    }
                        

                    UIError existError = carpManager.RotateLeft(indexList[i]);
                    if (existError.IsError)
                    {
                        if (existError.ErrorID != UIErrorID.ERROR_ROTATE_ERROR || !err.IsError)
                        {
                            err = existError;
                        }
                    }
                    else
                    {
                        executeSuccessList.Add(indexList[i]);
                    }
                }
                if (isShowProgDlg)
                {
                    if (!err.IsError)
                    {
                        Thread.Sleep(M_SHOW_PROGRESS_TIME);
                    }
                    _ProgressCBR(CarpManager.ProgressKind.End,
                                 transedSize,
                                 totalTransSize,
                                 transedCount,
                                 totalTransCount,
                                 null);
                }
            }

            if (cancelEvent != null)
            {
                cancelEvent.Close();
                cancelEvent = null;
            }

            if (!m_isMainWindowExit)
            {
                if (err.IsError && err.ErrorID != UIErrorID.OPERATION_CANCELLED)
                {
                    if (err.ErrorID == UIErrorID.ERROR_ROTATE_ERROR)
                    {
                        if (executeSuccessList.Count == 0)
                        {
                            err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ROTATE_NOT_SUPPORTED);
                        }
                        else
                        {
                            err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ROTATE_NOT_SUPPORTED_SOME_IMAGES);
                        }
                    }
                    else
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ROTATE_ERROR);
                    }
                    _ShowAlertDlg4UIError(err);
                }
            }

            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            try
            {
                if (m_isMainWindowExit)
                {
                    return;
                }

                _NormalBackground();
                dataWk.m_actionComplete(executeSuccessList);
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }
        }

        /// <summary>
        /// Starter for protecting the selected images.
        /// </summary>
        private void _StartProtect(Object obj)
        {
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive)
                {
                    return;
                }
            }

            m_waitStartThread = new ManualResetEvent(false);

            m_actionThread = new Thread(_Async_Protect, 131072);
            m_actionThread.Start(obj);

            m_waitStartThread.WaitOne();
            m_waitStartThread.Close();
            m_waitStartThread = null;

        }

        /// <summary>
        /// Protects each selected image from a V1100_ThumbnailView, with the same progress, cancel
        /// and pause handling as rotation. Every failed item overwrites err, so the last failure is
        /// the one kept; any error is then shown as ERROR_PROTECT_ERROR.
        /// </summary>
        private void _Async_Protect(Object obj)
        {
            m_waitStartThread.Set();
            
            ActionDataWk dataWk = obj as ActionDataWk;

            UIError err = new UIError();
            CarpManager carpManager = m_carpManager;

            ManualResetEvent cancelEvent = new ManualResetEvent(false);
            bool isShowProgDlg = false;

            List<int> executeSuccessList = null;

            List<int> indexList = null;

            if (indexList == null)
            {
                V1100_ThumbnailView view1 = (obj as ActionDataWk).m_senderObject as V1100_ThumbnailView;
                if (view1 != null)
                {
                    indexList = view1.SelectIndexList;
                }
            }

            if (indexList == null)
            {
                err.SetError(ErrorComponentID.UI, UIErrorID.UNEXPECTED_EXCEPTION);
            }
            else
            {
                if (indexList.Count > 0)
                {
                    isShowProgDlg = true;
                }

                UInt64 transedSize = 0;
                UInt64 totalTransSize = (UInt64)indexList.Count;
                int transedCount = 0;
                int totalTransCount = indexList.Count;
                if (isShowProgDlg)
                {
                    _HideBackground();
                    DLGDataWk dlgDataWk = new DLGDataWk(CommonExecutionWindow.DIALOG_MODE.PROTECT, false, cancelEvent);
                    _ProgressCBR(CarpManager.ProgressKind.Start,
                                 transedSize,
                                 totalTransSize,
                                 transedCount,
                                 totalTransCount,
                                 dlgDataWk);
                }
                executeSuccessList = new List<int>(indexList.Count);
                for (int i = 0; i < indexList.Count; i++)
                {
                    if (cancelEvent != null && cancelEvent.WaitOne(0, false))
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.OPERATION_CANCELLED);
                        break;
                    }
                    transedSize++;
                    transedCount++;
                    if (isShowProgDlg)
                    {
                        _ProgressCBR(CarpManager.ProgressKind.Doing,
                                     transedSize,
                                     totalTransSize,
                                     transedCount,
                                     totalTransCount,
                                     null);
                    }

                    UIError existError = carpManager.SetProtect(indexList[i]);
                    if (existError.IsError)
                    {
                        err = existError;
                    }
                    else
                    {
                        executeSuccessList.Add(indexList[i]);
                    }
                }
                if (isShowProgDlg)
                {
                    if (!err.IsError)
                    {
                        Thread.Sleep(M_SHOW_PROGRESS_TIME);
                    }
                    _ProgressCBR(CarpManager.ProgressKind.End,
                                 transedSize,
                                 totalTransSize,
                                 transedCount,
                                 totalTransCount,
                                 null);
                }
            }

            if (cancelEvent != null)
            {
                cancelEvent.Close();
                cancelEvent = null;
            }

            if (!m_isMainWindowExit)
            {
                if (err.IsError && err.ErrorID != UIErrorID.OPERATION_CANCELLED)
                {
                    err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_PROTECT_ERROR);
                    _ShowAlertDlg4UIError(err);
                }
            }

            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            try
            {
                if (m_isMainWindowExit)
                {
                    return;
                }

                _NormalBackground();
                dataWk.m_actionComplete(executeSuccessList);
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }
        }

        /// <summary>
        /// Starter for removing protection.
        /// </summary>
        private void _StartUnprotect(Object obj)
        {
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive)
                {
                    return;
                }
            }

            m_waitStartThread = new ManualResetEvent(false);

            m_actionThread = new Thread(_Async_Unprotect, 131072);
            m_actionThread.Start(obj);

            m_waitStartThread.WaitOne();
            m_waitStartThread.Close();
            m_waitStartThread = null;

        }

        /// <summary>
        /// Mirror of _Async_Protect using SetUnprotect; it reuses the PROTECT dialog mode and the
        /// ERROR_PROTECT_ERROR message.
        /// </summary>
        private void _Async_Unprotect(Object obj)
        {
            m_waitStartThread.Set();
            
            ActionDataWk dataWk = obj as ActionDataWk;

            UIError err = new UIError();
            CarpManager carpManager = m_carpManager;

            ManualResetEvent cancelEvent = new ManualResetEvent(false);
            bool isShowProgDlg = false;

            List<int> executeSuccessList = null;

            List<int> indexList = null;

            if (indexList == null)
            {
                V1100_ThumbnailView view1 = (obj as ActionDataWk).m_senderObject as V1100_ThumbnailView;
                if (view1 != null)
                {
                    indexList = view1.SelectIndexList;
                }
            }

            if (indexList == null)
            {
                err.SetError(ErrorComponentID.UI, UIErrorID.UNEXPECTED_EXCEPTION);
            }
            else
            {
                if (indexList.Count > 0)
                {
                    isShowProgDlg = true;
                }

                UInt64 transedSize = 0;
                UInt64 totalTransSize = (UInt64)indexList.Count;
                int transedCount = 0;
                int totalTransCount = indexList.Count;
                if (isShowProgDlg)
                {
                    _HideBackground();
                    DLGDataWk dlgDataWk = new DLGDataWk(CommonExecutionWindow.DIALOG_MODE.PROTECT, false, cancelEvent);
                    _ProgressCBR(CarpManager.ProgressKind.Start,
                                 transedSize,
                                 totalTransSize,
                                 transedCount,
                                 totalTransCount,
                                 dlgDataWk);
                }
                executeSuccessList = new List<int>(indexList.Count);
                for (int i = 0; i < indexList.Count; i++)
                {
                    if (cancelEvent != null && cancelEvent.WaitOne(0, false))
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.OPERATION_CANCELLED);
                        break;
                    }
                    transedSize++;
                    transedCount++;
                    if (isShowProgDlg)
                    {
                        _ProgressCBR(CarpManager.ProgressKind.Doing,
                                     transedSize,
                                     totalTransSize,
                                     transedCount,
                                     totalTransCount,
                                     null);
                    }

                    UIError existError = carpManager.SetUnprotect(indexList[i]);
                    if (existError.IsError)
                    {
                        err = existError;
                    }
                    else
                    {
                        executeSuccessList.Add(indexList[i]);
                    }
                }
                if (isShowProgDlg)
                {
                    if (!err.IsError)
                    {
                        Thread.Sleep(M_SHOW_PROGRESS_TIME);
                    }
                    _ProgressCBR(CarpManager.ProgressKind.End,
                                 transedSize,
                                 totalTransSize,
                                 transedCount,
                                 totalTransCount,
                                 null);
                }
            }

            if (cancelEvent != null)
            {
                cancelEvent.Close();
                cancelEvent = null;
            }

            if (!m_isMainWindowExit)
            {
                if (err.IsError && err.ErrorID != UIErrorID.OPERATION_CANCELLED)
                {
                    err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_PROTECT_ERROR);
                    _ShowAlertDlg4UIError(err);
                }
            }

            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            try
            {
                if (m_isMainWindowExit)
                {
                    return;
                }

                _NormalBackground();
                dataWk.m_actionComplete(executeSuccessList);
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }

        }

        /// <summary>
        /// Starter for deleting the selected images.
        /// </summary>
        private void _StartDelete(Object obj)
        {
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive)
                {
                    return;
                }
            }

            m_waitStartThread = new ManualResetEvent(false);

            m_actionThread = new Thread(_Async_Delete, 131072);
            m_actionThread.Start(obj);

            m_waitStartThread.WaitOne();
            m_waitStartThread.Close();
            m_waitStartThread = null;

        }

        /// <summary>
        /// Deletes the selection from a V1100_ThumbnailView in one RemoveGroup call. There is no
        /// cancel event, so the deletion cannot be cancelled. The completion callback receives the
        /// list of indices that failed.
        /// </summary>
        private void _Async_Delete(Object obj)
        {
            m_waitStartThread.Set();

            ActionDataWk dataWk = obj as ActionDataWk;

            UIError err = new UIError();
            CarpManager carpManager = m_carpManager;
            CarpManager.ProgressCBR progressCBR = null;
            List<int> deleteFailedList = null;

            bool isShowProgDlg = false;
 
            List<int> indexList = null;

            if (indexList == null)
            {
                V1100_ThumbnailView view1 = (obj as ActionDataWk).m_senderObject as V1100_ThumbnailView;
                if (view1 != null)
                {
                    indexList = view1.SelectIndexList;
                }
            }

            if (indexList == null)
            {
                err.SetError(ErrorComponentID.UI, UIErrorID.UNEXPECTED_EXCEPTION);
            }
            else
            {
                if (indexList.Count > 0)
                {
                    isShowProgDlg = true;
                }

                // The shared progress callback is passed only when something is selected; the
                // manager then opens and drives the dialog through _ProgressCBR.
                if (isShowProgDlg)
                {
                    _HideBackground();
                    progressCBR = m_progressCBR;
                }

                // 削除中にキャンセルは行わない

                err = carpManager.RemoveGroup(indexList, progressCBR, out deleteFailedList);
            }

            if (!m_isMainWindowExit)
            {
                if (err.IsError && err.ErrorID != UIErrorID.OPERATION_CANCELLED)
                {
                    // A protection refusal with some failed indices becomes the partial warning;
                    // with none it keeps the full not-supported message. Every other error becomes
                    // ERROR_DELETE_ERROR.
                    if(err.ErrorID == UIErrorID.ERROR_DELETE_PROTECT_NOT_SUPPORTED)
                    {
                        if (deleteFailedList.Count > 0)
                        {
                            err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_DELETE_PROTECT_NOT_SUPPORTED_SOME_IMAGES);
                         }
                    }
                    else
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_DELETE_ERROR);
                    }
                    _ShowAlertDlg4UIError(err);
                }
            }

            // マルチスレッド時の不整合防止
            Monitor.Enter(m_asyncObj_MainDispose);
            try
            {
                if (m_isMainWindowExit)
                {
                    return;
                }

                _NormalBackground();
                dataWk.m_actionComplete(deleteFailedList);
            }
            finally
            {
                Monitor.Exit(m_asyncObj_MainDispose);
            }

        }

        /// <summary>
        /// Shows the transfer confirmation modally on the UI thread and stores the answer in
        /// m_dlgRes. If exit has begun it returns without a dialog and leaves m_dlgRes as it was.
        /// </summary>
        private void _ShowConfirmDlg(CommonConfirmationWindow.DIALOG_MODE dlgMode,
                                     CommonConfirmationWindow.TRANSFER_MODE transMode,
                                     bool flag)
        {
            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher_ConfDlgMode_bool(_ShowConfirmDlg),
                                               dlgMode, transMode, flag);
                return;
            }

            if (m_isMainWindowExit)
            {
                return;
            }

            m_confirmDlg = new CommonConfirmationWindow(dlgMode, flag);
            m_confirmDlg.Owner = m_mainWindow; // 親はメインウィンドウ
            CarpManager carpManager = m_carpManager;

            // The count shown depends on the mode: all groups for ALLTRANSFER, untransferred
            // groups for UNTRANSFER.
            int total = 0;
            if (transMode == CommonConfirmationWindow.TRANSFER_MODE.ALLTRANSFER)
            {
                total = carpManager.GetTotalGroupCount();
            }
            else if (transMode == CommonConfirmationWindow.TRANSFER_MODE.UNTRANSFER)
            {
                total = carpManager.GetUntransGroupCount();
            }
            m_confirmDlg.ChangeTransferMode(transMode, total);

            // An unreadable destination shows an empty label instead of failing.
            String transPathStr;
            UIError err = carpManager.GetTransPath(out transPathStr);
            if (err.IsError)
            {
                transPathStr = String.Empty;
            }
            m_confirmDlg.v_FileLabel.Text = transPathStr;

            m_confirmDlg.ShowDialog();

            m_dlgRes = m_confirmDlg.DialogResult.Value;
        }

        /// <summary>
        /// Closes the confirm dialog if one was ever created; this makes a blocked ShowDialog
        /// return.
        /// </summary>
        private void _ConfirmDlgClose()
        {
            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher(_ConfirmDlgClose));
                return;
            }

            if (m_confirmDlg != null)
            {
                m_confirmDlg.Close();
            }
        }

        /// <summary>
        /// Opens the progress dialog without blocking the caller: ShowDialog through Invoke blocks
        /// whichever thread calls it, so a separate thread does that waiting. m_scarletFlag is
        /// raised first, so a close that arrives before the dialog exists stops it from being
        /// created.
        /// </summary>
        private void _StartProgressDlg(DLGDataWk dlgDataWk)
        {
            _HideBackground();

            m_waitStartProgThread = new ManualResetEvent(false);
            m_scarletFlag = true;
            Thread _startProgThread = new Thread(_ShowProgressDlg, 131072);
            _startProgThread.Start(dlgDataWk);

            m_waitStartProgThread.WaitOne();
            m_waitStartProgThread.Close();
            m_waitStartProgThread = null;
        }

        /// <summary>
        /// Runs on the dialog thread and publishes the cancel event in a shared field before the
        /// dialog appears. The Invoke below blocks this thread until the dialog closes.
        /// </summary>
        private void _ShowProgressDlg(Object obj)
        {
            m_waitStartProgThread.Set();

            DLGDataWk dlgDataWk = obj as DLGDataWk;

            CommonExecutionWindow.DIALOG_MODE dlgMode = dlgDataWk.m_dlgData;
            bool flag = dlgDataWk.m_flag;
            bool isCancel = dlgDataWk.m_isCancel;
            m_progressCancelEvent = dlgDataWk.m_cancelEvent;

            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher_ProgDlgMode_bool(_AsyncShowProgressDlg),
                                               dlgMode, flag, isCancel);
                return;
            }

            _AsyncShowProgressDlg(dlgMode, flag, isCancel);
        }

        /// <summary>
        /// True from _StartProgressDlg until _ProgressDlgClose; show and update steps do nothing
        /// when it is false.
        /// </summary>
        private bool m_scarletFlag = false;

        private void _AsyncShowProgressDlg(CommonExecutionWindow.DIALOG_MODE dlgMode, bool flag, bool isShowCancelBtn)
        {
            // Skips the dialog during exit, or when a close already arrived before it was built.
            if (m_isMainWindowExit)
            {
                return;
            }

            // 消えてたら、以降の処理は中止
            if( !m_scarletFlag )
            {
                return;
            }

            m_progressDlg = new CommonExecutionWindow(dlgMode, flag);
            m_progressDlg.SetProgressState(0, string.Empty, string.Empty);
            m_progressDlg.SelectedCancelButton += new EventHandler(_progressDlg_CancelButton);
            m_progressDlg.Owner = m_mainWindow; // 親はメインウィンドウ
            m_progressDlg.Closing += new System.ComponentModel.CancelEventHandler(_progressDlg_Closing);
            if (isShowCancelBtn)
            {
                m_progressDlg.v_CancelButton.Visibility = Visibility.Visible;
            }
            else
            {
                m_progressDlg.v_CancelButton.Visibility = Visibility.Hidden;
            }
            // Set just before ShowDialog so that only _ProgressDlgClose can close the dialog.
            m_isDlgCloseCancel = true;
            m_progressDlg.ShowDialog();
        }

        /// <summary>
        /// Signals the current operation's cancel event; the loops check it before each item.
        /// </summary>
        private void _progressDlg_CancelButton(object sender, System.EventArgs e)
        {
            if (m_progressCancelEvent != null)
            {
                m_progressCancelEvent.Set();
            }
        }

        /// <summary>
        /// Builds the snapshot on the calling thread and applies it on the UI thread.
        /// </summary>
        private void _SetProgressDlgValue(UInt64 transedSize,
                                          UInt64 totalTransSize,
                                          int transedCount,
                                          int totalTransCount)
        {
            ProgressDataWk progressDtWk = new ProgressDataWk(transedSize, totalTransSize,
                                                             transedCount, totalTransCount);
            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher_SetProgValue(_AsyncSetProgressDlgValue),
                                               progressDtWk);
                return;
            }

            _AsyncSetProgressDlgValue(progressDtWk);
        }

        /// <summary>
        /// Ignored during exit, after the dialog was closed, or before it is created.
        /// </summary>
        private void _AsyncSetProgressDlgValue(ProgressDataWk progressDtWk)
        {
            if (m_isMainWindowExit)
            {
                return;
            }

            // 消えてたら、以降の処理は中止
            if( !m_scarletFlag )
            {
                return;
            }

            if (m_progressDlg == null)
            {
                return;
            }
            m_progressDlg.SetProgressState((int)progressDtWk.TransPercent, progressDtWk.TransedCount.ToString(), progressDtWk.TotalTransCount.ToString());
        }

        /// <summary>
        /// Clears both flags before closing so _progressDlg_Closing allows the close and late
        /// updates are ignored.
        /// </summary>
        private void _ProgressDlgClose()
        {
            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher(_ProgressDlgClose));
                return;
            }
            m_scarletFlag = false;
            m_isDlgCloseCancel = false;
            if (m_progressDlg != null)
            {
                m_progressDlg.Close();
            }
        }

        private void _progressDlg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Refuses closes not issued by _ProgressDlgClose, such as the title-bar button.
            if (m_isDlgCloseCancel == true)
            {
                //閉じさせない
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Modal on the UI thread; the worker that invoked it waits until the user dismisses it.
        /// </summary>
        private void _ShowCompleteDlg(CommonCompleteWindow.DIALOG_MODE dlgMode, bool flag)
        {
            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher_CompDlgMode_bool(_ShowCompleteDlg),
                                               dlgMode, flag);
                return;
            }

            if (m_isMainWindowExit)
            {
                return;
            }

            m_completeDlg = new CommonCompleteWindow(dlgMode, flag);
            m_completeDlg.Owner = m_mainWindow; // 親はメインウィンドウ
            m_completeDlg.ShowDialog();
        }

        private void _CompleteDlgClose()
        {
            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher(_CompleteDlgClose));
                return;
            }

            if (m_completeDlg != null)
            {
                m_completeDlg.Close();
            }
        }

        /// <summary>
        /// Dims the main window while a dialog or operation is active; skipped during exit.
        /// </summary>
        private void _HideBackground()
        {
            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher(_HideBackground));
                return;
            }

            if (m_isMainWindowExit)
            {
                return;
            }
            m_mainWindow.ShowDialogBackground(true);
        }

        /// <summary>
        /// Removes the dimming; skipped during exit.
        /// </summary>
        private void _NormalBackground()
        {
            if (!m_mainWindow.CheckAccess())
            {
                m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                               new voidDispatcher(_NormalBackground));
                return;
            }

            if (m_isMainWindowExit)
            {
                return;
            }
            m_mainWindow.ShowDialogBackground(false);
        }

        /// <summary>
        /// Maps an error ID to a message key and icon: partial-success cases use the Warning icon
        /// and the rest use Error. An ID not listed leaves the message null. Must run on the UI
        /// thread; _ShowAlertDlg4UIError marshals for workers.
        /// </summary>
        public static bool ShowAlertDlg4UIError(UIError err)
        {
            bool ret = false;

            string message = null;
            ErrConfirmManager.IconModeType iconType = ErrConfirmManager.IconModeType.Error;
            ErrConfirmManager.ButtonModeType buttonType = ErrConfirmManager.ButtonModeType.OK;

            switch (err.ErrorID)
            {
                case UIErrorID.ERROR_ROTATE_NOT_SUPPORTED:
                    message = "ErrorDialog_v_Msg_RotateNotSupported_str";
                    break;
                case UIErrorID.ERROR_ROTATE_NOT_SUPPORTED_SOME_IMAGES:
                    iconType = ErrConfirmManager.IconModeType.Warning;
                    message = "ErrorDialog_v_Msg_RotateNotSupportedSomeImages_str";
                    break;
                case UIErrorID.ERROR_ROTATE_ERROR:
                    message = "ErrorDialog_v_Msg_RotateError_str";
                    break;
                case UIErrorID.ERROR_DELETE_ERROR:
                    message = "ErrorDialog_v_Msg_DeleteError_str";
                    break;
                case UIErrorID.ERROR_DELETE_PROTECT_NOT_SUPPORTED:
                    message = "ErrorDialog_v_Msg_DeleteNotSupported_str";
                    break;
                case UIErrorID.ERROR_DELETE_PROTECT_NOT_SUPPORTED_SOME_IMAGES:
                    iconType = ErrConfirmManager.IconModeType.Warning;
                    message = "ErrorDialog_v_Msg_DeleteNotSupportedSomeImages_str";
                    break;
                case UIErrorID.ERROR_PROTECT_ERROR:
                    message = "ErrorDialog_v_Msg_ProtectError_str";
                    break;
                case UIErrorID.ERROR_UPLOAD_SAME_IMAGE:
                    message = "ErrorDialog_v_Msg_UploadSameImage_str";
                    break;
                case UIErrorID.ERROR_UPLOAD_NO_SPACE:
                    message = "ErrorDialog_v_Msg_UploadNoSpace_str";
                    break;
                case UIErrorID.ERROR_UPLOAD_NOT_SUPPORTED:
                    message = "ErrorDialog_v_Msg_UploadNotSupported_str";
                    break;
                case UIErrorID.ERROR_UPLOAD_ERROR:
                    message = "ErrorDialog_v_Msg_UploadError_str";
                    break;
                case UIErrorID.ERROR_TRANSFER_NO_SPACE:
                    message = "ErrorDialog_v_Msg_TransferNoSpace_str";
                    break;
                case UIErrorID.ERROR_DISP_NO_SPACE:
                    message = "ErrorDialog_v_Msg_DispErrNoSpace_str";
                    break;

                case UIErrorID.ERROR_AUTO_TRANSFER_NO_CARD:
                    iconType = ErrConfirmManager.IconModeType.Warning;
                    message = "ErrorDialog_v_Msg_AutoTransferNoCard_str";
                    break;
                case UIErrorID.ERROR_AUTO_TRANSFER_NO_UN_TRANS:
                    iconType = ErrConfirmManager.IconModeType.Warning;
                    message = "ErrorDialog_v_Msg_AutoTransferNoUntrans_str";
                    break;
                case UIErrorID.ERROR_AUTO_TRANSFER_NO_IMAGES:
                    iconType = ErrConfirmManager.IconModeType.Warning;
                    message = "ErrorDialog_v_Msg_AutoTransferNoImages_str";
                    break;
                case UIErrorID.ERROR_TRANSFER_OVER_COUNT:
                    message = "ErrorDialog_v_Msg_TransferOverCount_str";
                    break;
                case UIErrorID.ERROR_TRANSFER_ERROR:
                    message = "ErrorDialog_v_Msg_TransferError_str";
                    break;
                case UIErrorID.ERROR_TRANSFER_FOLDER_NOT_EXISTED:
                    message = "ErrorDialog_v_Msg_TransferFolderNotExisted_str";
                    break;
                    //画像アップロードエラー
                case UIErrorID.ERROR_MUY_MAX_IMAGES:
                    message = "ErrorDialog_v_Msg_WebUploadMaxImages_str";
                    break;
                case UIErrorID.ERROR_MUY_SOME_IMAGES:
                    iconType = ErrConfirmManager.IconModeType.Warning;
                    message = "ErrorDialog_v_Msg_WebUploadSomeImages_str";
                    break;
                case UIErrorID.ERROR_MUY_NOT_SUPPORTED_IMAGES:
                    message = "ErrorDialog_v_Msg_WebUploadNotSupportedImages_str";
                    break;
                case UIErrorID.ERROR_MUY_EXEC_ERROR:
                    message = "ErrorDialog_v_Msg_WebUploadCannotLaunch_str";
                    break;
                case UIErrorID.ERROR_MUY_NO_SPACE_SOME_IMAGES:
                    message = "ErrorDialog_v_Msg_WebUploadNoSpace-SomeImages_str";
                    break;
                case UIErrorID.ERROR_MUY_NO_SPACE_NO_IMAGE:
                    message = "ErrorDialog_v_Msg_WebUploadNoSpace-NoImage_str";
                    break;
                case UIErrorID.ERROR_MUY_TRANS_ERROR_SOME_IMAGES:
                    message = "ErrorDialog_v_Msg_WebUploadTransError-SomeImages_str";
                    break;
                case UIErrorID.ERROR_MUY_TRANS_ERROR_NO_IMAGE:
                    message = "ErrorDialog_v_Msg_WebUploadTransError-NoImage_str";
                    break;
            }

            ret = ShowAlertDialog(message,
                                 iconType,
                                  buttonType);

            return ret;
        }

        /// <summary>
        /// Worker-side wrapper that runs ShowAlertDlg4UIError on the UI thread and returns its
        /// result.
        /// </summary>
        private bool _ShowAlertDlg4UIError(UIError err)
        {
            bool ret = false;
            if (!m_mainWindow.CheckAccess())
            {
                ret = (bool)m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                   new boolDispatcher_UIErr(_ShowAlertDlg4UIError),
                                                   err);
                return ret;
            }

            ret = MainWindow_Controller.ShowAlertDlg4UIError(err);
            return ret;
        }

        /// <summary>
        /// Shows the file picker on the UI thread and returns whether the user confirmed it, along
        /// with the chosen paths.
        /// </summary>
        private bool _ShowSelectFileDlg(out string[] selectPathArray)
        {
            SelectDlgDataWk dataWk = null;

            if (!m_mainWindow.CheckAccess())
            {
                dataWk = m_mainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                   new objDispatcher(_AsyncShowSelectFileDlg))
                                                   as SelectDlgDataWk;
            }
            else
            {
                dataWk = _AsyncShowSelectFileDlg() as SelectDlgDataWk;
            }

            selectPathArray = dataWk.m_selectPathArray;

            return dataWk.m_dlgRes;
        }

        /// <summary>
        /// Sets the filter by camera support: with movie upload it offers JPEG+MOV, JPEG and MOV
        /// entries, otherwise JPEG only, each as a "label|*.jpg;*.jpeg" pair. Only one file can be
        /// chosen. The dialog starts in the last used folder while it exists, else in the default
        /// pictures folder.
        /// </summary>
        private Object _AsyncShowSelectFileDlg()
        {
            CarpManager carpMngWk = m_carpManager;

            m_openFileDialog.Reset();
            if (carpMngWk.IsSupportUploadMov ||
                carpMngWk.IsSupportUploadMov2)
            {
                m_openFileDialog.Filter =
                    m_findStringWk.m_FilterLabel_JPEG_MOV + "|*.jpg;*.jpeg;*.mov|" +
                    m_findStringWk.m_FilterLabel_JPEG + "|*.jpg;*.jpeg|" +
                    m_findStringWk.m_FilterLabel_MOV + "|*.mov";
            }
            else
            {
                m_openFileDialog.Filter =
                    m_findStringWk.m_FilterLabel_JPEG + "|*.jpg;*.jpeg";
            }
            m_openFileDialog.Multiselect = false;
            string defTransPath;
            GetDefaultTransPath(out defTransPath, true);
            if (m_defaultDir == null)
            {
                m_openFileDialog.InitialDirectory = defTransPath;
            }
            else
            {
                if (System.IO.Directory.Exists(m_defaultDir) == true)
                {
                    m_openFileDialog.InitialDirectory = m_defaultDir;
                }
                else
                {
                    m_openFileDialog.InitialDirectory = defTransPath;
                }
            }

            bool dlgRes = true;

            WinFormWrapper dialogOwner = new WinFormWrapper(m_mainWindow);
            DialogResult result = m_openFileDialog.ShowDialog(dialogOwner);
            // Any result other than Cancel counts as confirmation, and the chosen file's folder
            // becomes the next start folder.
            if (result == System.Windows.Forms.DialogResult.Cancel)
            {
                dlgRes = false;
            }
            else
            {
                try
                {
                    if (m_openFileDialog.FileName != null && m_openFileDialog.FileName != "")
                        m_defaultDir = System.IO.Path.GetDirectoryName(m_openFileDialog.FileName);
                }
                catch
                {
                    m_defaultDir = null;
                }
            }

            return (new SelectDlgDataWk(dlgRes, m_openFileDialog.FileNames));
        }

        /// <summary>
        /// Pre-check for the untransferred auto transfer, in order: a card must be present, it must
        /// hold groups, and some must be untransferred. Example: a card with 10 groups all
        /// transferred fails with ERROR_AUTO_TRANSFER_NO_UN_TRANS.
        /// </summary>
        private UIError _CheckStartAutoTransUntrans()
        {
            UIError err = new UIError();

            CarpManager carpManager = m_carpManager;

            CarpManager.MEMORYCARD_STATE cardState;
            carpManager.GetCardState(out cardState);
            if (cardState == CarpManager.MEMORYCARD_STATE.NON_CARD)
            {
                // カード挿してない
                err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_AUTO_TRANSFER_NO_CARD);
                return err;
            }
            
            int total = carpManager.GetTotalGroupCount();
            if (total <= 0)
            {
                // 画像なし
                err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_AUTO_TRANSFER_NO_IMAGES);
                return err;
            }

            int transTatal = carpManager.GetUntransGroupCount();
            if (transTatal <= 0)
            {
                // 未ダウンロード画像なし
                err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_AUTO_TRANSFER_NO_UN_TRANS);
                return err;
            }
            
            return err;
        }

        /// <summary>
        /// Pre-check for the all-groups auto transfer: a card must be present and hold at least one
        /// group.
        /// </summary>
        private UIError _CheckStartAutoTransAllTrans()
        {
            UIError err = new UIError();

            CarpManager carpManager = m_carpManager;

            CarpManager.MEMORYCARD_STATE cardState;
            carpManager.GetCardState(out cardState);
            if (cardState == CarpManager.MEMORYCARD_STATE.NON_CARD)
            {
                // カード挿してない
                err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_AUTO_TRANSFER_NO_CARD);
                return err;
            }
            
            int total = carpManager.GetTotalGroupCount();
            if (total <= 0)
            {
                // 画像なし
                err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_AUTO_TRANSFER_NO_IMAGES);
                return err;
            }
            return err;
        }

        /// <summary>
        /// Settles the transfer destination: it uses the manager's path, or the default pictures
        /// path when none can be read, and stores the result with SetTransPath. A missing folder is
        /// replaced by a freshly created default only while settings say the default is in use;
        /// otherwise it fails with ERROR_TRANSFER_FOLDER_NOT_EXISTED.
        /// </summary>
        private UIError _CheckTransPath()
        {
            UIError err = new UIError();

            CarpManager carpManager = m_carpManager;
            String transPath = null;
            err = carpManager.GetTransPath(out transPath);
            if (err.IsError || transPath == null)
            {
                err = GetDefaultTransPath(out transPath, true);
                if (err.IsError)
                {
                    err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_FOLDER_NOT_EXISTED);
                    return err;
                }
            }

            if (!System.IO.Directory.Exists(transPath))
            {
                if (m_appSettings.isDefaultTransPath)
                {
                    transPath = null;
                    // The regenerated default is not checked again for existence; isCreate asks
                    // the shell to create it.
                    err = GetDefaultTransPath(out transPath, true);
                    if (err.IsError)
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_FOLDER_NOT_EXISTED);
                        return err;
                    }
                }
                else
                {
                    err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_FOLDER_NOT_EXISTED);
                    return err;
                }
            }

            // A failure to store the path is reported as the general transfer error.
            err = carpManager.SetTransPath(transPath);
            if (err.IsError)
            {
                err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_ERROR);
                return err;
            }
            
            return err;
        }

        /// <summary>
        /// Finds the user's Pictures folder through the Unicode shell call, then the ANSI one, then
        /// the registry. With isCreate the shell calls create the folder when absent, and the
        /// registry path creates it through Directory.CreateDirectory. On any failure the path
        /// stays empty and the error is returned.
        /// </summary>
        public static UIError GetDefaultTransPath(out String defaultTransPath, bool isCreate)
        {
            UIError err = new UIError();
            defaultTransPath = String.Empty;
            StringBuilder sb = new StringBuilder(MAX_PATH);
            bool ret = SHGetSpecialFolderPathW(IntPtr.Zero, sb, CSIDL_MYPICTURES, isCreate);
            if (ret == false)
            {
                sb.Remove(0, sb.Length);
                ret = SHGetSpecialFolderPathA(IntPtr.Zero, sb, CSIDL_MYPICTURES, isCreate);
                if (ret == false)
                {
                    sb.Remove(0, sb.Length);
                    String regMyPicPath = GetShellFolder4Registry(REG_SHELLFOLDER_MYPICTURES_VALUE);
                    // An empty registry value means no folder can be found at all, so the error is
                    // ERROR_INVALID_DATA.
                    if (regMyPicPath == String.Empty)
                    {
                        err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_INVALID_DATA);
                        return err;
                    }
                    if (isCreate)
                    {
                        // GetAttributes throws when the path does not exist, which triggers the
                        // create attempt; if creation fails too, the error is ERROR_ACCESS_DENIED.
                        try
                        {
                            System.IO.File.GetAttributes(regMyPicPath);
                            defaultTransPath = regMyPicPath;
                        }
                        catch
                        {
                            try
                            {
                                System.IO.Directory.CreateDirectory(regMyPicPath);
                            }
                            catch
                            {
                                err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ACCESS_DENIED);
                                return err;
                            }
                        }
                    }
                    sb.Append(regMyPicPath);
                }
            }
            defaultTransPath = sb.ToString();

            return err;
        }

        /// <summary>
        /// Reads one value from the per-user Shell Folders key; a missing key, a missing value or
        /// any exception gives an empty string.
        /// </summary>
        private static String GetShellFolder4Registry(String name)
        {
            String returnDir = String.Empty;
            RegistryKey key = null;

            try
            {
                key = Registry.CurrentUser.OpenSubKey(REG_SHELLFOLDER_KEY);
                if (key != null)
                {
                    returnDir = key.GetValue(name, String.Empty).ToString();
                    key.Close();
                }
            }
            catch
            {
                returnDir = String.Empty;
            }

            return returnDir;
        }

        /// <summary>
        /// Creates the gate and exit events, starts the loop thread, and waits until that thread is
        /// running before returning. The gate starts closed, so nothing is fragmented until
        /// ResumeFragment.
        /// </summary>
        private void _Start_Fragment_Thread()
        {
            m_wait4FragmentLoop = new ManualResetEvent(false);
            m_exit4FragmentLoop = new ManualResetEvent(false);
            m_waitHandleArray = new WaitHandle[2]
            {
                m_wait4FragmentLoop,
                m_exit4FragmentLoop
            };

            m_wait4ThreadStart = new ManualResetEvent(false);
            m_fragmentThread = new Thread(_FragmentThread, 131072);
            m_fragmentThread.Start();

            m_wait4ThreadStart.WaitOne();
            m_wait4ThreadStart.Close();
            m_wait4ThreadStart = null;
        }

        /// <summary>
        /// Stops the loop: the exit event wakes it even while the gate is closed, and Join waits
        /// for any group in progress to finish. The events are closed only after the thread has
        /// ended.
        /// </summary>
        private void _End_Fragment_Thread()
        {
            if (m_fragmentThread == null)
            {
                return;
            }

            m_exit4FragmentLoop.Set();
            m_fragmentThread.Join();
            m_fragmentThread = null;

            m_waitHandleArray = null;

            m_wait4FragmentLoop.Close();
            m_wait4FragmentLoop = null;

            m_exit4FragmentLoop.Close();
            m_exit4FragmentLoop = null;
        }

        /// <summary>
        /// Fragments each group in order, counting the groups once at the start. Each iteration
        /// waits for the gate or the exit event, and checks exit explicitly because WaitAny also
        /// returns for the gate. Example: with 10 groups, finishing group 0 reports 1 of 10 to the
        /// view. With zero groups it signals completion at once.
        /// </summary>
        private void _FragmentThread()
        {
            m_wait4ThreadStart.Set();

            CarpManager carpManager = m_carpManager;
            int totalCount = carpManager.GetTotalGroupCount();
            for (int i = 0; i < totalCount; i++)
            {
                WaitHandle.WaitAny(m_waitHandleArray, -1, false);
                if (m_exit4FragmentLoop.WaitOne(0, false))
                {
                    break;
                }

                carpManager.FragmentGroup(i);

                m_mainUIController.SetProgress_Vxx40(i + 1, totalCount);
            }

            // Set on normal completion and on exit alike, so waiters in Wait4FragmentSp are always
            // released.
            m_wait4FragmentSp.Set();
        }

        #endregion
    }
}
