/*
 * Code-behind for the thumbnail view. It sets the zoom slider from the app settings and, once
 * loaded, fills the small card-info pane and hides actions the current app mode or card cannot
 * use. It forwards the about, version and help clicks as events. The menu button runs a worker
 * thread that marks the view disposed, then raises SelectedMenuButton back on the UI thread while
 * the main window stays disabled. It also plays the show and hide storyboards and reports their
 * completion through ShowCompleted and HideCompleted.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Windows.Interop;

using CA301UI.Common.Controls;
using CA301UI.Common;
using System.Windows.Media.Animation;


namespace CA301UI.OrganizeImages.View
{
    /// <summary>
    /// V1140_ThumbnailView.xaml の相互作用ロジック
    /// </summary>
    public partial class V1140_ThumbnailView : UserControl, IViewEx, IDisposable, IProgressController
    {
        /// <summary>
        /// 一時オブジェクト
        /// </summary>
        class UIEventDataWk
        {
            public UIEventDataWk(object sender, RoutedEventArgs e)
            {
                m_sender = sender;
                m_e = e;
            }
            public object m_sender;
            public RoutedEventArgs m_e;
        }

        /// <summary>
        /// 破棄用排他オブジェクト
        /// </summary>
        private readonly object m_asyncObj_Dispose = new object();
        /// <summary>
        /// 破棄フラグ（true:破棄済み / false:未破棄）
        /// </summary>
        private bool m_isDispose = false;

        /// <summary>
        /// UIイベント非同期処理待機用
        /// </summary>
        private ManualResetEvent m_wait4UIEventAsyncStart = null;
        /// <summary>
        /// UIイベント非同期処理用
        /// </summary>
        private Thread m_actionThread = null;

        /// <summary>
        /// 「画面を切り替える」ボタンを押下した時の通知ハンドラ
        /// </summary>
        /// 
        public event EventHandler SelectedMenuButton;

        /// <summary>
        /// Slider range 0.5 to 1 matches the three setting sizes as a fraction of 160 px: 0.5 → 80,
        /// 0.75 → 120, 1 → 160.
        /// </summary>
        private double m_bkSliderMinimum = 0.5;
        private double m_bkSliderMaximum = 1;
        /// <summary>
        /// Stays 0 if the setting matches none of the cases; the slider then coerces it up to the
        /// 0.5 minimum.
        /// </summary>
        private double m_bkSliderValue;
        private Slider m_slider;

        public event EventHandler SelectedShowSettingViewButton;

        public event EventHandler SelectedVersionInformationViewButton;

        public event EventHandler SelectedHelpViewButton;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public V1140_ThumbnailView()
        {
            InitializeComponent();

            /// メニューボタン押下
            v_MenuButton.Click += new RoutedEventHandler(v_MenuButton_Click);

            // アバウトボタンの押下
            v_AboutButton.Click += new RoutedEventHandler(v_AboutButton_Click);

            // バージョン情報メニューの選択
            v_VersionInformationMenuItem.Click += new RoutedEventHandler(v_VersionInformationMenuItem_Click);

            // ヘルプメニューの選択
            v_HelpMenuItem.Click += new RoutedEventHandler(v_HelpMenuItem_Click);

            /// 起動時のフォーカス対策
            this.GotFocus += new RoutedEventHandler(V1100_ThumbnailView_GotFocus);

            v_ThumbnailListRadioButton.Loaded += new RoutedEventHandler(v_ThumbnailListRadioButton_Loaded);

            /// レイアウト設定
            this.Loaded += new RoutedEventHandler(_Loaded);

            //** [ThermbnailSize] **
            m_slider = v_ContentsZoomSlider.v_ZoomSlider;
            AppSettings setting = MainWindow_Controller.m_appSettings;
            switch (setting.startThumbnailSize)
            {
                case AppSettings.ThumbnailSize.Pixel_80:
                    m_bkSliderValue = 0.5;
                    break;
                case AppSettings.ThumbnailSize.Pixel_120:
                    m_bkSliderValue = 0.75;
                    break;
                case AppSettings.ThumbnailSize.Pixel_160:
                    m_bkSliderValue = 1;
                    break;
            }

            m_slider.Minimum = m_bkSliderMinimum;
            m_slider.Maximum = m_bkSliderMaximum;
            m_slider.Value = m_bkSliderValue;
            //** [ThermbnailSize] **

            // 表示 / 非表示
            v_ViewButtonMenu.Visibility = System.Windows.Visibility.Collapsed;
            v_ChangeViewToggleButton.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 完成品のDisposeメソッド解放
        /// </summary>
        /// 
        public void Dispose()
        {
            // The lock makes the check-and-set atomic: only the first caller, on any thread, sets
            // the flag, and every later call returns early.
            lock (m_asyncObj_Dispose)
            {
                if (m_isDispose) return;
                m_isDispose = true;
            }


        }

        /// <summary>
        /// プログレスバー更新
        /// </summary>
        /// <param name="count">取得済み件数</param>
        /// <param name="totalNum">取得対象合計件数</param>
        public void SetProgress(int count, int totalNum)
        {
            // Percent uses integer division after multiplying, so it truncates: count 3 of 7 gives
            // 300 / 7 = 42. A totalNum of 0 throws DivideByZeroException.
            CA301UI.Common.Controls.ProgressDialogThumbnail contorol = this.v_ProgressDialogThumbnail;
            contorol.SetProgressState((count * 100 / totalNum), count.ToString(), totalNum.ToString());
        }

        /// <summary>
        /// レイアウト設定
        /// </summary>
        private void _Loaded(object sender, RoutedEventArgs e)
        {
            // Runs after the visual tree is ready, so the explorer tree exists to receive focus,
            // and the card pane and button visibility reflect the manager's state at load time.
            InitViewFocus();

            _UpdateSmallCamInfo();

            LimitFunction();
        }

        #region -- privateメソッド --
        /// <summary>
        /// カメラまたはSDカードの情報を画面左上の小さな領域に表示（更新）
        /// </summary>
        private void _UpdateSmallCamInfo()
        {
            // RCONT SDK call-back event の通知なので、UI スレッドの場合には直接メイン表示の更新へ処理を渡す
            // UI スレッドでない場合は、UI スレッドから呼び直し
            if (!this.CheckAccess())
            {
                // Invoke is synchronous, so a background caller blocks until the UI thread has
                // rerun this method and the pane is updated.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new dispatcherCtrl(_UpdateSmallCamInfo));
                return;
            }

            // タイトルバーを現在のメディア情報に基づいて更新
            int cardSize;
            double cardRemainSize, cardRemainRatio;
            var cMgr = MainWindow_Controller.m_carpManager;

            // カード容量の取得
            cMgr.GetCardCapacity(out cardSize, out cardRemainSize, out cardRemainRatio);

            //  小さい撮影情報の更新
            v_SmallCameraInfoPane.SetMemoryCardState(_GetSmallCamInfoCardType(), _GetSmallCamInfoCardState());
            v_SmallCameraInfoPane.SetMemoryCardCapacity(cardSize, cardRemainSize, cardRemainRatio);
            v_SmallCameraInfoPane.SetImageCount(cMgr.GetUntransGroupCount(), cMgr.GetTotalGroupCount());
        }

        /// <summary>
        /// 小さい画面の表示（カード種類）
        /// </summary>
        private SmallCameraInfoPane.CardType _GetSmallCamInfoCardType()
        {
            // SD is the fallback, so both Unknown and any card type not listed below display as
            // SD.
            var type = SmallCameraInfoPane.CardType.SD;

            var mgr = MainWindow_Controller.m_carpManager;
            switch (mgr.CardType)
            {
                case CarpManager.cmCardType.Unknown:
                case CarpManager.cmCardType.Sd:
                    type = SmallCameraInfoPane.CardType.SD;
                    break;
                case CarpManager.cmCardType.Cf:
                    type = SmallCameraInfoPane.CardType.CF;
                    break;
                case CarpManager.cmCardType.Dv:
                    type = SmallCameraInfoPane.CardType.DV;
                    break;
            }

            return type;
        }

        /// <summary>
        /// 小さい画面の表示（カードの状態）
        /// </summary>
        private SmallCameraInfoPane.CardState _GetSmallCamInfoCardState()
        {
            // Normal is the fallback for any state not listed below.
            SmallCameraInfoPane.CardState cardState = SmallCameraInfoPane.CardState.Normal;

            var mgr = MainWindow_Controller.m_carpManager;
            CarpManager.MEMORYCARD_STATE state;
            mgr.GetCardState(out state);

            switch (state)
            {
                case CarpManager.MEMORYCARD_STATE.NORMARL_CARD:
                    cardState = SmallCameraInfoPane.CardState.Normal;
                    break;
                case CarpManager.MEMORYCARD_STATE.LOCK_CARD:
                    cardState = SmallCameraInfoPane.CardState.Lock;
                    break;
                case CarpManager.MEMORYCARD_STATE.NON_CARD:
                    cardState = SmallCameraInfoPane.CardState.None;
                    break;
            }

            return cardState;
        }

        #region -- UIイベントハンドラ --
        /// <summary>
        /// メニューボタン押下
        /// </summary>
        /// <param name="sender">イベント通知元</param>
        /// <param name="e">通知イベント</param>
        /// <remarks>外部へ通知用</remarks>
        private void v_MenuButton_Click(object sender, RoutedEventArgs e)
        {
            // A menu press that arrives while the previous worker is still alive is dropped, so
            // only one menu action runs at a time.
            if (m_actionThread != null && m_actionThread.IsAlive == true)
            {
                // 起動中の場合は無視する
                return;
            }
            
            UIEventDataWk uiEventData = new UIEventDataWk(sender, e);
            // The main window stays disabled from here until _uiSync_v_MenuButton_Click re-enables
            // it on the UI thread.
            MainWindow_Controller.SetEnabledMainWindow(false);

            m_wait4UIEventAsyncStart = new System.Threading.ManualResetEvent(false);

            // 処理スレッド生成
            m_actionThread = new Thread(_async_v_MenuButton_Click, 131072);

            // スレッド起動
            m_actionThread.Start(uiEventData);

            // 完全起動完了待ち
            m_wait4UIEventAsyncStart.WaitOne();
            m_wait4UIEventAsyncStart.Close();
            m_wait4UIEventAsyncStart = null;
        }

        /// <summary>
        /// メニューボタン押下の実処理
        /// </summary>
        /// <param name="obj"></param>
        private void _async_v_MenuButton_Click(object obj)
        {
            // スレッド起動
            m_wait4UIEventAsyncStart.Set();

            // 破棄
            Dispose();

            // それ以外の処理は、一度UIスレッドで再度呼ぶ（子スレッドで実行すると、スレッド不整合エラー：0x80070057が発生）
            _uiSync_v_MenuButton_Click(obj);
        }

        /// <summary>
        /// 破棄＆メニューボタン押下の実処理
        /// </summary>
        /// <param name="obj"></param>
        private void _uiSync_v_MenuButton_Click(object obj)
        {
            // Called from the worker thread, so this takes the Invoke branch and reruns itself on
            // the UI thread. The worker waits there until the event is raised and the window is
            // re-enabled.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new dispatcherObj(_uiSync_v_MenuButton_Click), obj);
                return;
            }

            UIEventDataWk uiEventData = obj as UIEventDataWk;

            if (this.SelectedMenuButton != null)
            {
                // Forwards the original RoutedEventArgs captured at the click, with this view as
                // sender.
                this.SelectedMenuButton(this, uiEventData.m_e);
            }

            MainWindow_Controller.SetEnabledMainWindow(true);
        }

        private void LimitFunction()
        {
            var mgr = MainWindow_Controller.m_carpManager;

            switch (mgr.AppliMode)
            {
                // Mode_A hides rotate, protect and the setting-view switch. Mode_B hides rotate,
                // protect and delete. Mode_C, and any mode not listed, keeps everything visible.
                case CarpManager.AppMode.Mode_A://個人アプリ
                    v_RotationLeftGrid.Visibility = System.Windows.Visibility.Collapsed;
                    v_RotationRightGrid.Visibility = System.Windows.Visibility.Collapsed;
                    v_ProtectActionGrid.Visibility = System.Windows.Visibility.Collapsed;
                    v_ChangeSettingView.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case CarpManager.AppMode.Mode_B://アミューズアプリ
                    v_RotationLeftGrid.Visibility = System.Windows.Visibility.Collapsed;
                    v_RotationRightGrid.Visibility = System.Windows.Visibility.Collapsed;
                    v_ProtectActionGrid.Visibility = System.Windows.Visibility.Collapsed;
                    v_DeleteActionGrid.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case CarpManager.AppMode.Mode_C://ニコニコアプリ
                    break;
                
            }

            // Checked after the mode switch, so a manager without delete support hides delete in
            // every mode.
            if (!mgr.IsSupportDelete)
            {
                v_DeleteActionGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 初期表示のみSelectedより始める処理
        /// </summary>
        private void v_ThumbnailListRadioButton_Loaded(object sender, RoutedEventArgs e)
        {
            RadioButton button = sender as RadioButton;
            // Sets the radio button checked on each Loaded, which WPF can raise again when the
            // control re-enters the visual tree, so the list view starts selected every time.
            button.IsChecked = true;
        }

        /// <summary>
        /// アバウトボタンの押下
        /// </summary>
        private void v_AboutButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedShowSettingViewButton != null)
            {
                this.SelectedShowSettingViewButton(this, e);
            }
        }

        /// <summary>
        /// バージョン情報メニューの選択
        /// </summary>
        private void v_VersionInformationMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedVersionInformationViewButton != null)
            {
                this.SelectedVersionInformationViewButton(this, e);
            }
        }

        /// <summary>
        /// ヘルプメニューの選択
        /// </summary>
        private void v_HelpMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedHelpViewButton != null)
            {
                this.SelectedHelpViewButton(this, e);
            }
        }

        /// <summary>
        /// 起動時必要なFocus処理
        /// </summary>
        private void V1100_ThumbnailView_GotFocus(object sender, RoutedEventArgs e)
        {
            // Removal works with a new delegate because delegates compare equal by target and
            // method.
            this.GotFocus -= new RoutedEventHandler(V1100_ThumbnailView_GotFocus);
            InitViewFocus();
        }
        #endregion //- UIイベントハンドラ --

        /// <summary>
        /// エクスプローラーのツリーへフォーカスを設定
        /// </summary>
        private void InitViewFocus()
        {
            // Sets the tree as the focused element within the explorer pane's focus scope.
            FocusManager.SetFocusedElement(v_ExplorerPane, v_ExplorerPane.v_ExplorerTreeView);
        }
    #endregion //- privateメソッド --
        #region -- view interface --

        /// <summary>
        /// 画面の移動
        /// </summary>
        public void Show()
        {
            // FindResource throws if the key is missing entirely, so the null check only covers a
            // resource that is not a Storyboard.
            Storyboard storyboard = this.FindResource("ShowStoryboard") as Storyboard;
            if (storyboard != null)
            {
                if (this.ShowCompleted != null)
                {
                    // The storyboard resource is reused across calls, so removing before adding
                    // keeps at most one registration of the completion handler. It is attached
                    // only when someone listens to ShowCompleted.
                    storyboard.Completed -= new EventHandler(this.ShowStoryboard_Completed);
                    storyboard.Completed += new EventHandler(this.ShowStoryboard_Completed);
                }
                storyboard.Begin(this);
            }
            return;
        }

        /// <summary>
        /// 画面を閉じる
        /// </summary>
        public void Hide()
        {
            Storyboard storyboard = this.FindResource("HideStoryboard") as Storyboard;
            if (storyboard != null)
            {
                if (this.HideCompleted != null)
                {
                    storyboard.Completed -= new EventHandler(this.HideStoryboard_Completed);
                    storyboard.Completed += new EventHandler(this.HideStoryboard_Completed);
                }
                // Begin(this) resolves the storyboard's targets against this control. Completion
                // is reported through HideStoryboard_Completed only if a handler was attached
                // above.
                storyboard.Begin(this);
            }
            return;
        }

        /// <summary>
        /// Same flow as Show but with the no-animation storyboard, reporting completion through the
        /// same ShowCompleted event.
        /// </summary>
        public void ShowNoAnimation()
        {
            Storyboard storyboard = this.FindResource("Show_NoAnimation_Storyboard") as Storyboard;
            if (storyboard != null)
            {
                if (this.ShowCompleted != null)
                {
                    storyboard.Completed -= new EventHandler(this.ShowStoryboard_Completed);
                    storyboard.Completed += new EventHandler(this.ShowStoryboard_Completed);
                }
                storyboard.Begin(this);
            }
            return;
        }

        /// <summary>
        /// Same flow as Hide but with the no-animation storyboard, reporting completion through
        /// HideCompleted.
        /// </summary>
        public void HideNoAnimation()
        {
            Storyboard storyboard = this.FindResource("Hide_NoAnimation_Storyboard") as Storyboard;
            if (storyboard != null)
            {
                if (this.HideCompleted != null)
                {
                    storyboard.Completed -= new EventHandler(this.HideStoryboard_Completed);
                    storyboard.Completed += new EventHandler(this.HideStoryboard_Completed);
                }
                storyboard.Begin(this);
            }
            return;
        }

        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.ShowCompleted != null)
            {
                // Passes on the storyboard's own sender, not this view.
                this.ShowCompleted(sender, e);
            }
        }

        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.HideCompleted != null)
            {
                this.HideCompleted(sender, e);
            }
        }

        /// <summary>
        /// Empty implementations: the view needs no controller or data setup.
        /// </summary>
        public void SetController()
        {
        }

        public void SetData()
        {
        }

        public System.Windows.Controls.UserControl GetControl()
        {
            return this;
        }

        public event EventHandler ShowCompleted;

        public event EventHandler HideCompleted;
        #endregion
    }
}
