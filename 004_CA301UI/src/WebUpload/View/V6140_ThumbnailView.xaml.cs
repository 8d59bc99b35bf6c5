/*
 * Drives a WPF thumbnail screen. The constructor wires button and menu clicks and sets the zoom
 * slider from the app settings. On load the view focuses the explorer tree, fills the small camera
 * info pane from the shared CarpManager, and hides the setting view in one app mode. Clicks are
 * passed outward by raising the view's events; the menu button goes through a worker thread that
 * marks the view disposed and then raises SelectedMenuButton on the UI thread, with the main
 * window disabled in between. Show and Hide run storyboards from the control's resources and
 * forward their completion to ShowCompleted and HideCompleted.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CA301UI.Common.Controls;
using System.Threading;
using CA301UI.Common;
using CA301UI.WebUpload.Controller;

namespace CA301UI.WebUpload.View
{
    /// <summary>
    /// V6140_ThumbnailView.xaml の相互作用ロジック
    /// </summary>
    public partial class V6140_ThumbnailView : UserControl, IViewEx, IProgressController
    {
        /// <summary>
        /// Carries a click's sender and arguments through Thread.Start, which takes a single
        /// object, so the worker can hand the RoutedEventArgs on to SelectedMenuButton listeners.
        /// </summary>
        private class UIEventDataWk
        {
            public UIEventDataWk(Object sender, RoutedEventArgs e)
            {
                m_sender = sender;
                m_e = e;
            }

            public Object m_sender;
            public RoutedEventArgs m_e;
        }

        public event EventHandler SelectedMenuButton = null;

        public event EventHandler SelectedShowSettingViewButton = null;

        public event EventHandler SelectedVersionInformationViewButton = null;

        public event EventHandler SelectedHelpViewButton = null;

        #region IViewEx メンバ

        public event EventHandler ShowCompleted = null;

        public event EventHandler HideCompleted = null;

        #endregion

        #region IDisposable メンバ

        /// <summary>
        /// Lock object guarding m_isDispose, so concurrent Dispose calls agree on a single first
        /// caller.
        /// </summary>
        private readonly Object m_asyncObj_Dispose = new object();

        /// <summary>
        /// Only sets m_isDispose; any later call returns at the check without doing anything else.
        /// </summary>
        public void Dispose()
        {
            lock (m_asyncObj_Dispose)
            {
                if (m_isDispose == true)
                {
                    return;
                }
                m_isDispose = true;
            }
        }

        #endregion

        #region IProgressController メンバ

        public void SetProgress(int count, int totalNum)
        {
            // Integer percentage: count 3 of totalNum 8 gives 300 / 8 = 37. Callers must pass a
            // nonzero totalNum, since integer division by zero throws.
            v_ProgressDialogThumbnail.SetProgressState(count * 100 / totalNum, count.ToString(), totalNum.ToString());
        }

        #endregion

        //メンバ変数----------------------------------------------------------

        private bool m_isDispose;

        /// <summary>
        /// Created for each menu click and closed once the worker has signalled that it started; it
        /// is null outside that window.
        /// </summary>
        private ManualResetEvent m_wait4UIEventAsyncStart;

        /// <summary>
        /// Last worker started by the menu button; it is checked so that a click while it is still
        /// alive is ignored.
        /// </summary>
        private Thread m_actionThread;

        private double m_bkSliderValue;

        private Slider m_slider;

        /// <summary>
        /// The slider range is 0.5 to 1, matching the values chosen for the smallest and largest
        /// thumbnail sizes below.
        /// </summary>
        private double m_bkSliderMinimum = 0.5;

        private double m_bkSliderMaximum = 1;

        //constructor method--------------------------------------------------

        public V6140_ThumbnailView()
        {
            InitializeComponent();

            this.v_MenuButton.Click += new RoutedEventHandler(v_MenuButton_Click);
            this.v_AboutButton.Click += new RoutedEventHandler(v_AboutButton_Click);
            this.v_VersionInformationMenuItem.Click += new RoutedEventHandler(v_VersionInformationMenuItem_Click);
            this.v_HelpMenuItem.Click += new RoutedEventHandler(v_HelpMenuItem_Click);

            // Removed again by the handler itself, so it runs only on the first focus.
            this.GotFocus += new RoutedEventHandler(V6100_ThumbnailView_GotFocus);

            this.v_ThumbnailListRadioButton.Loaded += new RoutedEventHandler(v_ThumbnailListRadioButton_Loaded);
            this.Loaded += new RoutedEventHandler(_Loaded);

            //---- pj.web転送台対応 Start ----//
            //スライダー親ウィンドウのコントロール取得
            this.m_slider = this.v_ContentsZoomSlider.v_ZoomSlider;

            AppSettings appsetting = MainWindow_Controller.m_appSettings;
            // Each slider value is the pixel size over 160, e.g. 120 / 160 = 0.75. A size matching
            // no case leaves the value at 0, which WPF coerces up to the 0.5 minimum.
            switch (appsetting.startThumbnailSize)
            {
                case AppSettings.ThumbnailSize.Pixel_80:
                    this.m_bkSliderValue = 0.5;
                    break;
                case AppSettings.ThumbnailSize.Pixel_120:
                    this.m_bkSliderValue = 0.75;
                    break;
                case AppSettings.ThumbnailSize.Pixel_160:
                    this.m_bkSliderValue = 1;
                    break;
            }
            // The slider bounds are set before its value is assigned.
            this.m_slider.Minimum = m_bkSliderMinimum;  //0.5
            this.m_slider.Maximum = m_bkSliderMaximum;  //1
            this.m_slider.Value = m_bkSliderValue;

            //ビューボタンのデフォルト値設定
            this.v_ViewButtonMenu.Visibility = Visibility.Hidden;             //右上の表示メニューバーを非表示
            this.v_ChangeViewToggleButton.Visibility = Visibility.Visible;  //右上の表示切替ボタン(縦並びと横並び)のボタンを表示

            //---- pj.web転送台対応 End ----//
        }

        //private methods-----------------------------------------------------
        private void _Loaded(Object sender, RoutedEventArgs e)
        {
            // ファイルビューへフォーカスを設定
            InitViewFocus();

            // Runs after focus is set, so the info pane and the mode limits are applied once the
            // control is in the tree.
            _UpdateSmallCamInfo();

            LimitFunction();
        }

        private void _UpdateSmallCamInfo()
        {
            if (this.CheckAccess() == false)
            {
                // Invoke is synchronous, so a caller on another thread waits until the pane has
                // been updated on the UI thread.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(_UpdateSmallCamInfo));
                return;
            }

            // メモリカードの容量状態取得
            Int32 cardCapacity;
            Double totalSize;
            Double freeSize;
            CarpManager carpMng = MainWindow_Controller.m_carpManager;
            // The capacity values come back through out parameters and go to the pane as they are,
            // while type and state are first mapped to the pane's own enums.
            carpMng.GetCardCapacity(out cardCapacity, out totalSize, out freeSize);
            v_SmallCameraInfoPane.SetMemoryCardState(_GetSmallCamInfoCardType(), _GetSmallCamInfoCardState());
            v_SmallCameraInfoPane.SetMemoryCardCapacity(cardCapacity, totalSize, freeSize);

            // 残りの枚数を設定
            v_SmallCameraInfoPane.SetImageCount(carpMng.GetUntransGroupCount(), carpMng.GetTotalGroupCount());
        }

        private CA301UI.Common.Controls.SmallCameraInfoPane.CardType _GetSmallCamInfoCardType()
        {
            // カード種類の更新
            SmallCameraInfoPane.CardType cardtype = SmallCameraInfoPane.CardType.SD;
            CarpManager carpMng = MainWindow_Controller.m_carpManager;
            switch (carpMng.CardType)
            {
                // An unknown card is displayed as SD, the same as the default.
                case CarpManager.cmCardType.Unknown:
                case CarpManager.cmCardType.Sd:
                    cardtype = SmallCameraInfoPane.CardType.SD;
                    break;

                case CarpManager.cmCardType.Cf:
                    cardtype = SmallCameraInfoPane.CardType.CF;
                    break;

                case CarpManager.cmCardType.Dv:
                    cardtype = SmallCameraInfoPane.CardType.DV;
                    break;
            }

            return cardtype;
        }

        private CA301UI.Common.Controls.SmallCameraInfoPane.CardState _GetSmallCamInfoCardState()
        {
            // カード状態の更新
            SmallCameraInfoPane.CardState cardstate = SmallCameraInfoPane.CardState.Normal;
            CarpManager carpMng = MainWindow_Controller.m_carpManager;

            CarpManager.MEMORYCARD_STATE state;
            carpMng.GetCardState(out state);

            // Any state not listed keeps the Normal default.
            switch (state)
            {
                case CarpManager.MEMORYCARD_STATE.NORMARL_CARD:
                    cardstate = SmallCameraInfoPane.CardState.Normal;
                    break;
                case CarpManager.MEMORYCARD_STATE.LOCK_CARD:
                    cardstate = SmallCameraInfoPane.CardState.Lock;
                    break;
                case CarpManager.MEMORYCARD_STATE.NON_CARD:
                    cardstate = SmallCameraInfoPane.CardState.None;
                    break;
            }
            return cardstate;
        }

        private void v_MenuButton_Click(Object sender, RoutedEventArgs e)
        {
            // Ignores the click while an earlier worker is still running, so only one menu action
            // runs at a time.
            if (m_actionThread != null)
            {
                if (m_actionThread.IsAlive == true)
                {
                    return;
                }
            }

            UIEventDataWk data_wk = new UIEventDataWk(sender, e);

            // The main window stays disabled from here until _uiSync_v_MenuButton_Click re-enables
            // it after the listeners return.
            MainWindow_Controller.SetEnabledMainWindow(false);

            m_wait4UIEventAsyncStart = new ManualResetEvent(false);
            // The worker gets a 128 KB stack.
            m_actionThread = new Thread(_async_v_MenuButton_Click, 128 * 1024);
            m_actionThread.Start(data_wk);
            // The UI thread blocks until the worker calls Set. The event is closed only after
            // that, so Set never hits a closed handle.
            m_wait4UIEventAsyncStart.WaitOne();
            m_wait4UIEventAsyncStart.Close();
            m_wait4UIEventAsyncStart = null;
        }

        private void _async_v_MenuButton_Click(Object obj)
        {
            m_wait4UIEventAsyncStart.Set();

            // Marks the view disposed before the listeners are told about the menu press.
            this.Dispose();

            _uiSync_v_MenuButton_Click(obj);
        }

        private void _uiSync_v_MenuButton_Click(Object obj)
        {
            if (this.CheckAccess() == false)
            {
                // Re-enters this method on the UI thread; the worker thread blocks until it
                // finishes.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherObj(_uiSync_v_MenuButton_Click), obj);
                return;
            }
            UIEventDataWk data_wk = obj as UIEventDataWk;

            // The main window is re-enabled after this block whether or not any listener is
            // attached.
            if (SelectedMenuButton != null)
            {
                SelectedMenuButton(this, data_wk.m_e);
            }

            // ウィンドウ操作が可能であることを設定
            MainWindow_Controller.SetEnabledMainWindow(true);
        }

        private void LimitFunction()
        {
            CarpManager carpMng = MainWindow_Controller.m_carpManager;

            // Mode_A hides the setting view control; Mode_B, Mode_C and other modes leave it as
            // built.
            switch (carpMng.AppliMode)
            {
                case CarpManager.AppMode.Mode_A:
                    v_ChangeSettingView.Visibility = Visibility.Hidden;
                    break;
                case CarpManager.AppMode.Mode_B:
                case CarpManager.AppMode.Mode_C:
                    break;
                default:
                    break;
            }
        }

        private void v_ThumbnailListRadioButton_Loaded(Object sender, RoutedEventArgs e)
        {
            RadioButton rBtn = sender as RadioButton;
            // Checks the thumbnail list button each time it is loaded, so the list layout is
            // selected by default.
            rBtn.IsChecked = true;
        }

        private void v_AboutButton_Click(Object sender, RoutedEventArgs e)
        {
            // The About button raises SelectedShowSettingViewButton, not an about event.
            if (this.SelectedShowSettingViewButton != null)
            {
                this.SelectedShowSettingViewButton(this, e);
            }
        }

        /// <summary>
        /// バージョン情報表示ボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_VersionInformationMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedVersionInformationViewButton != null)
            {
                this.SelectedVersionInformationViewButton(this, e);
            }
        }

        /// <summary>
        /// ヘルプボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_HelpMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedHelpViewButton != null)
            {
                this.SelectedHelpViewButton(this, e);
            }
        }

        /// <summary>
        /// コントロールが最初にフォーカスを受け取った時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void V6100_ThumbnailView_GotFocus(object sender, RoutedEventArgs e)
        {
            // イベントハンドラ削除
            this.GotFocus -= new RoutedEventHandler(V6100_ThumbnailView_GotFocus);

            // プリズム起動後、画面上でTabを押下すると「EFMC0003」が発生しないように、ファイルビューにフォーカスを設定
            InitViewFocus();
        }

        /// <summary>
        /// ファイルビューへフォーカスを設定
        /// </summary>
        private void InitViewFocus()
        {
            // Sets the tree view as the focused element within v_ExplorerPane's focus scope.
            System.Windows.Input.FocusManager.SetFocusedElement(v_ExplorerPane, v_ExplorerPane.v_ExplorerTreeView);
        }

        public void Show()
        {
            Storyboard storyboard = this.FindResource("ShowStoryboard") as Storyboard;
            if (storyboard != null)
            {
                if (this.ShowCompleted != null)
                {
                    // Removing before adding keeps a single subscription across repeated calls,
                    // since delegates for the same method and target compare equal. When
                    // ShowCompleted has no listeners, no handler is attached at all.
                    storyboard.Completed -= new EventHandler(ShowStoryboard_Completed);
                    storyboard.Completed += new EventHandler(ShowStoryboard_Completed);
                }
                // Begin(this) runs the storyboard against this control, so its targets resolve in
                // this view's namescope.
                storyboard.Begin(this);
            }
        }

        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.ShowCompleted != null)
            {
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

        public void Hide()
        {
            Storyboard storyboard = this.FindResource("HideStoryboard") as Storyboard;
            if (storyboard != null)
            {
                // Same remove-then-add pattern as Show, keeping HideStoryboard_Completed attached
                // at most once.
                if (this.HideCompleted != null)
                {
                    storyboard.Completed -= new EventHandler(HideStoryboard_Completed);
                    storyboard.Completed += new EventHandler(HideStoryboard_Completed);
                }

                storyboard.Begin(this);
            }
        }

        public void ShowNoAnimation()
        {
            // The no-animation storyboards report completion through the same handlers as the
            // animated ones.
            Storyboard storyboard = this.FindResource("Show_NoAnimation_Storyboard") as Storyboard;
            if (storyboard != null)
            {                
                if (this.ShowCompleted != null)
                {
                    storyboard.Completed -= new EventHandler(ShowStoryboard_Completed);
                    storyboard.Completed += new EventHandler(ShowStoryboard_Completed);
                }
                storyboard.Begin(this);
            }
        }

        public void HideNoAnimation()
        {
            Storyboard storyboard = this.FindResource("Hide_NoAnimation_Storyboard") as Storyboard;
            if (storyboard != null)
            {
                if (this.HideCompleted != null)
                {
                    storyboard.Completed -= new EventHandler(HideStoryboard_Completed);
                    storyboard.Completed += new EventHandler(HideStoryboard_Completed);
                }

                storyboard.Begin(this);
            }
        }

        #region IView メンバ

        public void SetController()
        {
        }

        public void SetData()
        {
        }

        public UserControl GetControl()
        {
            // Hands this control to the caller that hosts the view.
            return this;
        }
        #endregion

    }

}
