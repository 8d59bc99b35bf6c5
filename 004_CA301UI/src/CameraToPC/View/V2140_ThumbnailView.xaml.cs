/*
 * Code-behind for a thumbnail screen. It shows memory card state and image counts from the shared
 * CarpManager, sets the zoom slider from the saved thumbnail size, and hides rotation and setting
 * controls depending on the application mode. On Loaded it sets the first focus, refreshes the
 * camera info pane and applies the mode limits. Menu, about, version and help clicks are forwarded
 * as events. The menu click goes through a worker thread, which hands back to the UI thread
 * through the Dispatcher before raising its event and re-enabling the main window. Show and Hide
 * run storyboards from resources and report completion through ShowCompleted and HideCompleted.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Threading;

using CA301UI.Common;
using CA301UI.CameraToPC.Controller;

namespace CA301UI.CameraToPC.View
{
    /// <summary>
    /// V2140_ThumbnailView.xaml の相互作用ロジック
    /// </summary>
    public partial class V2140_ThumbnailView : UserControl, IViewEx, IDisposable, IProgressController
    {
        #region Field

        //廃棄中フラグ
        private readonly object m_asyncObj_Dispose = new object();
        /// <summary>
        /// Set once by Dispose, and read and written only inside the lock on m_asyncObj_Dispose.
        /// </summary>
        private bool m_isDispose = false;

        /// <summary>
        /// Created for each menu click and closed as soon as the worker signals it, so it is null
        /// between clicks.
        /// </summary>
        private ManualResetEvent m_wait4UIEventAsyncStart;
        /// <summary>
        /// Last menu worker thread; while it is alive, further menu clicks are ignored.
        /// </summary>
        private Thread m_actionThread;

        //Sliderバックアップ
        private double m_bkSliderValue;
        /// <summary>
        /// The 0.5 to 1.0 range matches the stored sizes as fractions of 160 pixels: 80/160 = 0.5
        /// and 120/160 = 0.75.
        /// </summary>
        private double m_bkSliderMinimum = 0.5;
        private double m_bkSliderMaximum = 1.0;

        //スライダー
        private Slider m_slider;
        
        //Menu 
        public event EventHandler SelectedMenuButton;

        /// <summary>
        /// Raised by the about button click.
        /// </summary>
        public event EventHandler SelectedShowSettingViewButton;

        /// <summary>
        /// Raised by the version information menu item.
        /// </summary>
        public event EventHandler SelectedVersionInformationViewButton;

        /// <summary>
        /// Raised by the help menu item.
        /// </summary>
        public event EventHandler SelectedHelpViewButton;

        //IView実装ヘッダ
        public event EventHandler ShowCompleted;
        /// <summary>
        /// Both completion events reach listeners only if a listener existed when Show, Hide or
        /// their no-animation forms ran, because the storyboard handler is hooked only then.
        /// </summary>
        public event EventHandler HideCompleted;

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public V2140_ThumbnailView()
        {
            // Must run first, because the named elements used below are null until the XAML is
            // loaded.
            InitializeComponent();
            
            //Button
            v_MenuButton.Click += new RoutedEventHandler(v_MenuButton_Click);
            v_AboutButton.Click += new RoutedEventHandler(v_AboutButton_Click);
            v_VersionInformationMenuItem.Click += new RoutedEventHandler(v_VersionInformationMenuItem_Click);
            v_HelpMenuItem.Click += new RoutedEventHandler(v_HelpMenuItem_Click);

            // Runs only once, because the handler removes itself on the first focus.
            this.GotFocus += new RoutedEventHandler(V2110_ThumbnailView_GotFocus);
            v_ThumbnailListRadioButton.Loaded += new RoutedEventHandler(v_ThumbnailListRadioButton_Loaded);

            //ロードイベント・ズームスライダー設定
            this.Loaded += new RoutedEventHandler(_Loaded);
            // The inner slider of the zoom control; its range and start value are applied below.
            m_slider = v_ContentsZoomSlider.v_ZoomSlider;
            
            //前回の起動時のサムネイルのサイズで初期化
            AppSettings appSetting = MainWindow_Controller.m_appSettings;

            // Maps the saved size to a slider value, so Pixel_120 gives 0.75. Any other value
            // leaves m_bkSliderValue at 0, which the slider coerces up to its 0.5 minimum.
            switch (appSetting.startThumbnailSize)
            {
                    case AppSettings.ThumbnailSize.Pixel_80:
                        m_bkSliderValue = 0.5;
                        break;
                    case AppSettings.ThumbnailSize.Pixel_120:
                        m_bkSliderValue = 0.75;
                        break;
                    case AppSettings.ThumbnailSize.Pixel_160:
                        m_bkSliderValue = 1.0;
                        break;
                    default:
                        break;
            }

            // The range is set before Value, so the start value is checked against 0.5 to 1.0 and
            // not against the slider's default range.
            m_slider.Minimum = m_bkSliderMinimum;
            m_slider.Maximum = m_bkSliderMaximum;
            m_slider.Value = m_bkSliderValue;
            v_ViewButtonMenu.Visibility = Visibility.Hidden;
            v_ChangeViewToggleButton.Visibility = Visibility.Visible;
        }
        
        #endregion

        #region Method

        /// <summary>廃棄中メソッドです</summary>
        public void Dispose()
        {
            // The lock makes check-and-set one step, so if the UI thread and the menu worker both
            // call this, the flag is set once and the later call returns early.
            lock (m_asyncObj_Dispose)
            {
                if (m_isDispose)
                    return; // 廃棄済み

                m_isDispose = true;
            }
        }

        /// <summary>
        /// プログレスバーの表示を行う
        /// </summary>
        /// <param name="count">カウント</param>
        /// <param name="totalNum">総数</param>
        public void SetProgress(int count, int totalNum)
        {
            // The percent uses integer division, so 3 of 12 gives 25 and 1 of 3 gives 33. totalNum
            // must be nonzero.
            v_ProgressDialogThumbnail.SetProgressState((count * 100) / totalNum, count.ToString(), totalNum.ToString());
        }
        #endregion

        #region Event
        /// <summary>
        /// Loaded イベントハンドラです
        /// </summary>
        /// <param name="sender"> [XAML側指定]</param>
        /// <param name="e"> [XAML側指定]</param>
        private void _Loaded(object sender, RoutedEventArgs e)
        {
            //初回フォーカス追加
            InitViewFocus();

            // Order in Loaded: focus goes first, then the info pane is refreshed, then the mode
            // limits hide controls.
            _UpdateSmallCamInfo();
            LimitFunction();
        }

        #endregion

        #region 共通処理

        /// <summary>
        /// スモールカメラ情報を更新処理
        /// </summary>
        private void _UpdateSmallCamInfo()
        {
            // When called off the UI thread, it re-enters itself synchronously through the
            // Dispatcher and returns, so the pane is only touched on the UI thread.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new dispatcherCtrl(_UpdateSmallCamInfo));
                return;
            }

            int freeSpaceKB;
            double casualGroupCount;
            double totalGroupCount;

            CarpManager carp = MainWindow_Controller.m_carpManager;
            // Capacity comes back in out parameters: free space in KB and two group counts, which
            // are passed straight to the pane.
            carp.GetCardCapacity(out freeSpaceKB, out casualGroupCount, out totalGroupCount);

            v_SmallCameraInfoPane.SetMemoryCardState(_GetSmallCamInfoCardType(), _GetSmallCamInfoCardState());
            v_SmallCameraInfoPane.SetMemoryCardCapacity(freeSpaceKB, casualGroupCount, totalGroupCount);
            // Shows the manager's GetUntransGroupCount value against its GetTotalGroupCount value.
            v_SmallCameraInfoPane.SetImageCount(carp.GetUntransGroupCount(), carp.GetTotalGroupCount());
        }

        private CA301UI.Common.Controls.SmallCameraInfoPane.CardType _GetSmallCamInfoCardType()
        {
            CA301UI.Common.Controls.SmallCameraInfoPane.CardType ret = CA301UI.Common.Controls.SmallCameraInfoPane.CardType.SD;
            CarpManager carp = MainWindow_Controller.m_carpManager;

            // Unknown is shown as SD. An unlisted value also ends as SD, through the default set
            // above.
            switch (carp.CardType)
            {
                case CarpManager.cmCardType.Unknown:
                case CarpManager.cmCardType.Sd:
                    ret = CA301UI.Common.Controls.SmallCameraInfoPane.CardType.SD;
                    break;
                case CarpManager.cmCardType.Cf:
                    ret = CA301UI.Common.Controls.SmallCameraInfoPane.CardType.CF;
                    break;
                case CarpManager.cmCardType.Dv:
                    ret = CA301UI.Common.Controls.SmallCameraInfoPane.CardType.DV;
                    break;
                default:
                    break;
            }

            return ret;
        }

        private CA301UI.Common.Controls.SmallCameraInfoPane.CardState _GetSmallCamInfoCardState()
        {
            CA301UI.Common.Controls.SmallCameraInfoPane.CardState ret = CA301UI.Common.Controls.SmallCameraInfoPane.CardState.Normal;
            CarpManager carp = MainWindow_Controller.m_carpManager;
            CarpManager.MEMORYCARD_STATE memcardstate;
            carp.GetCardState(out memcardstate);

            // Any state outside the three listed keeps the Normal default.
            switch (memcardstate)
            {
                case CarpManager.MEMORYCARD_STATE.NORMARL_CARD:
                    ret = CA301UI.Common.Controls.SmallCameraInfoPane.CardState.Normal;
                    break;
                case CarpManager.MEMORYCARD_STATE.LOCK_CARD:
                    ret = CA301UI.Common.Controls.SmallCameraInfoPane.CardState.Lock;
                    break;
                case CarpManager.MEMORYCARD_STATE.NON_CARD:
                    ret = CA301UI.Common.Controls.SmallCameraInfoPane.CardState.None;
                    break;
                default:
                    break;
            }

            return ret;
        }
        #endregion

        #region UI非同期系処理

        /// <summary>
        /// メニューボタンをクリックされた場合に発生する処理です
        /// </summary>
        /// <param name="sender"> [XAML側指定]</param>
        /// <param name="e"> [XAML側指定]</param>
        private void v_MenuButton_Click(object sender, RoutedEventArgs e)
        {
            //スレッド実行中の場合は何もしない
            if (null != m_actionThread && m_actionThread.IsAlive)
            {
                return; // 非同期重複処理抑止
            }

            // Packs sender and args into one object, so they can pass as a single parameter
            // through Thread.Start and the Dispatcher call.
            UIEventDataWk dData = new UIEventDataWk(sender, e);

            // メインウィンドウを無効化します。
            MainWindow_Controller.SetEnabledMainWindow(false);

            // 非同期スレッド起動
            m_wait4UIEventAsyncStart = new ManualResetEvent(false);
            // 131072 bytes gives this short-lived worker a 128 KB stack.
            m_actionThread = new Thread(_async_v_MenuButton_Click, 131072);  // スタックサイズを指定
            m_actionThread.Start(dData);

            // waitを掛けて非同期メソッドを順次実行状態とします。
            m_wait4UIEventAsyncStart.WaitOne();
            // Reached only after the worker has called Set, so closing the event cannot clash with
            // that Set. The worker's UI work is queued through the Dispatcher and runs after this
            // handler returns.
            m_wait4UIEventAsyncStart.Close();
            m_wait4UIEventAsyncStart = null;
        }

        /// <summary>
        /// このタスクは "async" です
        /// </summary>
        /// <param name="obj"> [指定値 == m_actionThread.Start指定値]</param>
        private void _async_v_MenuButton_Click(object obj)
        {
            // waitを解除し、呼び出し元の処理を続行します。
            m_wait4UIEventAsyncStart.Set();
            // Set must come before the Dispatcher call below. The UI thread stays blocked in
            // WaitOne until Set, so a synchronous Invoke issued first would wait on it forever.
            // Dispose marks the view before the event is raised.
            this.Dispose();

            _uiSync_v_MenuButton_Click(obj);
        }

        /// <summary>
        /// このタスクは "UI（同期）" です
        /// </summary>
        /// <param name="obj"> [指定値 == _async_v_MenuButton_Click指定値]</param>
        private void _uiSync_v_MenuButton_Click(object obj)
        {
            // On the worker thread this branch runs and sends the same data back to the UI thread
            // synchronously.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new dispatcherObj(_uiSync_v_MenuButton_Click), obj);
                return;
            }

            var data = obj as UIEventDataWk;

            // The main window is re-enabled after the event whether or not a listener is attached,
            // which undoes the disable from the click handler.
            if (null != SelectedMenuButton)
            {
                // Forwards the original click args with this view as sender. In the shown flow obj
                // is always the UIEventDataWk built in the click handler.
                SelectedMenuButton(this, data.m_e);
            }

            // メインウィンドウを有効化します。
            MainWindow_Controller.SetEnabledMainWindow(true);
        }
        #endregion

        #region UI同期系処理

        //アプリモードに応じて機能を制限する
        private void LimitFunction()
        {
            // Mode_A hides both rotation grids and the settings view. Mode_B hides only the
            // rotation grids. Mode_C and any other mode leave everything visible.
            CarpManager carp = MainWindow_Controller.m_carpManager;
            //アプリモードを確認
            switch (carp.AppliMode)
            {
                case CarpManager.AppMode.Mode_A:
                    //ロテーション機能を制限②
                    v_RotationLeftGrid.Visibility = Visibility.Hidden;
                    v_RotationRightGrid.Visibility = Visibility.Hidden;
                    v_ChangeSettingView.Visibility = Visibility.Hidden;
                    break;
                case CarpManager.AppMode.Mode_B:
                    //ロテーション機能を制限①
                    v_RotationLeftGrid.Visibility = Visibility.Hidden;
                    v_RotationRightGrid.Visibility = Visibility.Hidden;
                    break;
                case CarpManager.AppMode.Mode_C:
                default:
                    //何もしない
                    break;
            }
        }


        #region サムネイルリストビューのヘッダ部を制御するラジオボタンの制御

        #region Loadedイベント
        /// <summary>
        /// ロード時にチェック状態にする
        /// </summary>
        /// <param name="sender"> [XAML側指定]</param>
        /// <param name="e"> [XAML側指定]</param>
        private void v_ThumbnailListRadioButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Checks the list radio button every time its Loaded event fires, including when it
            // rejoins the visual tree.
            RadioButton radio = (RadioButton)sender;
            radio.IsChecked = true;
        }
        #endregion

        #endregion

        #region ヘルプメニュー制御

        /// <summary>
        /// アバウトボタンをクリックされた場合に発生する処理です
        /// </summary>
        /// <param name="sender"> [XAML側指定]</param>
        /// <param name="e"> [XAML側指定]</param>
        private void v_AboutButton_Click(object sender, RoutedEventArgs e)
        {
            // Forwarded only if someone is subscribed; otherwise the click does nothing.
            if (null != SelectedShowSettingViewButton)
            {
                SelectedShowSettingViewButton(this, e);
            }
        }

        /// <summary>
        /// バージョン情報のメニューアイテムが選択された場合に発生する処理です。
        /// </summary>
        /// <param name="sender"> [XAML側指定]</param>
        /// <param name="e"> [XAML側指定]</param>
        private void v_VersionInformationMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (null != SelectedVersionInformationViewButton)
            {
                SelectedVersionInformationViewButton(this, e);
            }
        }

        /// <summary>
        /// ヘルプメニューアイテムが選択された場合に発生する処理です。
        /// </summary>
        /// <param name="sender"> [XAML側指定]</param>
        /// <param name="e"> [XAML側指定]</param>
        private void v_HelpMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (null != SelectedHelpViewButton)
            {
                SelectedHelpViewButton(this, e);
            }
        }

        #endregion

        /// <summary>
        /// A new delegate instance can remove the subscription, because delegates compare equal by
        /// target and method. Loaded also sets the same focus, so either path gives the tree view
        /// focus.
        /// </summary>
        private void V2110_ThumbnailView_GotFocus(object sender, RoutedEventArgs e)
        {
            //初回ローディング時のみ動作をさせるように無効化
            this.GotFocus -= new RoutedEventHandler(V2110_ThumbnailView_GotFocus);

            //フォーカスに伴う処理を追加
            InitViewFocus();
        }
        #endregion

        #region フォーカス制御

        /// <summary>
        /// ビューのフォーカス初期化
        /// </summary>
        private void InitViewFocus()
        {
            //フォーカスは起動時フォルダツリーへ
            FocusManager.SetFocusedElement(v_ExplorerPane, v_ExplorerPane.v_ExplorerTreeView);
        }
        #endregion

        #region IView 実装

        /// <summary>
        /// The null check only catches a resource that is not a Storyboard. The Completed handler
        /// is removed and then added, so repeated calls leave at most one subscription.
        /// </summary>
        public void Show()
        {
            Storyboard GetStoryboard = this.FindResource("ShowStoryboard") as Storyboard;

            if (GetStoryboard != null)
            {
                if (null != ShowCompleted)
                {
                    GetStoryboard.Completed -= new EventHandler(ShowStoryboard_Completed);
                    GetStoryboard.Completed += new EventHandler(ShowStoryboard_Completed);
                }

                // Begin(this) ties the storyboard to this view, so its named targets resolve
                // within this control.
                GetStoryboard.Begin(this);
            }
        }

        public void Hide()
        {
            Storyboard GetStoryboard = this.FindResource("HideStoryboard") as Storyboard;
            if (GetStoryboard != null)
            {
                if (null != HideCompleted)
                {
                    GetStoryboard.Completed -= new EventHandler(HideStoryboard_Completed);
                    GetStoryboard.Completed += new EventHandler(HideStoryboard_Completed);
                }

                GetStoryboard.Begin(this);
            }
        }

        /// <summary>
        /// Same flow as Show, using a separate storyboard key to show without animation.
        /// </summary>
        public void ShowNoAnimation()
        {
            //アニメーションを指定してしまうと、内部的にResumeされてしまうので、パターンを作成する。
            Storyboard GetStoryboard = this.FindResource("Show_NoAnimation_Storyboard") as Storyboard;

            if (GetStoryboard != null)
            {
                if (null != ShowCompleted)
                {
                    GetStoryboard.Completed -= new EventHandler(ShowStoryboard_Completed);
                    GetStoryboard.Completed += new EventHandler(ShowStoryboard_Completed);
                }

                GetStoryboard.Begin(this);
            }
        }

        /// <summary>
        /// Same flow as Hide, using a separate storyboard key to hide without animation.
        /// </summary>
        public void HideNoAnimation()
        {
            //アニメーションを指定してしまうと、内部的にResumeされてしまうので、パターンを作成する。
            Storyboard GetStoryboard = this.FindResource("Hide_NoAnimation_Storyboard") as Storyboard;
            if (GetStoryboard != null)
            {
                if (null != HideCompleted)
                {
                    GetStoryboard.Completed -= new EventHandler(HideStoryboard_Completed);
                    GetStoryboard.Completed += new EventHandler(HideStoryboard_Completed);
                }

                GetStoryboard.Begin(this);
            }
        }

        /// <summary>
        /// Passes on the storyboard's own sender and args, not this view.
        /// </summary>
        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (null != ShowCompleted)
            {
                ShowCompleted(sender, e);
            }
        }

        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (null != HideCompleted)
            {
                HideCompleted(sender, e);
            }
        }

        #endregion

        #region IController 実装

        /// <summary>
        /// Left empty; SetData likewise does nothing.
        /// </summary>
        public void SetController()
        {
            //abstractなIController世代で作成されていないため、実装出来ません。
        }

        public void SetData()
        {
            //abstractなIController世代で作成されていないため、実装出来ません。
        }

        /// <summary>
        /// Returns this instance, so callers can host the view as a UserControl.
        /// </summary>
        public UserControl GetControl()
        {
            return this;
        }

        #endregion

        #region ローカル クラス

        /// <summary>
        /// VxUI間委譲用イベントパラメータ
        /// </summary>
        private class UIEventDataWk
        {
            /// <summary>
            /// Public fields that the worker and UI methods read directly; only m_e is used when
            /// the menu event is raised.
            /// </summary>
            public object m_sender = null;
            public RoutedEventArgs m_e = null;

            public UIEventDataWk(object sender, RoutedEventArgs e)
            {
                m_sender = sender;
                m_e = e;
            }
        }

        #endregion
    }
}
