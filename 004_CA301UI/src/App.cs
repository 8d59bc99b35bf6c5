using System;
using CA301UI.Base;
using System.Windows;
using System.Reflection;
using System.Resources;
using CA301UI.Splash.View;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

namespace CA301UI
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application, IDisposable
    {
        #region Fields

        private bool m_isDispose;
        private BootManager m_bm;
        private MainWindow_Controller m_mainWindow_Controller;
        private V0100_SplashWindow m_splash;
        private Thread m_threadSplash;
        private ManualResetEvent m_waitThread;
        /// <summary>
        /// Written on the dispatcher while the splash is open and read by _Startup once ShowDialog
        /// returns.
        /// </summary>
        private UIError m_splashErr;
        /// <summary>
        /// Set only by _SplashClose. While it is false, _splash_Closing cancels every attempt to
        /// close the splash.
        /// </summary>
        private bool m_isInternalExit;
        private string m_internalName;
        /// <summary>
        /// Passed unchanged to BootManager together with the command-line arguments.
        /// </summary>
        private string DEF_RESTRAINT_PROPER_NAME = "CW8_DEF_RESTRAINT_PROPER_NAME";

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public App() : base()
        {
            BootManager.SetCurrentCulture();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~App()
        {
            this.Dispose();
        }

        /// <summary>
        /// リソース破棄してします。
        /// </summary>
        public void Dispose()
        {
            // Dispose only marks the instance and suppresses finalization. The flag makes repeated
            // calls, including the one from the finalizer, return at once.
            if (this.m_isDispose)
            {
                return;
            }
            this.m_isDispose = true;
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Methods

        private void OnStartup(object sender, StartupEventArgs e)
        {
			// OnStartup is wired to the Startup event in App.xaml. Every later step uses the
			// BootManager built here.
			m_bm = new BootManager(e.Args, this.DEF_RESTRAINT_PROPER_NAME);

            this._Startup();
        }

        private void _Startup()
        {
            UIError uiErr = new UIError();
            bool boolErr = false;

            BootManager.BootType bootType;
            uiErr = m_bm.BootCheck(out bootType);
            if (uiErr.IsError)
            {// 1.起動状態をチェック
                // A second copy of the same program. The alert flag, read and written through
                // BootManager, lets only one copy show the message at a time. After the box is
                // closed, the running window is brought forward and the flag is cleared. boolErr
                // stays false here.
                if (uiErr.ErrorID == UIErrorID.ERROR_HAS_ALREADY_STARTED_SAME_EXE)
                {
                    bool boolIsAlert = false;
                    this.m_bm.GetAlertFlag(out boolIsAlert);
                    if (!boolIsAlert)
                    {
                        this.m_bm.SetAlertFlag(true);
                        this._BootError(uiErr);
                        this.m_bm.SetForegroundWindowEx();
                        this.m_bm.SetAlertFlag(false);
                    }
                }
                else
                {
                    // Any other boot error is shown by _BootError in the closing block.
                    boolErr = true;
                }
            }
            else
            {
				uiErr = this.m_bm.GetDeviceInternalNameFromSelector(out this.m_internalName);
                if (uiErr.IsError)
                {
                    boolErr = true;
                }
                else
                {
                    this.m_mainWindow_Controller = new MainWindow_Controller();
					uiErr = this.m_mainWindow_Controller.Initialize(this.m_internalName);
                    if (uiErr.IsError)
                    {
                        boolErr = true;
                    }
                    else
                    {
                        CarpManager carpManager = MainWindow_Controller.m_carpManager;
                        // An unsupported device stops startup before the splash appears. This
                        // error ID has its own message in _BootError.
                        if (!(carpManager.IsSupportDevice) )
                        {
							uiErr.SetError(ErrorComponentID.UI, UIErrorID.ERROR_LAUNCH_NOT_SUPPORTED);
                            boolErr = true;
                        }
                        else
                        {
                            /* Splash 画面を出す */
                            if (null == m_splash)
                            {
                                // A fresh UIError is made before the splash opens, because
                                // _AsyncRun_Splash writes to it while the splash is shown.
                                this.m_splashErr = new UIError();

                                this.m_splash = new V0100_SplashWindow();
								// Both handlers must be attached before ShowDialog. Loaded starts
								// the wait work, and Closing blocks any close that _SplashClose
								// did not start.
								this.m_splash.Loaded += new RoutedEventHandler(this._splash_Loaded);
								this.m_splash.Closing += new CancelEventHandler(this._splash_Closing);
                                FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                                // The label text is the resource string, a space, then the product
                                // version of the running assembly's file.
                                string message = (Application.Current.FindResource("Splush_v_Label_Version_str") as string) + " " + info.ProductVersion;
                                this.m_splash.SetVersion(message);
                                this.m_splash.SetCopyright(info.LegalCopyright);

                                // ShowDialog blocks here, still pumping messages, until
                                // _SplashClose closes the splash. The camera wait runs inside this
                                // modal loop.
                                this.m_splash.ShowDialog();

                                // Only the customize-support check in _AsyncRun_Splash writes
                                // m_splashErr.
                                if (this.m_splashErr.IsError)
                                {
                                    uiErr = this.m_splashErr;
                                    boolErr = true;
                                }
                            }
                            if (!boolErr)
                            {
                                this.m_mainWindow_Controller.SetStartTransView(this.m_bm.StartTransView);
                                this.m_mainWindow_Controller.Show();
                            }
                        }
                    }
                }
            }

            if (uiErr.IsError)
            {
                // The controller exists only if startup got past the internal-name lookup. It is
                // uninitialized, disposed and then dropped.
                if (null != this.m_mainWindow_Controller)
                {
                    this.m_mainWindow_Controller.Uninitialize();
                    this.m_mainWindow_Controller.Dispose();
                    this.m_mainWindow_Controller = null;
                }

                // uiErr can hold an error while boolErr is false, as in the duplicate-start case.
                // The program still shuts down then, but no second message is shown.
                if (boolErr)
                {
                    this._BootError(uiErr);
                }

                Application.Current.Shutdown();
            }

            return;
        }

        private void _splash_Loaded(object sender, RoutedEventArgs e)
        {
            // The event lets this handler wait until the helper thread is running. The thread uses
            // it only for its first Set, so it is closed right after the wait.
            this.m_waitThread = new ManualResetEvent(false);
			// The helper thread gets a 131072-byte stack (128 * 1024). Its only work is that Set
			// and one blocking Dispatcher.Invoke.
			this.m_threadSplash = new Thread(new ThreadStart(this._Run_Splash), 128 * 1024);
            this.m_threadSplash.Start();

            // Loaded returns once the thread has started. The invoked work then runs on the
            // dispatcher inside ShowDialog's message loop.
            this.m_waitThread.WaitOne();
            this.m_waitThread.Close();
            this.m_waitThread = null;
        }

        private void _splash_Closing(object sender, CancelEventArgs e)
        {
            // A close from the title bar or the keyboard is cancelled.
            if (this.m_isInternalExit == false)
            {
                e.Cancel = true;
            }
        }


        private static readonly object m_asyncObj_Splash = new object();
        public static readonly object m_asyncObj4Splash = new object();

        /// <summary>
        /// Runs on the helper thread. It signals _splash_Loaded first, so that handler can return,
        /// then hands the splash work to the dispatcher.
        /// </summary>
        private void _Run_Splash()
        {
            this.m_waitThread.Set();

            this._AsyncRun_Splash();
            return;
        }

        private void _AsyncRun_Splash()
        {
            // Called from the helper thread, CheckAccess is false. The method then calls itself
            // again through a synchronous Invoke on the UI dispatcher, and the helper thread waits
            // there until the work finishes.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(this._AsyncRun_Splash));
                return;
            }
            CarpManager carp = MainWindow_Controller.m_carpManager;
            #region "マイカメラ関連モードの際、対応デバイスかどうかのチェック"
            // The camera-customization start views need a device that supports them. A failure is
            // written to m_splashErr and skips the waits below, so the splash closes at once and
            // _Startup reports ERROR_CUSTOMIZE_NOT_SUPPORT.
            switch (this.m_bm.StartTransView)
            {
                case StartView.MyCamera_Image:
                case StartView.MyCamera_Sound:
                case StartView.MyCamera_Theme:
                    {
                        if (!(carp.IsSupportMyCamera))
                        {
                            this.m_splashErr.SetError(ErrorComponentID.UI, UIErrorID.ERROR_CUSTOMIZE_NOT_SUPPORT);
                        }
                    }
                    break;
                default:
                    break;
            }
            #endregion
            if (!this.m_splashErr.IsError)
            {
                // Group count and card state are sent to the controller before the waits.
                // GetCardState's out parameter overwrites the initial value.
                CarpManager.MEMORYCARD_STATE card = CarpManager.MEMORYCARD_STATE.NORMARL_CARD;
                int groupCount = carp.GetTotalGroupCount();
                carp.GetCardState(out card);
                this.m_mainWindow_Controller.SetData4Opening(groupCount, card);
                // The fragment wait runs only after transfer matching succeeds, and the device's
                // application mode picks which variant is used. The result of either wait stays in
                // the local err.
                UIError err = carp.Wait4TransMatching();
                if (!err.IsError)
                {
                    if (carp.AppliMode == CarpManager.AppMode.Mode_A)
                    {
                        err = carp.Wait4Fragment();
                    }
                    else
                    {
                        err = carp.Wait4FragmentEx();
                    }
                }
            }

            // Reached on every path, error or not, so ShowDialog in _Startup always returns.
            this._SplashClose();
            return;
        }

        private void _SplashClose()
        {
            // The same dispatcher re-entry as _AsyncRun_Splash. Called from there, it is already
            // on the UI thread.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(this._SplashClose));
                return;
            }

            if (null != this.m_splash)
            {
                // The flag must be set before Close, or _splash_Closing would cancel the close.
                this.m_isInternalExit = true;

                this.m_splash.Close();
            }

            // Pumps pending Windows messages so the splash's closing is handled before this
            // returns.
            System.Windows.Forms.Application.DoEvents();

            return;
        }

        private void _BootError(UIError uiErr)
        {
            String msg = null;
            // Looks up the title, then a message chosen by error ID. Any ID not listed gets the
            // disconnect message.
            String title = Application.Current.FindResource("Window_v_Title_MessageBox_str") as String;
            switch (uiErr.ErrorID)
            {
                case UIErrorID.ERROR_STARTING_ALONE_IS_FAULT:
                    msg = Application.Current.FindResource("ErrorDialog_v_Msg_LaunchDirect_str") as String;
                    break;
                case UIErrorID.ERROR_HAS_ALREADY_STARTED_SAME_EXE:
                    msg = Application.Current.FindResource("ErrorDialog_v_Msg_LaunchDouble_str") as String;
                    break;
                case UIErrorID.ERROR_HAS_ALREADY_STARTED_OTHER_EXE:
                    msg = Application.Current.FindResource("ErrorDialog_v_Msg_LaunchExclusion_str") as String;
                    break;
                case UIErrorID.ERROR_LAUNCH_NOT_SUPPORTED:
                    msg = Application.Current.FindResource("ErrorDialog_v_Msg_LaunchCameraNotSuopprted_str") as String;
                    break;
                case UIErrorID.ERROR_CUSTOMIZE_NOT_SUPPORT:
                    msg = Application.Current.FindResource("ErrorDialog_v_Msg_CustomizeNotSupport_str") as String;
                    break;
                default:
                    msg = Application.Current.FindResource("ErrorDialog_v_Msg_Disconnect_str") as String;
                    break;
            }
            // msg is null when the resource is not a string, and then no box is shown.
            if (msg != null)
            {
                MessageBox.Show(msg, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

    }
}
