/*
 * A WPF user control for a camera settings screen with three panes: start image, sound effect and
 * my camera. Each pane has a list from the camera and a local list. An outside controller fills
 * the lists through the Set methods and listens to the many public events. The view itself only
 * shows previews and passes sound streams out through PlaySouondEventHandler for playback.
 * Switching panes has two steps: TransView sets the visible pane at once and remembers a radio
 * button, and the Loaded handler later checks that button so its Checked handler starts the
 * storyboards and raises the matching Selected event. The constructor also reads memory card and
 * image counts from the shared static CarpManager into the small camera info pane.
 */
using System.Windows;
using System.Windows.Controls;
using CA301UI.Common.Controls;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System;
using System.Threading;
using System.Windows.Threading;


namespace CA301UI.CameraSetting.View
{
    /// <summary>
    /// カメラの設定の画面を表します。
    /// </summary>
    public partial class V4900_CameraSettingView : UserControl, IView
    {
        /// <summary>
        /// These eight names are compared with the clicked Button's Name to choose the sound kind.
        /// They must equal the Name of the matching preview play buttons, or the click handlers
        /// return without playing. The four CAMERA names equal the field names of the my camera
        /// preview buttons that SetCameraCameraSetPreviewPlayButtonIsEnabled toggles.
        /// </summary>
        private static readonly string CAMERA_STARTSOUND_BUTTON_NAME = "v_MyCameraSetPreviewStartSoundPlayButton";
        private static readonly string CAMERA_SHUTTER_BUTTON_NAME = "v_MyCameraSetPreviewStartShutterPlayButton";
        private static readonly string CAMERA_OPERATION_BUTTON_NAME = "v_MyCameraSetPreviewStartOperationPlayButton";
        private static readonly string CAMERA_SELFTIMER_BUTTON_NAME = "v_MyCameraSetPreviewStartSelfTimerPlayButton";
        /// <summary>
        /// The LOCAL names match the four buttons that SetLocalCameraSetPreviewPlayButtonIsEnabled
        /// switches together.
        /// </summary>
        private static readonly string LOCAL_STARTSOUND_BUTTON_NAME = "v_CameraSetPreviewStartSoundPlayButton";
        private static readonly string LOCAL_SHUTTER_BUTTON_NAME = "v_CameraSetPreviewStartShutterPlayButton";
        private static readonly string LOCAL_OPERATION_BUTTON_NAME = "v_CameraSetPreviewStartOperationPlayButton";
        private static readonly string LOCAL_SELFTIMER_BUTTON_NAME = "v_CameraSetPreviewStartSelfTimerPlayButton";
        /// <summary>
        /// This is the upper bound of the loop in v_MyCameraSetListBox_SelectionChanged, which
        /// starts at 1. So kind values 1, 2, 3 and 4 are checked there, and value 0 is skipped.
        /// </summary>
        private static readonly int ITEM_COUNT = 5;

        /// <summary>
        /// 画面の表示が完了した時に発生するイベントを表します。
        /// </summary>
        public event EventHandler ShowCompleted;

        /// <summary>
        /// 画面の非表示が完了した時に発生するイベントを表します。
        /// </summary>
        public event EventHandler HideCompleted;

        /// <summary>
        /// 起動画像押下時に発生するイベントを表します
        /// </summary>
        public event EventHandler SelectedStartViewButton;

        /// <summary>
        /// サウンドエフェクト押下時に発生するイベントを表します
        /// </summary>
        public event EventHandler SelectedSoundEffectButton;

        /// <summary>
        /// マイカメラ押下時に発生するイベントを表します
        /// </summary>
        public event EventHandler SelectedMyCameraButton;

        /// <summary>
        /// メニューボタン押下時に発生するイベントを表します
        /// </summary>
        public event EventHandler SelectedMenuButton;

        /// <summary>
        /// バージョン情報ボタン押下時に発生するイベントを表します
        /// </summary>
        public event EventHandler SelectedShowSettingViewButton;

        /// <summary>
        /// バージョン情報ボタン押下時に発生するイベントを表します
        /// </summary>
        public event EventHandler SelectedVersionInformationViewButton;

        /// <summary>
        /// ヘルプボタン押下時に発生するイベントを表します
        /// </summary>
        public event EventHandler SelectedHelpViewButton;

        /// <summary>
        /// 各アイテム設定押下時に発生するイベントを表します
        /// </summary>
        public event EventHandler SettingButtonEventHandler;

        /// <summary>
        /// サウンドエフェクト項目 選択時に発生するイベントを表します
        /// </summary>
        public event EventHandler SelectedSoundEffectEventHandler;

        /// <summary>
        /// 音ファイル再生時に発生するイベントを表します
        /// </summary>
        public event PlaySoundEventHandler PlaySouondEventHandler;

        /// <summary>
        /// リセット項目のリセットボタン押下時に発生するイベントを表します
        /// </summary>
        public event EventHandler ResetButtonEventHandler;

        /// <summary>
        /// カメラセットダウンロードボタン押下時に発生するイベントを表します
        /// </summary>
        public event EventHandler SelectedCameraSetDownloadButton;


        /// <summary>
        /// Starts as STARTSOUND and only changes in SoundEffectListPane_SelectionChanged, which
        /// maps inner list index 0–3 to the four sound modes. Any other index leaves the previous
        /// mode in place. No code here assigns NONE.
        /// </summary>
        private SOUNDEFFECT_MODE m_soundEffectMode = SOUNDEFFECT_MODE.STARTSOUND;
        /// <summary>
        /// 音声機能を使用している状態を表します
        /// </summary>
        public enum SOUNDEFFECT_MODE
        {
            /// <summary>
            /// NONE is a valid value of the enum but is never produced by this class.
            /// </summary>
            NONE,                   // 使ってない
            STARTSOUND,             // 起動音
            SHUTTERSOUND,           // シャッター音
            OPERATIONSOUND,         // 操作音
            SELFTIMERSOUND,         // セルフタイマー音
        }
        /// <summary>
        /// 音声機能の使用状態を取得する
        /// </summary>
        public SOUNDEFFECT_MODE SoundEffectMode
        {
            // Read-only for callers. Typically read by a SelectedSoundEffectEventHandler
            // subscriber, because that event is raised right after this value is updated.
            get { return m_soundEffectMode; }
        }
        
        /// <summary>
        /// スタートアップ時にチェックする必要のあるボタンを指定
        /// </summary>
        private RadioButton m_startUpCheckedButton;

