/*
 * Drives a WPF preview area from data supplied through callbacks. A still image or movie frame is
 * fitted and centred in the pane, and it can be zoomed and dragged with the help of a navigator. A
 * movie player is opened, seeked and controlled from two mirrored sets of movie controls, one
 * normal and one full-screen. The host first hands over its controls through the SetControls_
 * methods (Preview before Scale and FullScreen, which use objects it creates), then registers the
 * data, info and Exif callbacks; each public entry point returns early until its init flag is set.
 * UpdatePreviewArea recomputes the layout whenever a pane resizes, shows or hides, or the content
 * or rotation changes. Copy progress is handed from any thread to a worker thread as a
 * lock-protected snapshot plus an event, and the worker pushes each update to the dialog on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using MDPAxLib;
using CA301UI.Common.Controls;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Threading;

namespace CA301UI
{
    //<SM1-108> 109189 Add Start
    /// <summary>
    /// Preview制御クラス
    /// </summary>
    public class PreviewController : DispatcherObject
    {
        /// <summary>
        /// Set by the first Dispose call, so later calls, including the one from the finalizer,
        /// return at once.
        /// </summary>
        private bool m_isDispose = false;
        private Grid m_PreviewPane;                     //プレビュー全体パネル
        /// <summary>
        /// In Stretch mode ChangeMaxScale no longer moves the zoom slider and the image margin is
        /// dropped; switching to any other mode resets zoom to 1.0.
        /// </summary>
        private PreviewMode m_currPreviewMode = PreviewMode.Preview;    //現在のモードプレビューか引き伸ばしか

        private Canvas m_PreviewContentPane;            //本体とセンサ関連のインフォ等を含めたコンテンツパネル
        private Canvas m_PreviewMaterialPane;           //本体とセンサ関連のインフォを含めたマテリアルパネル
        private Image m_PreviewImage;                   //画像表示エリア
        private MDPPlayer m_MDPPlayer;                  //Movieコントローラ表示エリア

        private ProgressDialogMDP m_ProgressDialogMDP;          //プログレスバー

        private ZoomSliderControl m_ContentsZoomSlider; //スライダーコントロール
        private Grid m_InfoPane;                        //インフォメーション全体パネル
        private Grid m_ControlPane;                     //ボタンパネル
        private TextBlock m_MaterialDateLabel;          //写真情報日付
        private TextBlock m_MaterialNameLabel;          //写真情報ファイル名
        private IconControls m_IconControls;                    //アイコン情報
        private MDPControls m_MDPControls;                      //Movieコントロールコントローラ

        /// <summary>
        /// Each init flag is set once by its SetControls_ method and cleared by Dispose; public
        /// methods check the flags they depend on and do nothing while those are false.
        /// </summary>
        private bool m_isInitPreview = false;           //プレビューが初期化されているかどうか
        private bool m_isInitScale = false;             //スケールが初期化されているかどうか
        private bool m_isInitNavigator = false;             //ナビゲーターが初期化されているかどうか
        //<SM2-002>20120116 Add Start
        private NavigatorPane m_NavigatorPane;              //ナビゲーター全体パネル
        //<SM2-002>20120116 Add End

        //全画面表示用
        private TextBlock m_MaterialDateFullScreenLabel;          //写真情報日付(全画面表示用)
        private TextBlock m_MaterialNameFullScreenLabel;          //写真情報ファイル名(全画面表示用)
        private MDPControls m_MDPFullScreenControls;              //全画面表示時のMovieコントロールコントローラ
        private bool m_isInitFullScreen = false;            //全画面表示制御が初期化されているかどうか

        //<SM1-108> 109189 Add End

        //Exif用
        private Grid m_ExifPane;                         //Exifインフォ表示エリア全体パネル
        private Grid m_ExifInfoPane;                    //Exifインフォ表示エリアパネル
        private ThumbnailPane m_ThumbnailPane;            //サムネイルエリアパネル
        private Canvas m_HistogramView;                 //Histogramエリアパネル
        private ListView m_ExifImageInfoListView;                 //Exif情報エリアパネル
        private bool m_isInitExif = false;              //Exifが初期化されているかどうか

        /// <summary>
        /// Re-entrance guard. SetVolume writes the value into both volume sliders, which raises
        /// ValueChanged again; while this is true, those nested events return without acting.
        /// </summary>
        private bool m_internalVSVC = false;            //内部ボリュームスライダーのView側処理
        /// <summary>
        /// Same guard for the speed sliders, whose handler copies the new value into both the
        /// normal and the full-screen control sets.
        /// </summary>
        private bool m_internalHSSVC = false;           //内部ハイスピードスライダーのView側処理
        /// <summary>
        /// Wraps the still image and holds the zoom scale, visible area and drag offsets used by
        /// zoom, navigator and drag handling.
        /// </summary>
        private PreviewChild m_pcImageView;             //画像表示用PreviewChildクラス
        /// <summary>
        /// Wraps the movie player element. Its max size follows the image view's max size, with
        /// width and height swapped for quarter-turn rotations.
        /// </summary>
        private PreviewChild m_pcMDPPlayer;             //Movie表示用PreviewChildクラス
        private PreviewChild m_pcNavigator;             //ナビゲータ用PreviewChildクラス

        /// <summary>
        /// Mouse position relative to the pressed element (image or navigator) at button-down,
        /// passed to Move on every drag step.
        /// </summary>
        private Point m_childPoint = new Point();       //各子供が持っているポイント
        private MouseDevice m_mouseDevice;              //マウスデバイス
        private bool m_isMouseCapture;                  //キャプチャ開始かどうか
        /// <summary>
        /// Tells the shared mouse handlers which element started the drag; TerminateMouseCapture
        /// resets it to None.
        /// </summary>
        private MouseCaptureMode m_currCaptureMode;     //マウスキャプチャーの現在状態
        /// <summary>
        /// Image and Navigator select which PreviewChild and which element get capture and moves;
        /// None means no drag is in progress.
        /// </summary>
        private enum MouseCaptureMode
        {
            None,
            Image,
            Navigator,
        }

        //コールバック用
        public delegate PreviewData PreviewDataCBR(int index);
        /// <summary>
        /// Only one callback of each kind is held: Register returns false while one is set.
        /// ChangeDispImage, UpdatePreviewInfo and SetExifInfo do nothing while their callback is
        /// null.
        /// </summary>
        private PreviewDataCBR m_previewDataCB;
        public delegate PreviewDataInfo PreviewDataInfoCBR(int index);
        private PreviewDataInfoCBR m_dataInfoCB;
        public delegate PreviewExifInfo PreviewExifInfoCBR(int index);
        private PreviewExifInfoCBR m_exifInfoCB;

        /// <summary>
        /// Natural size of the current content, set from the image size in SetPreviewImage and
        /// fitted into the available area by GetPreviewUpdateSize.
        /// </summary>
        private Size m_contentMaxSize;                  //自身の最大サイズ

        /// <summary>
        /// True when the current item carries a sound memo; SetMDPControlsStatus then keeps the
        /// player element hidden, so only the still frame stays on screen.
        /// </summary>
        private bool m_isSoundMemo;                     //動画中音声付きかどうか
        /// <summary>
        /// Rotation used for layout. Any angle that is not a multiple of 180 makes
        /// GetPreviewUpdateSize reshape the area before fitting.
        /// </summary>
        private double m_rotateAngle;                   //回転角度

        /// <summary>
        /// Item last shown. SetPreviewImage, SetPreviewMDPData and SetMDPControlsStatus read it, so
        /// it must be set before a movie is opened or the navigator or zoom slider is used.
        /// </summary>
        private PreviewData m_currPreviewData;          //現在のPreviewData
        //プログレスバー用
        private delegate void dispatcherProgressData(ProgressData progressData);
        /// <summary>
        /// Holds only the latest progress report. Each SetProgressData call replaces it, so a burst
        /// of reports between two wake-ups of the worker shows up as one bar update.
        /// </summary>
        private ProgressData m_progressData;            //転送するデータの情報（プログレスバー表示用）
        /// <summary>
        /// Lock object for m_progressData, shared by the caller of SetProgressData and the progress
        /// worker thread.
        /// </summary>
        private object m_progressObject = new Object(); //転送するデータの同期を取る為のオブジェクト
        /// <summary>
        /// Signalled when a new progress report is stored; the worker resets it after handling each
        /// report.
        /// </summary>
        private ManualResetEvent m_dataSetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Starts signalled, while no worker runs. A new worker resets it when it starts, and
        /// ExitProgressThread sets it to end the worker's loop.
        /// </summary>
        private ManualResetEvent m_threadExitEvent = new ManualResetEvent(true);
        /// <summary>
        /// Created for each worker by StartProgressThread, which blocks on it until the new thread
        /// has reset the exit event and is about to enter its loop.
        /// </summary>
        private ManualResetEvent m_threadStartEvent;

        //別スレッドからの呼び出し用
        private delegate void dispatcherSetImage(BitmapImage image, Size size);
        private delegate void dispatcherSetMDPData(PreviewMDPData mdpData);

        //MDP動画用
        // 再生とスライドバー変更時の変更排他用
        private ManualResetEvent m_setMDPPosEvent = new ManualResetEvent(true);
        /// <summary>
        /// While this is set, player position callbacks are ignored. StopMDPPlayer sets it; Play
        /// and OpenMDPPlayer reset it.
        /// </summary>
        private ManualResetEvent m_cancelMDPEvent = new ManualResetEvent(false);
        /// <summary>
        /// Last speed chosen on a speed slider. InitHighSpeedSlider reuses it for the next
        /// high-speed movie, capped at that movie's own rate.
        /// </summary>
        private double m_bkPlayRate;                    //高速動画倍速速度バックアップ
        /// <summary>
        /// Debounce timer for the position slider during a thumb drag. Each change restarts it, so
        /// the seek runs only after the slider has been still for the whole interval.
        /// </summary>
        DispatcherTimer m_positionTimer;                //動画スライダー変更タイマー
        /// <summary>
        /// Player state saved when a thumb drag starts, and reset to None when it ends. None makes
        /// slider changes seek at once instead of going through the timer.
        /// </summary>
        private PlayerState m_bkPlayState;              //動画スライダードラッグ中の動画再生ステータスバックアップ
        /// <summary>
        /// Volume last taken from a volume slider; OpenMDPPlayer reapplies it to each newly opened
        /// movie.
        /// </summary>
        private int m_currentVolume = 0;                //ボリューム値
        public delegate void FlagChanged(Boolean flag);
        //<SM2>20090406 Add Start
        public event FlagChanged PlayButtonStatusChanged;
        //<SM2>20090406 Add End

        //定数
        private static readonly Size DEF_EXIF_THUMB_SIZE = new Size(80, 60);                    //Exifサムネイルサイズ
        /// <summary>
        /// Seek steps for the rewind and fast-forward buttons. Each press multiplies them by the
        /// integer part of the current speed rate, e.g. rate 4 gives a step of 400.
        /// </summary>
        private static readonly long DEF_REWIND_SEEK_SIZE = 100;                                //戻しボタンのシーク量
        private static readonly long DEF_FAST_FORWARD_SEEK_SIZE = 100;                          //進みボタンのシーク量
        private static readonly Thickness DEF_PREVIEW_MARGIN = new Thickness(0, 0, 0, 0);       //プレビューエリアのマージン
        private static readonly Thickness DEF_IMAGE_MARGIN = new Thickness(0, 0, 0, 0);         //画像のマージン
        private static readonly double DEF_HIGH_SPEED_SLIDER_MIN_VALUE = 1.0;                   //高速動画スライダー最小値
        private static readonly double DEF_HIGH_SPEED_SLIDER_TICK_FREQUENCY = 1.0;              //高速動画スライダー目盛り間隔
        /// <summary>
        /// Debounce interval, in milliseconds, for seeks during a position-slider drag.
        /// </summary>
        private static readonly int DEF_PLAY_POSITION_TIME_SPAN = 500;                          //動画位置変更の間引き間隔(msec)

        #region ========== プロパティ ==========
        /// <summary>
        /// Setting the angle relays out the preview at once, because quarter turns change the shape
        /// of the area the content is fitted into.
        /// </summary>
        public double previewRotateAngle
        {
            set
            {
                m_rotateAngle = value;
                UpdatePreviewArea();
            }
            get
            {
                return m_rotateAngle;
            }
        }

        /// <summary>
        /// True only when the scale controls are set up and the image is zoomed past 1.0.
        /// </summary>
        public bool isZoom
        {
            get
            {
                if (m_isInitScale == false)
                    return false;

                if (m_pcImageView.currentScale > 1.0)
                    return true;

                return false;
            }
        }

        #endregion

        #region ========== コンストラクタ/デストラクタ ==========
        /// <summary>
        /// Takes the preview grid and uses its width and first-row height as the starting content
        /// size; the other controls arrive later through the SetControls_ methods. The grid's size,
        /// move and leave events drive relayout and image dragging.
        /// </summary>
        public PreviewController(Grid previewPane)
        {
            m_PreviewPane = previewPane;
            m_contentMaxSize = new Size(m_PreviewPane.ActualWidth, m_PreviewPane.RowDefinitions[0].ActualHeight);

            m_PreviewPane.SizeChanged += new SizeChangedEventHandler(m_PreviewPane_SizeChanged);
            m_PreviewPane.MouseMove += new MouseEventHandler(m_PreviewPane_MouseMove);
            m_PreviewPane.MouseLeave += new MouseEventHandler(m_PreviewPane_MouseLeave);

            //動画位置変更が連続発生した時の間引きタイマーを設定
            //（動画スライダーをスライドさせると30msec間隔で変更されるので、
            //この間引きタイマー用意しないとシーク処理でパンクしてしまう）
            if(m_positionTimer == null)
            {
                m_positionTimer = new DispatcherTimer();
                m_positionTimer.Tick += new EventHandler(m_positionTimer_Tick);
                // The five-argument TimeSpan constructor ends with milliseconds, so the interval
                // is DEF_PLAY_POSITION_TIME_SPAN ms and nothing else.
                m_positionTimer.Interval = new TimeSpan(0 /*Hours*/,0 /*Minutes*/,0/*Seconds*/,0/*Milliseconds*/,DEF_PLAY_POSITION_TIME_SPAN);

            }
        }

        //デストラクタ
        ~PreviewController()
        {
            // Runs Dispose from the finalizer; Dispose then suppresses finalization, so the
            // release runs at most once.
            Dispose();
        }

        /// <summary>
        /// リソースの解放
        /// </summary>
        public void Dispose()
        {
            // After the first call the flag is set, and every later call returns here without
            // touching anything.
            if (m_isDispose == true)
                return;

            m_isDispose = true;
            // Clearing the init flags turns the public methods into no-ops from now on, since each
            // checks its flag first.
            m_isInitPreview = false;
            m_isInitScale = false;
            m_isInitNavigator = false;
            m_isInitFullScreen = false;
            m_isInitExif = false;

            if (m_pcImageView != null)
            {
                m_pcImageView.Dispose();
                m_pcImageView = null;
            }
            if (m_pcMDPPlayer != null)
            {
                m_pcMDPPlayer.Dispose();
                m_pcMDPPlayer = null;
            }
            if (m_pcNavigator != null)
            {
                m_pcNavigator.Dispose();
                m_pcNavigator = null;
            }

            m_previewDataCB = null;
            m_dataInfoCB = null;
            m_exifInfoCB = null;
            m_progressObject = null;
            m_progressData = null;

            // Each wait handle is closed and nulled behind its own null check, so a handle that
            // was already cleared is skipped.
            if (m_dataSetEvent != null)
            {
                m_dataSetEvent.Close();
                m_dataSetEvent = null;
            }
            if (m_threadStartEvent != null)
            {
                m_threadStartEvent.Close();
                m_threadStartEvent = null;
            }
            if (m_threadExitEvent != null)
            {
                m_threadExitEvent.Close();
                m_threadExitEvent = null;
            }
            if (m_cancelMDPEvent != null)
            {
                m_cancelMDPEvent.Close();
                m_cancelMDPEvent = null;
            }
            if (m_positionTimer != null)
            {
                m_positionTimer.Stop();
                m_positionTimer = null;
            }

            GC.SuppressFinalize(this);
        }


        #endregion
        //<SM1-108>109189 Add Start
        /// <summary>
        /// プレビュー用コントロールとの初期化
        /// </summary>
        /// <param name="PreviewContentPane">コンテンツ用</param>
        /// <param name="PreviewMaterialPane">マテリアル用</param>
        /// <param name="PreviewImage">プレビューイメージ用</param>
        /// <param name="MDPPlayer">Movie再生用</param>
        /// <param name="ProgressDialogMDP">プログレスダイアログ用</param>
        /// <param name="ContentsZoomSlider">拡大用スライダー用</param>
        /// <param name="InfoPane">インフォ用</param>
        /// <param name="ControlPane">コントロール用</param>
        /// <param name="MaterialDateLabel">マテリアル日付用</param>
        /// <param name="MaterialNameLabel">マテリアルファイル名用</param>
        /// <param name="IconControls">アイコンコントロール用</param>
        /// <param name="MDPControls">Movieコントロール用</param>
        public void SetControls_Preview(
            Canvas PreviewContentPane,
            Canvas PreviewMaterialPane,
            Image PreviewImage,
            MDPPlayer MDPPlayer,
            ProgressDialogMDP ProgressDialogMDP,
            ZoomSliderControl ContentsZoomSlider,
            Grid InfoPane,
            Grid ControlPane,
            TextBlock MaterialDateLabel,
            TextBlock MaterialNameLabel,
            IconControls IconControls,
            MDPControls MDPControls)
        {
            // Runs once; a second call keeps the controls from the first call and ignores the new
            // ones.
            if (m_isInitPreview == true)
                return;

            m_PreviewContentPane = PreviewContentPane;
            m_PreviewMaterialPane = PreviewMaterialPane;
            m_PreviewImage = PreviewImage;
            m_MDPPlayer = MDPPlayer;
            m_ProgressDialogMDP = ProgressDialogMDP;

            m_ContentsZoomSlider = ContentsZoomSlider;
            m_InfoPane = InfoPane;
            m_ControlPane = ControlPane;
            m_MaterialDateLabel = MaterialDateLabel;
            m_MaterialNameLabel = MaterialNameLabel;

            m_IconControls = IconControls;
            m_MDPControls = MDPControls;

            //最大サイズを初期化
            Size parentSize = new Size(m_PreviewPane.ActualWidth, m_PreviewPane.RowDefinitions[0].ActualHeight);
            Size maxSize = new Size(m_PreviewContentPane.ActualWidth, m_PreviewContentPane.ActualHeight);

            //PreviewChildの初期化
            m_pcImageView = new PreviewChild(m_PreviewImage);
            m_pcMDPPlayer = new PreviewChild(MDPPlayer);

            // Both children start with the grid's width and first-row height as their size and are
            // kept centred in their parent. SetPreviewImage later replaces maxSize with the real
            // content size.
            m_pcImageView.Initialize(parentSize, parentSize, PreviewChild.MoveMode.ParentCenter);   //親サイズよりもイメージが大きい/小さい場合(縮小しているので)
            m_pcMDPPlayer.Initialize(parentSize, parentSize, PreviewChild.MoveMode.ParentCenter);   //親サイズよりもイメージが大きい/小さい場合(縮小しているので)
            // The player reports its position through this callback, which refreshes the time
            // label, slider and buttons unless the cancel event is set.
            m_MDPPlayer.RegisterPlayPositionCallback(mdpDispatcherTimerEventCBR);

            //エリアサイズ変更イベント設定
            m_ControlPane.SizeChanged += new SizeChangedEventHandler(m_ControlPane_SizeChanged);
            // Showing, hiding or resizing the info and control panes changes the height left for
            // the content, so each of these events triggers a relayout.
            m_InfoPane.SizeChanged += new SizeChangedEventHandler(m_InfoPane_SizeChanged);
            m_ControlPane.IsVisibleChanged += new DependencyPropertyChangedEventHandler(m_ControlPane_IsVisibleChanged);
            m_InfoPane.IsVisibleChanged += new DependencyPropertyChangedEventHandler(m_InfoPane_IsVisibleChanged);

            //動画コントローラ制御設定
            m_MDPControls.PlayButton.Click              += new RoutedEventHandler(m_PlayButton_Click);
            m_MDPControls.StartButton.Click             += new RoutedEventHandler(m_StartButton_Click);
            m_MDPControls.PrevButton.Click              += new RoutedEventHandler(m_PrevButton_Click);
            m_MDPControls.FFButton.Click                += new RoutedEventHandler(m_FFButton_Click);
            m_MDPControls.VolumeSlider.ValueChanged     += new RoutedPropertyChangedEventHandler<double>(m_VolumeSlider_ValueChanged);
            m_MDPControls.MoviePositionSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(m_MoviePositionSlider_ValueChanged);
            m_MDPControls.MuteVolumeButton.Click        += new RoutedEventHandler(m_MuteVolumeButton_Click);
            // The volume slider's range follows the player's limits and starts at the maximum.
            // IsMoveToPointEnabled makes a click on the track jump straight to that point instead
            // of stepping.
            m_MDPControls.VolumeSlider.Minimum          = m_MDPPlayer.MIN_VOLUME_SIZE;
            m_MDPControls.VolumeSlider.Maximum          = m_MDPPlayer.MAX_VOLUME_SIZE;
            m_MDPControls.VolumeSlider.Value            = m_MDPPlayer.MAX_VOLUME_SIZE;
            m_MDPControls.VolumeSlider.IsMoveToPointEnabled = true;
            m_MDPControls.MuteVolumeButton.IsChecked    = false;
            // The speed slider and its maximum button are wired here for every movie, but
            // EnableMDPController shows them only for high-speed movies.
            m_MDPControls.HighSpeedMovie.v_HighSpeedSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(v_HighSpeedSlider_ValueChanged);
            m_MDPControls.HighSpeedMovie.v_MaximumButton.Click  += new RoutedEventHandler(v_MaximumButton_Click);
    
            //MoviePositionSliderのDragStarted、DragCompletedのイベント設定
            Thumb sliderThumb = m_MDPControls.MoviePositionSlider.Template.FindName("Thumb", m_MDPControls.MoviePositionSlider) as Thumb;
            // The thumb is found by name in the slider's template, so the template must already be
            // applied when this runs. Drag start and drag end switch seeking between immediate and
            // debounced.
            sliderThumb.DragStarted += new DragStartedEventHandler(v_MoviePositionSlider_DragStarted);
            sliderThumb.DragCompleted += new DragCompletedEventHandler(v_MoviePositionSlider_DragCompleted);

            //img画像異常sourceなし
            m_PreviewImage.Source = null;
            // With the source cleared, nothing is shown until the first SetPreviewImage.
            m_isInitPreview = true;
        }
        //<SM1-108>109189 Add End

        /// <summary>
        /// スケール関連のコントロール初期化
        /// </summary>
        /// <param name="ContentsZoomSlider">スケールスライダー</param>
        public void SetControls_Scale(ZoomSliderControl ContentsZoomSlider)
        {
            // Needs m_pcImageView from SetControls_Preview, so it must be called after that
            // method. It wires max-scale changes to the zoom slider and image presses to drag
            // handling.
            if (m_isInitScale == true)
                return;

            m_ContentsZoomSlider = ContentsZoomSlider;

            m_pcImageView.ChangeMaxScale += new PreviewChild.ChangeMaxScaleDelegate(m_pcImageView_ChangeMaxScale);
            m_pcImageView.MouseLeftButtonDown += new MouseButtonEventHandler(m_pcImageView_MouseLeftButtonDown);
            m_pcImageView.MouseLeftButtonUp += new MouseButtonEventHandler(m_pcImageView_MouseLeftButtonUp);
            m_isInitScale = true;
        }

        /// <summary>
        /// ナビゲーター関連のコントロール初期化
        /// </summary>
        /// <param name="NavigatorPane">ナビゲーターパネル</param>
        public void SetControls_Navigator(NavigatorPane NavigatorPane)
        {
            // The navigator child is kept inside its parent (ParentShutIn) rather than centred.
            // m_NavigatorPane_MoveNavigatorGuide turns guide moves inside the navigator into image
            // offsets.
            if (m_isInitNavigator == true)
                return;

            m_NavigatorPane = NavigatorPane;

            //最大サイズを初期化
            Size parentSize = new Size(m_PreviewPane.ActualWidth, m_PreviewPane.RowDefinitions[0].ActualHeight);
            m_pcNavigator = new PreviewChild(m_NavigatorPane);

            m_pcNavigator.MouseLeftButtonDown += new MouseButtonEventHandler(m_pcNavigator_MouseLeftButtonDown);
            m_pcNavigator.MouseLeftButtonUp += new MouseButtonEventHandler(m_pcNavigator_MouseLeftButtonUp);
            m_NavigatorPane.MoveNavigatorGuide += new NavigatorPane.MoveNavigatorGuideDelegate(m_NavigatorPane_MoveNavigatorGuide);

            // Like the other children, it starts with the grid's width and first-row height as
            // both sizes.
            m_pcNavigator.Initialize(parentSize, parentSize, PreviewChild.MoveMode.ParentShutIn);   //親サイズよりもイメージが大きい/小さい場合(縮小しているので)

            m_isInitNavigator = true;
        }

        /// <summary>
        /// マテリアルパネルを覗いた部品を取得し、制御を行なう親コントロールの初期化
        /// </summary>
        /// <param name="MaterialDateFullScreenLabel">全画面表示時マテリアル日付</param>
        /// <param name="MaterialNameFullScreenLabel">全画面表示時マテリアルファイル名</param>
        /// <param name="MDPControls">全画面表示時Movieコントロールコントロール</param>
        public void SetControls_FullScreen(
                TextBlock MaterialDateFullScreenLabel,
                TextBlock MaterialNameFullScreenLabel,
                MDPControls MDPControls
                )
        {
            // Wires the full-screen controls to the same handlers as the normal ones, so both sets
            // drive one player; each handler copies state into the other set only when this flag
            // is set. It reads the volume limits from the player, so it must follow
            // SetControls_Preview.
            if (m_isInitFullScreen == true)
                return;

            m_MaterialDateFullScreenLabel = MaterialDateFullScreenLabel;
            m_MaterialNameFullScreenLabel = MaterialNameFullScreenLabel;
            m_MDPFullScreenControls = MDPControls;

            //動画コントローラ制御設定
            m_MDPFullScreenControls.PlayButton.Click += new RoutedEventHandler(m_PlayButton_Click);
            m_MDPFullScreenControls.StartButton.Click += new RoutedEventHandler(m_StartButton_Click);
            m_MDPFullScreenControls.PrevButton.Click += new RoutedEventHandler(m_PrevButton_Click);
            m_MDPFullScreenControls.FFButton.Click += new RoutedEventHandler(m_FFButton_Click);
            m_MDPFullScreenControls.VolumeSlider.ValueChanged                += new RoutedPropertyChangedEventHandler<double>(m_VolumeSlider_ValueChanged);
            m_MDPFullScreenControls.MoviePositionSlider.ValueChanged         += new RoutedPropertyChangedEventHandler<double>(m_MoviePositionSlider_ValueChanged);
            m_MDPFullScreenControls.MuteVolumeButton.Click                  += new RoutedEventHandler(m_MuteVolumeButton_Click);
            m_MDPFullScreenControls.VolumeSlider.Minimum                    = m_MDPPlayer.MIN_VOLUME_SIZE;
            m_MDPFullScreenControls.VolumeSlider.Maximum                    = m_MDPPlayer.MAX_VOLUME_SIZE;
            m_MDPFullScreenControls.VolumeSlider.Value                      = m_MDPPlayer.MAX_VOLUME_SIZE;
            m_MDPFullScreenControls.VolumeSlider.IsMoveToPointEnabled       = true;
            m_MDPFullScreenControls.MuteVolumeButton.IsChecked              = false;
            m_MDPFullScreenControls.HighSpeedMovie.v_HighSpeedSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(v_HighSpeedSlider_ValueChanged);
            m_MDPFullScreenControls.HighSpeedMovie.v_MaximumButton.Click    += new RoutedEventHandler(v_MaximumButton_Click);
    
            //MoviePositionSliderのDragStarted、DragCompletedのイベント設定
            Thumb sliderThumb = m_MDPFullScreenControls.MoviePositionSlider.Template.FindName("Thumb", m_MDPFullScreenControls.MoviePositionSlider) as Thumb;
            sliderThumb.DragStarted += new DragStartedEventHandler(v_MoviePositionSlider_DragStarted);
            sliderThumb.DragCompleted += new DragCompletedEventHandler(v_MoviePositionSlider_DragCompleted);


            m_isInitFullScreen = true;
        }

        /// <summary>
        /// 写真情報関連部品取得
        /// </summary>
        /// <param name="ExifPane">exifパネル</param>
        /// <param name="ExifInfoPane">exif情報パネル</param>
        /// <param name="ThumbnailPane">サムネイルパネル</param>
        /// <param name="HistogramView">ヒストグラムパネル</param>
        /// <param name="ExifImageInfoListView">exif詳細情報パネル</param>
        public void SetControls_Exif(
                Grid ExifPane,
                Grid ExifInfoPane,
                ThumbnailPane ThumbnailPane,
                Canvas HistogramView,
                ListView ExifImageInfoListView
                )
        {
            // Stores the Exif controls once and fixes the thumbnail image at 80 by 60.
            if (m_isInitExif == true)
                return;

            m_ExifPane = ExifPane;
            m_ExifInfoPane = ExifInfoPane;
            m_ThumbnailPane = ThumbnailPane;
            m_HistogramView = HistogramView;
            m_ExifImageInfoListView = ExifImageInfoListView;

            m_ThumbnailPane.v_ThumbnailImage.Width = DEF_EXIF_THUMB_SIZE.Width;
            m_ThumbnailPane.v_ThumbnailImage.Height = DEF_EXIF_THUMB_SIZE.Height;

            m_isInitExif = true;
        }

        /// <summary>
        /// プレビュー用データのコールバック登録
        /// </summary>
        /// <param name="previewDataCBR"></param>
        /// <returns></returns>
        public bool RegisterPreviewDataCB(PreviewDataCBR previewDataCBR)
        {
            // Refuses a second registration: it returns false and keeps the existing callback
            // until UnregisterPreviewDataCB clears it.
            if (m_previewDataCB != null)
                return false;

            m_previewDataCB = previewDataCBR;
            return true;
        }

        /// <summary>
        /// プレビュー用データのコールバック解除
        /// </summary>
        public void UnregisterPreviewDataCB()
        {
            m_previewDataCB = null;
        }

        /// <summary>
        /// プレビュー用データ当コールバック登録
        /// </summary>
        /// <param name="dataInfoCBR"></param>
        /// <returns></returns>
        public bool RegisterPreviewDataInfoCB(PreviewDataInfoCBR dataInfoCBR)
        {
            // Same single-registration rule as RegisterPreviewDataCB.
            if (m_dataInfoCB != null)
                return false;

            m_dataInfoCB = dataInfoCBR;
            return true;
        }

        /// <summary>
        /// 各パレットからのプレビュー写真用情報のコールバック解除
        /// </summary>
        public void UnregisterPreviewDataInfoCB()
        {
            m_dataInfoCB = null;
        }

        /// <summary>
        /// プレビュー用Exifのコールバック登録
        /// </summary>
        /// <param name="exifInfoCBR"></param>
        /// <returns></returns>
        public bool RegisterPreviewExifInfoCB(PreviewExifInfoCBR exifInfoCBR)
        {
            // Same single-registration rule as RegisterPreviewDataCB, for the Exif callback.
            if (m_exifInfoCB != null)
                return false;

            m_exifInfoCB = exifInfoCBR; 
            return true;
        }

        /// <summary>
        /// プレビュー用Exifのコールバック解除
        /// </summary>
        public void UnregisterPreviewExifInfoCB()
        {
            m_exifInfoCB = null;
        }

       
        /// <summary>
        /// プレビューする写真情報の変更
        /// </summary>
        /// <param name="index">プレビューするインデックス</param>
        public void ChangeDispImage(int index)
        {
            // Fetches the item for index through the data callback. A null result clears labels
            // and icons. An item with an image replaces the preview, the labels and the stored
            // rotation. In every non-null case the movie labels are reset and the controls
            // disabled, so a movie has to be opened again through SetPreviewMDPData.
            if (m_isInitPreview == false)
                return;

            if (m_previewDataCB == null)
                return;

            //PreviewDataを取得
            PreviewData previewData = m_previewDataCB(index);
            // With no item there is nothing to show, so the labels and icons are emptied and the
            // movie controls keep their state.
            if (previewData == null)
            {
                //データが取得できなければPreviewインフォメーションをクリア
                ClearPreviewInfo();
                return;
            }

            //プレビューを更新するか
            if (previewData.IsImageSet == true)
            {
                m_currPreviewData = previewData;
                m_rotateAngle = previewData.DispRotate;
                SetPreviewImage(previewData.DispData, previewData.DispSize);
                UpdatePreviewInfo(index);
            }

            //画像のみの表示に戻して初期化
            ClearMDPInfo();
            DisableMDPController();
        }

        /// <summary>
        /// プレビューの状態をキャンセル
        /// </summary>
        public void CancelDispImage()
        {
            // Closes any open movie, resets and disables the movie controls, hides the player and
            // signals the progress worker to finish.
            if (m_isInitPreview == false)
                return;

            //MDPPlayerクローズ
            CloseMDPPlayer();
            ClearMDPInfo();
            DisableMDPController();
            m_MDPPlayer.Visibility = Visibility.Hidden;

            ExitProgressThread();
        }

        /// <summary>
        /// プレビュー画面へ写真を設定
        /// </summary>
        /// <param name="image">プレビューするイメージ</param>
        /// <param name="size">プレビューする画像サイズ</param>
        public void SetPreviewImage(BitmapImage image, Size size)
        {
            // May be called from any thread. Off the UI thread it re-runs itself through the
            // dispatcher with Invoke, which blocks the caller until the UI thread is done.
            if (CheckAccess() == false)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherSetImage(SetPreviewImage), image, size);
                return;
            }

            if (m_isInitPreview == false)
                return;

            m_PreviewImage.Source = image;
            //<SM2-002>20120116 Modify Start
            if (m_isInitNavigator == true)
            //<SM2-002>20120116 Modify End
            {
                // Reads the rotation from m_currPreviewData, so an item must have been stored
                // first.
                m_NavigatorPane.SetImage(image,m_currPreviewData.DispRotate);
            }
            // The given size becomes the content size used for fitting and the max size of both
            // children, so the movie area matches the still frame.
            m_contentMaxSize = size;

            m_pcImageView.maxSize = size;
            m_pcMDPPlayer.maxSize = size;

            UpdatePreviewArea();

            // Only still images can be zoomed. For images the slider's maximum is the image view's
            // max scale; for anything else it is 1.0. Zoom is reset to 1.0 either way.
            if (m_isInitScale == true)
            {
                if (m_currPreviewData.DispType == FileKindType.Image)
                    m_ContentsZoomSlider.v_ZoomSlider.Maximum = m_pcImageView.maxScale;
                else
                    m_ContentsZoomSlider.v_ZoomSlider.Maximum = 1.0;

                m_ContentsZoomSlider.v_ZoomSlider.Minimum = 1.0;
                m_ContentsZoomSlider.v_ZoomSlider.Value = 1.0;
            }

            // A new still image hides the movie player; SetMDPControlsStatus shows it again once
            // playback moves past position 0.
            m_MDPPlayer.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// プレビュー画面へ動画を設定
        /// </summary>
        /// <param name="mdpData">プレビューする動画</param>
        public void SetPreviewMDPData(PreviewMDPData mdpData)
        {
            // Same cross-thread handling as SetPreviewImage. The movie is opened only when an item
            // was shown before, because its rotation comes from that item.
            if (CheckAccess() == false)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherSetMDPData(SetPreviewMDPData), mdpData);
                return;
            }

            if (m_isInitPreview == false)
                return;

            if (m_currPreviewData != null)
                OpenMDPPlayer(m_currPreviewData,mdpData);
        }

        /// <summary>
        /// 画像の転送プログレス情報表示
        /// </summary>
        /// <param name="kind">実行のタイプ</param>
        /// <param name="transedSize">転送したサイズ</param>
        /// <param name="totalTransSize">転送する総サイズ</param>
        /// <param name="transedCount">転送したファイル数</param>
        /// <param name="totalTransCount">転送する総ファイル数</param>
        public void SetProgressData(CarpManager.ProgressKind kind, ulong transedSize, ulong totalTransSize, int transedCount, int totalTransCount, Object sender)
        {
            //初期化が行われていないと抜ける
            if (m_isInitPreview == false)
                return;

            //排他を取って、プログレスデータをセット
            lock (m_progressObject)
            {
                // The new report replaces the stored one and wakes the worker. The lock pairs with
                // the copy the worker takes, so the worker never reads while the reference is
                // swapped.
                m_progressData = new ProgressData(kind, transedSize, totalTransSize, transedCount, totalTransCount);
                m_dataSetEvent.Set();
            }

            //プログレス情報を処理
            switch (kind)
            {
                // Start launches a fresh worker, ending any old one first. End tells the worker to
                // hide the dialog and stop. Doing reports are left to the running worker.
                case CarpManager.ProgressKind.Start:
                    StartProgressThread();
                    break;
                case CarpManager.ProgressKind.End:
                    ExitProgressThread();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 現在のMDPを停止する
        /// </summary>
        public void StopMDPPlayer()
        {
            if (m_isInitPreview == false)
                return;

            // Does nothing when no file is loaded.
            if (m_MDPPlayer.LoadFileName == null)
                return;

            // The cancel event is set first so that player position callbacks are ignored and
            // cannot override the reset to 0 below. It stays set until Play or OpenMDPPlayer
            // resets it.
            m_cancelMDPEvent.Set();

            {
                m_MDPPlayer.Previous();
                SetMDPControlsStatus(0);
            }
        }

        /// <summary>
        /// Exif情報をプレビュー用に設定
        /// </summary>
        /// <param name="index">sliderのIndex</param>
        public void SetExifInfo(int index)
        {
            // Fills the Exif panel for index: thumbnail with its rotation, name and date, icon
            // list, title and value rows, and histogram. The callback's result is used directly,
            // so it must not return null.
            if (m_isInitExif == false)
                return;

            if (m_exifInfoCB == null)
                return;

            //現在のプレビュー情報を取得
            PreviewExifInfo previewExifInfo = m_exifInfoCB(index);

            if (previewExifInfo.ThumbnailData != null)
            {
                //サムネイルの設定
                var bitmapImage = new BitmapImage();
                // The thumbnail stream is decoded here and the bitmap frozen, which makes it
                // read-only and usable from other threads.
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = previewExifInfo.ThumbnailData;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                m_ThumbnailPane.v_ThumbnailImage.Source = bitmapImage;
                m_ThumbnailPane.RotateThumbnail(previewExifInfo.RotateAngle,false);
            }

            //ファイル名の設定
            m_ThumbnailPane.FileName = previewExifInfo.DataInfo.Name;
            //日付の設定
            m_ThumbnailPane.PhotographDate = previewExifInfo.DataInfo.CaptureDate.ToString();

            //アイコン設定
            List<ThumbnailPane.THUMBNAIL_ICON> iconStatus = new List<ThumbnailPane.THUMBNAIL_ICON>();
            // Icons are listed in a fixed order: the flag icons first, then at most one file-type
            // icon, since fileType holds a single value.
            if (previewExifInfo.DataInfo.IconInfo.isDPOF)
                iconStatus.Add(ThumbnailPane.THUMBNAIL_ICON.DPOF);
            if (previewExifInfo.DataInfo.IconInfo.isMusic)
                iconStatus.Add(ThumbnailPane.THUMBNAIL_ICON.MUSIC);
            if (previewExifInfo.DataInfo.IconInfo.isProtect)
                iconStatus.Add(ThumbnailPane.THUMBNAIL_ICON.PROTECT);
            if (previewExifInfo.DataInfo.IconInfo.isUntransfer)
                iconStatus.Add(ThumbnailPane.THUMBNAIL_ICON.UNTRANSFER);
            if (previewExifInfo.DataInfo.IconInfo.isReduction)
                iconStatus.Add(ThumbnailPane.THUMBNAIL_ICON.REDUCTION);
            if (previewExifInfo.DataInfo.IconInfo.isStitch)
                iconStatus.Add(ThumbnailPane.THUMBNAIL_ICON.STITCH);
            if (previewExifInfo.DataInfo.IconInfo.isCannot)
                iconStatus.Add(ThumbnailPane.THUMBNAIL_ICON.CANNOT);
            if (previewExifInfo.DataInfo.IconInfo.fileType == FileKindType.RAW)
                iconStatus.Add(ThumbnailPane.THUMBNAIL_ICON.RAW);
            if (previewExifInfo.DataInfo.IconInfo.fileType == FileKindType.JPG_RAW)
                iconStatus.Add(ThumbnailPane.THUMBNAIL_ICON.RAWJPEG);
            if (previewExifInfo.DataInfo.IconInfo.fileType == FileKindType.Movie)
                iconStatus.Add(ThumbnailPane.THUMBNAIL_ICON.MOVIE);
            if (previewExifInfo.DataInfo.IconInfo.fileType == FileKindType.HighSpeedMovie)
                iconStatus.Add(ThumbnailPane.THUMBNAIL_ICON.HIGH_SPEED);
            if (previewExifInfo.DataInfo.IconInfo.fileType == FileKindType.MovieDigest)
                iconStatus.Add(ThumbnailPane.THUMBNAIL_ICON.MOVIE_DIGEST);

            m_ThumbnailPane.SetThumbnailIcon(iconStatus);

            //詳細リストの設定
            ExifInfoListData listData = null;
            List<ExifInfoListData> list = new List<ExifInfoListData>();
            // Titles and values are paired by index, so ValueList must hold at least as many
            // entries as TitleList.
            for (int i = 0; i < previewExifInfo.TitleList.Count; i++)
            {
                listData = new ExifInfoListData();
                listData.ItemName = previewExifInfo.TitleList[i];
                listData.Element = previewExifInfo.ValueList[i];
                list.Add(listData);
            }

            // A new list is assigned on every call, replacing the previous rows entirely.
            m_ExifImageInfoListView.ItemsSource = list;

            //ヒストグラムの設定
            HistogramManager histogramManager;
            // The histogram is rebuilt from the same thumbnail stream. Without a thumbnail the
            // canvas keeps whatever it showed before.
            if (previewExifInfo.ThumbnailData != null)
            {
                histogramManager = new HistogramManager(m_HistogramView);
                m_HistogramView.Children.Clear();
                histogramManager.SetHistogramData(previewExifInfo.ThumbnailData);
                histogramManager.Show();
            }
        }

        /// <summary>
        /// スライダー値の変更
        /// ※factorでの割合を指定
        /// </summary>
        /// <param name="newScale">sliderの値（拡大縮小の割合値）</param>
        public void SetZoomSliderValue(double newScale)
        {
            // Needs both the preview and the scale controls. newScale is a factor: the image view
            // zooms, the navigator guide follows the new visible area, and the layout is
            // refreshed.
            if ((m_isInitPreview == false) || (m_isInitScale == false))
                return;

            m_pcImageView.Zoom(newScale);
            //<SM2-002>20120116 Modify Start
            if (m_isInitNavigator == true)
            //<SM2-002>20120116 Modify End
            {
                m_NavigatorPane.SetNavigatorGuide(m_pcImageView.visibleArea);
            }
            // After the relayout, the navigator is shown only while the zoomed image no longer
            // fits inside its parent, and it is collapsed again once the image fits.
            UpdatePreviewArea();
            //<SM2-002>20120116 Add Start
            if (m_isInitNavigator == true)
            {
                //親の領域より子供の領域が広い場合、ナビゲータを表示
                if (m_pcImageView.isInParent)
                    m_NavigatorPane.Visibility = Visibility.Collapsed;
                else
                    m_NavigatorPane.Visibility = Visibility.Visible;
            }
            //<SM2-002>20120116 Add End
        }

        /// <summary>
        /// プレビューモードの変更
        /// </summary>
        /// <param name="newMode">変更するモード</param>
        public void ChangePreviewMode(PreviewMode newMode)
        {
            if (m_isInitPreview == false)
                return;

            m_currPreviewMode = newMode;
            // Any mode other than Stretch resets the zoom slider to 1.0.
            if (newMode != PreviewMode.Stretch)
            {

                if (m_isInitScale)
                    m_ContentsZoomSlider.v_ZoomSlider.Value = 1.0;
            }
        }

        /// <summary>
        /// Exifのサムネイルを右回転
        /// </summary>
        public void RotateRightExifThumbnail()
        {
            // Both rotate helpers do nothing until the Exif controls are set up.
            if (m_isInitExif)
                m_ThumbnailPane.RotateRightThumbnail();
        }

        /// <summary>
        /// Exifのサムネイルを左回転
        /// </summary>
        public void RotateLeftExifThumbnail()
        {
            if (m_isInitExif)
                m_ThumbnailPane.RotateLeftThumbnail();
        }

        /// <summary>
        /// MDPプレイヤーを回転
        /// </summary>
        /// <param name="angle">回転する角度</param>
        public void RotateMDPPlayer(double angle)
        {
            if (m_isInitPreview == false)
                return;

            // Normalises the angle into the range 0 to 360. For example, 450 gives 90, -90 gives
            // 270, and -450 becomes -90 and then 270.
            double rotateAngle = angle;

            // 360度以上、-360度以下の場合はを360で割った余りを回転角距へ
            if (angle >= 360.0 || angle <= -360.0)
            {
                rotateAngle = angle % 360;
            }

            // マイナスの場合は
            if (rotateAngle < 0.0)
            {
                rotateAngle = 360 - (-rotateAngle);
            }

            // Quarter turns swap the movie area's max size relative to the image view's, e.g. 1920
            // by 1080 becomes 1080 by 1920. Half turns keep it unchanged.
            if (rotateAngle % 180 != 0.0)
            {
                m_pcMDPPlayer.maxSize = new Size(m_pcImageView.maxSize.Height, m_pcImageView.maxSize.Width);
            }
            else
            {
                m_pcMDPPlayer.maxSize = m_pcImageView.maxSize;
            }
            UpdatePreviewArea();


            // The player is told the angle only after the area has been resized for the new
            // orientation.
            m_MDPPlayer.SetRotateAngle(rotateAngle);
        }

        /// <summary>
        /// プレビューデータの情報を更新
        /// ※回転は画像クラスの中で行うため、ここでは再度回転処理しないようにする<SM1-108> 109189 Add
        /// </summary>
        /// <param name="previewData">プレビューデータ</param>
        /// <returns>更新したPreviewData</returns>
        public PreviewData UpdatePreviewData(PreviewData previewData)
        {
            // Stores the item and its rotation without relayout or redraw, because rotation is
            // applied inside the image code.
            if (m_isInitPreview == false)
                return previewData;

            m_currPreviewData = previewData;
            m_rotateAngle = previewData.DispRotate;

            return m_currPreviewData;
        }

        /// <summary>
        /// プレビュー用情報を更新
        /// </summary>
        /// <param name="index">写真情報のインデックス</param>
        /// <returns>更新したPreviewDataInfo</returns>
        public PreviewDataInfo UpdatePreviewInfo(int index)
        {
            // Returns null when the preview is not initialised or no info callback is registered.
            // Otherwise it fetches the info and applies it through the overload below.
            PreviewDataInfo newDataInfo = null;
            if (m_isInitPreview == false)
                return newDataInfo;
            if(m_dataInfoCB != null)
            {
                newDataInfo = m_dataInfoCB(index);
                UpdatePreviewInfo(newDataInfo);
            }
            return newDataInfo;
        }

        /// <summary>
        /// プレビュー用情報を更新
        /// </summary>
        /// <param name="dataInfo">更新するDataInfo</param>
        /// <returns>更新したPreviewDataInfo</returns>
        public PreviewDataInfo UpdatePreviewInfo(PreviewDataInfo dataInfo)
        {
            // Writes name and date into the labels, and into the full-screen labels once those are
            // set up. It then sets every icon visible or hidden, so no icon from the previous item
            // remains.
            if (m_isInitPreview == false)
                return dataInfo;

            m_MaterialNameLabel.Text = dataInfo.Name;
            m_MaterialDateLabel.Text = dataInfo.CaptureDate.ToString();

            //<SM2-002>20120116 Add Start
            //全画面時の情報の更新
            if (m_isInitFullScreen == true)
            //<SM2-002>20120116 Add End
            {
                m_MaterialDateFullScreenLabel.Text = dataInfo.CaptureDate.ToString();
                m_MaterialNameFullScreenLabel.Text = dataInfo.Name;
            }

            //各アイコンも状態に合わせて表示
            if (dataInfo.IconInfo.isDPOF == true)
                m_IconControls.ImageDPOF.Visibility = Visibility.Visible;
            else
                m_IconControls.ImageDPOF.Visibility = Visibility.Hidden;

            // Kept for SetMDPControlsStatus, which keeps the player element hidden for items with
            // a sound memo.
            m_isSoundMemo = dataInfo.IconInfo.isMusic;
            if (dataInfo.IconInfo.isMusic == true)
                m_IconControls.ImageMusic.Visibility = Visibility.Visible;
            else
                m_IconControls.ImageMusic.Visibility = Visibility.Hidden;

            if (dataInfo.IconInfo.isProtect == true)
                m_IconControls.ImageProtect.Visibility = Visibility.Visible;
            else
                m_IconControls.ImageProtect.Visibility = Visibility.Hidden;

            if (dataInfo.IconInfo.isUntransfer == true)
                m_IconControls.ImageUntransfer.Visibility = Visibility.Visible;
            else
                m_IconControls.ImageUntransfer.Visibility = Visibility.Hidden;

            if (dataInfo.IconInfo.isReduction == true)
                m_IconControls.ImageReduction.Visibility = Visibility.Visible;
            else
                m_IconControls.ImageReduction.Visibility = Visibility.Hidden;

            if (dataInfo.IconInfo.isStitch == true)
                m_IconControls.ImageStitch.Visibility = Visibility.Visible;
            else
                m_IconControls.ImageStitch.Visibility = Visibility.Hidden;

            // The icon control may lack the Cannot icon, so that icon is touched only when
            // present.
            if (m_IconControls.ImageCannot != null)
            {
                if (dataInfo.IconInfo.isCannot == true)
                    m_IconControls.ImageCannot.Visibility = Visibility.Visible;
                else
                    m_IconControls.ImageCannot.Visibility = Visibility.Hidden;
            }

            // All type icons are hidden first, so the switch below leaves at most one visible.
            // Other types, such as plain images, show none.
            m_IconControls.ImageRaw.Visibility = Visibility.Hidden;
            m_IconControls.ImageMovie.Visibility = Visibility.Hidden;
            m_IconControls.ImageHighSpeedMovie.Visibility = Visibility.Hidden;
            m_IconControls.ImageMovieDigest.Visibility = Visibility.Hidden;
            m_IconControls.ImageRawJpg.Visibility = Visibility.Hidden;
            switch (dataInfo.IconInfo.fileType)
            {
                case FileKindType.RAW:
                    m_IconControls.ImageRaw.Visibility = Visibility.Visible;
                    break;
                case FileKindType.JPG_RAW:
                    m_IconControls.ImageRawJpg.Visibility = Visibility.Visible;
                    break;
                case FileKindType.Movie:
                    m_IconControls.ImageMovie.Visibility = Visibility.Visible;
                    break;
                case FileKindType.HighSpeedMovie:
                    m_IconControls.ImageHighSpeedMovie.Visibility = Visibility.Visible;
                    break;
                case FileKindType.MovieDigest:
                    m_IconControls.ImageMovieDigest.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }

            return dataInfo;
        }
        #region ========== 内部関数 ==========
        /// <summary>
        /// 画像のマウス押下処理時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_pcImageView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts an image drag. It remembers the device and the press point inside the image,
            // then captures with the press point in grid coordinates, the same space MouseMove
            // uses.
            if (m_isInitPreview == false)
                return;

            m_mouseDevice = e.MouseDevice;
            m_childPoint = m_mouseDevice.GetPosition(m_PreviewImage);
            m_currCaptureMode = MouseCaptureMode.Image;
            InitiateMouseCapture(m_mouseDevice.GetPosition(m_PreviewPane));
        }

        /// <summary>
        /// 画像のマウス押下解放処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_pcImageView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the drag for whichever element holds capture.
            TerminateMouseCapture();
        }

        /// <summary>
        /// 画像サイズが変更した時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="maxScale"></param>
        /// <param name="newScale"></param>
        private void m_pcImageView_ChangeMaxScale(PreviewChild sender, double maxScale, double newScale)
        {
            // Keeps the zoom slider in step when the image view reports a new maximum scale;
            // skipped in Stretch mode.
            if ((m_isInitPreview == false) || (m_isInitScale == false))
                return;

            if (m_currPreviewMode == PreviewMode.Stretch)
                return;

            m_ContentsZoomSlider.v_ZoomSlider.Maximum = maxScale;
            m_ContentsZoomSlider.v_ZoomSlider.Value = newScale;
        }

        /// <summary>
        /// プレビュー実際のエリアを表示した時に更新処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_PreviewPane_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Any size change of the grid relays out the content.
            UpdatePreviewArea();
        }

        /// <summary>
        /// プレビュー実際のエリアでのマウス移動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_PreviewPane_MouseMove(object sender, MouseEventArgs e)
        {
            //イメージにマウスキャプチャしていない、または、キャプチャできるマウスデバイスがない
            //場合は、なにもしない
            if (m_isMouseCapture == false)
                return;
            // Acts only during a drag started by a press on the image or navigator. The pointer is
            // read relative to the grid.
            if (m_mouseDevice == null)
                return;

            //位置が重ならないように新たに子供の位置を計算
            Point newPoint = m_mouseDevice.GetPosition(m_PreviewPane);              //移動の始点

            MouseMoveOnCapture(newPoint);
        }

        /// <summary>
        /// プレビュー実際のエリアからマウスが離れた時に
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_PreviewPane_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the grid ends any drag, so a button released outside the grid does not leave
            // capture held.
            TerminateMouseCapture();
        }

        private void m_ControlPane_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdatePreviewArea();
        }

        private void m_InfoPane_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdatePreviewArea();
        }

        /// <summary>
        /// コントロールエリアのサイズが変更した時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_ControlPane_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePreviewArea();
        }

        /// <summary>
        /// インフォエリアのサイズが変更した時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_InfoPane_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePreviewArea();
        }

        //<SM2-002>20120116 Add Start
        /// <summary>
        /// ナビゲータエリアのマウス押下処理時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_pcNavigator_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ignores the press when the navigator is not set up, or when the navigator pane
            // already holds its own mouse capture, leaving that interaction to the pane.
            if ((m_isInitNavigator == false) ||
                (m_NavigatorPane.isMouseCapture == true)) 
                return;

            m_mouseDevice = e.MouseDevice;
            m_childPoint = m_mouseDevice.GetPosition(m_NavigatorPane);
            m_currCaptureMode = MouseCaptureMode.Navigator;
            // As with the image drag, the start point here is taken relative to the preview grid.
            InitiateMouseCapture(m_mouseDevice.GetPosition(m_PreviewPane));
        }

        /// <summary>
        /// ナビゲータエリアのマウス押下解放処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_pcNavigator_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TerminateMouseCapture();
        }

        /// <summary>
        /// Turns a guide position in the navigator into an image offset, using the ratio of
        /// displayed to full image size. E.g. dispArea width 2000 and maxSize width 4000 give a
        /// rate of 0.5, so a guide at X 300 gives an image offset of X -150.
        /// </summary>
        private void m_NavigatorPane_MoveNavigatorGuide(object sender, Point point){
            Point guidePt = new Point();
            Rect dispArea = m_pcImageView.dispArea;

            double pointRate_X, pointRate_Y;
            pointRate_X = dispArea.Width  / m_pcImageView.maxSize.Width;
            pointRate_Y = m_pcImageView.dispArea.Height / m_pcImageView.maxSize.Height;

            guidePt.X = -(point.X * pointRate_X);
            guidePt.Y = -(point.Y * pointRate_Y);

            // The base point is reset to the origin so the move is taken from there, not from
            // where the last drag ended.
            m_pcImageView.basePoint = new Point(0,0);
            m_pcImageView.Move(guidePt, new Point(0, 0));
        }
        //<SM2-002>20120116 Add End

        /// <summary>
        /// MDPのPlayボタンの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_PlayButton_Click(object sender, RoutedEventArgs e)
        {
            // flagStatus is passed to PlayButtonStatusChanged: true when playback was paused,
            // false when it was started.
            if (m_isDispose == true)
                return;
            Boolean flagStatus = true;
            PlayerState state;
            m_MDPPlayer.GetPlayingState(out state);
            switch (state)
            {
                case PlayerState.Play:                  //再生中はポーズする
                    m_MDPPlayer.Pause();
                    break;
                default:                                //再生する
                    // Resetting the cancel event lets position callbacks update the controls again
                    // after a stop.
                    m_cancelMDPEvent.Reset();
                    m_MDPPlayer.Play();
                    flagStatus = false;
                    break;
            }
            // 再生・ポーズ割込み（停止シナリオから再生操作）
            if (PlayButtonStatusChanged != null)
            {
                PlayButtonStatusChanged(flagStatus);
            }
        }

        /// <summary>
        /// MDPの戻しボタンの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_PrevButton_Click(object sender, RoutedEventArgs e)
        {
            // Reads the speed rate, pauses, then rewinds by the fixed step times the rate's
            // integer part (rate 2.5 gives 200). It then refreshes the controls from the player's
            // new position.
            double playRate = 0;
            m_MDPPlayer.GetSpeedRate(out playRate);
            m_MDPPlayer.Pause();
            m_MDPPlayer.Rewind(DEF_REWIND_SEEK_SIZE * (long)playRate);
            long currentPosition = 0;
            m_MDPPlayer.GetCurrentPosition(out currentPosition);
            SetMDPControlsStatus(currentPosition);
        }

        /// <summary>
        /// MDPの進みボタンの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_FFButton_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of the rewind button: it pauses, then moves forward by the step times the
            // integer part of the rate.
            double playRate = 0;
            m_MDPPlayer.GetSpeedRate(out playRate);
            m_MDPPlayer.Pause();
            m_MDPPlayer.FastForward(DEF_FAST_FORWARD_SEEK_SIZE * (long)playRate);
            long currentPosition = 0;
            m_MDPPlayer.GetCurrentPosition(out currentPosition);
            SetMDPControlsStatus(currentPosition);
        }

        /// <summary>
        /// MDPの最初に戻すボタンの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_StartButton_Click(object sender, RoutedEventArgs e)
        {
            //最初に戻す
            m_MDPPlayer.Previous();
            // Moves to the start and refreshes at position 0. Unless the movie is playing, this
            // disables Start and Prev and hides the player.
            SetMDPControlsStatus(0);
        }

        /// <summary>
        /// TimeLineを移動した場合の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_MoviePositionSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // An unsignalled event means SetMDPControlsStatus is moving the slider itself, so that
            // change is not treated as a seek.
            if (m_isDispose == true)
                return;
            if (m_setMDPPosEvent.WaitOne(0, false) == false)
                return;

            //間引きタイマー停止
            m_positionTimer.Stop();

            // Slider values and player positions share units, because the slider's range is set
            // from the total duration.
            long moveTime = (long)(e.Source as Slider).Value;

            // Outside a thumb drag (track click or keyboard) the player seeks at once. During a
            // drag the value is parked on the timer, which restarts and seeks only after the
            // slider has been still for the interval.
            if (m_bkPlayState == PlayerState.None)
            {
                m_MDPPlayer.SetCurrentPosition(moveTime);
                SetMDPControlsStatus(moveTime);
            }
            else
            {
                //間引きタイマーに現在のシーク値を設定
                m_positionTimer.Tag = moveTime;
                //間引きタイマー開始
                m_positionTimer.Start();
            }
            
        }

        /// <summary>
        /// ヴォリュームスライダーの値変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_VolumeSlider_ValueChanged(object sender, RoutedEventArgs e)
        {
            // 内部からのコール省略
            if (m_internalVSVC == true)
                return;

            // The flag is raised before SetVolume so that the ValueChanged events it causes on
            // both sliders return at once.
            m_internalVSVC = true;
            // 現在のボリュームを保存
            m_currentVolume = (int)(e.Source as Slider).Value;
            SetVolume(m_currentVolume);
            m_internalVSVC = false;
        }

        /// <summary>
        /// ボリュームミュートボタンの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_MuteVolumeButton_Click(object sender, RoutedEventArgs e)
        {
            // The clicked toggle's state decides. The player is muted or unmuted, both control
            // sets get the same toggle state, and their volume sliders are disabled while muted.
            if ((e.Source as System.Windows.Controls.Primitives.ToggleButton).IsChecked == true)
            {
                // ミュート処理
                m_MDPPlayer.SetMuteState(true);
                m_MDPControls.VolumeSlider.IsEnabled = false;
                m_MDPControls.MuteVolumeButton.IsChecked = true;

                if (m_isInitFullScreen)
                {
                    m_MDPFullScreenControls.VolumeSlider.IsEnabled = false;
                    m_MDPFullScreenControls.MuteVolumeButton.IsChecked = true;
                }
            }
            else
            {
                // ミュート解除
                m_MDPPlayer.SetMuteState(false);
                m_MDPControls.VolumeSlider.IsEnabled = true;
                m_MDPControls.MuteVolumeButton.IsChecked = false;

                if (m_isInitFullScreen)
                {
                    m_MDPFullScreenControls.VolumeSlider.IsEnabled = true;
                    m_MDPFullScreenControls.MuteVolumeButton.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// MDPのカレント更新CB
        /// </summary>
        /// <param name="current">カレント値</param>
        private void mdpDispatcherTimerEventCBR(long current)
        {
            // Ignores reports while stopped, so a late callback cannot move the slider away from
            // 0.
            if (m_isDispose == true)
                return;
            if (m_cancelMDPEvent.WaitOne(0, false) == true)
                return;
            SetMDPControlsStatus(current);
        }

        /// <summary>
        /// 間引きタイマーのカレント更新CB
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_positionTimer_Tick(object sender, EventArgs e)
        {
            //間引きタイマーを停止
            m_positionTimer.Stop();

            // Stops itself first so each debounced seek runs only once. The position travels in
            // the timer's Tag as a boxed long.
            DispatcherTimer tmpTimer = sender as DispatcherTimer;
            if (tmpTimer != null)
            {
                long moveTime = (long)tmpTimer.Tag;
                //動画のシーク処理
                m_MDPPlayer.SetCurrentPosition(moveTime);
                //現在位置の表示更新
                SetMDPControlsStatus(moveTime);
            }
        }


        /// <summary>
        /// HighSpeedSliderの最大ボタン押下イベントハンドラ
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_MaximumButton_Click(object sender, RoutedEventArgs e)
        {
            // Sets only the normal control set's speed slider to its maximum, whichever maximum
            // button was pressed.
            m_MDPControls.HighSpeedMovie.SliderValue = m_MDPControls.HighSpeedMovie.SliderMaximum;
        }

        /// <summary>
        /// HighSpeedSliderの値変更イベントハンドラ
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_HighSpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Applies the new rate to the player and remembers it for the next high-speed movie.
            // It copies the value into both speed sliders under the guard, so those writes do not
            // run this handler again.
            if (m_internalHSSVC == true)
                return;

            m_internalHSSVC = true;
            m_bkPlayRate = e.NewValue;
            m_MDPPlayer.SetSpeedRate(e.NewValue);

            m_MDPControls.HighSpeedMovie.SliderValue = (e.Source as Slider).Value;
            if (m_isInitFullScreen)
            {
                m_MDPFullScreenControls.HighSpeedMovie.SliderValue = (e.Source as Slider).Value;
            }
            m_internalHSSVC = false;
        }

        /// <summary>
        /// MoviePositionSliderのDragStartedのイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_MoviePositionSlider_DragStarted(object sender, DragStartedEventArgs e)
        {
            // カレントの再生状態を取得
            m_MDPPlayer.GetPlayingState(out m_bkPlayState);
            // Remembers whether the movie was playing, pauses for the drag and reports the play
            // button as paused.
            m_MDPPlayer.Pause();
            //<SM2>20090406 Add Start
            if (PlayButtonStatusChanged != null)
            {
                PlayButtonStatusChanged(true);
            }
            //<SM2>20090406 Add End
        }

        /// <summary>
        /// MoviePositionSliderのDragCompletedのイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void v_MoviePositionSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // The sender is the thumb; its templated parent is the slider being dragged, normal or
            // full-screen.
            if (m_isDispose == true)
                return;
            Slider moveSlider = (sender as Thumb).TemplatedParent as Slider;
            // Any pending debounced seek is cancelled and replaced by one seek to the final thumb
            // position.
            m_positionTimer.Stop();    // 動画位置変更（間引きタイマーを停止する）
            m_MDPPlayer.SetCurrentPosition((long)moveSlider.Value);
            SetMDPControlsStatus((long)moveSlider.Value);
            // Playback resumes only if it was playing when the drag began.
            if (m_bkPlayState == PlayerState.Play)
            {
                m_MDPPlayer.Play();
                //<SM2>20090406 Add Start
                if (PlayButtonStatusChanged != null)
                {
                    PlayButtonStatusChanged(false);
                }
                //<SM2>20090406 Add End
            }
            // Back to None, so later slider changes outside a drag seek immediately.
            m_bkPlayState = PlayerState.None;

        }


        /// <summary>
        /// マウスキャプチャ
        /// </summary>
        private void InitiateMouseCapture(Point clickPoint)
        {
            // Captures the mouse on the element chosen by the current mode and hands the press
            // point to its PreviewChild. Nothing happens if that element's controls are not set
            // up.
            switch (m_currCaptureMode)
            {
                case MouseCaptureMode.Image:
                    if (m_isInitPreview == false)
                        return;

                    m_PreviewImage.CaptureMouse();
                    m_isMouseCapture = true;
                    m_pcImageView.StartMouseCapture(clickPoint);
                    break;

                case MouseCaptureMode.Navigator:
                    if (m_isInitNavigator == false)
                        return;
                    
                    m_NavigatorPane.CaptureMouse();
                    m_isMouseCapture = true;
                    m_pcNavigator.StartMouseCapture(clickPoint);
                    break;
            }
        }
        /// <summary>
        /// マウスキャプチャ解放
        /// </summary>
        private void TerminateMouseCapture()
        {
            // Releases capture only for the mode in effect, then always clears the mode and
            // device, so MouseMove stops acting even if no capture was held.
            switch (m_currCaptureMode)
            {
                case MouseCaptureMode.Image:
                    if (m_isInitPreview == true)
                    {
                        m_pcImageView.EndMouseCapture();
                        m_isMouseCapture = false;
                        m_PreviewImage.ReleaseMouseCapture();
                    }
                    break;
                case MouseCaptureMode.Navigator:
                    if (m_isInitNavigator == true)
                    {
                        m_pcNavigator.EndMouseCapture();
                        m_isMouseCapture = false;
                        m_NavigatorPane.ReleaseMouseCapture();
                    }
                    break;
            }

            m_currCaptureMode = MouseCaptureMode.None;
            m_mouseDevice = null;
        }

        /// <summary>
        /// マウスキャプチャ中のマウス移動
        /// </summary>
        /// <param name="newPoint">移動先</param>
        private void MouseMoveOnCapture(Point newPoint)
        {
            // Moves the captured child using the new pointer position and the press offset. Image
            // moves also update the navigator guide so it keeps showing the visible part.
            switch (m_currCaptureMode)
            {
                case MouseCaptureMode.Image:
                    if (m_isInitPreview == false)
                        return;
                    m_pcImageView.Move(newPoint, m_childPoint);
//<SM2-002>20120116 Modify Start
                    if (m_isInitNavigator == true)
//<SM2-002>20120116 Modify End
                    {
                        m_NavigatorPane.SetNavigatorGuide(m_pcImageView.visibleArea);
                    }
                    break;

                case MouseCaptureMode.Navigator:
                    if (m_isInitNavigator == false)
                        return;
                    m_pcNavigator.Move(newPoint, m_childPoint);

                    break;
            }
        }

        /// <summary>
        /// 親と子供の縮尺を親サイズに合わせて
        /// 余白を考慮して合わせる
        /// </summary>
        /// <param name="maxSize"></param>
        /// <param name="parentSize"></param>
        /// <param name="margin"></param>
        /// <param name="inside"></param>
        /// <param name="outside"></param>
        private void GetParentFitSize(
            Size maxSize,
            Size parentSize,
            Thickness margin,
            out Size inside,
            out Size outside)
        {
            // Fits content of maxSize into parentSize less margin, keeping the aspect ratio and
            // never enlarging the content. inside is the fitted size; outside is the fitted size
            // plus the margin.
            Size ownSize = new Size();
            inside = new Size(0, 0);
            outside = new Size(0, 0);

            // Margins are removed from the available area before fitting.
            parentSize.Width = parentSize.Width - (margin.Left + margin.Right);
            parentSize.Height = parentSize.Height - (margin.Top + margin.Bottom);

            double parentFactor = parentSize.Width / parentSize.Height;
            double maxFactor = maxSize.Width / maxSize.Height;

            // The area is wider than the content. If it is also taller, the content keeps its
            // natural size (400 by 300 in 800 by 600 stays 400 by 300). Otherwise the height
            // fills: 600 by 900 in 800 by 600 becomes 400 by 600.
            if (parentSize.Width > maxSize.Width)
            {
                if (parentSize.Height > maxSize.Height)
                {
                    ownSize.Width = maxSize.Width;
                    ownSize.Height = maxSize.Height;
                }
                else
                {
                    ownSize.Height = parentSize.Height;
                    ownSize.Width = ownSize.Height * maxFactor;
                }
                //2つ目、3つ目の分岐は逆になる場合もある
            }
            else
            {
                // The area is no wider than the content and also shorter, so the aspect ratios
                // decide. E.g. 4000 by 3000 (1.33) in 800 by 500 (1.6): the area is relatively
                // wider, so the height fills and the result is 666.7 by 500.
                if (parentSize.Height < maxSize.Height)
                {
                    if (parentFactor < maxFactor)
                    {
                        ownSize.Width = parentSize.Width;
                        ownSize.Height = ownSize.Width / maxFactor;
                    }
                    else
                    {
                        ownSize.Height = parentSize.Height;
                        ownSize.Width = ownSize.Height * maxFactor;
                    }
                }
                else
                {
                    // The area is narrower but at least as tall, so the width fills: 1000 by 400
                    // in 800 by 600 becomes 800 by 320.
                    ownSize.Width = parentSize.Width;
                    ownSize.Height = ownSize.Width / maxFactor;
                }
            }
            inside.Width = ownSize.Width;
            inside.Height = ownSize.Height;

            // outside stays 0 by 0 when the fit collapsed to zero, so an empty result gets no
            // margin either.
            if((inside.Width != 0)&&(inside.Height != 0))
            {
                outside.Width = ownSize.Width + (margin.Left + margin.Right);
                outside.Height = ownSize.Height + (margin.Top + margin.Bottom);
            }
        }

        /// <summary>
        /// プレビュー用エリアの更新
        /// </summary>
        private void GetPreviewUpdateSize(Size baseSize, out Size imageSize, out Size controlSize)
        {
            // Computes the fitted content size (imageSize) and that size plus margin (controlSize)
            // for the given area.
            Size newMaxSize = baseSize;

            imageSize = new Size(0,0);
            controlSize = new Size(0,0);

            //90度、270度回転の場合、最大の大きさを比率から計算
            if (m_rotateAngle != 0.0 && m_rotateAngle % 180 != 0.0)
            {
                // For angles that are not multiples of 180 the area is reshaped before fitting. A
                // landscape area is narrowed to a square of its height; any other area has its
                // width and height swapped.
                if (newMaxSize.Width > newMaxSize.Height)
                    newMaxSize.Width = newMaxSize.Height;
                else
                {
                    newMaxSize.Width = baseSize.Height;
                    newMaxSize.Height = baseSize.Width;
                }
            }

            Size fitMaxSize = m_contentMaxSize;

            //プレビューの場合は、マージンをつける
            Thickness margin = new Thickness(0, 0, 0, 0);
            // Only Preview mode applies DEF_IMAGE_MARGIN. The same margin is set on the material
            // pane, so the pane and the computed size agree.
            if (m_currPreviewMode == PreviewMode.Preview)
                margin = DEF_IMAGE_MARGIN;

            //マージンを指定
            m_PreviewMaterialPane.Margin = margin;

            //親のマージン値（Controlより小さい場合は親の値を使う）を考慮したエリアを計算
            newMaxSize.Width = newMaxSize.Width - (DEF_PREVIEW_MARGIN.Left + DEF_PREVIEW_MARGIN.Right);
            // The outer preview margin is also taken off the area before fitting.
            newMaxSize.Height = newMaxSize.Height - (DEF_PREVIEW_MARGIN.Top + DEF_PREVIEW_MARGIN.Bottom);
            GetParentFitSize(fitMaxSize, newMaxSize, margin, out imageSize, out controlSize);
        }

        /// <summary>
        /// Returns the top-left corner that centres ownSize in parentSize. E.g. 666 by 500 in 1000
        /// by 700 gives (167, 100); the values are negative when the content is larger than the
        /// parent.
        /// </summary>
        private Point GetPreviewUpdatePosition(Size parentSize, Size ownSize)
        {
            Point point = new Point();

            point.X = parentSize.Width / 2;
            point.Y = parentSize.Height / 2;

            point.X -= ownSize.Width / 2;
            point.Y -= ownSize.Height / 2;

            return point;
        }

        private void SetPreviewSize(Size size)
        {
            m_PreviewContentPane.Width = size.Width;
            m_PreviewContentPane.Height = size.Height;
        }

        private void SetPreviewPosition(Point point)
        {
            Canvas.SetLeft(m_PreviewContentPane, point.X);
            Canvas.SetTop(m_PreviewContentPane, point.Y);
        }

        /// <summary>
        /// プレビュー表示エリアのサイズと位置を更新
        /// </summary>
        private void UpdatePreviewArea()
        {
            // The available area is the grid's size less the heights of the info and control
            // panes. A 1000 by 800 grid with 60- and 40-high panes leaves 1000 by 700.
            Size parentSize = new Size(m_PreviewPane.ActualWidth, m_PreviewPane.ActualHeight);
            parentSize.Height -= m_InfoPane.ActualHeight + m_ControlPane.ActualHeight;

            if (m_isInitPreview)
            {
                // The movie child gets the whole area and fits itself. The content pane is sized
                // to the fitted image plus margin and centred, and the image child gets the fitted
                // image size as its parent.
                m_pcMDPPlayer.SetParentSize(parentSize);

                Size imageSize, controlSize;
                GetPreviewUpdateSize(parentSize, out imageSize, out controlSize);
                SetPreviewSize(controlSize);
                m_pcImageView.SetParentSize(imageSize);

                Point point = GetPreviewUpdatePosition(parentSize, controlSize);
                SetPreviewPosition(point);
            }
        }

        #region ========== 動画プレビュー用内部関数
        /// <summary>
        /// 動画プレビュー用のファイルオープン
        /// </summary>
        /// <param name="previewData">Previewデータ</param>
        private void OpenMDPPlayer(PreviewData previewData, PreviewMDPData mdpData)
        {
            // Opens mdpData's file on the player, closing any file already open. If the open
            // fails, or the first frame of a non-sound file cannot be shown, it returns with
            // nothing open and the controls left as they were.
            UIError err = new UIError();

            if (m_MDPPlayer.LoadFileName != null)
                m_MDPPlayer.Close();

            err = m_MDPPlayer.Open(mdpData.FilePath, false);
            if (err.IsError == true)
                //オープン失敗
                return;

            //音声ファイル以外の場合は、ファイルを開いた初期状態を保存
            if (mdpData.IsSound == false)
            {
                // For non-sound files the first frame is shown as the still image, which also sets
                // the content size from the movie's media size.
                err = _Show1stFrameFromMDP();
                if (err.IsError == true)
                {
                    //失敗
                    m_MDPPlayer.Close();
                    return;
                }
            }

            //回転
            RotateMDPPlayer(previewData.DispRotate);

            //ボリューム設定
            SetVolume(m_currentVolume);

            //総時間などの動きをコントロールする為のスライダを設定
            InitMoviePositionSlider();
            // The rotation above must follow the first-frame step, because that step resets the
            // player's angle to 0 and sets the image size that RotateMDPPlayer swaps. The sliders
            // are then set up from the duration and speed rate.
            InitHighSpeedSlider(mdpData);

            //キャンセルイベント解除
            m_cancelMDPEvent.Reset();

            //MDPControllerの使用可否
            EnableMDPController(mdpData);
            // Refreshing at position 0 keeps the still frame shown and the player hidden until
            // playback starts.
            SetMDPControlsStatus(0);
        }

        /// <summary>
        /// 現在のMDPのファイルを閉じる
        /// </summary>
        public void CloseMDPPlayer()
        {
            // Stops first, so callbacks are cancelled and the position reset before the file is
            // closed.
            StopMDPPlayer();

            m_MDPPlayer.Close();

        }

        /// <summary>
        /// 再生時にMDPコントローラを有効にする
        /// </summary>
        /// <param name="mdpData">利用しているMDPデータ</param>
        private void EnableMDPController(PreviewMDPData mdpData)
        {
            // Enables the transport controls on both sets. Volume controls are enabled only when
            // the file has audio, with the slider staying disabled while muted; the speed panel
            // only for high-speed movies.
            bool isAudio;
            bool isHighSpeedMovie = mdpData.IsHighSpeed;

            m_MDPPlayer.IsAudioAvaliable(out isAudio);

            m_MDPControls.PlayButton.IsEnabled = true;
            m_MDPControls.StartButton.IsEnabled = true;
            m_MDPControls.PrevButton.IsEnabled = true;
            m_MDPControls.FFButton.IsEnabled = true;
            m_MDPControls.MoviePositionSlider.IsEnabled = true;
            if (isAudio)
            {
                m_MDPControls.MuteVolumeButton.IsEnabled = true;
                if (m_MDPControls.MuteVolumeButton.IsChecked == false)
                {
                    m_MDPControls.VolumeSlider.IsEnabled = true;
                }
            }
            if (isHighSpeedMovie)
            {
                m_MDPControls.HighSpeedMovie.Visibility = Visibility.Visible;
                m_MDPControls.HighSpeedMovie.v_HighSpeedSlider.IsEnabled = true;
                m_MDPControls.HighSpeedMovie.v_MaximumButton.IsEnabled = true;
            }

            #region ========== 全画面制御有効部分
            if (m_isInitFullScreen)
            {
                m_MDPFullScreenControls.PlayButton.IsEnabled = true;
                m_MDPFullScreenControls.StartButton.IsEnabled = true;
                m_MDPFullScreenControls.PrevButton.IsEnabled = true;
                m_MDPFullScreenControls.FFButton.IsEnabled = true;
                m_MDPFullScreenControls.MoviePositionSlider.IsEnabled = true;
                if (isAudio)
                {
                    m_MDPFullScreenControls.MuteVolumeButton.IsEnabled = true;
                    if (m_MDPFullScreenControls.MuteVolumeButton.IsChecked == false)
                    {
                        m_MDPFullScreenControls.VolumeSlider.IsEnabled = true;
                    }
                }
                if (isHighSpeedMovie)
                {
                    m_MDPFullScreenControls.HighSpeedMovie.Visibility = Visibility.Visible;
                    m_MDPFullScreenControls.HighSpeedMovie.v_HighSpeedSlider.IsEnabled = true;
                    m_MDPFullScreenControls.HighSpeedMovie.v_MaximumButton.IsEnabled = true;
                }
            }
            #endregion
        }

        /// <summary>
        /// 停止時にMDPコントローラを無効にする
        /// </summary>
        private void DisableMDPController()
        {
            // Disables every movie control on both sets and collapses the speed panel.
            // ChangeDispImage calls it, so still images show no usable movie controls.
            m_MDPControls.PlayButton.IsEnabled = false;
            m_MDPControls.StartButton.IsEnabled = false;
            m_MDPControls.PrevButton.IsEnabled = false;
            m_MDPControls.FFButton.IsEnabled = false;
            m_MDPControls.MoviePositionSlider.IsEnabled = false;
            m_MDPControls.VolumeSlider.IsEnabled = false;
            m_MDPControls.MuteVolumeButton.IsEnabled = false;
            m_MDPControls.HighSpeedMovie.v_HighSpeedSlider.IsEnabled = false;
            m_MDPControls.HighSpeedMovie.v_MaximumButton.IsEnabled = false;
            m_MDPControls.HighSpeedMovie.Visibility = Visibility.Collapsed;

            #region ========== 全画面制御無効部分
            if (m_isInitFullScreen)
            {
                m_MDPFullScreenControls.PlayButton.IsEnabled = false;
                m_MDPFullScreenControls.StartButton.IsEnabled = false;
                m_MDPFullScreenControls.PrevButton.IsEnabled = false;
                m_MDPFullScreenControls.FFButton.IsEnabled = false;
                m_MDPFullScreenControls.MoviePositionSlider.IsEnabled = false;
                m_MDPFullScreenControls.VolumeSlider.IsEnabled = false;
                m_MDPFullScreenControls.MuteVolumeButton.IsEnabled = false;
                m_MDPFullScreenControls.HighSpeedMovie.v_HighSpeedSlider.IsEnabled = false;
                m_MDPFullScreenControls.HighSpeedMovie.v_MaximumButton.IsEnabled = false;
                m_MDPFullScreenControls.HighSpeedMovie.Visibility = Visibility.Collapsed;
            }
            #endregion
        }

        /// <summary>
        /// 動画プレイヤーコントローラの表示を変更し、動画プレイヤーのフレームを表示する
        /// </summary>
        /// <param name="current">現在位置（ms）</param>
        private void SetMDPControlsStatus(long current)
        {
            // Refreshes both control sets for the position current (ms): time label, slider under
            // the position guard, and which buttons are enabled.
            DateTime dateTime = new DateTime();
            bool isStartEnabled = true, isPlayEnabled = true, isPrevEnabled = true, isFFEnabled = true;
            PlayerState state;

            // 表示区切り
            m_MDPPlayer.GetPlayingState(out state);
            // At or before 0 and not playing, Start and Prev are disabled and the player is hidden
            // so the still first frame shows; a stopped movie at 0 is the usual case.
            if (current <= 0 && state != PlayerState.Play)
            {
                isPrevEnabled = isStartEnabled = false;
                m_MDPPlayer.Visibility = Visibility.Hidden;
            }
            else
            {
                long dur = 0;
                m_MDPPlayer.GetTotalDuration(out dur);
                // At or past the total duration, fast-forward is disabled. The player is shown
                // only for movies, never for sound files or items with a sound memo.
                if (current >= dur)
                    isFFEnabled = false;
                if(m_currPreviewData.DispType != FileKindType.Sound && m_isSoundMemo == false)
                    m_MDPPlayer.Visibility = Visibility.Visible;
            }

            // コントローラ表示制御

            // 時間表示
            m_MDPControls.CurrentTimeLabel.Text = GetMDPTimeString(dateTime.AddMilliseconds(current));

            // スライダー値設定
            m_setMDPPosEvent.Reset();
            // The position event is reset around the write so that
            // m_MoviePositionSlider_ValueChanged sees it unsignalled and does not seek again.
            m_MDPControls.MoviePositionSlider.Value = current;
            m_setMDPPosEvent.Set();

            // 再生、シーク可能状態
            m_MDPControls.StartButton.IsEnabled = isStartEnabled;
            // Play stays enabled in every case.
            m_MDPControls.PlayButton.IsEnabled = isPlayEnabled;
            m_MDPControls.PrevButton.IsEnabled = isPrevEnabled;
            m_MDPControls.FFButton.IsEnabled = isFFEnabled;

            #region ========== 全画面表示用も同じように設定
            if (m_isInitFullScreen)
            {
                // The full-screen set gets the same label, guarded slider value and button states.
                m_MDPFullScreenControls.CurrentTimeLabel.Text = GetMDPTimeString(dateTime.AddMilliseconds(current));

                m_setMDPPosEvent.Reset();
                m_MDPFullScreenControls.MoviePositionSlider.Value = current;
                m_setMDPPosEvent.Set();

                // 再生、シーク可能状態
                m_MDPFullScreenControls.StartButton.IsEnabled = isStartEnabled;
                m_MDPFullScreenControls.PlayButton.IsEnabled = isPlayEnabled;
                m_MDPFullScreenControls.PrevButton.IsEnabled = isPrevEnabled;
                m_MDPFullScreenControls.FFButton.IsEnabled = isFFEnabled;
            }
            #endregion
            //<SM2>20090406 Add Start

            // 再生・ポーズ割込み（再生から停止シナリオへの切り替え）
            if (PlayButtonStatusChanged != null && state != PlayerState.Play)
            {
                // Whenever the player is not playing, the host is told the play button is in its
                // paused state, for example when playback reaches the end.
                PlayButtonStatusChanged(true);
            }
            //<SM2>20090406 Add End
        }

        
        #endregion

        /// <summary>
        /// 時刻表示の形式整形
        /// </summary>
        /// <param name="dateTime">取得した時間</param>
        /// <returns>指定した時刻表示に整形した文字列</returns>
        private String GetMDPTimeString(DateTime dateTime)
        {
            // Formats as minutes'seconds'' with hours folded into minutes. 125000 ms gives
            // 02'05''; 6000000 ms (100 minutes) gives 100'00''. Two digits are forced only below
            // 100 minutes.
            int minutes = dateTime.Minute + (dateTime.Hour * 60);
            int sec = dateTime.Second;
            String timeString = String.Empty;
            if (minutes / 100 == 0)
            {
                timeString = String.Format("{0:d2}{1}{2:d2}{3}", minutes, "'", sec, "''");
            }
            else
            {
                timeString = String.Format("{0:d}{1}{2:d2}{3}", minutes, "'", sec, "''");
            }
            return timeString;
        }

        #region ========== プログレスバー用メソッド、スレッド ==========
        /// <summary>
        /// プログレススレッドを開始して、スレッドの開始を待つ
        /// </summary>
        private void StartProgressThread()
        {
            // Ends any running worker, starts a new one and blocks until the new worker signals
            // that it is running, so the first report is not missed. The start event is then
            // closed and cleared.
            ExitProgressThread();

            m_threadStartEvent = new ManualResetEvent(false);
            // The second argument is the new thread's maximum stack size.
            Thread thread = new Thread(new ThreadStart(SetProgressThread), 0x20000);
            thread.Start();
            m_threadStartEvent.WaitOne();
            m_threadStartEvent.Close();
            m_threadStartEvent = null;
        }

        /// <summary>
        /// プログレススレッドの終了
        /// </summary>
        private void ExitProgressThread()
        {
            // Only signals; the worker hides the dialog and exits on its next wake-up.
            m_threadExitEvent.Set();
        }

        /// <summary>
        /// プログレススレッド実処理
        /// </summary>
        private void SetProgressThread()
        {
            // Clears the exit event that the caller set to stop any previous worker, then signals
            // StartProgressThread.
            m_threadExitEvent.Reset();

            m_threadStartEvent.Set();

            WaitHandle[] handles;
            int waitIndex = 0;
            ProgressData tmpData = null;

            //終了か投入データがある場合は
            handles = new WaitHandle[]{m_threadExitEvent, m_dataSetEvent};
            while (true)
            {
                // Waits for exit or new data. If both are set, WaitAny returns the lower index, so
                // exit wins.
                waitIndex = WaitHandle.WaitAny(handles);

                //プログレス情報を入手
                lock (m_progressObject)
                {
                    // A copy is taken under the lock, so the dialog is updated from a snapshot
                    // while new reports keep arriving.
                    m_progressData.CopyTo(out tmpData);
                }

                //終了シグナルを受信
                if (handles[waitIndex] == m_threadExitEvent)
                {
                    //プログレスを終了
                    HideProgress(tmpData);
                    // On exit the dialog is hidden, using the latest data, and the loop ends.
                    break;
                }

                //プログレス情報を処理
                switch (tmpData.ProgressKind)
                {
                    case CarpManager.ProgressKind.Start:
                        ShowProgress(tmpData);
                        break;
                    case CarpManager.ProgressKind.Doing:
                        SetProgressValue(tmpData);
                        break;
                    case CarpManager.ProgressKind.End:
                        HideProgress(tmpData);
                        break;
                }

                // Reset after handling; the next SetProgressData sets it again.
                m_dataSetEvent.Reset();
            }
        }

        /// <summary>
        /// プログレスを表示
        /// </summary>
        /// <param name="progressData"></param>
        private void ShowProgress(ProgressData progressData)
        {
            // From the worker this is invoked synchronously, so the worker waits for the dialog
            // update. It resets the bar to 0 and sets its maximum to the total transfer size.
            if (CheckAccess() == false)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherProgressData(ShowProgress), progressData);
                return;
            }

            m_ProgressDialogMDP.v_ProgressBar.Minimum = 0;
            m_ProgressDialogMDP.v_ProgressBar.Value = 0;
            m_ProgressDialogMDP.v_ProgressBar.Maximum = progressData.TotalTransSize;
            m_ProgressDialogMDP.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// プログレスを非表示
        /// </summary>
        /// <param name="progressData"></param>
        private void HideProgress(ProgressData progressData)
        {
            if (CheckAccess() == false)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherProgressData(HideProgress), progressData);
                return;
            }
            m_ProgressDialogMDP.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// プログレスの値を表示
        /// </summary>
        /// <param name="progressData"></param>
        private void SetProgressValue(ProgressData progressData)
        {
            // The bar shows bytes transferred against the total set in ShowProgress; 50 of 200
            // fills a quarter.
            if (CheckAccess() == false)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherProgressData(SetProgressValue), progressData);
                return;
            }

            m_ProgressDialogMDP.v_ProgressBar.Value = progressData.TransedSize;
        }

        /// <summary>
        /// プログレス情報用クラス
        /// </summary>
        private class ProgressData
        {
            /// <summary>
            /// Snapshot of one progress report with no setters, so the worker can read it outside
            /// the lock.
            /// </summary>
            private CarpManager.ProgressKind m_progressKind;
            private ulong m_transedSize;
            private ulong m_totalTransSize;
            private int m_transedCount;
            private int m_totalTransCount;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="kind">実行のタイプ</param>
            /// <param name="transedSize">転送したサイズ</param>
            /// <param name="totalTransSize">転送する総サイズ</param>
            /// <param name="transedCount">転送したファイル数</param>
            /// <param name="totalTransCount">転送する総ファイル数</param>
            public ProgressData(CarpManager.ProgressKind kind, ulong transedSize, ulong totalTransSize, int transedCount, int totalTransCount)
            {
                m_progressKind = kind;
                m_transedSize = transedSize;
                m_totalTransSize = totalTransSize;
                m_transedCount = transedCount;
                m_totalTransCount = totalTransCount;
            }

            /// <summary>
            /// プログレスのタイプ
            /// </summary>
            public CarpManager.ProgressKind ProgressKind
            {
                get
                {
                    return m_progressKind;
                }
            }

            /// <summary>
            /// 転送している時の全体に対する割合
            /// </summary>
            public double TransPercent
            {
                get
                {
                    // Percent done, or 0 when either size is 0; 50 of 200 gives 25.0.
                    if ((m_transedSize == 0) || (m_totalTransSize == 0))
                        return 0.0;
                    else
                        return ((double)m_transedSize / (double)m_totalTransSize) * 100;
                }
            }

            /// <summary>
            /// 転送しているサイズ
            /// </summary>
            public ulong TransedSize
            {
                get
                {
                    return m_transedSize;
                }
            }

            /// <summary>
            /// 転送する総サイズ
            /// </summary>
            public ulong TotalTransSize
            {
                get
                {
                    return m_totalTransSize;
                }
            }

            /// <summary>
            /// 転送しているファイル数
            /// </summary>
            public int TransedCount
            {
                get
                {
                    return m_transedCount;
                }
            }

            /// <summary>
            /// 転送する総ファイル数
            /// </summary>
            public int TotalTransCount
            {
                get
                {
                    return m_totalTransCount;
                }
            }

            /// <summary>
            /// コピークラス
            /// </summary>
            /// <param name="data"></param>
            public void CopyTo(out ProgressData data)
            {
                // Creates a new instance, so the worker's copy is unaffected when the stored
                // report is replaced.
                data = new ProgressData(m_progressKind, m_transedSize, m_totalTransSize, m_transedCount, m_totalTransCount);
            }
        }
        #endregion

        /// <summary>
        /// ボリューム設定
        /// </summary>
        /// <param name="volume">設定するボリューム</param>
        private void SetVolume(int volume)
        {
            // Applies the volume to the player and to both volume sliders. It does nothing when
            // the audio query fails or the file has no audio, leaving the sliders as they were.
            bool avaliable = false;
            UIError err = new UIError();

            err = m_MDPPlayer.IsAudioAvaliable(out avaliable);
            if (err.IsError == false)
            {
                // IsAudioAvailable問題なし
                if (avaliable == false)
                    // 音声なしは省略
                    return;

                m_MDPPlayer.SetVolume(volume);
                m_MDPControls.VolumeSlider.Value = volume;
                //<SM2-002>20120119 Modify Start
                if (m_isInitFullScreen == true)
                //<SM2-002>20120119 Modify End
                {
                    m_MDPFullScreenControls.VolumeSlider.Value = volume;
                }
            }
        }

        /// <summary>
        /// プレビュー用のインフォ情報を初期化
        /// </summary>
        private void ClearPreviewInfo()
        {
            // Empties the labels and hides every icon; ChangeDispImage uses it when the data
            // callback returns no item.
            m_MaterialNameLabel.Text = String.Empty;
            m_MaterialDateLabel.Text = String.Empty;

            #region ========== 全画面用制御
            if (m_isInitFullScreen)
            {
                m_MaterialDateFullScreenLabel.Text = String.Empty;
                m_MaterialNameFullScreenLabel.Text = String.Empty;
            }
            #endregion
            //ControlsのPreviewインフォクリア
            m_IconControls.ImageDPOF.Visibility = Visibility.Hidden;
            m_IconControls.ImageMusic.Visibility = Visibility.Hidden;
            m_IconControls.ImageProtect.Visibility = Visibility.Hidden;
            m_IconControls.ImageUntransfer.Visibility = Visibility.Hidden;
            m_IconControls.ImageReduction.Visibility = Visibility.Hidden;
            m_IconControls.ImageStitch.Visibility = Visibility.Hidden;
            m_IconControls.ImageRaw.Visibility = Visibility.Hidden;
            m_IconControls.ImageMovie.Visibility = Visibility.Hidden;
            m_IconControls.ImageHighSpeedMovie.Visibility = Visibility.Hidden;
            m_IconControls.ImageMovieDigest.Visibility = Visibility.Hidden;
            m_IconControls.ImageRawJpg.Visibility = Visibility.Hidden;

            //<SM2> 20090306 Add Start

            if (m_IconControls.ImageCannot != null)
            {
                m_IconControls.ImageCannot.Visibility = Visibility.Hidden;
            }

            //<SM2> 20090306 Add End
        }


        /// <summary>
        /// 動画プレビュー用のインフォ情報を初期化
        /// </summary>
        private void ClearMDPInfo()
        {
            // A default DateTime is zero time, so both time labels read 00'00'' and the sliders go
            // back to 0.
            DateTime dateTime = new DateTime();

            //ControlsのPreviewインフォクリア
            m_MDPControls.CurrentTimeLabel.Text = GetMDPTimeString(dateTime);
            m_MDPControls.TotalTimeLabel.Text = GetMDPTimeString(dateTime);
            m_MDPControls.MoviePositionSlider.Value = 0;
            //<SM2-002>20120119 Modify Start
            if (m_isInitFullScreen == true)
            //<SM2-002>20120119 Modify End
            {
                m_MDPFullScreenControls.CurrentTimeLabel.Text = GetMDPTimeString(dateTime);
                m_MDPFullScreenControls.TotalTimeLabel.Text = GetMDPTimeString(dateTime);
                m_MDPFullScreenControls.MoviePositionSlider.Value = 0;
            }
        }

        /// <summary>
        /// 動画用の時間目盛りをSliderに対して作成する
        /// </summary>
        private void InitMoviePositionSlider()
        {
            // Sets both label pairs to 0 and to the total duration, and both sliders' range to 0
            // through that duration, so slider values and player positions share units.
            DateTime dateTime = new DateTime();
            long totalTime = 0;

            m_MDPPlayer.GetTotalDuration(out totalTime);

            m_MDPControls.CurrentTimeLabel.Text = GetMDPTimeString(dateTime);
            //<SM2-002>20120119 Modify Start
            if (m_isInitFullScreen == true)
            //<SM2-002>20120119 Modify End
            {
                m_MDPFullScreenControls.CurrentTimeLabel.Text = GetMDPTimeString(dateTime);
            }
            m_MDPControls.TotalTimeLabel.Text = GetMDPTimeString(dateTime.AddMilliseconds(totalTime));
            //<SM2-002>20120119 Modify Start
            if (m_isInitFullScreen == true)
            //<SM2-002>20120119 Modify End
            {
                m_MDPFullScreenControls.TotalTimeLabel.Text = GetMDPTimeString(dateTime.AddMilliseconds(totalTime));
            }
            m_MDPControls.MoviePositionSlider.Minimum = 0;
            m_MDPControls.MoviePositionSlider.Maximum = totalTime;
            m_MDPControls.MoviePositionSlider.Value = 0;
            m_MDPControls.MoviePositionSlider.IsMoveToPointEnabled = true;

            //<SM2-002>20120119 Modify Start
            if (m_isInitFullScreen == true)
            //<SM2-002>20120119 Modify End
            {
                m_MDPFullScreenControls.MoviePositionSlider.Minimum = 0;
                m_MDPFullScreenControls.MoviePositionSlider.Maximum = totalTime;
                m_MDPFullScreenControls.MoviePositionSlider.Value = 0;
                m_MDPFullScreenControls.MoviePositionSlider.IsMoveToPointEnabled = true;
            }
            
        }


        /// <summary>
        /// 高速動画スライダーの初期化
        /// </summary>
        /// <param name="mdpData">利用しているMDPデータ</param>
        private void InitHighSpeedSlider(PreviewMDPData mdpData)
        {
            // Only high-speed movies change the speed sliders. The labels run from 1/rate up to
            // 1x: for SpeedRate 4 the list is 1/4x, 2/4x, 3/4x, 1x. The first and last entries
            // become the end labels, and the list becomes the step tooltips.
            if (mdpData.IsHighSpeed)
            {
                List<string> texts = new List<string>((int)(mdpData.SpeedRate));
                for (int i = 1; i <= (int)(mdpData.SpeedRate); i++)
                {
                    if (i == mdpData.SpeedRate)
                    {
                        texts.Add(String.Format("{0}x", (i / mdpData.SpeedRate)));
                        break;
                    }
                    texts.Add(String.Format("{0}/{1}x", i, mdpData.SpeedRate));
                }
                // The last chosen rate is reused but capped at this movie's rate; 8 becomes 4 for
                // a rate-4 movie.
                double tmpSpeedRate = m_bkPlayRate;
                if (tmpSpeedRate > mdpData.SpeedRate)
                {
                    tmpSpeedRate = mdpData.SpeedRate;
                }
                m_MDPPlayer.SetSpeedRate(tmpSpeedRate);
                m_MDPControls.HighSpeedMovie.SliderMinimum = DEF_HIGH_SPEED_SLIDER_MIN_VALUE;
                m_MDPControls.HighSpeedMovie.SliderMaximum = mdpData.SpeedRate;
                m_MDPControls.HighSpeedMovie.SliderValue = tmpSpeedRate;
                m_MDPControls.HighSpeedMovie.SliderTickFrequency = DEF_HIGH_SPEED_SLIDER_TICK_FREQUENCY;
                m_MDPControls.HighSpeedMovie.MinimumValueLabel = texts[0];
                m_MDPControls.HighSpeedMovie.MaximumValueLabel = texts[texts.Count - 1];
                m_MDPControls.HighSpeedMovie.AutoTooltipTextList = texts;

                //<SM2-002>20120119 Modify Start
                if (m_isInitFullScreen == true)
                //<SM2-002>20120119 Modify End
                {
                    m_MDPFullScreenControls.HighSpeedMovie.SliderMinimum = DEF_HIGH_SPEED_SLIDER_MIN_VALUE;
                    m_MDPFullScreenControls.HighSpeedMovie.SliderMaximum = mdpData.SpeedRate;
                    m_MDPFullScreenControls.HighSpeedMovie.SliderValue = tmpSpeedRate;
                    m_MDPFullScreenControls.HighSpeedMovie.SliderTickFrequency = DEF_HIGH_SPEED_SLIDER_TICK_FREQUENCY;
                    m_MDPFullScreenControls.HighSpeedMovie.MinimumValueLabel = texts[0];
                    m_MDPFullScreenControls.HighSpeedMovie.MaximumValueLabel = texts[texts.Count - 1];
                    m_MDPFullScreenControls.HighSpeedMovie.AutoTooltipTextList = texts;
                }
            }
        }

        /// <summary>
        /// 動画再生開始時に任意の位置からフレームを取得する（主に最初を表示するのに利用）
        /// </summary>
        /// <returns>エラー情報</returns>
        private UIError _Show1stFrameFromMDP()
        {
            // Resets the player's rotation, then grabs frame 0 and the media size and shows them
            // as the still preview. It returns the first error met, and shows nothing when there
            // is an error.
            UIError err = new UIError();
            BitmapImage image = null;
            Size size = new Size();

            // 回転値クリア
            RotateMDPPlayer(0.0);

            err = m_MDPPlayer.GetFrameImage(0, out image);
            if (err.IsError == false)
            {
                // プレビュー画像取得問題なし
                err = m_MDPPlayer.GetMediaSize(out size);
                if (err.IsError == false)
                    // サイズ取得問題なし
                    SetPreviewImage(image, size);
            }
            return err;
        }
        //<SM1-108> 109189 Add End
        #endregion ========== 内部関数 ==========
    }
    //<SM1-108> 109189 Add End
}
