/*
 * Tool menu screen that turns button clicks into events for its owner. It refreshes its header,
 * small camera pane and button states from the shared CarpManager and AppSettings held by
 * MainWindow_Controller. Ten navigation buttons each raise a matching EventHandler event. The two
 * transfer buttons instead raise ActionEvent with an ActionType and a callback that refreshes the
 * menu when the transfer reports back. UpdateMenuViewInfo is the refresh entry point: it moves
 * itself onto the UI thread, then runs the header, card pane and tool menu updates in that order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CA301UI.Common.Controls;

namespace CA301UI.Menu.View
{
    /// <summary>
    /// ツールメニュー画面(V0200)
    /// </summary>
    public partial class V0200_MenuView : UserControl, IView
    {
        #region イベント
        public event EventHandler SelectedOrganizeImageViewButton;
        public event EventHandler SelectedShowCameraToPCViewButton;
        public event EventHandler SelectedShowPrintViewButton;
        public event EventHandler SelectedShowStartViewSettingViewButton;
        public event EventHandler SelectedShowSoundEffectViewButton;
        public event EventHandler SelectedShowMyCameraViewButton;
        public event EventHandler SelectedShowSettingViewButton;
        public event EventHandler SelectedVersionInformationViewButton;
        public event EventHandler SelectedMuyViewButton;
        public event EventHandler SelectedHelpViewButton;

        /// <summary>
        /// 親に通知するアクションイベント(すべて/未転送の画像の転送)
        /// </summary>
        public event ParentActionEvent ActionEvent;
        #endregion

        #region コンストラクタ
        public V0200_MenuView()
        {
            InitializeComponent();

            // Each navigation button passes its RoutedEventArgs on unchanged, but listeners see
            // this view as the sender, not the button.
            v_OrganizeImageButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedOrganizeImageViewButton, e); };
            v_CameraToPCButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedShowCameraToPCViewButton, e); };
            v_PrintButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedShowPrintViewButton, e); };
            v_StartViewSettingButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedShowStartViewSettingViewButton, e); };
            v_SoundEffectButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedShowSoundEffectViewButton, e); };
            v_MyCameraButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedShowMyCameraViewButton, e); };
            v_SettingButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedShowSettingViewButton, e); };
            v_VersionInformationButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedVersionInformationViewButton, e); };
            v_MuyButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedMuyViewButton, e); };
            v_HelpButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedHelpViewButton, e); };

            // The transfer buttons go through ActionEvent instead and carry only the action type;
            // the click args are not passed on.
            v_AllTransButton.Click += delegate(object sender, RoutedEventArgs e) { _RaiseAction(ActionType.Menu_AllTrans); };
            v_UnTransButton.Click += delegate(object sender, RoutedEventArgs e) { _RaiseAction(ActionType.Menu_UnTrans); };
        }
        #endregion

        #region メニュー情報の更新
        /// <summary>
        /// メニュー情報(ヘッダ、小カメラ情報、ツールメニュー)を更新する。UIスレッド以外からも呼ばれる
        /// </summary>
        public void UpdateMenuViewInfo()
        {
            // CheckAccess is false on any thread other than the one that owns this control.
            // Dispatcher.Invoke then runs this same method on the UI thread and blocks the caller
            // until it ends, so the return below stops a second update on the wrong thread.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(UpdateMenuViewInfo));
                return;
            }

            // Each step reads the controller's CarpManager afresh, so the header, card pane and
            // buttons show its values at this moment.
            UpdateMenuHeaderInfo();
            _UpdateSmallCamInfo();
            _UpdateToolMenu();
        }

        /// <summary>
        /// ヘッダ部(日時、機種名、電池残量、記録先)の更新
        /// </summary>
        public void UpdateMenuHeaderInfo()
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            // DateTime.Now.ToString() formats the time using the current culture's settings.
            v_DateLabel.Text = DateTime.Now.ToString();
            v_ModelNameLabel.Text = carpManager.ModelName;
            v_BatteryLabel.Text = carpManager.BatteryLevel.ToString();

            string transPath;
            // If GetTransPath reports an error or gives no path, the controller's default transfer
            // path is shown instead; the settings window uses the same fallback.
            UIError err = carpManager.GetTransPath(out transPath);
            if (err.IsError || transPath == null)
            {
                MainWindow_Controller.GetDefaultTransPath(out transPath, false);
            }
            v_TransPathLabel.Text = transPath;
        }

        /// <summary>
        /// 小カメラ表示(カードの種類、状態、容量、画像数)の更新
        /// </summary>
        public void _UpdateSmallCamInfo()
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            // SD is the default, so any card type other than Cf or Dv shows as SD.
            SmallCameraInfoPane.CardType cardType = SmallCameraInfoPane.CardType.SD;
            switch (carpManager.CardType)
            {
                case CarpManager.cmCardType.Cf:
                    cardType = SmallCameraInfoPane.CardType.CF;
                    break;
                case CarpManager.cmCardType.Dv:
                    cardType = SmallCameraInfoPane.CardType.DV;
                    break;
            }

            CarpManager.MEMORYCARD_STATE state;
            carpManager.GetCardState(out state);
            // Likewise, Normal covers every card state other than LOCK_CARD and NON_CARD.
            SmallCameraInfoPane.CardState cardState = SmallCameraInfoPane.CardState.Normal;
            switch (state)
            {
                case CarpManager.MEMORYCARD_STATE.LOCK_CARD:
                    cardState = SmallCameraInfoPane.CardState.Lock;
                    break;
                case CarpManager.MEMORYCARD_STATE.NON_CARD:
                    cardState = SmallCameraInfoPane.CardState.None;
                    break;
            }

            int percent;
            double usedSpace, maxCapacity;
            carpManager.GetCardCapacity(out percent, out usedSpace, out maxCapacity);

            // The capacity values are passed through as returned, without checking them against
            // each other.
            v_SmallCameraInfoPane.SetMemoryCardState(cardType, cardState);
            v_SmallCameraInfoPane.SetMemoryCardCapacity(percent, usedSpace, maxCapacity);
            // Image counts are given as untransferred groups first, then total groups.
            v_SmallCameraInfoPane.SetImageCount(carpManager.GetUntransGroupCount(), carpManager.GetTotalGroupCount());
        }

        /// <summary>
        /// ツールメニューの更新(起動画面と同じ条件で使えない機能のボタンを無効にする)
        /// </summary>
        public void _UpdateToolMenu()
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            AppSettings appSettings = MainWindow_Controller.m_appSettings;

            CarpManager.MEMORYCARD_STATE state;
            carpManager.GetCardState(out state);
            // isCard is false only for NON_CARD, so a locked card still counts as present.
            int totalCount = carpManager.GetTotalGroupCount();
            bool isCard = (state != CarpManager.MEMORYCARD_STATE.NON_CARD);

            // Organizing needs a card and is blocked only when that card is locked and holds no
            // groups. Example: a locked card with 0 groups gives false; an unlocked card with 0
            // groups gives true, while camera-to-PC and transfer-all stay off because they need
            // totalCount above 0.
            v_OrganizeImageButton.IsEnabled = isCard && !(totalCount == 0 && state == CarpManager.MEMORYCARD_STATE.LOCK_CARD);
            v_CameraToPCButton.IsEnabled = isCard && totalCount > 0;
            v_AllTransButton.IsEnabled = isCard && totalCount > 0;
            // This button depends on the untransferred count alone, so with 5 groups all already
            // transferred it is off while transfer-all stays on.
            v_UnTransButton.IsEnabled = isCard && carpManager.GetUntransGroupCount() > 0;
            // Four conditions must all hold: RegInfo4MUY.IsInstalled, a card present, at least one
            // group, and at least one movie group.
            v_MuyButton.IsEnabled = appSettings.RegInfo4MUY.IsInstalled && isCard && totalCount > 0 &&
                                    carpManager.GetMovieGroupCount() > 0;

            // These three buttons follow IsSupportMyCamera only, whatever the card state.
            bool isMyCamera = carpManager.IsSupportMyCamera;
            v_StartViewSettingButton.IsEnabled = isMyCamera;
            v_SoundEffectButton.IsEnabled = isMyCamera;
            v_MyCameraButton.IsEnabled = isMyCamera;
        }
        #endregion

        #region イベント通知
        /// <summary>
        /// The handler arrives as a parameter value, so the null check and the call use the same
        /// delegate even if a listener unsubscribes in between.
        /// </summary>
        private void _Raise(EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// _ActionComplete is handed to the listener as the callback to run when the action
        /// finishes; with no listener the click does nothing.
        /// </summary>
        private void _RaiseAction(ActionType actionType)
        {
            if (ActionEvent != null)
            {
                ActionEvent(this, actionType, new ActionComplete(_ActionComplete));
            }
        }

        /// <summary>
        /// 転送の完了(ワーカースレッドから呼ばれる)
        /// </summary>
        private void _ActionComplete(object result)
        {
            // UpdateMenuViewInfo marshals itself to the UI thread, so it can be called straight
            // from the worker thread; the result is not looked at.
            UpdateMenuViewInfo();
        }
        #endregion

        #region IView メンバ
        public event EventHandler ShowCompleted;
        public event EventHandler HideCompleted;

        public void Show()
        {
            // FindResource throws when the key is not found in this control or its ancestors, so
            // the null check only catches a resource that is not a Storyboard.
            Storyboard storyboard = this.FindResource("ShowStoryboard") as Storyboard;
            if (storyboard != null)
            {
                if (this.ShowCompleted != null)
                {
                    // FindResource may return the same storyboard object on every call, so
                    // removing the handler before adding it keeps a single subscription however
                    // often Show runs. The handler is attached only if ShowCompleted already has a
                    // listener.
                    storyboard.Completed -= new EventHandler(this.ShowStoryboard_Completed);
                    storyboard.Completed += new EventHandler(this.ShowStoryboard_Completed);
                }
                // Begin(this) runs the animation with this control as the scope where its named
                // targets are resolved.
                storyboard.Begin(this);
            }
        }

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
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// Listeners receive the sender the storyboard raised the event with, not this view.
        /// </summary>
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

        public void SetData()
        {
        }

        /// <summary>
        /// The view is its own control, so this returns this instance.
        /// </summary>
        public UserControl GetControl()
        {
            return this;
        }
        #endregion
    }
}