        /// <summary>
        /// カメラモデル操作の非同期アクセスに使うオブジェクト
        /// </summary>
        private readonly Object m_asyncObj_carpManager = new Object();

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public V4900_CameraSettingView()
        {
            // InitializeComponent must run first because it creates the named elements that the
            // handler registrations below use.
            this.InitializeComponent();

            /*-----------------------------------------------------
             * イベントハンドラの登録
             -----------------------------------------------------*/
            // メニューボタン
            this.v_MenuButton.Click += new RoutedEventHandler(this.v_MenuButton_Click);
            //起動画像
            this.v_StartViewRadioButton.Checked += new RoutedEventHandler(this.v_StartViewRadioButton_Checked);
            // サウンドエフェクト
            this.v_SoundEffectRadioButton.Checked += new RoutedEventHandler(this.v_SoundEffectRadioButton_Checked);
            // マイカメラ
            this.v_MyCameraRadioButton.Checked += new RoutedEventHandler(this.v_MyCameraRadioButton_Checked);
            // バージョン情報ボタン
            this.v_AboutButton.Click += new RoutedEventHandler(this.v_AboutButton_Click);
            // バージョン情報メニューアイテム
            this.v_VersionInformationMenuItem.Click += new RoutedEventHandler(this.v_VersionInformationMenuItem_Click);
            // ヘルプメニューアイテム
            this.v_HelpMenuItem.Click += new RoutedEventHandler(this.v_HelpMenuItem_Click);
            // ビューのloadedイベント
            this.Loaded += new RoutedEventHandler(this.V4900_CameraSettingView_Loaded);

            // リストボックスの標準メニュー消去
            this.v_StartImageListBox.ContextMenuOpening += new ContextMenuEventHandler(this.v_StartImageListBox_ContextMenuOpening);
            // Setting Handled in each ContextMenuOpening handler stops WPF from opening a context
            // menu, so right-clicking these three list boxes opens no menu.
            this.v_SoundEffectListBox.ContextMenuOpening += new ContextMenuEventHandler(this.v_SoundEffectListBox_ContextMenuOpening);
            this.v_CameraSetListBox.ContextMenuOpening += new ContextMenuEventHandler(this.v_CameraSetListBox_ContextMenuOpening);

            // リセットボタンイベントハンドラの登録
            this.v_StartImageResetButton.Click += new RoutedEventHandler(this.v_StartImageResetButton_Click);
            // All three reset buttons raise the same ResetButtonEventHandler with this view as
            // sender and null args. Subscribers therefore cannot tell from the arguments which
            // pane's reset was pressed.
            this.v_SoundEffectResetButton.Click += new RoutedEventHandler(this.v_SoundEffectResetButton_Click);
            this.v_MyCameraResetButton.Click += new RoutedEventHandler(this.v_MyCameraResetButton_Click);

            // スモールカメラ情報更新
            _UpdateSmallCamInfo();
        }

        /// <summary>
        /// Appends 50 new CameraSetList rows named ANIMAL_0 through ANIMAL_49 to the local camera
        /// set list. It does not clear existing items first, so each call adds another 50.
        /// </summary>
        void v_CameraSetListBox_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < 50; i++)
            {
                CameraSetList camera = new CameraSetList();
                camera.v_CameraSetNameLabel.Text = "ANIMAL_" + i.ToString();
                this.v_CameraSetListBox.Items.Add(camera);
            }
        }

        //起動画像画面へシーン切り替えを行う
        private void TransStartView()
        {
            //ペインの不透明度調整
            this.v_StartViewSettingPane.Visibility = Visibility.Visible;
            // Visibility and Opacity are set directly, with no animation, so the chosen pane is in
            // its final shown state at once. The other two panes are collapsed and fully
            // transparent.
            this.v_StartViewSettingPane.Opacity = 1.0;

            this.v_SoundEffectSettingPane.Visibility = Visibility.Collapsed;
            this.v_SoundEffectSettingPane.Opacity = 0.0;

            this.v_MyCameraSettingPane.Visibility = Visibility.Collapsed;
            this.v_MyCameraSettingPane.Opacity = 0.0;

            // grid3 is shown together with the start view pane, grid5 with the sound effect pane
            // and grid4 with the my camera pane. Each Trans method shows exactly one of the three.
            this.grid3.Visibility = Visibility.Visible;
            this.grid3.Opacity = 1.0;
            this.grid5.Visibility = Visibility.Collapsed;
            this.grid5.Opacity = 0.0;           
            this.grid4.Visibility = Visibility.Collapsed;
            this.grid4.Opacity = 0.0;

            // スタートアップ時にチェックされるボタンを指定
            this.m_startUpCheckedButton = this.v_StartViewRadioButton;

            //ヘッダーラベル
            this.v_StartViewSettingHeaderLabel.Visibility = Visibility.Visible;
            this.v_SoundEffectSettingHeaderLabel.Visibility = Visibility.Collapsed;
            this.v_MyCameraSettingHeaderLabel.Visibility = Visibility.Collapsed;
        }

        //サウンドエフェクト
        private void TransSoundEffect()
        {
            //ペインの不透明度調整
            this.v_StartViewSettingPane.Visibility = Visibility.Collapsed;
            // Mirror of TransStartView with the sound effect pane, grid5 and its header as the
            // visible set.
            this.v_StartViewSettingPane.Opacity = 0.0;

            this.v_SoundEffectSettingPane.Visibility = Visibility.Visible;
            this.v_SoundEffectSettingPane.Opacity = 1.0;

            this.v_MyCameraSettingPane.Visibility = Visibility.Collapsed;
            this.v_MyCameraSettingPane.Opacity = 0.0;

            this.grid3.Visibility = Visibility.Collapsed;
            this.grid3.Opacity = 0.0;
            this.grid5.Visibility = Visibility.Visible;
            this.grid5.Opacity = 1.0;         
            this.grid4.Visibility = Visibility.Collapsed;
            this.grid4.Opacity = 0.0;

            // スタートアップ時にチェックされるボタンを指定
            this.m_startUpCheckedButton = this.v_SoundEffectRadioButton;

            //ヘッダーラベル
            this.v_StartViewSettingHeaderLabel.Visibility = Visibility.Collapsed;
            this.v_SoundEffectSettingHeaderLabel.Visibility = Visibility.Visible;
            this.v_MyCameraSettingHeaderLabel.Visibility = Visibility.Collapsed;
        }

        //マイカメラ画面へシーン切り替えを行う
        private void TransMyCamera()
        {
            //ペインの不透明度調整
            this.v_StartViewSettingPane.Visibility = Visibility.Collapsed;
            // Mirror of TransStartView with the my camera pane, grid4 and its header as the
            // visible set.
            this.v_StartViewSettingPane.Opacity = 0.0;

            this.v_SoundEffectSettingPane.Visibility = Visibility.Collapsed;
            this.v_SoundEffectSettingPane.Opacity = 0.0;

            this.v_MyCameraSettingPane.Visibility = Visibility.Visible;
            this.v_MyCameraSettingPane.Opacity = 1.0;

            this.grid3.Visibility = Visibility.Collapsed;
            this.grid3.Opacity = 0.0;
            this.grid5.Visibility = Visibility.Collapsed;
            this.grid5.Opacity = 0.0;            
            this.grid4.Visibility = Visibility.Visible;
            this.grid4.Opacity = 1.0;

            // スタートアップ時にチェックされるボタンを指定
            this.m_startUpCheckedButton = this.v_MyCameraRadioButton;

            //ヘッダーラベル
            this.v_StartViewSettingHeaderLabel.Visibility = Visibility.Collapsed;
            this.v_SoundEffectSettingHeaderLabel.Visibility = Visibility.Collapsed;
            this.v_MyCameraSettingHeaderLabel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// ペイン遷移を行います。内部処理用
        /// </summary>
        private void TransView_Internal(string nextViewId)
        {
            // Each string names a storyboard resource key in the XAML. Every known id fills all
            // four, with one show and two hide pane storyboards plus one radio state storyboard.
            string startView = string.Empty;
            string sound = string.Empty; 
            string myCamera = string.Empty;
            string radio = string.Empty;

            // The three handlers in this class only pass V4910, V4920 or V4930. For example, V4920
            // hides the start view and my camera panes, shows the sound effect pane and runs the
            // sound effect radio state storyboard.
            if (nextViewId == "V4910")
            {
                startView = "v4900_showStartViewSettingPane_Storyboard";
                sound = "v4900_hideSoundEffectSettingPane_Storyboard";
                myCamera = "v4900_hideMyCameraSettingPane_Storyboard";
                radio = "v4900_changeStartViewSettingState_Storyboard";
            }
            else if (nextViewId == "V4920")
            {
                startView = "v4900_hideStartViewSettingPane_Storyboard";
                sound = "v4900_showSoundEffectSettingPane_Storyboard";
                myCamera = "v4900_hideMyCameraSettingPane_Storyboard";
                radio = "v4900_changeSoundEffectSettingState_Storyboard";
            }
            else if (nextViewId == "V4930")
            {
                startView = "v4900_hideStartViewSettingPane_Storyboard";
                sound = "v4900_hideSoundEffectSettingPane_Storyboard";
                myCamera = "v4900_showMyCameraSettingPane_Storyboard";
                radio = "v4900_changeMyCameraSettingState_Storyboard";
            }

            // ペインアニメーション(リソースはxaml側に記入)
            Storyboard startViewStoryboard = this.FindResource(startView) as Storyboard;
            Storyboard soundStoryboard = this.FindResource(sound) as Storyboard;
            Storyboard myCameraStoryboard = this.FindResource(myCamera) as Storyboard;
            Storyboard radioStoryboard = this.FindResource(radio) as Storyboard;

            // The storyboards are started only if all four resources resolve to Storyboard
            // instances. This way the panes never animate with one of them missing.
            if (startViewStoryboard != null &&
                soundStoryboard != null &&
                myCameraStoryboard != null &&
                radioStoryboard != null)
            {
                // Begin(this) resolves the storyboards' target names inside this control's name
                // scope. All four run at the same time, not one after another.
                startViewStoryboard.Begin(this);
                soundStoryboard.Begin(this);
                myCameraStoryboard.Begin(this);
                radioStoryboard.Begin(this);
            }
        }

        /// <summary>
        /// 各設定ペインへ遷移を行います。
        /// </summary>
        internal void TransView(string nextViewId)
        {
            // Unlike TransView_Internal, this path changes the panes without animation and records
            // the startup radio button. Unknown ids change nothing. It must be called before the
            // control's Loaded event for the button to be checked at startup, otherwise the button
            // waits for the next Loaded.
            switch (nextViewId)
            {
                case "V4910":
                    this.TransStartView();
                    break;
                case "V4920":
                    this.TransSoundEffect();
                    break;
                case "V4930":
                    this.TransMyCamera();
                    break;
                default:
                    break;
            }
        }

        //画面描画完了時
        void V4900_CameraSettingView_Loaded(object sender, RoutedEventArgs e)
        {
            // スタートアップ時のみ、ラジオボタンのチェックを入れる
            if (this.m_startUpCheckedButton != null)
            {
                // Setting IsChecked raises Checked only if the button was not already checked.
                // Clearing the field afterwards keeps later Loaded events, such as re-adding the
                // control to a tree, from re-checking a stale choice.
                this.m_startUpCheckedButton.IsChecked = true;
                this.m_startUpCheckedButton = null;
            }
        }

        //起動画像
        void v_StartViewRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // ペイン画面切り替え
            this.TransView_Internal("V4910");

            // A null event means no subscribers. The pane animation above has already started
            // either way.
            if (this.SelectedStartViewButton != null)
            {
                this.SelectedStartViewButton(this, e);
            }
        }

        // サウンドエフェクト
        void v_SoundEffectRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // ペイン画面切り替え
            this.TransView_Internal("V4920");

            // Same pattern as the start view handler, for the sound effect pane.
            if (this.SelectedSoundEffectButton != null)
            {
                this.SelectedSoundEffectButton(this, e);
            }
        }

        // マイカメラ
        void v_MyCameraRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // ペイン画面切り替え
            this.TransView_Internal("V4930");

            // Same pattern, for the my camera pane.
            if (this.SelectedMyCameraButton != null)
            {
                this.SelectedMyCameraButton(this, e);
            }
        }

        // メニューボタン
        void v_MenuButton_Click(object sender, RoutedEventArgs e)
        {
            // Forwards the click with this view as sender and the original routed args.
            if (this.SelectedMenuButton != null)
            {
                this.SelectedMenuButton(this, e);
            }
        }

        // バージョン情報ボタン
        void v_AboutButton_Click(object sender, RoutedEventArgs e)
        {
            // The about button raises SelectedShowSettingViewButton, while the version information
            // menu item raises the separate SelectedVersionInformationViewButton.
            if (this.SelectedShowSettingViewButton != null)
            {
                this.SelectedShowSettingViewButton(this, e);
            }
        }

        // バージョン情報メニューアイテム
        void v_VersionInformationMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedVersionInformationViewButton != null)
            {
                this.SelectedVersionInformationViewButton(this, e);
            }
        }

        // ヘルプメニューアイテム
        void v_HelpMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Forwards the help menu item click to subscribers.
            if (this.SelectedHelpViewButton != null)
            {
                this.SelectedHelpViewButton(this, e);
            }
        }
        /// <summary>
        /// 画面の表示を行います。/
        /// </summary>
        public void Show()
        {
            // アニメーション(リソースはxaml側に記入)、
            Storyboard storyboard = this.FindResource("ShowStoryboard") as Storyboard;
            // When the HideStoryboard or ShowStoryboard resource is missing or not a Storyboard,
            // nothing animates and no completion event is raised.
            if (storyboard != null)
            {
                if (this.ShowCompleted != null)
                {
                    // The handler is removed and then added again, so repeated Show calls attach
                    // it once and not many times. Delegates compare equal by target and method, so
                    // the new instance removes the earlier one. It is attached only if someone has
                    // subscribed to ShowCompleted by the time Show is called.
                    storyboard.Completed -= new EventHandler(this.ShowStoryboard_Completed);
                    storyboard.Completed += new EventHandler(this.ShowStoryboard_Completed);
                }
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// 画面の非表示を行います。
        /// </summary>
        public void Hide()
        {
            Storyboard storyboard = this.FindResource("HideStoryboard") as Storyboard;
            if (storyboard != null)
            {
                if (this.HideCompleted != null)
                {
                    // Same detach-then-attach step as in Show, so HideCompleted fires once per
                    // finished hide animation.
                    storyboard.Completed -= new EventHandler(this.HideStoryboard_Completed);
                    storyboard.Completed += new EventHandler(this.HideStoryboard_Completed);
                }
                storyboard.Begin(this);
            }
        }

        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.ShowCompleted != null)
            {
                // The sender passed on is the storyboard's clock, not this view.
                this.ShowCompleted(sender, e);
            }
        }

        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.HideCompleted != null)
            {
                // As with ShowCompleted, subscribers receive the clock as sender.
                this.HideCompleted(sender, e);
            }
        }

        public void SetData()
        {
        }

        public UserControl GetControl()
        {
            // Lets the IView consumer place this control itself in its layout.
            return this;
        }

        /// <summary>
        /// ビューの機能ボタン押下時にハンドルされるイベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_StartImageSettingButton_Click(object sender, EventArgs e)
        {
            if (this.SettingButtonEventHandler != null)
            {
                // The start image, sound effect and my camera setting buttons all raise this same
                // event with null args, so the subscriber must use other state to know which pane
                // is active.
                this.SettingButtonEventHandler(this,null);
            }
        }
        private void v_SoundEffectSettingButton_Click(object sender, EventArgs e)
        {
            if (this.SettingButtonEventHandler != null)
            {
                this.SettingButtonEventHandler(this, null);
            }
        }
        private void v_MyCameraSettingButton_Click(object sender, EventArgs e)
        {
            if (this.SettingButtonEventHandler != null)
            {
                this.SettingButtonEventHandler(this, null);
            }
        }
        /// <summary>
        /// Plays one sound of the selected camera-side camera set. The clicked button's Name picks
        /// the kind, GetCameraSetData supplies the stream, and the stream is passed on tagged as
        /// ViewStateType.CAMERA.
        /// </summary>
        private void v_MyCameraSetPreviewPlayButton_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }

            // With no playback subscriber nothing is looked up.
            if (this.PlaySouondEventHandler != null)
            {
                // With no selected camera set there is nothing to play, so the click is ignored.
                if (this.v_MyCameraSetListBox.SelectedIndex == -1)
                {
                    return;
                }
                CameraSetList cameraSet = this.v_MyCameraSetListBox.Items[this.v_MyCameraSetListBox.SelectedIndex] as CameraSetList;
                FileStream data;
                CameraSetList.KIND kind = CameraSetList.KIND.START_SOUND;

                // 押されたボタンから再生するサウンドの種類を判定する
                if (button.Name == CAMERA_STARTSOUND_BUTTON_NAME)
                {
                    kind = CameraSetList.KIND.START_SOUND;
                }
                else if (button.Name == CAMERA_SHUTTER_BUTTON_NAME)
                {
                    kind = CameraSetList.KIND.SHUTTER_SOUND;
                }
                else if (button.Name == CAMERA_OPERATION_BUTTON_NAME)
                {
                    kind = CameraSetList.KIND.OPERATION_SOUND;
                }
                else if (button.Name == CAMERA_SELFTIMER_BUTTON_NAME)
                {
                    kind = CameraSetList.KIND.SELFTIMER_SOUND;
                }
                else
                {
                    // A button whose Name matches none of the four constants plays nothing.
                    return;
                }

                cameraSet.GetCameraSetData(kind, out data);
                // A null stream means the set has no data for this kind.
                // v_MyCameraSetListBox_SelectionChanged also disables that button in this case.
                if (data == null)
                {
                    return;
                }
                // The FileStream is handed to the subscriber, which is responsible for playing it.
                this.PlaySouondEventHandler(ViewStateType.CAMERA, data);
            }
        }
        /// <summary>
        /// Same flow as the my camera handler, but it uses the local camera set list, the LOCAL
        /// button names and the ViewStateType.LOCAL tag.
        /// </summary>
        private void v_CameraSetPreviewPlayButton_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }

            if (this.PlaySouondEventHandler != null)
            {
                if (this.v_CameraSetListBox.SelectedIndex == -1)
                {
                    return;
                }
                CameraSetList cameraSet = this.v_CameraSetListBox.Items[this.v_CameraSetListBox.SelectedIndex] as CameraSetList;
                FileStream data;
                CameraSetList.KIND kind = CameraSetList.KIND.START_SOUND;

                // 押されたボタンから再生するサウンドの種類を判定する
                if (button.Name == LOCAL_STARTSOUND_BUTTON_NAME)
                {
                    kind = CameraSetList.KIND.START_SOUND;
                }
                else if (button.Name == LOCAL_SHUTTER_BUTTON_NAME)
                {
                    kind = CameraSetList.KIND.SHUTTER_SOUND;
                }
                else if (button.Name == LOCAL_OPERATION_BUTTON_NAME)
                {
                    kind = CameraSetList.KIND.OPERATION_SOUND;
                }
                else if (button.Name == LOCAL_SELFTIMER_BUTTON_NAME)
                {
                    kind = CameraSetList.KIND.SELFTIMER_SOUND;
                }
                else
                {
                    return;
                }

                cameraSet.GetCameraSetData(kind, out data);
                if (data == null)
                {
                    return;
                }
                this.PlaySouondEventHandler(ViewStateType.LOCAL, data);
            }
        }

        private void SelectedPlaySoundButton_Click(object sender, EventArgs e)
        {
            // The sender is the SoundEffectList row itself. It raises this through
            // SelectedPlaySoundButtonEventHandler, which SetSoundEffectListLocalListBox subscribes
            // for each row.
            SoundEffectList item = sender as SoundEffectList;
            if (item != null)
            {
                // Selecting and focusing the row first makes the row whose play button was clicked
                // the current selection, even if another row was selected before.
                this.v_SoundEffectListBox.SelectedItem = item;
                this.v_SoundEffectListBox.Focus();

                if (this.PlaySouondEventHandler != null)
                {
                    FileStream kind;
                    // GetSoundEffectData returns null when the row has no sound, and then nothing
                    // is played.
                    item.GetSoundEffectData(out kind);
                    if (kind == null)
                    {
                        return;
                    }
                    // Local list sounds are always tagged as ViewStateType.LOCAL.
                    this.PlaySouondEventHandler(ViewStateType.LOCAL, kind);
                }
            }
        }
        //カメラ画像
        private void v_CameraImageListBox_SelectionChanged(object sender, EventArgs e)
        {

            ///カメラ画像リストボックスを選択されている場合
            if (this.v_CameraImageListBox.SelectedIndex != -1)
            {
                //スタート画像リストを取得
                StartImageList selectItem = this.v_CameraImageListBox.Items[this.v_CameraImageListBox.SelectedIndex] as StartImageList;

                //起動画像リストから起動画像名とファイル名を取得して表示する
                this.v_CameraImagePreviewImageNameLabel.Text = selectItem.StartImageName;
                // The old preview is cleared before loading. If the new item has no image data or
                // fails to decode, the preview stays empty instead of showing the previous item's
                // picture.
                this.v_CameraImageListPreviewImage.Source = null;

                //起動画像リストから起動画像ファイルを取得
                MemoryStream data;
                selectItem.GetStartImageData(out data);
                if (data == null)
                {
                    return;
                }
                // ファイル(MemoryStream形式)が、読み取れるか判定する
                BitmapImage bitmap = new BitmapImage();
                // EndInit decodes the stream, so an unreadable image throws here. The catch
                // returns and leaves the preview empty.
                try
                {
                    bitmap.BeginInit();
                    bitmap.StreamSource = data;
                    bitmap.EndInit();
                }
                catch
                {
                    return;
                }
                this.v_CameraImageListPreviewImage.Source = bitmap;
            }

        }

        //カメラサウンド
        private void v_CameraSoundListBox_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// ビューのサウンドエフェクトのサウンドエフェクト項目選択時にハンドルされるイベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void SoundEffectListPane_SelectionChanged(object sender, EventArgs e)
        {
            // Runs when the inner kind list of one SoundEffectListPane changes. That pane becomes
            // the selected row, its kind index sets m_soundEffectMode, and every other pane has
            // its inner selection cleared. At most one pane then shows a selected sound kind.
            SoundEffectListPane selectItem = sender as SoundEffectListPane;
            if (selectItem != null)
            {
                // Example: three panes A, B and C, where the user picks index 2 in B. B becomes
                // the selected item, the mode becomes OPERATIONSOUND and the event is raised,
                // while A and C get inner index -1.
                for (int i = 0; i < this.v_CameraSoundListBox.Items.Count; ++i)
                {
                    SoundEffectListPane soundEffectList = this.v_CameraSoundListBox.Items[i] as SoundEffectListPane;
                    // 選択したものと同一か判定
                    if (selectItem == soundEffectList)
                    {
                        // 選択している
                        this.v_CameraSoundListBox.SelectedItem = selectItem;
                        switch (selectItem.v_MyCameraSoundListBox.SelectedIndex)
                        {
                            case 0:
                                //起動音
                                this.m_soundEffectMode = SOUNDEFFECT_MODE.STARTSOUND;
                                break;
                            case 1:
                                //シャッター音
                                this.m_soundEffectMode = SOUNDEFFECT_MODE.SHUTTERSOUND;
                                break;
                            case 2:
                                //操作音
                                this.m_soundEffectMode = SOUNDEFFECT_MODE.OPERATIONSOUND;
                                break;
                            case 3:
                                //セルフタイマー音
                                this.m_soundEffectMode = SOUNDEFFECT_MODE.SELFTIMERSOUND;
                                break;
                            default:
                                break;
                        }

                        // Raised after the mode is set, so subscribers can read SoundEffectMode
                        // for the new kind.
                        if (this.SelectedSoundEffectEventHandler != null)
                        {
                            this.SelectedSoundEffectEventHandler(this, e);
                        }
                    }
                    else
                    {
                        // 選択してない
                        SoundEffectListPane soundEffect = this.v_CameraSoundListBox.Items[i] as SoundEffectListPane;
                        soundEffect.v_MyCameraSoundListBox.SelectedIndex = -1;
                    }
                }
            }
        }

        /// <summary>
        /// 各サウンド設定項目ヘッダー部クリック時にハンドルされるイベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void SoundEffectListPane_SoundHeaderPaneMouseUp(object sender, EventArgs e)
        {
            // A click on a pane's header selects the first kind (index 0) in the currently
            // selected pane and focuses its start sound item. Nothing happens if no pane is
            // selected.
            if (this.v_CameraSoundListBox.SelectedIndex != -1)
            {
                SoundEffectListPane selectItem = this.v_CameraSoundListBox.Items[this.v_CameraSoundListBox.SelectedIndex] as SoundEffectListPane;
                if (selectItem != null)
                {
                    selectItem.v_MyCameraSoundListBox.SelectedIndex = 0;
                    selectItem.v_MyCameraStartSound.Focus();
                }
            }
        }

        //マイカメラ
        private void v_MyCameraSetListBox_SelectionChanged(object sender, EventArgs e)
        {
            // Updates the my camera preview for the selected camera set. First it enables each
            // play button only when the set has that sound's data, then it shows the name and
            // start image.
            if (this.v_MyCameraSetListBox.SelectedIndex != -1)
            {
                // マイカメラセットに各サウンドのデータがあるかチェックして、無かったら無効にする
                CameraSetList selectItem = this.v_MyCameraSetListBox.Items[this.v_MyCameraSetListBox.SelectedIndex] as CameraSetList;

                // The loop runs before the image is loaded, so the play buttons are updated even
                // when the set has no start image. Kind values that are not one of the four sound
                // kinds fall to the default branch of the setter and change nothing.
                for (int i = 1; i < V4900_CameraSettingView.ITEM_COUNT; ++i)
                {
                    MemoryStream data;
                    selectItem.GetCameraSetData((CameraSetList.KIND)i, out data);
                    if (data != null)
                    {
                        // データがあるので有効する
                        this.SetCameraCameraSetPreviewPlayButtonIsEnabled((CameraSetList.KIND)i, true);
                    }
                    else
                    {
                        // データが無いので無効する
                        this.SetCameraCameraSetPreviewPlayButtonIsEnabled((CameraSetList.KIND)i, false);
                    }
                }

                // The name label is set before the image check, so it shows even when no image can
                // be displayed.
                this.v_MyCameraSetPreviewNameLabel.Text = selectItem.CameraSetName;
                this.v_MyCameraSetPreviewImage.Source = null;

                //スタート画像リストから起動画像ファイルを取得
                MemoryStream data2;
                selectItem.GetCameraSetData(CameraSetList.KIND.START_IMAGE, out data2);
                if (data2 == null)
                {
                    return;
                }
                // ファイル(Memoryストリーム形式)が、読み取れるか判定する
                BitmapImage bitmap = new BitmapImage();
                // As in the other previews, a decode failure in EndInit leaves the cleared preview
                // empty.
                try
                {
                    bitmap.BeginInit();
                    bitmap.StreamSource = data2;
                    bitmap.EndInit();
                }
                catch
                {
                    return;
                }
                this.v_MyCameraSetPreviewImage.Source = bitmap;
            }
        }
        /// <summary>
        ///  起動ローカル画像リストボックス項目の選択が変更された時にハンドルされるイベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_StartImageListBox_SelectionChanged(object sender, EventArgs e)
        {

            ///起動ローカル画像リストボックスを選択されている場合
            if (this.v_StartImageListBox.SelectedIndex != -1)
            {
                //スタート画像リストを取得
                StartImageList selectItem = this.v_StartImageListBox.Items[this.v_StartImageListBox.SelectedIndex] as StartImageList;

                //起動画像リストから起動画像名とファイル名を取得して表示する
                this.v_StartImagePreviewImageNameLabel.Text = selectItem.StartImageName;
                // Cleared first so a missing or undecodable image leaves the preview blank instead
                // of stale.
                this.v_StartImageListPreviewImage.Source = null;

                //起動画像リストから起動画像ファイルを取得
                MemoryStream data;
                selectItem.GetStartImageData(out data);
                if (data == null)
                {
                    return;
                }
                // ファイル(MemoryStream形式)が、読み取れるか判定する
                BitmapImage bitmap = new BitmapImage();
                // EndInit decodes the stream, so an unreadable image throws here and the preview
                // stays empty.
                try
                {
                    bitmap.BeginInit();
                    bitmap.StreamSource = data;
                    bitmap.EndInit();
                }
                catch
                {
                    return;
                }
                this.v_StartImageListPreviewImage.Source = bitmap;
            }
        }
        /// <summary>
        ///  起動音ローカル項目リストボックスの項目が選択時された時にハンドルされるイベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_SoundEffectListBox_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        ///  ローカルカメラセット画像リストボックス項目が選択された時にハンドルされるイベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_CameraSetListBox_SelectionChanged(object sender, EventArgs e)
        {
            ///ローカルカメラセットリストボックスを選択されている場合
            if (this.v_CameraSetListBox.SelectedIndex != -1)
            {
                // Local camera sets only show a name and start image here. The local play buttons
                // are switched together by SetLocalCameraSetPreviewPlayButtonIsEnabled, not per
                // kind.
                CameraSetList selectItem = this.v_CameraSetListBox.Items[this.v_CameraSetListBox.SelectedIndex] as CameraSetList;
                this.v_CameraSetPreviewNameLabel.Text = selectItem.CameraSetName;
                this.v_CameraSetPreviewImage.Source = null;

                //スタート画像リストから起動画像ファイルを取得
                MemoryStream data;
                selectItem.GetCameraSetData(CameraSetList.KIND.START_IMAGE, out data);
                if (data == null)
                {
                    return;
                }
                // ファイル(Memoryストリーム形式)が、読み取れるか判定する
                BitmapImage bitmap = new BitmapImage();
                try
                {
                    bitmap.BeginInit();
                    bitmap.StreamSource = data;
                    bitmap.EndInit();
                }
                catch
                {
                    // Bad image data ends the handler with the preview left empty.
                    return;
                }
                this.v_CameraSetPreviewImage.Source = bitmap;
            }
        }

        private void v_CameraSetDownloadButton_Click(object sender, EventArgs e)
        {
            if (this.SelectedCameraSetDownloadButton != null)
            {
                // Raised with null args. The subscriber decides what to download, for example from
                // the current selection.
                this.SelectedCameraSetDownloadButton(this, null);
            }
        }

        /// <summary>
        /// ビューの起動画像リセットボタン押下時にハンドルされるイベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_StartImageResetButton_Click(object sender, EventArgs e)
        {
            if (this.ResetButtonEventHandler != null)
            {
                // Each reset handler raises the same shared event with null args.
                this.ResetButtonEventHandler(this, null);
            }
        }
        /// <summary>
        /// ビューのサウンドエフェクトリセットボタン押下時にハンドルされるイベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_SoundEffectResetButton_Click(object sender, EventArgs e)
        {
            if (this.ResetButtonEventHandler != null)
            {
                this.ResetButtonEventHandler(this, null);
            }
        }
        /// <summary>
        /// ビューのマイカメラリセットボタン押下時にハンドルされるイベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_MyCameraResetButton_Click(object sender, EventArgs e)
        {
            if (this.ResetButtonEventHandler != null)
            {
                this.ResetButtonEventHandler(this, null);
            }
        }

        /// <summary>
        /// リストボックスのコンテキストメニューが開く場合に、基底クラスで開く確認メッセージを伏せる為の処理。
        /// 規定の振る舞いをキャンセルするだけです。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_StartImageListBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // 規定の動作をキャンセルするだけ
            e.Handled = true;
        }
        /// <summary>
        /// リストボックスのコンテキストメニューが開く場合に、基底クラスで開く確認メッセージを伏せる為の処理。
        /// 規定の振る舞いをキャンセルするだけです。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_SoundEffectListBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // 規定の動作をキャンセルするだけ
            e.Handled = true;
        }
        /// <summary>
        /// リストボックスのコンテキストメニューが開く場合に、基底クラスで開く確認メッセージを伏せる為の処理。
        /// 規定の振る舞いをキャンセルするだけです。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_CameraSetListBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // 規定の動作をキャンセルするだけ
            e.Handled = true;
        }


        /// <summary>
        /// カメラ起動画像のリストを表示します。
        /// </summary>
        /// <param name="startImageList">起動画像のリスト</param>
        /// <param name="selectedIndex">選択対象起動画像インデックス</param>
        public void SetStartImageListBox(List<StartImageList> startImageList, int selectedIndex)
        {
            // カメラ画像リストボックスをクリア
            this.v_CameraImageListBox.Items.Clear();
            // カメラサウンドリストボックスをクリア
            this.v_CameraSoundListBox.Items.Clear();
            // マイカメラセットリストボックスをクリア
            this.v_MyCameraSetListBox.Items.Clear();

            // カメラ画像の追加
            for (int i = 0; i < startImageList.Count; ++i)
            {
                // カメラ画像リストボックスの項目にカメラ画像のリストを追加
                this.v_CameraImageListBox.Items.Add(startImageList[i]);
            }
            // 一つでもデータがあるかチェック
            if (startImageList.Count != 0)
            {
                // All three camera-side lists are cleared first, so after this call only the
                // camera image list has items. The selection is applied only when there are items,
                // and selectedIndex is expected to lie in 0 to Count-1.
                this.v_CameraImageListBox.SelectedIndex = selectedIndex;
            }
        }

        /// <summary>
        /// カメラサウンドのリストを表示します
        /// </summary>
        /// <param name="soundEffectList">サウンドエフェクトのリスト</param>
        /// <param name="selectedIndex">選択対象カメラサウンドインデックス</param>
        /// <param name="kindIndex">選択対象カメラサウンド項目インデックス</param>
        public void SetSoundEffectListBox(List<SoundEffectListPane> soundEffectList, int selectedIndex, int kindIndex)
        {
            // カメラ画像リストボックスをクリア
            this.v_CameraImageListBox.Items.Clear();
            // カメラサウンドリストボックスクリア
            this.v_CameraSoundListBox.Items.Clear();
            // マイカメラセットリストボックスクリア
            this.v_MyCameraSetListBox.Items.Clear();

            // サウンド項目の追加
            for (int i = 0; i < soundEffectList.Count; ++i)
            {
                // The view subscribes to each pane's events so
                // SoundEffectListPane_SelectionChanged and the header handler can coordinate
                // selection across panes. Subscriptions are added on every call.
                soundEffectList[i].SelectionChangedEventHandler += new EventHandler(this.SoundEffectListPane_SelectionChanged);
                soundEffectList[i].SoundHeaderPaneMouseUpEventHandler += new EventHandler(this.SoundEffectListPane_SoundHeaderPaneMouseUp);
                // カメラサウンドリストボックスの項目にサウンドエフェクトを追加
                this.v_CameraSoundListBox.Items.Add(soundEffectList[i]);
            }
            // 一つでもデータがあるかチェック
            if (soundEffectList.Count != 0)
            {
                // カメラサウンドの項目を選択
                this.v_CameraSoundListBox.SelectedIndex = selectedIndex;
                
                // 設定項目の選択
                CA301UI.Common.Controls.SoundEffectListPane effect = this.v_CameraSoundListBox.Items[selectedIndex] as CA301UI.Common.Controls.SoundEffectListPane;
                // Items[selectedIndex] is read directly, so selectedIndex must be within 0 to
                // Count-1 when the list is not empty. kindIndex picks the sound kind within that
                // pane: 0 start, 1 shutter, 2 operation, 3 self-timer, as the selection handler
                // maps them.
                effect.v_MyCameraSoundListBox.SelectedIndex = kindIndex;
            }
        }

        /// <summary>
        /// マイカメラセット画像のリストを表示します。
        /// </summary>
        /// <param name="cameraSetList">カメラセット画像のリスト</param>
        /// <param name="selectedIndex">選択対象マイカメラセットインデックス</param>
        public void SetMyCameraSetListBox(List<CameraSetList> cameraSetList, int selectedIndex)
        {
            // カメラ画像リストボックスクリア
            this.v_CameraImageListBox.Items.Clear();
            // カメラサウンドリストボックスクリア
            this.v_CameraSoundListBox.Items.Clear();
            // マイカメラセットリストボックスクリア
            this.v_MyCameraSetListBox.Items.Clear();

            // マイカメラセット画像の追加
            for (int i = 0; i < cameraSetList.Count; ++i)
            {
                // マイカメラセットリストボックスの項目にマイカメラセットのリストを追加
                this.v_MyCameraSetListBox.Items.Add(cameraSetList[i]);
            }
            // 一つでもデータがあるかチェック
            if (cameraSetList.Count != 0)
            {
                // Same clearing rule as the other camera-side setters: only the my camera set list
                // keeps items after this call.
                this.v_MyCameraSetListBox.SelectedIndex = selectedIndex;
            }
        }

        /// <summary>
        /// 起動画像設定ビューのローカル起動画像リストボックスにリストを表示します。
        /// </summary>
        /// <param name="startImageLocalList">起動画像のリスト</param>
        public void SetStartImageLocalListBox(List<StartImageList> startImageLocalList)
        {
            // 起動ローカル画像リストボックスクリア
            this.v_StartImageListBox.Items.Clear();
            // 起動音ローカル項目リストボックスクリア
            this.v_SoundEffectListBox.Items.Clear();
            // ローカルカメラセットリストボックスクリア
            this.v_CameraSetListBox.Items.Clear();

            // ローカル画像の追加
            for (int i = 0; i < startImageLocalList.Count; ++i)
            {
                // 起動ローカル画像リストボックスの項目に画像のリストを追加
                this.v_StartImageListBox.Items.Add(startImageLocalList[i]);
            }
            // リスト内にデータがあるかチェック
            if (startImageLocalList.Count != 0)
            {
                //起動画像リストボックスの最初は0
                this.v_StartImageListBox.SelectedIndex = 0;
                // Unlike the camera-side setters, the local setters always select the first item
                // and scroll it into view. The caller cannot choose the index.
                this.v_StartImageListBox.ScrollIntoView(this.v_StartImageListBox.SelectedItem);
            }
        }

        /// <summary>
        /// サウンドエフェクト設定ビューの起動音ローカル項目リストボックスにリストを表示します。
        /// </summary>
        /// <param name="soundEffectList">ローカルのサウンドエフェクトのリスト</param>
        public void SetSoundEffectListLocalListBox(List<SoundEffectList> soundEffectList)
        {
            // 起動ローカル画像リストボックスクリア
            this.v_StartImageListBox.Items.Clear();
            // 起動音ローカル項目リストボックスクリア
            this.v_SoundEffectListBox.Items.Clear();
            // ローカルカメラセットリストボックスクリア
            this.v_CameraSetListBox.Items.Clear();

            // サウンドエフェクト一覧内容の追加
            for (int i = 0; i < soundEffectList.Count; ++i)
            {
                SoundEffectList effect = soundEffectList[i];
                // Each row's play button event is routed to SelectedPlaySoundButton_Click, which
                // selects that row and plays its sound as LOCAL.
                effect.SelectedPlaySoundButtonEventHandler += new EventHandler(this.SelectedPlaySoundButton_Click);
                // 起動音ローカル項目リストボックスの項目にサウンドエフェクトのリストを追加
                this.v_SoundEffectListBox.Items.Add(soundEffectList[i]);
            }
            // リスト内にデータがあるかチェック
            if (soundEffectList.Count != 0)
            {
                // 起動音ローカル項目リストボックスの最初は0
                this.v_SoundEffectListBox.SelectedIndex = 0;
                // Selecting index 0 and scrolling makes the first local sound visible and current.
                this.v_SoundEffectListBox.ScrollIntoView(this.v_SoundEffectListBox.SelectedItem);
            }
        }

        /// <summary>
        /// ローカルカメラセット設定ビューのマイカメラセット画像リストボックスにリストを表示します。
        /// </summary>
        /// <param name="cameraSetList">カメラセット画像のリスト</param>
        public void SetMyCameraSetLocalListBox(List<CameraSetList> cameraSetList)
        {
            // 起動ローカル画像リストボックスクリア
            this.v_StartImageListBox.Items.Clear();
            // 起動音ローカル項目リストボックスクリア
            this.v_SoundEffectListBox.Items.Clear();
            // ローカルカメラセットリストボックスクリア
            this.v_CameraSetListBox.Items.Clear();

            // カメラセット画像の追加
            for (int i = 0; i < cameraSetList.Count; ++i)
            {
                // ローカルカメラセットリストボックスの項目にカメラセット画像のリストを追加
                this.v_CameraSetListBox.Items.Add(cameraSetList[i]);
            }
            // リスト内にデータがあるかチェック
            if (cameraSetList.Count != 0)
            {
                // ローカルカメラセットリストボックスの最初は0
                this.v_CameraSetListBox.SelectedIndex = 0;
                // Clearing the other two local lists means only the local camera set list keeps
                // items after this call.
                this.v_CameraSetListBox.ScrollIntoView(this.v_CameraSetListBox.SelectedItem);
            }
        }
        /// <summary>
        /// 各設定ビューのローカルのサウンドエフェクトのリストビューヘッダーラベルを設定を行います。
        /// </summary>
        /// <param name="headerName">サウンドエフェクトのビューヘッダー名</param>
        public void SetLocalSoundEffectListHeaderLabel(TextBlock headerName)
        {
            // The TextBlock becomes the label's content. A WPF element can have only one logical
            // parent, so the same TextBlock instance cannot also be shown elsewhere.
            this.v_CameraSoundListHeaderLabel.Content = headerName;
        }

        /// <summary>
        /// 起動画像設定-設定ボタンのIsEnablesを設定を行います
        /// </summary>
        /// <param name="value">trueならボタンを押せる状態に、falseならボタンを押せない状態</param>
        public void SetStartImageSettingButtonIsEnabled(bool value)
        {
            // The setting buttons are enabled and disabled only from outside. This view does not
            // change them itself.
            this.v_StartImageSettingButton.IsEnabled = value;
        }

        /// <summary>
        /// サウンドエフェクト-設定ボタンのIsEnablesを設定を行います
        /// </summary>
        /// <param name="value">trueならボタンを押せる状態に、falseならボタンを押せない状態</param>
        public void SetSoundEffectSettingButtonIsEnabled(bool value)
        {
            this.v_SoundEffectSettingButton.IsEnabled = value;
        }

        /// <summary>
        /// マイカメラ-設定ボタンのIsEnablesを設定を行います
        /// </summary>
        /// <param name="value">trueならボタンを押せる状態に、falseならボタンを押せない状態</param>
        public void SetMyCameraSettingButtonIsEnabled(bool value)
        {
            this.v_MyCameraSettingButton.IsEnabled = value;
        }

        /// <summary>
        /// カメラマイカメラセットのプレビュー再生ボタンのIsEnablesを設定を行います
        /// </summary>
        /// <param name="value">trueならボタンを押せる状態に、falseならボタンを押せない状態</param>
        public void SetCameraCameraSetPreviewPlayButtonIsEnabled(CameraSetList.KIND kind, bool value)
        {
            // Only the four sound kinds map to a button. Any other kind, such as START_IMAGE, is
            // ignored.
            switch (kind)
            {
                case CameraSetList.KIND.START_SOUND:
                    this.v_MyCameraSetPreviewStartSoundPlayButton.IsEnabled = value;
                    break;
                case CameraSetList.KIND.SHUTTER_SOUND:
                    this.v_MyCameraSetPreviewStartShutterPlayButton.IsEnabled = value;
                    break;
                case CameraSetList.KIND.OPERATION_SOUND:
                    this.v_MyCameraSetPreviewStartOperationPlayButton.IsEnabled = value;
                    break;
                case CameraSetList.KIND.SELFTIMER_SOUND:
                    this.v_MyCameraSetPreviewStartSelfTimerPlayButton.IsEnabled = value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// ローカルカメラセットのプレビュー再生ボタンのIsEnablesを設定を行います
        /// </summary>
        /// <param name="value">trueならボタンを押せる状態に、falseならボタンを押せない状態</param>
        public void SetLocalCameraSetPreviewPlayButtonIsEnabled(bool value)
        {
            // All four local preview buttons are switched together, unlike the per-kind switch for
            // the my camera buttons.
            this.v_CameraSetPreviewStartSoundPlayButton.IsEnabled = value;
            this.v_CameraSetPreviewStartShutterPlayButton.IsEnabled = value;
            this.v_CameraSetPreviewStartOperationPlayButton.IsEnabled = value;
            this.v_CameraSetPreviewStartSelfTimerPlayButton.IsEnabled = value;
        }

        //スモールカメラ情報更新
        private void _UpdateSmallCamInfo()
        {
            // UIスレッドで無い場合はUIスレッドで再度呼び出す
            if (!this.CheckAccess())
            {
                // When called off the UI thread, Dispatcher.Invoke re-runs this method on the UI
                // thread and blocks the caller until it finishes. The return keeps the body from
                // running twice.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(this._UpdateSmallCamInfo));
                return;
            }

            // The data comes from the static CarpManager held by MainWindow_Controller, which must
            // already exist when this view is constructed.
            CarpManager manager = MainWindow_Controller.m_carpManager;
            int capacity;
            double freeSize;
            double totalsize;
            // GetCardCapacity fills all three out values in one call, and they are passed straight
            // to SetMemoryCardCapacity below.
            manager.GetCardCapacity(out capacity, out freeSize, out totalsize);

            v_SmallCameraInfoPane.SetMemoryCardState(
                _GetSmallCamInfoCardType(),
                _GetSmallCamInfoCardState()
            );
            v_SmallCameraInfoPane.SetMemoryCardCapacity(capacity, freeSize, totalsize);
            // The pane gets the untransferred group count first and the total group count second.
            v_SmallCameraInfoPane.SetImageCount(manager.GetUntransGroupCount(), manager.GetTotalGroupCount());

        }
        private CA301UI.Common.Controls.SmallCameraInfoPane.CardType _GetSmallCamInfoCardType()
        {
            // SD is both the starting value and the result for Unknown. Any card type not listed
            // also shows as SD.
            CA301UI.Common.Controls.SmallCameraInfoPane.CardType cardtype = CA301UI.Common.Controls.SmallCameraInfoPane.CardType.SD;

            // カードマネージメントクラス
            CarpManager manager = MainWindow_Controller.m_carpManager;

            // Example: cmCardType.Cf maps to CardType.CF, and cmCardType.Unknown maps to
            // CardType.SD.
            switch (manager.CardType)
            {
                case CarpManager.cmCardType.Unknown:
                case CarpManager.cmCardType.Sd:
                    cardtype = CA301UI.Common.Controls.SmallCameraInfoPane.CardType.SD;
                    break;
                case CarpManager.cmCardType.Cf:
                    cardtype = CA301UI.Common.Controls.SmallCameraInfoPane.CardType.CF;
                    break;
                case CarpManager.cmCardType.Dv:
                    cardtype = CA301UI.Common.Controls.SmallCameraInfoPane.CardType.DV;
                    break;
            }
            return cardtype;
        }
        private CA301UI.Common.Controls.SmallCameraInfoPane.CardState _GetSmallCamInfoCardState()
        {
            // Normal is the starting value, so any state not matched below shows as a normal card.
            CA301UI.Common.Controls.SmallCameraInfoPane.CardState cardstate = CA301UI.Common.Controls.SmallCameraInfoPane.CardState.Normal;

            // カードマネージメントクラス
            CarpManager manager = MainWindow_Controller.m_carpManager;

            CarpManager.MEMORYCARD_STATE stat;
            manager.GetCardState(out stat);
            // GetCardState fills stat through an out parameter. The switch maps the three known
            // states to Normal, Lock and None.
            switch (stat)
            {
                case CarpManager.MEMORYCARD_STATE.NORMARL_CARD:  // 通常
                    cardstate = CA301UI.Common.Controls.SmallCameraInfoPane.CardState.Normal;
                    break;
                case CarpManager.MEMORYCARD_STATE.LOCK_CARD:     // プロテクト
                    cardstate = CA301UI.Common.Controls.SmallCameraInfoPane.CardState.Lock;
                    break;
                case CarpManager.MEMORYCARD_STATE.NON_CARD:      // メモリカード無し
                    cardstate = CA301UI.Common.Controls.SmallCameraInfoPane.CardState.None;
                    break;
                default:
                    break;
            }
            return cardstate;
        }

        /// <summary>
        /// V4900を使うために使用したリソースを破棄します
        /// </summary>
        public void Destroy_V4900()
        {
            //スタックフリーズ対策のため、メインウィンドウをロックする
            lock (m_asyncObj_carpManager)
            {
            }
        }

    }
}
