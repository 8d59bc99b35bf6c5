/*
 * Runs the camera customization screen. It fills the settings view with the start images, sound
 * effects and combined sets stored on the connected camera, adds candidate files found in local
 * folders, and writes a chosen file or a default set back to a camera slot. StartMyCamera must run
 * first: it locks a cache folder and obtains m_itfMyCamera, which the loaders and writers check
 * under m_asyncObj_myCamera. m_viewMode selects the kind that every loader, checker and writer
 * handles, and its number doubles as the camera item kind. Sounds play on a worker thread, a
 * folder monitor refreshes local lists when files appear, and EndMyCamera tears all of this down.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using CA301UI.Common.Controls;
using CA301UI.CameraSetting.View;
using System.Runtime.InteropServices;

namespace CA301UI.CameraSetting.Controller
{
    /// <summary>
    /// カメラ設定コントローラ
    /// </summary>
    internal class CameraSettingController
        : System.Windows.Threading.DispatcherObject
        , IController
    {
        #region フィールド＆コンストラクタ
        /// <summary>
        /// The view built by the last known TransView call. Sound playback, the window handle
        /// lookup, the download refresh and EndMyCamera all reach the view only through this field,
        /// so it must be assigned before any of them runs; it stays null until the first known
        /// transition.
        /// </summary>
        private IView m_nextView = null;
        #region パブリックメソッドのイベント定義
        /// <summary>
        /// Requests to the owner to switch screens. Each event is raised only when it has a
        /// subscriber. TransNextViewEventHandler carries the newly built view in its arguments, so
        /// the owner can place it in the window.
        /// </summary>
        public event System.EventHandler TransMenuViewEventHandler;
        public event TransViewEventHandler TransNextViewEventHandler;
        public event System.EventHandler TransSettingViewEventHandler;
        public event System.EventHandler TransVersionInformationViewEventHandler;
        public event System.EventHandler TransHelpViewEventHandler;
        #endregion
        #region コンポーネント
        /// <summary>
        /// カメラコンテンツライブラリ
        /// </summary>
        public C3SUtilNameSpace.IC3SUtilCameraContentsLib m_itfCamContents = null;
        /// <summary>
        /// マイカメラ
        /// </summary>
        C3SUtilNameSpace.IC3SUtilMyCamera m_itfMyCamera = null;
        /// <summary>
        /// サウンドプレーヤ
        /// </summary>
        MySoundPlayer m_soundPlayer = null;
        /// <summary>
        /// ファイルシステム監視クラス
        /// </summary>
        FileSystemMonitor m_fileSystemMonitor = null;
        /// <summary>
        /// マイカメラアプリケーションのパス
        /// </summary>
        private string m_myCameraAppPath = null;
        /// <summary>
        /// インストールフォルダのパス
        /// </summary>
        private string m_installFolderPath = null;
        /// <summary>
        /// キャッシュ領域ロック用ストリーム
        /// </summary>
        private FileStream m_lockStream4MyCamera = null;
        #endregion
        #region SHGetSpecialFolderPath用のDLLImport
        /// <summary>プラットフォーム特殊フォルダ関数</summary>
        /// <param name="hwndOwner">所有者ウィンドウハンドル</param>
        /// <param name="lpszPath">[out] フォルダーパス</param>
        /// <param name="nFolder">CSIDL</param>
        /// <param name="fCreate">フォルダが存在しない場合は、true:作成する / false:作成しない</param>
        [DllImport("Shell32.DLL", EntryPoint = "SHGetSpecialFolderPath")]
        private static extern Boolean SHGetSpecialFolderPath(IntPtr hwndOwner, StringBuilder lpszPath, Int32 nFolder, Boolean fCreate);
        #endregion
        #region 定数
        /// <summary>
        /// Per-kind file name suffixes, indexed by item kind number: index 0 is the start image
        /// (the only JPEG) and 1 to 4 are the four sounds. A theme's files are its name plus these
        /// suffixes, so theme Sunset gives Sunset_SI01.JPG, Sunset_SS01.WAV and so on.
        /// _GetThemeName, _GetLocalThemeName, _CheckThemeName and _GetDefaultMyCameraData all rely
        /// on this order.
        /// </summary>
        private readonly string[] FILE_NAMES = { "_SI01.JPG", "_SS01.WAV", "_RL01.WAV", "_OP01.WAV", "_TM01.WAV" };
        /// <summary>
        /// The same suffixes without extensions. The theme name plus the entry for a kind gives the
        /// item name passed to PrepareSetMyCameraData, so theme Sunset stored as a start image is
        /// named Sunset_SI01.
        /// </summary>
        private readonly string[] FILE_TITLE_NAMES = { "_SI01", "_SS01", "_RL01", "_OP01", "_TM01" };
        /// <summary>
        /// Reference format IDs for sound kinds 1 to 4, in kind order.
        /// _ShowSoundEffectInformationDialog compares the IDs the camera reports with set A, then
        /// B, then C, element by element, and shows the label group of the first set that matches
        /// exactly. Each set has four entries, so it can only match a camera that reports exactly
        /// four sound kinds.
        /// </summary>
        private readonly uint[] SOUND_FORMATID_SET_A = { 2, 2, 2, 2 };
        private readonly uint[] SOUND_FORMATID_SET_B = { 2, 5, 2, 2 };
        private readonly uint[] SOUND_FORMATID_SET_C = { 6, 7, 6, 6 };
        /// <summary>
        /// Registry keys read from HKEY_LOCAL_MACHINE. The first holds the InstallPath value that
        /// locates the default settings folders. The second has one subkey per item kind, named 00,
        /// 01 and so on, each with a Folder value that gives that kind's folder name.
        /// </summary>
        private static readonly string REG_MYCAMERA_KEY = @"SOFTWARE\Canon_Inc_IC\CameraWindow\MyCamera";
        private static readonly string REG_MYCAMERA_ITEMS_KEY = @"SOFTWARE\Canon_Inc_IC\CameraWindow\MyCameraItems";
        private static readonly string VALUE_NAME_INSTALLPATH = @"InstallPath";
        private static readonly string VALUE_NAME_FOLDER = @"Folder";
        /// <summary>
        /// Folder names appended, respectively, to the all-users documents folder, to the user's
        /// Personal folder (also the watched download root), and to the grandparent of the
        /// InstallPath value when a reset looks for default files.
        /// </summary>
        private static readonly string FOLDER_NAME_MYCAMERAFILES = @"Canon MyCameraFiles";
        private static readonly string FOLDER_NAME_MYCAMERAFILES_USER = @"Canon Utilities\MyCameraFiles";
        private static readonly string FOLDER_NAME_MYCAMERAFILES_RESET = @"MyCameraFiles";
        /// <summary>拡張子(JPEG)</summary>
        private static readonly string EXT_IMAGE = ".JPG";
        /// <summary>拡張子(WAV)</summary>
        private static readonly string EXT_SOUND = ".WAV";
        /// <summary>テーマ名追加文字列</summary>
        private static readonly string THEMENAME_ADD_STRING = @"~";
        /// <summary>
        /// Cache folder that is cleared and locked for a MyCamera session. It is built by plain
        /// string concatenation, so the base temporary path must end with a directory separator for
        /// MyCamera to become a subfolder. TEMP_FILEPATH inside it receives every resized start
        /// image and is overwritten on each check.
        /// </summary>
        private static readonly string TEMP_FOLDERPATH = MainWindow_Controller.M_UI_TEMPORARY_PATH + @"MyCamera";
        private static readonly string TEMP_FILEPATH = TEMP_FOLDERPATH + @"\TempResizeJpeg.JPG";
        /// <summary>
        /// Process.Start runs this executable with the site name as its only argument when the
        /// download button is pressed.
        /// </summary>
        private static readonly string IE_EXE_NAME = "IExplore.exe";
        private static readonly string CIG_WEBSITE_NAME = "www.imagegateway.net";
        /// <summary>
        /// Prefix of a default set folder; the set name is appended with no separator, so set 1
        /// gives DefaultSettings1.
        /// </summary>
        private static readonly string FOLDER_NAME_DEFAULT_SETTINGS = @"DefaultSettings";
        /// <summary>テーマ名のMAX文字数</summary>
        private static readonly int THEMENAME_MAX_BYTECOUNT = 10;
        /// <summary>カメラ側サイズ(320x240)</summary>
        private static readonly int CAMERA_WIDTH_SIZE = 320;
        /// <summary>
        /// Smallest accepted start image. An image is refused only when both of its sides are below
        /// these values, so 300x200 is refused while 300x300 and 200x480 continue to the resize
        /// step.
        /// </summary>
        private static readonly int CAMERA_HEIGHT_SIZE = 240;
        /// <summary>カメラ側サイズ(512x288)</summary>
        private static readonly int CAMERA_WIDTH_512 = 512;
        /// <summary>
        /// Larger targets chosen by camera format: FP16x9 images reaching 640 wide or 480 high go
        /// to 640x480, FSQGA10 images reaching 512 wide or 288 high go to 512x288, and smaller
        /// images of either format go to 320x240.
        /// </summary>
        private static readonly int CAMERA_HEIGHT_288 = 288;
        /// <summary>カメラ側サイズ(640x480)</summary>
        private static readonly int CAMERA_WIDTH_640 = 640;
        private static readonly int CAMERA_HEIGHT_480 = 480;
        /// <summary>サウンド再生スレッドの終了待ち時間(msec)</summary>
        private static readonly int SOUNDPLAYER_THREAD_JOIN_TIME = 1000;
        /// <summary>Vista判別用定数</summary>
        private static readonly int OS_VISTA = 6;
        /// <summary>横比率5</summary>
        private static readonly double WIDTH_RATIO_5 = 5;
        /// <summary>縦比率3</summary>
        private static readonly double HEIGHT_RATIO_3 = 3;
        #region SHGetSpecialFolderPath用の定数
        /// <summary>プラットフォーム SDK: 最大パス文字数</summary>
        private static readonly int MAX_PATH = 260;
        /// <summary>[共] ドキュメント</summary>
        private static readonly int CSIDL_COMMON_DOCUMENTS = 46;
        #endregion
        #endregion

        #region 列挙型

        /// <summary>
        /// 現在の動作モード
        /// </summary>
        public enum MODE :int
        {
            //表示モード 
            STARTIMAGE = 0,
            /// <summary>
            /// STARTSOUND to SELFTIMERSOUND are 1 to 4 and STARTIMAGE is 0, the same numbers as the
            /// camera's item kinds. The code casts the mode to uint or int to index FILE_NAMES,
            /// FILE_TITLE_NAMES, m_folderNames and the per-kind folder lists, and (int)mode - 1
            /// gives the sound sub-list index 0 to 3. The order of these members must therefore
            /// stay aligned with the camera's kind numbering.
            /// </summary>
            STARTSOUND,
            SHUTTERSOUND,
            OPERATIONSOUND,
            SELFTIMERSOUND,
            SET,

            /// <summary>
            /// NORMAL (6) is only the starting value. TransView and the tab handlers replace it,
            /// and no switch in this class has a case for it, so every loader and writer does
            /// nothing while it is set.
            /// </summary>
            NORMAL,
        }

        /// <summary>
        /// Current page mode, shared by every loader, checker and writer. _CreateMyCameraData and
        /// _CreateLocalMyCameraData read it instead of taking a parameter, so it has to be set
        /// before they are called.
        /// </summary>
        private MODE m_viewMode = MODE.NORMAL;

        /// <summary>
        /// オリジナルサイズにJPEGサムネイルを圧縮したときの、
        /// 縁の方向を表す
        /// </summary>
        private enum Aspect
        {
            //上下に黒線あり
            TOP_BOTTOM_BlackLine,
            //左右に黒線あり
            Right_Left_BlackLine,
            //黒線なし
            None
        }

        /// <summary>
        /// 取込みデータチェックエラー結果
        /// </summary>
        private enum FormatError
        {
            //JPEGフォーマットエラー
            JpegFormatError,
            //WAVEフォーマットエラー
            WaveFormatError,
            //その他エラー
            OtherError,
            //正常ファイル
            None,
        }

        #endregion

        #region リスト
        /// <summary>
        /// カメラに設定してあるスタートイメージのリスト
        /// </summary>
        private List<StartImageList> m_stratImageList = new List<StartImageList>();
        /// <summary>
        /// カメラに設定して有る効果音のリスト
        /// </summary>
        private List<SoundEffectListPane> m_soundEffectList = new List<SoundEffectListPane>();
        /// <summary>
        /// カメラに設定してある各シーン効果のリスト
        /// </summary>
        private List<CameraSetList> m_cameraSetList = new List<CameraSetList>();
        /// <summary>
        /// 取込バッファ格納フォルダ内のスタートイメージのリスト
        /// </summary>
        private List<StartImageList> m_stratImageLocalList = new List<StartImageList>();
        /// <summary>
        /// 取込バッファ格納フォルダ内の効果音のリスト
        /// </summary>
        private List<SoundEffectList> m_soundEffectLocalList = new List<SoundEffectList>();
        /// <summary>
        /// 取込バッファ格納フォルダ内の各シーン効果のリスト
        /// </summary>
        private List<CameraSetList> m_cameraSetLocalList = new List<CameraSetList>();
        /// <summary>
        /// フォルダ名リスト
        /// </summary>
        private List<string> m_folderNames = new List<string>();
        /// <summary>
        /// マイカメラ処理用オブジェクト
        /// </summary>
        private readonly object m_asyncObj_myCamera = new object();
        /// <summary>
        /// ファイルシステム監視処理用オブジェクト
        /// </summary>
        private readonly object m_asyncObj_fileSystemMonitor = new object();
        /// <summary>
        /// サウンド再生処理用オブジェクト
        /// </summary>
        private readonly object m_asyncObj_soundPlayer = new object();
        #endregion

        #region カメラ設定側スレッドへの通知用
        /// <summary>
        /// ウィンドウハンドル
        /// </summary>
        IntPtr m_windowHandle = (IntPtr)IntPtr.Zero;

        //サウンド再生中フラグ
        public static bool m_isStopSound = false;
        #endregion

        #endregion

        #region メソッド
        #region ビュー
       
        /// <summary>ビューを遷移させます。</summary>
        /// <param name="nextViewId">遷移先ビューのID</param>
        public void TransView(string nextViewId)
        {
            // Each known ID builds a fresh settings view, wires every button and list event to
            // this controller, sets m_viewMode, selects the inner page, publishes the view through
            // TransNextViewEventHandler and restarts the download monitor. The four cases differ
            // only in their initial mode and page; the container ID opens the start image page.
            V4900_CameraSettingView view = null;

            switch (nextViewId)
            {
                case V4900_CameraSettingView.ID:
                    // A new view is built on every transition; the previous view is neither reused
                    // nor unsubscribed here.
                    view = new V4900_CameraSettingView();
                    view.SelectedStartViewButton += new EventHandler(TransStartViewSetting);
                    view.SelectedSoundEffectButton += new EventHandler(TransSoundEffectSetting);
                    view.SelectedMyCameraButton += new EventHandler(TransMyCameraSetting);
                    view.SelectedMenuButton += new EventHandler(TransMenuView);
                    view.SelectedShowSettingViewButton += new EventHandler(TransSettingView);
                    view.SelectedVersionInformationViewButton += new EventHandler(TransVersionInformationViewEventHandler);
                    view.SelectedHelpViewButton += new EventHandler(TransHelpView);
                    // Stored before the view is published, because the sound player and the window
                    // handle lookup find the view only through m_nextView.
                    this.m_nextView = view;
                    view.SelectedCameraSetDownloadButton += new EventHandler(TransCIGWebSite);
                    
                    view.SettingButtonEventHandler += new EventHandler(SetToMyCamera);

                    view.PlaySouondEventHandler += new PlaySoundEventHandler(StartPlayWave);
                    view.SelectedSoundEffectEventHandler += new EventHandler(TransSoundEffectLocalSetting);

                    // TransView itself loads no camera or local data; the lists are filled by the
                    // tab handlers such as TransStartViewSetting, which set the mode again.
                    m_viewMode = MODE.STARTIMAGE;
                    view.ResetButtonEventHandler += new EventHandler(ResetToMyCamera);

                    view.TransView(V4910_StartImageView.ID);//スタートイメージビューを初期表示する場合
                   
                    // Raised after the inner page is chosen, so the owner receives a view that is
                    // already on its first page.
                    if (this.TransNextViewEventHandler != null)
                    {
                        this.TransNextViewEventHandler(this, new TransViewEventArgs(this.m_nextView));
                    }
                    // Restarted on every transition. _StartCIGDownloadMonitor disposes any
                    // previous monitor first, so repeated transitions still leave a single
                    // watcher.
                    _StartCIGDownloadMonitor();
                    
                    break;
                case V4910_StartImageView.ID:
                    view = new V4900_CameraSettingView();
                    view.SelectedStartViewButton += new EventHandler(TransStartViewSetting);
                    view.SelectedSoundEffectButton += new EventHandler(TransSoundEffectSetting);
                    view.SelectedMyCameraButton += new EventHandler(TransMyCameraSetting);
                    view.SelectedMenuButton += new EventHandler(TransMenuView);
                    view.SelectedShowSettingViewButton += new EventHandler(TransSettingView);
                    view.SelectedVersionInformationViewButton += new EventHandler(TransVersionInformationViewEventHandler);
                    view.SelectedHelpViewButton += new EventHandler(TransHelpView); 
                    this.m_nextView = view;
                    view.SelectedCameraSetDownloadButton += new EventHandler(TransCIGWebSite);
                    
                    view.SettingButtonEventHandler += new EventHandler(SetToMyCamera);

                    view.PlaySouondEventHandler += new PlaySoundEventHandler(StartPlayWave);
                    view.SelectedSoundEffectEventHandler += new EventHandler(TransSoundEffectLocalSetting);

                    // Same wiring as the container case; only the explicit start image page ID
                    // differs.
                    m_viewMode = MODE.STARTIMAGE;
                    view.ResetButtonEventHandler += new EventHandler(ResetToMyCamera);
                    view.TransView(V4910_StartImageView.ID);
                    if (this.TransNextViewEventHandler != null)
                    {
                        this.TransNextViewEventHandler(this, new TransViewEventArgs(this.m_nextView));
                    }
                    _StartCIGDownloadMonitor();
                    break;
                case V4920_SoundEffectView.ID:
                    view = new V4900_CameraSettingView();
                    view.SelectedStartViewButton += new EventHandler(TransStartViewSetting);
                    view.SelectedSoundEffectButton += new EventHandler(TransSoundEffectSetting);
                    view.SelectedMyCameraButton += new EventHandler(TransMyCameraSetting);
                    view.SelectedMenuButton += new EventHandler(TransMenuView);
                    view.SelectedShowSettingViewButton += new EventHandler(TransSettingView);
                    view.SelectedVersionInformationViewButton += new EventHandler(TransVersionInformationViewEventHandler);
                    view.SelectedHelpViewButton += new EventHandler(TransHelpView); 
                    this.m_nextView = view;
                    view.SelectedCameraSetDownloadButton += new EventHandler(TransCIGWebSite);
                    
                    view.SettingButtonEventHandler += new EventHandler(SetToMyCamera);

                    view.PlaySouondEventHandler += new PlaySoundEventHandler(StartPlayWave);
                    view.SelectedSoundEffectEventHandler += new EventHandler(TransSoundEffectLocalSetting);

                    // The sound page starts in start-sound mode, so the local list first shows
                    // start sounds until the view reports another sound through SoundEffectMode.
                    m_viewMode = MODE.STARTSOUND;
                    view.ResetButtonEventHandler += new EventHandler(ResetToMyCamera);

                    view.TransView(V4920_SoundEffectView.ID);
                    if (this.TransNextViewEventHandler != null)
                    {
                        this.TransNextViewEventHandler(this, new TransViewEventArgs(this.m_nextView));
                    }
                    _StartCIGDownloadMonitor();
                    break;
                case V4930_CameraSetView.ID:
                    view = new V4900_CameraSettingView();
                    view.SelectedStartViewButton += new EventHandler(TransStartViewSetting);
                    view.SelectedSoundEffectButton += new EventHandler(TransSoundEffectSetting);
                    view.SelectedMyCameraButton += new EventHandler(TransMyCameraSetting);
                    view.SelectedMenuButton += new EventHandler(TransMenuView);
                    view.SelectedShowSettingViewButton += new EventHandler(TransSettingView);
                    view.SelectedVersionInformationViewButton += new EventHandler(TransVersionInformationViewEventHandler);
                    view.SelectedHelpViewButton += new EventHandler(TransHelpView); 
                    this.m_nextView = view;
                    view.SelectedCameraSetDownloadButton += new EventHandler(TransCIGWebSite);
                    
                    view.SettingButtonEventHandler += new EventHandler(SetToMyCamera);

                    view.PlaySouondEventHandler += new PlaySoundEventHandler(StartPlayWave);
                    view.SelectedSoundEffectEventHandler += new EventHandler(TransSoundEffectLocalSetting);

                    // The set page works on all item kinds at once; m_viewMode SET makes the
                    // loaders read every kind per slot.
                    m_viewMode = MODE.SET;
                    view.ResetButtonEventHandler += new EventHandler(ResetToMyCamera);

                    view.TransView(V4930_CameraSetView.ID);
                    if (this.TransNextViewEventHandler != null)
                    {
                        this.TransNextViewEventHandler(this, new TransViewEventArgs(this.m_nextView));
                    }
                    _StartCIGDownloadMonitor();
                    break;
                default:
                    // An unknown ID builds nothing and republishes whatever view m_nextView
                    // already holds, which is null before the first known transition; the monitor
                    // is not restarted.
                    if (this.TransNextViewEventHandler != null)
                    {
                        this.TransNextViewEventHandler(this, new TransViewEventArgs(this.m_nextView));
                    }
                    break;
            }
        }

        #region View切り替えイベントハンドラ

        /// <summary>
        /// Image設定部分が選ばれたときのメソッド
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        public void TransStartViewSetting(object sender, EventArgs e)
        {
            // The tab handlers act only when raised by the settings view itself, since the list
            // and button setters they call live on that view.
            V4900_CameraSettingView view = sender as V4900_CameraSettingView;
            if (view == null)
            {
                return;
            }
            // The player is created lazily, because a window handle is available only once the
            // view sits inside the main window. Until then creation is skipped and retried on the
            // next tab change, because m_soundPlayer is still null.
            _Create_SoundPlayer();
            // A sound still playing from the previous page is stopped before the lists it came
            // from are rebuilt.
            _StopSound();
            m_viewMode = MODE.STARTIMAGE;
            // Both loaders read m_viewMode, which is why the mode is set just before this call.
            // The camera list is filled before the local list, and the first camera slot is
            // selected.
            _CreateMyCameraData();
            view.SetStartImageListBox(m_stratImageList, 0);
            _CreateLocalMyCameraData();
            view.SetStartImageLocalListBox(m_stratImageLocalList);
            view.SetStartImageSettingButtonIsEnabled(true);
            // The reset pane is shown only for cameras that have a default set, one custom slot
            // and slot numbering from 1, the same test ResetToMyCamera applies.
            if (_IsSupportSetDefaultMyCameraData()) 
            {
                _SetVisibilityResetButtonPane(view,m_viewMode, Visibility.Visible);
            }
            else
            {
                _SetVisibilityResetButtonPane(view,m_viewMode, Visibility.Collapsed);
            }

            view.TransView(V4910_StartImageView.ID);
            // With no local candidate files the user is told so and the set button is disabled,
            // since there is nothing to write to the camera.
            if (this.m_stratImageLocalList.Count == 0)
            {
                MainWindow_Controller.ShowAlertDialog(
                    "ErrorDialog_v_Msg_CustomizeNoData_str",
                    ErrConfirmManager.IconModeType.Error,
                    ErrConfirmManager.ButtonModeType.OK);
                view.SetStartImageSettingButtonIsEnabled(false);
            }
        }

        /// <summary>
        /// StartSound設定部分が選ばれたときのメソッド
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        public void TransSoundEffectSetting(object sender, EventArgs e)
        {
            V4900_CameraSettingView view = sender as V4900_CameraSettingView;
            if (view == null)
            {
                return;
            }
            _Create_SoundPlayer();
            _StopSound();
            m_viewMode = MODE.STARTSOUND;
            // The local list header names the active sound. When the mode has no header resource
            // the label stays as it was.
            TextBlock localSoundEffectListHeaderName;
            _GetLocalSoundEffectListHeaderName(out localSoundEffectListHeaderName);
            if (localSoundEffectListHeaderName != null)
            {
                view.SetLocalSoundEffectListHeaderLabel(localSoundEffectListHeaderName);
            }
            _CreateMyCameraData();
            // The two zeros select the first camera slot and the first sound sub-list.
            view.SetSoundEffectListBox(m_soundEffectList, 0, 0);
            _CreateLocalMyCameraData();
            view.SetSoundEffectListLocalListBox(m_soundEffectLocalList);
            view.SetSoundEffectSettingButtonIsEnabled(true);
            if (_IsSupportSetDefaultMyCameraData()) 
            {
                _SetVisibilityResetButtonPane(view, m_viewMode, Visibility.Visible);
            }
            else
            {
                _SetVisibilityResetButtonPane(view, m_viewMode, Visibility.Collapsed);
            }
            view.TransView(V4920_SoundEffectView.ID);
            if (this.m_soundEffectLocalList.Count == 0)
            {
                MainWindow_Controller.ShowAlertDialog(
                    "ErrorDialog_v_Msg_CustomizeNoData_str",
                    ErrConfirmManager.IconModeType.Error,
                    ErrConfirmManager.ButtonModeType.OK);
                view.SetSoundEffectSettingButtonIsEnabled(false);
            }
        }

        /// <summary>
        /// SoundEffectのローカルデータ取込リストを
        /// 選択したりド落としたりして切り替えるメソッド
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        public void TransSoundEffectLocalSetting(object sender, EventArgs e)
        {
            V4900_CameraSettingView view = sender as V4900_CameraSettingView;
            if (view == null)
            {
                return;
            }
            _StopSound();
            // Choosing the sound already shown does nothing more, so the current list and
            // selection stay; the stop above still runs.
            if (this.m_viewMode == (MODE)view.SoundEffectMode)
            {
                return;
            }
            // The view's SoundEffectMode is cast straight to MODE, so the view must report the
            // same numbers 1 to 4 used for the four sound modes.
            this.m_viewMode = (MODE)view.SoundEffectMode;
            TextBlock localSoundEffectListHeaderName;
            _GetLocalSoundEffectListHeaderName(out localSoundEffectListHeaderName);
            if (localSoundEffectListHeaderName != null)
            {
                view.SetLocalSoundEffectListHeaderLabel(localSoundEffectListHeaderName);
            }
            // Only the local list is rebuilt here. The camera panes already hold all four sounds
            // for each slot, so they need no reload when the sound changes.
            _CreateLocalMyCameraData();
            view.SetSoundEffectListLocalListBox(m_soundEffectLocalList);
            view.SetSoundEffectSettingButtonIsEnabled(true);
            if (_IsSupportSetDefaultMyCameraData()) 
            {
                _SetVisibilityResetButtonPane(view, m_viewMode, Visibility.Visible);
            }
            else 
            {
                _SetVisibilityResetButtonPane(view, m_viewMode, Visibility.Collapsed);
            }
            view.TransView(V4920_SoundEffectView.ID);
            if (this.m_soundEffectLocalList.Count == 0)
            { 
                MainWindow_Controller.ShowAlertDialog(
                    "ErrorDialog_v_Msg_CustomizeNoData_str",
                    ErrConfirmManager.IconModeType.Error,
                    ErrConfirmManager.ButtonModeType.OK);
                view.SetSoundEffectSettingButtonIsEnabled(false);
            }
        }

    

        /// <summary>
        /// MyCameraSet設定部分が押されたとき
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        public void TransMyCameraSetting(object sender, EventArgs e)
        {
            V4900_CameraSettingView view = sender as V4900_CameraSettingView;
            if (view == null) 
            {
                return;
            }
            _Create_SoundPlayer();
            _StopSound();
            m_viewMode = MODE.SET;
            _CreateMyCameraData();
            view.SetMyCameraSetListBox(m_cameraSetList, 0);
            _CreateLocalMyCameraData();
            view.SetMyCameraSetLocalListBox(m_cameraSetLocalList);
            view.SetMyCameraSettingButtonIsEnabled(true);
            // The preview play button belongs to the local set list and is disabled together with
            // the set button below when that list is empty.
            view.SetLocalCameraSetPreviewPlayButtonIsEnabled(true);
            if (_IsSupportSetDefaultMyCameraData())
            {
                _SetVisibilityResetButtonPane(view,m_viewMode,Visibility.Visible);
            }
            else
            {
                _SetVisibilityResetButtonPane(view,m_viewMode, Visibility.Collapsed);
            }
            view.TransView(V4930_CameraSetView.ID);
            if (this.m_cameraSetLocalList.Count == 0)
            {
                MainWindow_Controller.ShowAlertDialog(
                    "ErrorDialog_v_Msg_CustomizeNoData_str",
                    ErrConfirmManager.IconModeType.Error,
                    ErrConfirmManager.ButtonModeType.OK);
                view.SetMyCameraSettingButtonIsEnabled(false);
                view.SetLocalCameraSetPreviewPlayButtonIsEnabled(false);
            }
        }

        /// <summary>
        /// SettingView遷移部分の設定ボタンが押された時
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        public void TransSettingView(object sender, EventArgs e)
        {
            // Sound is stopped only when there is a subscriber to handle the switch; without one,
            // the press changes nothing.
            if (this.TransSettingViewEventHandler != null)
            {
                _StopSound();
                this.TransSettingViewEventHandler(this, e);
            }
        }



        /// <summary>
        /// HelpView遷移部分のヘルプボタンが押された時
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        public void TransHelpView(object sender, EventArgs e)
        {
            // Forwards the press unchanged; unlike the settings switch, this does not stop a
            // playing sound.
            if (this.TransHelpViewEventHandler != null)
            {
                this.TransHelpViewEventHandler(this, e);
            }
        }
        /// <summary>
        /// MenuView遷移部分のぼたんが押された時
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        public void TransMenuView(object sender, EventArgs e)
        {
            if (this.TransMenuViewEventHandler != null)
            {
                this.TransMenuViewEventHandler(this, e);
            }
        }

        #endregion
        
        #endregion

        #region マイカメラメソッド
        /// <summary>
        /// 約束：取込みタブ押下時にマイカメラを開始する
        /// </summary>
        /// <remarks></remarks>
        public void StartMyCamera(out Boolean startMyCameraFlg)
        {
            // The flag stays false unless every step succeeds. A failing step returns at once
            // without undoing the earlier steps; EndMyCamera releases whatever was acquired.
            startMyCameraFlg = false;
            UIError uiError = new UIError();
            C3SUtilNameSpace.c3sError tmpError = new C3SUtilNameSpace.c3sError();

            lock (m_asyncObj_myCamera)
            {
                // Clears and locks the session cache folder that will hold resized start images.
                // The call fails while a lock from an earlier session is still held, which ends
                // the start.
                uiError = _StartCache4MyCamera(TEMP_FOLDERPATH);
                if (uiError.IsError)
                {
                    return;
                }

                // The camera contents come from the shared manager on the main controller; a null
                // result without an error also ends the start.
                uiError = MainWindow_Controller.m_carpManager.GetCameraContents(out m_itfCamContents);

                if (uiError.IsError)
                {
                    return;
                }

                if (m_itfCamContents == null)
                {
                    return;
                }

                // The MyCamera interface must be obtained and started before any slot data can be
                // read. Every later method treats a null m_itfMyCamera as no camera and returns
                // empty results.
                tmpError = m_itfCamContents.GetIC3SUtilMyCamera(ref m_itfMyCamera);
                if (tmpError.IsError)
                {
                    return;
                }


                tmpError = m_itfMyCamera.StartMyCamera();
                if (tmpError.IsError)
                {
                    return;
                }
                // Folder names, the InstallPath value and the all-users documents path are cached
                // for the local file and reset methods. A missing registry entry leaves the folder
                // list short or the paths null, and those methods check for that.
                _GetLocalFolderNames(out m_folderNames);

                _GetRegistrData(REG_MYCAMERA_KEY, VALUE_NAME_INSTALLPATH, out m_myCameraAppPath);
                _GetInstallFolderPath(out m_installFolderPath);
                startMyCameraFlg = true;
            }
        }

        /// <summary>
        /// 約束：マイカメラを終了する
        /// </summary>
        /// <remarks></remarks>
        public void EndMyCamera()
        {
            C3SUtilNameSpace.c3sError tmpError = new C3SUtilNameSpace.c3sError();

            // サウンドプレーヤを破棄した後に、終了処理。
            _StopSound();
            // The playback thread is stopped and the player disposed before the camera interface
            // is shut down below.
            _Destroy_SoundPlayer();

            // Once the monitor is gone, download events already queued to the UI thread find a
            // null monitor and return, so they cannot refresh a view that is being destroyed.
            _EndCIGDownloadMonitor();

            // Destroy_V4900 is called only when the stored view is the settings view.
            V4900_CameraSettingView view = this.m_nextView as V4900_CameraSettingView;
            if (view != null)
            {
                view.Destroy_V4900();
            }

            lock (m_asyncObj_myCamera)
            {
                // キャッシュ領域ロック解除
                _EndCache4MyCamera(true);

                // The camera session is ended first and the interface is then released through the
                // contents object. m_itfMyCamera is passed by ref, so the library may update the
                // field. The cache unlock above runs even when no camera was ever obtained.
                if (m_itfMyCamera == null)
                {
                    return;
                }

                m_itfMyCamera.EndMyCamera();

                if (m_itfCamContents == null)
                {
                    return;
                }

                tmpError = m_itfCamContents.DestroyIC3SUtilMyCamera(ref m_itfMyCamera);
                if (tmpError.IsError)
                {
                    return;
                }
            }
        }

        #region マイカメラから側のデータ取得メソッド
        /// <summary>
        /// マイカメラ側から各データを取得するメソッド
        /// </summary>
        private void _CreateMyCameraData()
        {
            //現在表示しているデータをクリア
            m_stratImageList.Clear();
            m_soundEffectList.Clear();
            m_cameraSetList.Clear();

            // The three lists were emptied above, so without a camera they stay empty instead of
            // keeping data from an earlier mode.
            if (m_itfMyCamera == null)
            {
                return;
            }

            // Only the list for the current mode is reloaded. The four sound modes share one
            // loader because each slot's pane shows all four sounds at once. Each loader returns a
            // new list that replaces the field.
            switch (m_viewMode)
            {
                case MODE.STARTIMAGE:
                    List<StartImageList> startImageList;
                    _GetStartImageList(out startImageList);
                    m_stratImageList = startImageList;
                    break;
                case MODE.STARTSOUND:
                case MODE.SHUTTERSOUND:
                case MODE.OPERATIONSOUND:
                case MODE.SELFTIMERSOUND:
                    List<SoundEffectListPane> mySoundEffectList;
                    _GetSoundEffectList(out mySoundEffectList);
                    m_soundEffectList = mySoundEffectList;
                    break;
                case MODE.SET:
                    List<CameraSetList> myCameraSetList;
                    _GetCameraSetList(out myCameraSetList);
                    m_cameraSetList = myCameraSetList;
                    break;
            }
        }

        /// <summary>
        /// マイカメラ成分スタート画像をカメラから取得するメソッド
        /// </summary>
        /// <param name="startImageList">スタート画像リスト</param>
        private void _GetStartImageList(out List<StartImageList> startImageList)
        {

            // Returns an empty list when no camera is active.
            startImageList = new List<StartImageList>();

            // キャッシュからData取得
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return;
                }

                C3SUtilNameSpace.c3sError tmpError = new C3SUtilNameSpace.c3sError();
                // Walks the camera's custom slots from StartNum: with StartNum 1 and CustomNum 3
                // the slots are 1, 2 and 3. A failed read still adds the slot, but without image
                // data.
                for (int i = 0; i < m_itfMyCamera.CustomNum; i++)
                {
                    //カメラ設定へ格納
                    FileStream imageFileStream = null;
                    string imageFilePath = null;

                    uint kindID = m_itfMyCamera.StartNum + (uint)i;

                    StartImageList startImage = new StartImageList();

                    tmpError = m_itfMyCamera.GetMyCameraData(kindID, C3SUtilNameSpace.myCam_KIND_ID.MYCAM_KIND_IMAGE, ref imageFileStream, ref imageFilePath);
                    if (!tmpError.IsError)
                    {
                        startImage.SetStartImageData(imageFileStream);
                    }

                    // Only slots 1 to 3 have a display mode; any other slot number is skipped and
                    // not added.
                    if (kindID == 1)
                    {
                        startImage.ChangeListView(StartImageList.MODE.MYCAMERA1);
                    }
                    else if (kindID == 2)
                    {
                        startImage.ChangeListView(StartImageList.MODE.MYCAMERA2);
                    }
                    else if (kindID == 3)
                    {
                        startImage.ChangeListView(StartImageList.MODE.MYCAMERA3);
                    }
                    else
                    {
                        continue;
                    }

                    startImageList.Add(startImage);
                }
            }
        }

        /// <summary>
        /// マイカメラ成分効果音をカメラから取得するメソッド
        /// </summary>
        /// <param name="soundEffectList">効果音リスト</param>
        private void _GetSoundEffectList(out List<SoundEffectListPane> soundEffectList)
        {
            soundEffectList = new List<SoundEffectListPane>();

            // キャッシュからData取得
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return;
                }
                C3SUtilNameSpace.c3sError tmpError = new C3SUtilNameSpace.c3sError();

                for (int i = 0; i < m_itfMyCamera.CustomNum; i++)
                {
                    List<string> listBoxStringList = new List<string>();
                    //カメラ設定へ格納
                    FileStream soundFileStream = null;
                    string soundFilePath = null;

                    uint kindID = m_itfMyCamera.StartNum + (uint)i;

                    SoundEffectListPane soundEffect
                        = new SoundEffectListPane();
                    // Play buttons inside each pane route to StartPlayWave, like the view's own
                    // play event.
                    soundEffect.PlaySouondEventHandler
                        += new PlaySoundEventHandler(StartPlayWave);


                    //起動音，シャッター音(レリーズ音)等をループ
                    for (int j = 1; j < m_itfMyCamera.ItemKindNum; j++)
                    {
                        tmpError
                            = m_itfMyCamera.GetMyCameraData(kindID,
                                                            (C3SUtilNameSpace.myCam_KIND_ID)j,
                                                            ref soundFileStream,
                                                            ref soundFilePath);

                        switch ((C3SUtilNameSpace.myCam_KIND_ID)j)
                        {
                            case C3SUtilNameSpace.myCam_KIND_ID.MYCAM_KIND_START_SOUND:
                                if (!tmpError.IsError)
                                {
                                    soundEffect.v_MyCameraStartSound.SetSoundEffectData(soundFileStream);
                                }
                                else
                                {
                                    soundEffect.v_MyCameraStartSound.
                                        SetPlaySouondButtonIsEnabled(false);
                                }
                                soundEffect.
                                    v_MyCameraStartSound.ChangeListView(SoundEffectList.MODE.START_SOUND);
                                break;
                            case C3SUtilNameSpace.myCam_KIND_ID.MYCAM_KIND_RELEASE_SOUND:
                                if (!tmpError.IsError)
                                {
                                    soundEffect.v_MyCameraShutterSound.SetSoundEffectData(soundFileStream);
                                }
                                else
                                {
                                    soundEffect.v_MyCameraShutterSound.
                                        SetPlaySouondButtonIsEnabled(false);
                                }
                                soundEffect.v_MyCameraShutterSound.
                                    ChangeListView(SoundEffectList.MODE.SHUTTER_SOUND);
                                break;
                            case C3SUtilNameSpace.myCam_KIND_ID.MYCAM_KIND_OPERATION_SOUND:
                                if (!tmpError.IsError)
                                {
                                    soundEffect.v_MyCameraOperationSound.SetSoundEffectData(soundFileStream);
                                }
                                else
                                {
                                    soundEffect.v_MyCameraOperationSound.
                                        SetPlaySouondButtonIsEnabled(false);
                                }
                                soundEffect.v_MyCameraOperationSound.
                                    ChangeListView(SoundEffectList.MODE.OPERATION_SOUND);
                                break;
                            case C3SUtilNameSpace.myCam_KIND_ID.MYCAM_KIND_TIMER_SOUND:
                                if (!tmpError.IsError)
                                {
                                    soundEffect.v_MyCameraSelfTimerSound.SetSoundEffectData(soundFileStream);
                                }
                                else
                                {
                                    soundEffect.v_MyCameraSelfTimerSound.
                                        SetPlaySouondButtonIsEnabled(false);
                                }
                                soundEffect.v_MyCameraSelfTimerSound.
                                    ChangeListView(SoundEffectList.MODE.SELFTIMER_SOUND);
                                break;
                        }
                    }

                    // As for start images, only slots 1 to 3 are kept; other slot numbers skip the
                    // add.
                    if (kindID == 1)
                    {
                        soundEffect.ChangeListView(SoundEffectListPane.MODE.MYCAMERA1);
                    }
                    else if (kindID == 2)
                    {
                        soundEffect.ChangeListView(SoundEffectListPane.MODE.MYCAMERA2);
                    }
                    else if (kindID == 3)
                    {
                        soundEffect.ChangeListView(SoundEffectListPane.MODE.MYCAMERA3);
                    }
                    else
                    {
                        continue;
                    }
                    soundEffectList.Add(soundEffect);
                }
            }
        }

        /// <summary>
        /// マイカメラ成分の各シーン効果をカメラから取得するメソッド
        /// </summary>
        /// <param name="cameraSetList">各シーン効果リスト</param>
        private void _GetCameraSetList(out List<CameraSetList> cameraSetList)
        {
            cameraSetList = new List<CameraSetList>();

            // キャッシュからData取得
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return;
                }

                C3SUtilNameSpace.c3sError tmpError = new C3SUtilNameSpace.c3sError();
                for (int i = 0; i < m_itfMyCamera.CustomNum; i++)
                {
                    //ファイル名
                    List<string> fileNameList = new List<string>();

                    //取得
                    //カメラ設定へ格納
                    FileStream fileStream = null;
                    string filePath = null;

                    uint kindID = m_itfMyCamera.StartNum + (uint)i;


                    CameraSetList cameraSet
                        = new CameraSetList();



                    // Unlike the sound loader, this reads every kind from 0, so a complete slot
                    // yields ItemKindNum streams and file names. A failed read adds nothing, which
                    // keeps the name list shorter than the kind count.
                    for (int j = 0; j < m_itfMyCamera.ItemKindNum; j++)
                    {
                        tmpError
                            = m_itfMyCamera.GetMyCameraData(kindID,
                                                            (C3SUtilNameSpace.myCam_KIND_ID)j,
                                                            ref fileStream,
                                                            ref filePath);
                        if (!tmpError.IsError)
                        {
                            cameraSet.SetCameraSetData(fileStream, (CameraSetList.KIND)(uint)j);
                            //ファイル名取得
                            fileNameList.Add(Path.GetFileName(fileStream.Name));
                        }
                    }

                    //シーン効果テーマ名取得
                    string themeName = null;
                    // The slot's theme is recovered from the stored file names, which must all
                    // share one prefix in front of their kind suffixes.
                    _GetThemeName(fileNameList, out themeName);

                    //"バリエーション有り" or "全て未登録/一部登録"
                    //テーマ名が無効の場合
                    if (themeName == null)
                    {
                        //有効/無効チェック前の ファイル取得個数を取得
                        int checkCount = fileNameList.Count;

                        string resourceId = string.Empty;
                        // Without a common theme, the number of files found picks the label: 0
                        // means nothing is registered, 5 means every file is present but the
                        // prefixes differ, and 1 to 4 means a partial set.
                        switch (checkCount)
                        {
                            case 0:
                                //全て未登録
                                resourceId = "v49xx_v_Label_CustomizeData-Empty_str";
                                break;
                            case 5:
                                //バリエーション有り
                                resourceId = "v49xx_v_Label_CustomizeData-Different_str"; 
                                break;
                            default:  //that is, 1,2,3,4
                                //一部登録
                                resourceId = "v49xx_v_Label_CustomizeData-Partial_str"; 
                                break;
                        }
                        //テーマ名上書き
                        themeName = System.Windows.Application.Current.FindResource(resourceId)  as string;
                    }

                    // The theme, or the fallback label when there is none, becomes the set's
                    // display name.
                    cameraSet.SetCameraSetName(themeName);
                    if (kindID == 1)
                    {
                        cameraSet.ChangeListView(CameraSetList.MODE.MYCAMERA1);
                    }
                    else if (kindID == 2)
                    {
                        cameraSet.ChangeListView(CameraSetList.MODE.MYCAMERA2);
                    }
                    else if (kindID == 3)
                    {
                        cameraSet.ChangeListView(CameraSetList.MODE.MYCAMERA3);
                    }
                    else
                    {
                        continue;
                    }

                    cameraSetList.Add(cameraSet);

                }
            }
        }

        /// <summary>
        /// ファイル名から各シーン効果の名前を取得するメソッド
        /// </summary>
        /// <param name="fileNames">各シーン効果のファイル名リスト</param>
        /// <param name="themeName">各シーン効果の名前</param>
        private void _GetThemeName(List<string> fileNames, out string themeName)
        {
            themeName = null;

            // キャッシュからData取得
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return;
                }

                // Needs exactly one name per item kind, in kind order, because name i is matched
                // against FILE_NAMES[i]. A partial slot therefore never yields a theme.
                if (fileNames.Count != m_itfMyCamera.ItemKindNum)
                {
                    return;
                }

                // The text in front of the start image suffix is the candidate theme; a first name
                // without that suffix gives no theme.
                int index = fileNames[0].IndexOf(FILE_NAMES[0]);
                if (index == -1)
                {
                    return;
                }

                string tempThemeName = fileNames[0].Substring(0, index);
                int count = 1;
                // Counts names whose prefix equals the candidate, and a missing suffix aborts the
                // search. With five kinds, Sunset_SI01.JPG, Sunset_SS01.WAV, Sunset_RL01.WAV,
                // Sunset_OP01.WAV and Sunset_TM01.WAV reach count 5 and give Sunset. Replacing one
                // with Dawn_RL01.WAV leaves count 4, so there is no theme.
                for (int i = 1; i < m_itfMyCamera.ItemKindNum; i++)
                {
                    int secondIndex = fileNames[i].IndexOf(FILE_NAMES[i]);
                    if (secondIndex == -1)
                    {
                        return;
                    }
                    string secondString = fileNames[i].Substring(0, secondIndex);
                    if (tempThemeName == secondString)
                    {
                        count = ++count;
                    }
                }

                if (count == m_itfMyCamera.ItemKindNum)
                {
                    themeName = tempThemeName;
                }
            }
        }

        /// <summary>
        /// レジストリからフォルダー名を取得する
        /// </summary>
        /// <param name="folederNames">フォルダ名リスト</param>
        private void _GetLocalFolderNames(out List<string> folederNames)
        {
            folederNames = new List<string>();

            // キャッシュからData取得
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return;
                }

                // Reads the subkeys 00, 01 and so on (i formatted with two digits) under the items
                // key. The first missing or empty Folder value stops the loop and leaves a shorter
                // list, which _CreateLocalMyCameraData treats as unusable.
                for (int i = 0; i < m_itfMyCamera.ItemKindNum; i++)
                {
                    String strKeyName = REG_MYCAMERA_ITEMS_KEY + "\\" + i.ToString("00");
                    String folderName;
                    _GetRegistrData(strKeyName, VALUE_NAME_FOLDER, out folderName);
                    if (folderName == null || folderName == String.Empty)
                    {
                        return;
                    }
                    folederNames.Add(folderName);
                }
            }
        }

        /// <summary>
        /// エラー情報へインストールフォルダへのパスを格納するメソッド
        /// </summary>
        /// <param name="folederNames">フォルダ名リスト</param>
        /// <param name="installPathList">インストールパスリスト</param>
        private UIError _GetInstallFolderPathList(List<string> folederNames, out List<string> installPathList)
        {
            UIError uiError = new UIError();
            installPathList = new List<string>();

            // キャッシュからData取得
            lock (m_asyncObj_myCamera)
            {
                // An inactive camera or a missing all-users documents path is reported as an
                // error; the callers then skip this source.
                if (m_itfMyCamera == null)
                {
                    uiError.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    return uiError;
                }

                if (m_installFolderPath == null)
                {
                    uiError.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    return uiError;
                }

                String strFolderPath = m_installFolderPath;

                // Builds one entry per item kind, aligned by index with folederNames, which must
                // have at least ItemKindNum entries. A kind whose folder does not exist gets an
                // empty string, which _GetLocalFilePathList treats as no files.
                for (int i = 0; i < m_itfMyCamera.ItemKindNum; i++)
                {
                    string path = Path.Combine(strFolderPath, folederNames[i]);
                    if (Directory.Exists(path))
                    {
                        installPathList.Add(path);
                    }
                    else
                    {
                        installPathList.Add(String.Empty);
                    }
                }
            }
            return uiError;
        }

        /// <summary>
        /// エラー情報へドキュメントフォルダへのパスを格納するメソッド
        /// </summary>
        /// <param name="folederNames">フォルダ名リスト</param>
        /// <param name="userDocumentsPathList">ユーザドキュメントフォルダパスリスト</param>
        private UIError _GetUserDocumentFolderPathList(List<string> folederNames, out List<string> userDocumentsPathList)
        {
            UIError uiError = new UIError();
            userDocumentsPathList = new List<string>();

            // キャッシュからData取得
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    uiError.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    return uiError;
                }

                //C:\Documents and Settings\(UserName)\My Documents
                string strFolderPath
                    = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), FOLDER_NAME_MYCAMERAFILES_USER);

                // Same layout as the all-users list, but rooted in the user's Personal folder.
                // _GetMonitorFolderPath watches this same root, so downloaded files appear in
                // these lists.
                for (int i = 0; i < m_itfMyCamera.ItemKindNum; i++)
                {
                    //C:\Documents and Settings\(UserName)\My Documents\Canon Utilities\MyCameraFiles\MyCameraItem00
                    string folderPath = Path.Combine(strFolderPath, folederNames[i]);
                    if (Directory.Exists(folderPath))
                    {
                        userDocumentsPathList.Add(folderPath);
                    }
                    else
                    {
                        userDocumentsPathList.Add(String.Empty);
                    }
                }
            }
            return uiError;
        }
        #endregion

        #region 取込バッファから側のデータ取得メソッド
        /// <summary>
        /// 取込バッファから各データを取得するメソッド
        /// </summary>
        private void _CreateLocalMyCameraData()
        {
            //現在表示しているデータをクリア
            m_stratImageLocalList.Clear();
            m_soundEffectLocalList.Clear();
            m_cameraSetLocalList.Clear();

            // キャッシュからData取得
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return;
                }
                // Every item kind must have a registered folder name, which also keeps the
                // per-kind indexing below in range; otherwise all local lists stay empty.
                if (m_folderNames.Count != m_itfMyCamera.ItemKindNum)
                {
                    return;
                }
                switch (m_viewMode)
                {
                    case MODE.STARTIMAGE:
                        List<StartImageList> startImageList;
                        // Candidate files are sorted by the comparer and then regrouped by aspect
                        // ratio. An empty result at either stage leaves the field as the empty
                        // list cleared above.
                        _GetLocalStartImageList(m_viewMode, out startImageList);
                        if (startImageList.Count == 0)
                        {
                            return;
                        }
                        // List.Sort is not stable, so files the comparer ranks equal may come out
                        // in either order; the regrouping keeps whatever order this produces
                        // within each group.
                        AscendingStartImageComparer myStartImageComparer = new AscendingStartImageComparer();
                        startImageList.Sort(myStartImageComparer);
                        List<StartImageList> startImageListSort;
                        _SortStartImage(startImageList, out startImageListSort);
                        if (startImageListSort.Count == 0)
                        {
                            return;
                        }
                        m_stratImageLocalList = startImageListSort;
                        break;
                    case MODE.STARTSOUND:
                    case MODE.SHUTTERSOUND:
                    case MODE.OPERATIONSOUND:
                    case MODE.SELFTIMERSOUND:
                        List<SoundEffectList> localSoundEffectList;
                        // Sounds are only sorted; no aspect regrouping applies to them.
                        _GetLocalSoundEffectList(m_viewMode, out localSoundEffectList);
                        if (localSoundEffectList.Count == 0)
                        {
                            return;
                        }
                        AscendingSoundEffectComparer mySoundEffectComparer = new AscendingSoundEffectComparer();
                        localSoundEffectList.Sort(mySoundEffectComparer);
                        m_soundEffectLocalList = localSoundEffectList;
                        break;
                    case MODE.SET:
                        List<CameraSetList> cameraSetList;
                        // Sets are sorted and then regrouped by the aspect ratio of their start
                        // images, the same way as single start images.
                        _GetLocalCameraSetList(out cameraSetList);
                        if (cameraSetList.Count == 0)
                        {
                            return;
                        }
                        AscendingCameraSetComparer myCameraSetComparer = new AscendingCameraSetComparer();
                        cameraSetList.Sort(myCameraSetComparer);
                        List<CameraSetList> cameraSetListSort;
                        _SortCameraSet(cameraSetList, out cameraSetListSort);
                        if (cameraSetListSort.Count == 0)
                        {
                            return;
                        }
                        m_cameraSetLocalList = cameraSetListSort;
                        break;
                }
            }
        }

        /// <summary>
        /// 取込バッファからスタート画像を取得するメソッド
        /// </summary>
        /// <param name="kind">成分種別</param>
        /// <param name="startImageList">スタート画像リスト</param>
        private void _GetLocalStartImageList(MODE kind, out List<StartImageList> startImageList)
        {
            UIError uiError = new UIError();

            startImageList = new List<StartImageList>();

            //エラー情報へインストールフォルダへのパスを格納
            List<string> installStartImageFilePathList = new List<string>();
            List<string> installPathList;
            // The kind's folder under the all-users root is collected first and the one under the
            // user's Personal root second; the sort afterwards decides the final order.
            uiError = _GetInstallFolderPathList(m_folderNames, out installPathList);
            if (!uiError.IsError)
            {
                List<string> imageFilePathList;
                // kind is the current mode, so the start image reads entry 0 of the per-kind
                // folder list and each sound reads its own entry.
                _GetLocalFilePathList(installPathList[(int)kind], EXT_IMAGE, out imageFilePathList);
                for (int j = 0; j < imageFilePathList.Count; j++)
                {
                    installStartImageFilePathList.Add(imageFilePathList[j]);
                }
            }

            //エラー情報へドキュメントフォルダへのパスを格納
            List<string> documentStartImageFilePathList = new List<string>();
            List<string> userDocumentsPathList;
            uiError = _GetUserDocumentFolderPathList(m_folderNames, out userDocumentsPathList);
            if (!uiError.IsError)
            {
                List<string> imageFilePathList;
                _GetLocalFilePathList(userDocumentsPathList[(int)kind], EXT_IMAGE, out imageFilePathList);
                for (int j = 0; j < imageFilePathList.Count; j++)
                {
                    documentStartImageFilePathList.Add(imageFilePathList[j]);
                }
            }

            //スタート画像ファイルのサムネイルイメージ取得
            List<string> bufferFilePathList = new List<string>();
            for (int i = 0; i < installStartImageFilePathList.Count; i++)
            {
                bufferFilePathList.Add(installStartImageFilePathList[i]);
            }
            for (int i = 0; i < documentStartImageFilePathList.Count; i++)
            {
                bufferFilePathList.Add(documentStartImageFilePathList[i]);
            }

            // Each file is opened read-only and the open stream is handed to a new list item; a
            // file that cannot be opened is skipped.
            for (int k = 0; k < bufferFilePathList.Count; k++)
            {
                FileStream imageFileStream = null;
                try
                {
                    imageFileStream = new FileStream(bufferFilePathList[k], FileMode.Open, FileAccess.Read);
                }
                catch
                {
                    if (imageFileStream != null)
                    {
                        imageFileStream.Dispose();
                        imageFileStream = null;
                    }
                    continue;
                }

                StartImageList StartImage = new StartImageList();
                StartImage.SetStartImageData(imageFileStream);
                StartImage.ChangeListView(StartImageList.MODE.NORMAL);
                startImageList.Add(StartImage);
            }
        }

        /// <summary>
        /// 取込バッファから効果音を取得するメソッド
        /// </summary>
        /// <param name="kind">成分種別</param>
        /// <param name="soundEffectList">効果音リスト</param>
        private void _GetLocalSoundEffectList(MODE kind, out List<SoundEffectList> soundEffectList)
        {
            UIError uiError = new UIError();

            soundEffectList = new List<SoundEffectList>();

            //エラー情報へインストールフォルダへのパスを格納
            List<string> installSoundFilePathList = new List<string>();
            List<string> installPathList;
            // Mirrors the start image loader, using the .WAV filter and the folder of the active
            // sound kind.
            uiError = _GetInstallFolderPathList(m_folderNames, out installPathList);
            if (!uiError.IsError)
            {
                List<string> soundFilePathList;
                _GetLocalFilePathList(installPathList[(int)kind], EXT_SOUND, out soundFilePathList);
                for (int j = 0; j < soundFilePathList.Count; j++)
                {
                    installSoundFilePathList.Add(soundFilePathList[j]);
                }
            }

            //エラー情報へドキュメントフォルダへのパスを格納
            List<string> documentSoundFilePathList = new List<string>();
            List<string> userDocumentsPathList;
            uiError = _GetUserDocumentFolderPathList(m_folderNames, out userDocumentsPathList);
            if (!uiError.IsError)
            {
                List<string> soundFilePathList;
                _GetLocalFilePathList(userDocumentsPathList[(int)kind], EXT_SOUND, out soundFilePathList);
                for (int j = 0; j < soundFilePathList.Count; j++)
                {
                    documentSoundFilePathList.Add(soundFilePathList[j]);
                }
            }

            //各効果音ファイルのサムネイルイメージ取得。
            List<string> bufferFilePathList = new List<string>();
            for (int i = 0; i < installSoundFilePathList.Count; i++)
            {
                bufferFilePathList.Add(installSoundFilePathList[i]);
            }
            for (int i = 0; i < documentSoundFilePathList.Count; i++)
            {
                bufferFilePathList.Add(documentSoundFilePathList[i]);
            }

            for (int k = 0; k < bufferFilePathList.Count; k++)
            {
                FileStream soundFileStream = null;
                try
                {
                    soundFileStream = new FileStream(bufferFilePathList[k], FileMode.Open, FileAccess.Read);
                }
                catch
                {
                    if (soundFileStream != null)
                    {
                        soundFileStream.Dispose();
                        soundFileStream = null;
                    }
                    continue;
                }
                SoundEffectList soundEffect = new SoundEffectList();
                soundEffect.SetSoundEffectData(soundFileStream);
                soundEffect.ChangeListView(SoundEffectList.MODE.NORMAL);
                soundEffectList.Add(soundEffect);
            }
        }

        /// <summary>
        /// 取込バッファから各シーン効果を取得するメソッド
        /// </summary>
        /// <param name="cameraSetList">各シーン効果リスト</param>
        private void _GetLocalCameraSetList(out List<CameraSetList> cameraSetList)
        {
            UIError uiError = new UIError();

            cameraSetList = new List<CameraSetList>();

            //エラー情報へインストールフォルダへのパスを格納
            List<string> installPathList;
            uiError = _GetInstallFolderPathList(m_folderNames, out installPathList);
            if (!uiError.IsError)
            {
                //imageFilePathListには、取得したファイルパスが格納される
                List<string> imageFilePathList;
                // Only the start image folder (entry 0) is scanned. Each JPEG there anchors a
                // candidate set, and its sibling sounds are looked up by name in the folders of
                // the other kinds.
                _GetLocalFilePathList(installPathList[0], EXT_IMAGE, out imageFilePathList);

                for (int i = 0; i < imageFilePathList.Count; i++)
                {
                    //startImageFilePathListには、imageFilePathListの要素が
                    //シーン効果の名前ごとに分け、格納される
                    List<string> startImageFilePathList;
                    string themeName;
                    // Returns the anchor plus the sibling paths in kind order, together with the
                    // theme, or a null theme when any sibling is missing; anchors without the
                    // start image suffix give no set.
                    _GetLocalThemeName(installPathList, imageFilePathList[i], out startImageFilePathList, out themeName);

                    //取得したファイル名から、設定ファイルが揃っていたら設定ファイルビューに表示
                    if (themeName != null)
                    {
                        CameraSetList cameraSet = new CameraSetList();
                        for (int j = 0; j < startImageFilePathList.Count; j++)
                        {
                            FileStream fileStream = null;
                            try
                            {
                                fileStream = new FileStream(startImageFilePathList[j], FileMode.Open, FileAccess.Read);
                            }
                            catch
                            {
                                if (fileStream != null)
                                {
                                    fileStream.Dispose();
                                    fileStream = null;
                                }
                                continue;
                            }
                            // j equals the kind number because the paths come back in kind order.
                            // A file that fails to open just leaves that kind empty, and j still
                            // advances, so later kinds keep their numbers.
                            cameraSet.SetCameraSetData(fileStream, (CameraSetList.KIND)(uint)j);
                        }
                        cameraSet.SetCameraSetName(themeName);
                        cameraSet.ChangeListView(CameraSetList.MODE.NORMAL);
                        cameraSetList.Add(cameraSet);
                    }
                }
            }

            //エラー情報へドキュメントフォルダへのパスを格納
            List<string> userDocumentsPathList;
            // The Personal root is scanned the same way, so a theme that exists under both roots
            // is listed twice.
            uiError = _GetUserDocumentFolderPathList(m_folderNames, out userDocumentsPathList);
            if (!uiError.IsError)
            {
                //imageFilePathListには、取得したファイルパスが格納される
                List<string> imageFilePathList;
                _GetLocalFilePathList(userDocumentsPathList[0], EXT_IMAGE, out imageFilePathList);

                for (int i = 0; i < imageFilePathList.Count; i++)
                {
                    //startImageFilePathListには、imageFilePathListの要素が
                    //シーン効果の名前ごとに分け、格納される
                    List<string> startImageFilePathList;
                    string themeName;
                    _GetLocalThemeName(userDocumentsPathList, imageFilePathList[i], out startImageFilePathList, out themeName);

                    //取得したファイル名から、設定ファイルが揃っていたら設定ファイルビューに表示
                    if (themeName != null)
                    {
                        CameraSetList cameraSet = new CameraSetList();
                        for (int j = 0; j < startImageFilePathList.Count; j++)
                        {
                            FileStream fileStream = null;
                            try
                            {
                                fileStream = new FileStream(startImageFilePathList[j], FileMode.Open, FileAccess.Read);
                            }
                            catch
                            {
                                if (fileStream != null)
                                {
                                    fileStream.Dispose();
                                    fileStream = null;
                                }
                                continue;
                            }
                            cameraSet.SetCameraSetData(fileStream, (CameraSetList.KIND)(uint)j);
                        }
                        cameraSet.SetCameraSetName(themeName);
                        cameraSet.ChangeListView(CameraSetList.MODE.NORMAL);
                        cameraSetList.Add(cameraSet);
                    }
                }
            }
        }
        #endregion
        #region その他のプロパティメソッド
        /// <summary>
        /// 現在の動作モードにより取込データのリストの上部表示ラベルの
        /// プロパティを変化させるメソッド
        /// </summary>
        /// <param name="headerName">[out] ヘッダラベル</param>
        private void _GetLocalSoundEffectListHeaderName(out TextBlock headerName)
        {
            headerName = null;

            // STARTIMAGE and SET leave the label null, and the callers then keep the current
            // header. FindResource throws if one of these keys is missing from the application
            // resources.
            switch (m_viewMode)
            {
                case MODE.STARTSOUND:
                    headerName = (Application.Current.FindResource("v492x_v_Label_StartupSoundList") as TextBlock);
                    break;
                case MODE.SHUTTERSOUND:
                    headerName = (Application.Current.FindResource("v492x_v_Label_ReleaseSoundList") as TextBlock);
                    break;
                case MODE.OPERATIONSOUND:
                    headerName = (Application.Current.FindResource("v492x_v_Label_OperationSoundList") as TextBlock);
                    break;
                case MODE.SELFTIMERSOUND:
                    headerName = (Application.Current.FindResource("v492x_v_Label_TimerSoundList") as TextBlock);
                    break;
            }
        }

        /// <summary>
        /// ドキュメントフォルダからの各シーン効果情報を取得するメソッド
        /// </summary>
        /// <param name="folderPathList">フォルダパスリスト</param>
        /// <param name="startImageFilePath">スタート画像ファイルパス</param>
        /// <param name="cameraSetfileList">各シーン効果ファイルリスト</param>
        /// <param name="themeName">各シーン効果の名前</param>
        private void _GetLocalThemeName(List<string> folderPathList, string startImageFilePath, out List<string> cameraSetfileList, out string themeName)
        {
            cameraSetfileList = new List<string>();
            themeName = null;

            // キャッシュからData取得
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return;
                }
                // The anchor path goes in first, so the returned list follows kind order 0, 1, 2
                // and so on.
                cameraSetfileList.Add(startImageFilePath);
                int count = 1;
                string firstString = Path.GetFileName(startImageFilePath);

                //テーマ名とテーマ名および拡張子のセパレータを分離
                //念のため、あらためて_00.JPGのインデックスも探しておく。
                int firstIndex = firstString.IndexOf(FILE_NAMES[0], 0);

                //インデックスが無い場合
                if (firstIndex == -1)
                {
                    return;
                }

                string tempThemeName = firstString.Substring(0, firstIndex);
                // Each sibling path is built from the folder for kind i, the theme and
                // FILE_NAMES[i]: anchor Sunset_SI01.JPG leads to <folder of kind
                // 1>\Sunset_SS01.WAV and so on. The first missing file ends the search with no
                // theme.
                for (int i = 1; i < m_itfMyCamera.ItemKindNum; i++)
                {
                    string shearedFilePath = folderPathList[i] + @"\" + tempThemeName + FILE_NAMES[i];
                    if (File.Exists(shearedFilePath))
                    {
                        cameraSetfileList.Add(shearedFilePath);
                        count = ++count;
                    }
                    else
                    {
                        return;
                    }
                }
                if (count == m_itfMyCamera.ItemKindNum)
                {
                    themeName = tempThemeName;
                }
            }
        }

        /// <summary>
        /// ドキュメントフォルダからファイルパス取得するメソッド
        /// </summary>
        /// <param name="folderPath">ドキュメントフォルダへのパスリスト</param>
        /// <param name="extension">拡張子</param>
        /// <param name="filePathList">ファイルパスリスト</param>
        private void _GetLocalFilePathList(string folderPath, string extension, out List<string> filePathList)
        {
            filePathList = new List<string>();

            // An empty path marks a kind whose folder does not exist.
            if (folderPath == String.Empty)
            {
                return;
            }

            //ファイル取得用の文字列
            string filter = "*" + extension;
            string[] files;
            try
            {
                // Only the top folder is searched. Any error, such as a missing folder or denied
                // access, yields an empty list.
                files = System.IO.Directory.GetFiles(folderPath, filter);
            }
            catch
            {
                return;
            }
            for (int i = 0; i < files.Length; i++)
            {
                filePathList.Add(files[i]);
            }
        }

        /// <summary>
        /// レジストリから情報を取得するメソッド
        /// </summary>
        /// <param name="registrKey">キー名</param>
        /// <param name="registrName">バリュー名</param>
        /// <param name="registrData">取得した情報</param>
        private void _GetRegistrData(String registrKey, String registrName, out String registrData)
        {
            registrData = null;
            Microsoft.Win32.RegistryKey regKey = null;
            try
            {
                // Opens the key under HKEY_LOCAL_MACHINE read-only; a key that does not exist
                // comes back as null rather than throwing.
                regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registrKey);
            }
            catch
            {
                return;
            }

            if (regKey == null)
            {
                return;
            }

            try
            {
                // A missing value makes GetValue return null, and the ToString call then throws
                // into the catch below, so the result stays null and the key is still closed.
                registrData = regKey.GetValue(registrName).ToString();
            }
            catch
            {
                regKey.Close();
                return;
            }

            regKey.Close();
        }

        /// <summary>
        /// StartImageの値をversion4.0で対応できるよう、プロパティ情報を比較し、
        /// ソートし直すメソッド
        /// </summary>
        /// <param name="startImageList">ソート前スタート画像情報</param>
        /// <param name="startImageSortList">ソート後スタート画像情報</param>
        private void _SortStartImage(List<StartImageList> startImageList, out List<StartImageList> startImageSortList)
        {
            startImageSortList = new List<StartImageList>();

            // キャッシュからData取得
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return;
                }

                C3SUtilNameSpace.c3sError tmpError = new C3SUtilNameSpace.c3sError();

                List<StartImageList> lLongHor = new List<StartImageList>();
                List<StartImageList> vLongHor = new List<StartImageList>();

                #region 縦横比により選別
                // Splits images by width against height using a 5:3 threshold. For 1920x1080,
                // width*3/height is 5.33, so it goes to the wide list; 640x480 gives 4.0 and goes
                // to the other list. An image with a zero side is dropped.
                for (int i = 0; i < startImageList.Count; i++)
                {
                    double width = (double)startImageList[i].StartImageWidth;
                    double height = (double)startImageList[i].StartImageHeight;

                    if (width == 0 || height == 0)
                    {
                        continue;
                    }

                    double widthRateByHeight = width * HEIGHT_RATIO_3 / height;

                    if (widthRateByHeight >= WIDTH_RATIO_5)
                    {
                        vLongHor.Add(startImageList[i]);
                    }
                    else
                    {
                        lLongHor.Add(startImageList[i]);
                    }

                    continue;
                }
                #endregion

                #region 成分種別により選別
                uint bufSize = 0;
                uint itemKindNum = 0;
                C3SUtilNameSpace.myCam_FORMAT_ID myCamFormatID = default(C3SUtilNameSpace.myCam_FORMAT_ID);

                // The camera's start image format decides which group comes first. Within each
                // group, the order left by the comparer sort is kept because items are appended in
                // sequence.
                tmpError = m_itfMyCamera.GetItemKindSpec(C3SUtilNameSpace.myCam_KIND_ID.MYCAM_KIND_IMAGE,
                    ref bufSize,
                    ref itemKindNum,
                    ref myCamFormatID);

                if (tmpError.IsError)
                {
                    return;
                }

                switch (myCamFormatID)
                {
                    // Plain JPEG and FP16x9 formats list the narrower images first, then the wide
                    // ones.
                    case C3SUtilNameSpace.myCam_FORMAT_ID.MYCAM_FMTID_FILE_JPEG:
                    case C3SUtilNameSpace.myCam_FORMAT_ID.MYCAM_FMTID_FILE_JPEG_FP16x9:

                        for (int i = 0; i < lLongHor.Count; i++)
                        {
                            startImageSortList.Add(lLongHor[i]);
                        }
                        for (int i = 0; i < vLongHor.Count; i++)
                        {
                            startImageSortList.Add(vLongHor[i]);
                        }
                        break;

                    // FSQGA10 lists the wide images first.
                    case C3SUtilNameSpace.myCam_FORMAT_ID.MYCAM_FMTID_FILE_JPEG_FP16x9_FSQGA10:
                        for (int i = 0; i < vLongHor.Count; i++)
                        {
                            startImageSortList.Add(vLongHor[i]);
                        }
                        for (int i = 0; i < lLongHor.Count; i++)
                        {
                            startImageSortList.Add(lLongHor[i]);
                        }
                        break;
                    // Any other format, like a failed spec query above, returns an empty list,
                    // which the caller treats as no local data.
                    default:
                        break;
                }

                #endregion
            }
        }

        /// <summary>
        /// 各シーンコンビネーションの値をversion4.0で対応できるよう、プロパティ情報を比較し、
        /// ソートし直すメソッド
        /// </summary>
        /// <param name="cameraSetList">ソート前各シーンコンビネーション情報</param>
        /// <param name="cameraSetSortList">ソート後各シーンコンビネーション情報</param>
        private void _SortCameraSet(List<CameraSetList> cameraSetList, out List<CameraSetList> cameraSetSortList)
        {
            cameraSetSortList = new List<CameraSetList>();

            // キャッシュからData取得
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return;
                }

                C3SUtilNameSpace.c3sError tmpError = new C3SUtilNameSpace.c3sError();

                List<CameraSetList> lLongHor = new List<CameraSetList>();
                List<CameraSetList> vLongHor = new List<CameraSetList>();

                #region 縦横比により選別
                // Same 5:3 split as _SortStartImage, measured on each set's start image size.
                for (int i = 0; i < cameraSetList.Count; i++)
                {
                    double width = (double)cameraSetList[i].StartImageWidth;
                    double height = (double)cameraSetList[i].StartImageHeight;

                    if (width == 0 || height == 0)
                    {
                        continue;
                    }

                    double widthRateByHeight = width * HEIGHT_RATIO_3 / height;

                    if (widthRateByHeight >= WIDTH_RATIO_5)
                    {
                        vLongHor.Add(cameraSetList[i]);
                    }
                    else
                    {
                        lLongHor.Add(cameraSetList[i]);
                    }

                    continue;
                }
                #endregion

                #region 成分種別により選別
                uint bufSize = 0;
                uint itemKindNum = 0;
                C3SUtilNameSpace.myCam_FORMAT_ID myCamFormatID = default(C3SUtilNameSpace.myCam_FORMAT_ID);

                tmpError = m_itfMyCamera.GetItemKindSpec(C3SUtilNameSpace.myCam_KIND_ID.MYCAM_KIND_IMAGE,
                    ref bufSize,
                    ref itemKindNum,
                    ref myCamFormatID);

                if (tmpError.IsError)
                {
                    return;
                }

                switch (myCamFormatID)
                {
                    case C3SUtilNameSpace.myCam_FORMAT_ID.MYCAM_FMTID_FILE_JPEG:
                    case C3SUtilNameSpace.myCam_FORMAT_ID.MYCAM_FMTID_FILE_JPEG_FP16x9:

                        for (int i = 0; i < lLongHor.Count; i++)
                        {
                            cameraSetSortList.Add(lLongHor[i]);
                        }
                        for (int i = 0; i < vLongHor.Count; i++)
                        {
                            cameraSetSortList.Add(vLongHor[i]);
                        }
                        break;

                    case C3SUtilNameSpace.myCam_FORMAT_ID.MYCAM_FMTID_FILE_JPEG_FP16x9_FSQGA10:
                        for (int i = 0; i < vLongHor.Count; i++)
                        {
                            cameraSetSortList.Add(vLongHor[i]);
                        }
                        for (int i = 0; i < lLongHor.Count; i++)
                        {
                            cameraSetSortList.Add(lLongHor[i]);
                        }
                        break;
                    default:
                        break;
                }

                #endregion
            }
        }

        /// <summary>ドキュメントフォルダの取得メソッド</summary>
        /// <param name="installFolderPath">[out] ドキュメントフォルダパス</param>
        private void _GetInstallFolderPath(out String installFolderPath)
        {
            installFolderPath = null;
            StringBuilder sbInstallPath = new StringBuilder(MAX_PATH);
            // Asks the shell for the all-users documents folder (CSIDL 46) in a MAX_PATH buffer
            // without creating it. On failure the path stays null, and the local loaders then skip
            // this root.
            Boolean getPath = SHGetSpecialFolderPath((IntPtr)0, sbInstallPath, CSIDL_COMMON_DOCUMENTS, false);
            if (!getPath)
            {
                return;
            }
            // マイカメラアプリケーションのパスを生成。
            installFolderPath = sbInstallPath.ToString() + @"\" + FOLDER_NAME_MYCAMERAFILES;
        }

        /// <summary>
        /// Prepares the session cache: it refuses while a lock stream is still held, deletes the
        /// folder with its contents, then locks it, keeping the stream in m_lockStream4MyCamera
        /// until _EndCache4MyCamera.
        /// </summary>
        private UIError _StartCache4MyCamera(String cacheFolderPath)
        {
            UIError uiError = new UIError();

            // 内部パラメータ取得
            if (m_lockStream4MyCamera != null)
            {
                uiError.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                return uiError;
            }

            // キャッシュ領域クリア
            if (C3SUtilNameSpace.C3SUtil.DeleteDirectory(cacheFolderPath).IsError)
            {
                uiError.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                return uiError;
            }
            // キャッシュ領域ロック
            if (C3SUtilNameSpace.C3SUtil.LockFolder(cacheFolderPath, false, out m_lockStream4MyCamera).IsError)
            {
                uiError.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                return uiError;
            }
            return uiError;
        }
        /// <summary>
        /// Releases the lock taken by _StartCache4MyCamera and deletes the folder when isDelete is
        /// true. Only a successful unlock clears the field, so after a failed unlock the next
        /// _StartCache4MyCamera refuses to run.
        /// </summary>
        private UIError _EndCache4MyCamera(Boolean isDelete)
        {
            UIError uiError = new UIError();

            // 内部パラメータ取得
            if (m_lockStream4MyCamera == null)
            {
                uiError.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                return uiError;
            }
            // キャッシュ領域ロック解除
            if (C3SUtilNameSpace.C3SUtil.UnlockFolder(m_lockStream4MyCamera, isDelete).IsError)
            {
                uiError.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                return uiError;
            }

            m_lockStream4MyCamera = null;
            return uiError;
        }

        /// <summary>
        /// サウンド再生の準備
        /// </summary>
        private void _Create_SoundPlayer()
        {
            // Creates the player once. The handle it obtains is also kept in m_windowHandle, which
            // every later playback request sends to the worker thread.
            lock (m_asyncObj_soundPlayer)
            {
                // ウィンドウハンドル取得。
                if (m_soundPlayer == null)
                {
                    IntPtr tmpPtr;
                    _GetParentWindowHandle(out tmpPtr);
                    if (tmpPtr == System.IntPtr.Zero)
                    {
                        return;
                    }
                    m_windowHandle = tmpPtr;
                    m_soundPlayer = new MySoundPlayer(m_windowHandle);
                }
            }
        }

        /// <summary>
        /// サウンドプレーヤを破棄
        /// </summary>
        private void _Destroy_SoundPlayer()
        {
            lock (m_asyncObj_soundPlayer)
            {
                // A running playback thread gets up to SOUNDPLAYER_THREAD_JOIN_TIME (1000 ms) to
                // finish; after that it is aborted and joined without a time limit.
                // _Async_PlaySound catches the abort and resets it. The player is disposed only
                // after the thread is gone.
                if (m_soundPlayer == null)
                {
                    return;
                }

                // スレッドの終了を待機
                if (m_playSoundThread != null
                    && m_playSoundThread.IsAlive
                    && !m_playSoundThread.Join(SOUNDPLAYER_THREAD_JOIN_TIME))
                {
                    // まだ終わってなければabortで強制終了
                    m_playSoundThread.Abort();
                    m_playSoundThread.Join();

                }
                m_soundPlayer.Dispose();
                m_soundPlayer = null;
            }
        }

        /// <summary>
        /// 親ウィンドウのハンドルを取得
        /// </summary>
        /// <param name="windowHandle">[out] ウィンドウハンドル</param>
        private void _GetParentWindowHandle(out IntPtr windowHandle)
        {
            windowHandle = System.IntPtr.Zero;

            //MyCameraSettingView
            V4900_CameraSettingView myView = this.m_nextView as V4900_CameraSettingView;
            // Walks up from the settings view to its parent Grid, then that Grid's parent Grid,
            // then the main window. Any other layout returns IntPtr.Zero, and no player is
            // created.
            if (myView == null)
            {
                return;
            }

            //C3WindowGrid
            Grid c3WindowGrid = myView.Parent as Grid;
            if (c3WindowGrid == null)
            {
                return;
            }

            //BackgroundGrid
            Grid bgGrid = c3WindowGrid.Parent as Grid;
            if (bgGrid == null)
            {
                return;
            }

            MainWindow c3window = bgGrid.Parent as MainWindow;
            if (c3window == null)
            {
                return;
            }

            // WindowInteropHelper exposes the Win32 handle of the WPF main window, which the
            // player is given.
            System.Windows.Interop.WindowInteropHelper wndHelper = new System.Windows.Interop.WindowInteropHelper(c3window);

            windowHandle = wndHelper.Handle;
        }


        /// <summary>サウンド再生イベント</summary>
        /// <param name="viewStateType">画面状態種別</param>
        /// <param name="fileStream">再生するファイルストリーム</param>
        void StartPlayWave(ViewStateType viewStateType, System.IO.FileStream fileStream)
        {
            _PlaySound(viewStateType, fileStream);
        }

        /// <summary>
        /// サウンド再生
        /// </summary>
        /// <param name="viewStateType">画面状態種別</param>
        /// <param name="stream">再生するファイルストリーム</param>
        private void _PlaySound(ViewStateType viewStateType, FileStream stream)
        {
            V4900_CameraSettingView view = this.m_nextView as V4900_CameraSettingView;
            if (view == null)
            {
                return;
            }

            // A request made while a playback thread is alive is ignored rather than queued, so a
            // second click during playback does nothing.
            if ((m_playSoundThread != null) && (m_playSoundThread.IsAlive))
            {
                return;
            }

            // A stop flag left by an earlier _StopSound is cleared, so the new thread does not
            // exit at once.
            if (m_isStopSound == true)
            {
                m_isStopSound = false;
            }

            // The caller blocks on this event until the worker signals that it has started, then
            // closes the event. The worker sets it as its first step, before any check that could
            // return, so the wait always ends.
            m_waitPlaySoundThread = new ManualResetEvent(false);
            // Carries the handle stored by _Create_SoundPlayer, the stream to play and the page
            // type to the worker thread.
            PlaySoundDataWk tmpPSD = new PlaySoundDataWk(m_windowHandle, stream,viewStateType);

            // The worker gets a 128 KB stack (1024 * 128 = 131072 bytes).
            m_playSoundThread = new Thread(_Async_PlaySound, 1024 * 128);
            m_playSoundThread.Start(tmpPSD);

            m_waitPlaySoundThread.WaitOne();
            m_waitPlaySoundThread.Close();
            m_waitPlaySoundThread = null;

            return;
        }

        private Thread m_playSoundThread;
        private ManualResetEvent m_waitPlaySoundThread;


        /// <summary>
        /// 音再生スレッド用関数
        /// </summary>
        /// <param name="obj">PlaySoundDataWk型オブジェクト。</param>
        private void _Async_PlaySound(object obj)
        {
            try
            {
                // Signals the waiting caller first, so _PlaySound returns even when playback is
                // skipped below.
                m_waitPlaySoundThread.Set();

                if (m_isStopSound == true)
                {
                    return;
                }

                PlaySoundDataWk tmpPSD = obj as PlaySoundDataWk;

                if (tmpPSD == null)
                {
                    return;
                }

                // Returns only when both the handle and the stream are missing; either one alone
                // still reaches the player.
                if (tmpPSD.WindowHandle == System.IntPtr.Zero && tmpPSD.FileStream == null)
                {
                    return;
                }

                if (m_soundPlayer == null)
                {
                    return;
                }

                // PlayWave runs on this worker thread; _StopSound, on the UI thread, ends a
                // playing sound through EndWave.
                m_soundPlayer.PlayWave(tmpPSD.WindowHandle, tmpPSD.FileStream, tmpPSD.ViewStateType);
            }
            catch (ThreadAbortException)
            {
                // An abort from _Destroy_SoundPlayer is cancelled here, so it does not propagate
                // past this method and the thread ends normally.
                Thread.ResetAbort();
                return;
            }
        }

        /// <summary>
        /// サウンド停止
        /// </summary>
        private void _StopSound()
        {
            lock (m_asyncObj_soundPlayer)
            {
                if (m_soundPlayer == null)
                {
                    return;
                }

                // The flag tells a thread that has not yet reached PlayWave to skip playback,
                // while a sound that is already playing is ended through the player.
                if (m_playSoundThread != null && m_playSoundThread.IsAlive)
                {
                    m_isStopSound = true;
                }
                if (m_soundPlayer.IsPlaying())
                {
                    m_soundPlayer.EndWave();
                }

            }
        }

        /// <summary>カメラへの設定処理中フラグ</summary>
        private Boolean m_isSetToMyCamera = false;

        /// <summary>カメラに設定ボタンイベントハンドラ</summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void SetToMyCamera(Object sender, EventArgs e)
        {
            // 既存の処理が終わっていない場合は、処理しない。
            if (m_isSetToMyCamera || m_isResetToMyCamera)
            {
                return;
            }
            
            // Set and reset share this guard: while either runs, further presses return at once.
            // The flag is set before DoEvents below, which can dispatch queued clicks back into
            // this handler.
            m_isSetToMyCamera = true;

            // カメラに設定ボタンを押せないようにする
            _SetIsEnabledSettinButton(sender, m_viewMode, false);
            // Processes pending window messages so that the disabled button takes effect before
            // the blocking write.
            System.Windows.Forms.Application.DoEvents();

            // The write runs synchronously on the UI thread. The button is re-enabled and the flag
            // cleared when it returns, whichever path it took.
            _Sync_SetToMyCamera(sender, e);

            // カメラに設定ボタンを押せるようにする
            _SetIsEnabledSettinButton(sender, m_viewMode, true);
            m_isSetToMyCamera = false;
        }

        /// <summary>
        /// 選択したファイルの同期的なカメラへの設定処理
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void _Sync_SetToMyCamera(Object sender, EventArgs e)
        {
            V4900_CameraSettingView view = sender as V4900_CameraSettingView;
            if (view == null)
            {
                return;
            }

            // キャッシュへのData書き込み(JPEG/WAV)
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return;
                }
                _StopSound();
                // The mode number doubles as the camera item kind, so SHUTTERSOUND (2) writes kind
                // 2 and uses FILE_NAMES[2] and FILE_TITLE_NAMES[2].
                UInt32 kindID = (uint)m_viewMode;
                C3SUtilNameSpace.c3sError tmpError = new C3SUtilNameSpace.c3sError();
                FormatError fileCheck = FormatError.None;


                switch (m_viewMode)
                {
                    case MODE.STARTIMAGE:
                        // Both a camera slot and a local file must be selected; with either list
                        // unselected the press does nothing.
                        if (view.v_CameraImageListBox.SelectedIndex == -1)
                        {
                            return;
                        }

                        // The target slot is StartNum plus the selected row of the camera list:
                        // row 1 with StartNum 1 writes slot 2.
                        UInt32 imageIndex = m_itfMyCamera.StartNum + (uint)view.v_CameraImageListBox.SelectedIndex;
                        if (view.v_StartImageListBox.SelectedIndex == -1)
                        {
                            return;
                        }

                        StartImageList startImageList
                            = view.v_StartImageListBox.SelectedItem as StartImageList;

                        if (startImageList == null)
                        {
                            return;
                        }

                        FileStream imageFileStream;
                        startImageList.GetStartImageData(out imageFileStream);

                        if (imageFileStream == null)
                        {
                            return;
                        }
                        

                        string imageThemeName;
                        // The theme comes from the chosen file's name. A name the system code page
                        // cannot represent shows an alert and ends the write with a null theme.
                        _CheckThemeName(kindID, imageFileStream, out imageThemeName);

                        if (imageThemeName == null)
                        {
                            return;
                        }

                        if (m_itfMyCamera == null)
                        {
                            return;
                        }
                        
                        FileStream outPutImageFileStream;
                        // Checks and resizes the image into the temporary file. This method owns
                        // the returned stream and disposes it on both the failure and success
                        // paths.
                        fileCheck = _CheckStartImage(kindID, imageFileStream,out outPutImageFileStream);

                        if (fileCheck != FormatError.None)
                        {
                            if (outPutImageFileStream != null)
                            {
                                outPutImageFileStream.Dispose();
                                outPutImageFileStream = null;
                            }
                            switch (fileCheck)
                            {
                                case FormatError.JpegFormatError:
                                    MainWindow_Controller.ShowAlertDialog(
                                        "ErrorDialog_v_Msg_CustomizeNotSupportedData_str",
                                        ErrConfirmManager.IconModeType.Error,
                                        ErrConfirmManager.ButtonModeType.OK);
                                    return;
                                case FormatError.WaveFormatError:
                                    return;
                            }
                            return;
                        }

                        // Writing happens in two phases: PrepareSetMyCameraData stages the data
                        // under the theme plus the kind suffix, for example Sunset_SI01, and
                        // SetMyCameraData then commits the slot.
                        tmpError = m_itfMyCamera.PrepareSetMyCameraData(imageIndex,
                                                                        (C3SUtilNameSpace.myCam_KIND_ID)(int)kindID,
                                                                        outPutImageFileStream,
                                                                        imageThemeName + FILE_TITLE_NAMES[kindID]);
                        if (tmpError.IsError)
                        {
                            if (outPutImageFileStream != null)
                            {
                                outPutImageFileStream.Dispose();
                                outPutImageFileStream = null;
                            }
                            return;
                        }

                        // The temporary image stream is closed after staging and before the
                        // commit.
                        if (outPutImageFileStream != null)
                        {
                            outPutImageFileStream.Dispose();
                            outPutImageFileStream = null;
                        }

                        tmpError = m_itfMyCamera.SetMyCameraData(imageIndex);

                        if (tmpError.IsError)
                        {
                            return;
                        }

                        // After a successful commit the camera list is reloaded and the same row
                        // is selected again, so the slot shows its new content.
                        _CreateMyCameraData();
                        int newImageIndex  = view.v_CameraImageListBox.SelectedIndex;
                        view.SetStartImageListBox(m_stratImageList, newImageIndex);
                        view.TransView(V4910_StartImageView.ID);
                        break;
                    case MODE.STARTSOUND:
                    case MODE.SHUTTERSOUND:
                    case MODE.OPERATIONSOUND:
                    case MODE.SELFTIMERSOUND:
                        if (view.v_CameraSoundListBox.SelectedIndex == -1)
                        {
                            return;
                        }

                        UInt32 soundIndex = m_itfMyCamera.StartNum + (uint)view.v_CameraSoundListBox.SelectedIndex;
                        if (view.v_SoundEffectListBox.SelectedIndex == -1)
                        {
                            return;
                        }

                        SoundEffectList soundEffectList
                            = view.v_SoundEffectListBox.SelectedItem as SoundEffectList;

                        if (soundEffectList == null)
                        {
                            return;
                        }

                        FileStream refSoundFileStream;
                        soundEffectList.GetSoundEffectData(out refSoundFileStream);

                        if (refSoundFileStream == null)
                        {
                            return;
                        }

                        string soundThemeName;
                        _CheckThemeName(kindID, refSoundFileStream, out soundThemeName);

                        if (soundThemeName == null)
                        {
                            return;
                        }

                        if (m_itfMyCamera == null)
                        {
                            return;
                        }
                      
                        // Sound files are passed on unchanged; only their format is checked
                        // against the kind's spec.
                        fileCheck = _CheckSoundEffect(kindID, refSoundFileStream);
                        if (fileCheck==FormatError.WaveFormatError)
                        {
                            MainWindow_Controller.ShowAlertDialog(
                                       "ErrorDialog_v_Msg_CustomizeNotSupportedData_str",
                                       ErrConfirmManager.IconModeType.Error,
                                       ErrConfirmManager.ButtonModeType.OK);
                            // After the alert, a second dialog lists the accepted sound formats
                            // when the camera's format IDs match one of the reference sets.
                            _ShowSoundEffectInformationDialog();
                            return;
                        }
                        else if (fileCheck == FormatError.OtherError)
                        {
                            return;
                        }

                        tmpError = m_itfMyCamera.PrepareSetMyCameraData(soundIndex,
                                                                        (C3SUtilNameSpace.myCam_KIND_ID)(int)kindID,
                                                                        refSoundFileStream,
                                                                        soundThemeName + FILE_TITLE_NAMES[kindID]);
                        if (tmpError.IsError)
                        {
                            return;
                        }

                        tmpError = m_itfMyCamera.SetMyCameraData(soundIndex);

                        if (tmpError.IsError)
                        {
                            return;
                        }

                        _CreateMyCameraData();
                        int newSoundIndex = view.v_CameraSoundListBox.SelectedIndex;
                        // The sound sub-list index is the mode minus one: STARTSOUND gives 0 and
                        // SELFTIMERSOUND gives 3.
                        int listBoxIndex = (int)m_viewMode - 1;
                        view.SetSoundEffectListBox(m_soundEffectList, newSoundIndex, listBoxIndex);
                        view.TransView(V4920_SoundEffectView.ID);
                        break;
                    case MODE.SET:
                        if (view.v_MyCameraSetListBox.SelectedIndex == -1)
                        {
                            return;
                        }
                        UInt32 setIndex = m_itfMyCamera.StartNum + (uint)view.v_MyCameraSetListBox.SelectedIndex;
                        if (view.v_CameraSetListBox.SelectedIndex == -1)
                        {
                            return;
                        }

                        CameraSetList cameraSetList
                            = view.v_CameraSetListBox.SelectedItem as CameraSetList;
                        if (cameraSetList == null)
                        {
                            return;
                        }

                        string themeName = null;

                        // One entry per item kind, filled in kind order. Entry 0 becomes the
                        // resized temporary image stream, and the sound entries are the selected
                        // set's own streams.
                        List<FileStream> sourceFileStreams = new List<FileStream>();

                        for (int i = 0; i < m_itfMyCamera.ItemKindNum; i++)
                        {
                            sourceFileStreams.Add(null);
                        }

                        // Every kind must have data, the theme comes from the start image only,
                        // and each kind must pass its check; the first failure ends the write
                        // before anything is staged. Only entry 0 is disposed on these paths,
                        // because it is the stream _CheckStartImage created, while the other
                        // entries belong to the selected set.
                        for (int i = 0; i < m_itfMyCamera.ItemKindNum; i++)
                        {
                            FileStream sourceFileStream;
                            cameraSetList.GetCameraSetData((CameraSetList.KIND)(uint)i, out sourceFileStream);

                            if (sourceFileStream == null)
                            {
                                if (sourceFileStreams[0] != null)
                                {
                                    sourceFileStreams[0].Dispose();
                                    sourceFileStreams[0] = null;
                                }
                                return;
                            }

                            if (i == 0)
                            {
                                _CheckThemeName((uint)0, sourceFileStream, out themeName);
                            }

                            if (themeName == null)
                            {
                                if (sourceFileStreams[0] != null)
                                {
                                    sourceFileStreams[0].Dispose();
                                    sourceFileStreams[0] = null;
                                }
                                return;
                            }

                            if (m_itfMyCamera == null)
                            {
                                if (sourceFileStreams[0] != null)
                                {
                                    sourceFileStreams[0].Dispose();
                                    sourceFileStreams[0] = null;
                                }
                                return;
                            }

                            FileStream targetFileStream;
                            fileCheck =_CheckCameraSet((CameraSetList.KIND)(uint)i, sourceFileStream,out targetFileStream);

                            if (fileCheck == FormatError.JpegFormatError ||
                                fileCheck == FormatError.WaveFormatError)
                            {
                                if (sourceFileStreams[0] != null) 
                                {
                                    sourceFileStreams[0].Dispose();
                                    sourceFileStreams[0] = null;
                                }
                                MainWindow_Controller.ShowAlertDialog(
                                    "ErrorDialog_v_Msg_CustomizeNotSupportedData_str",
                                    ErrConfirmManager.IconModeType.Error,
                                    ErrConfirmManager.ButtonModeType.OK);
                                if (fileCheck == FormatError.WaveFormatError)
                                {
                                    _ShowSoundEffectInformationDialog();
                                }
                                return;
                            }
                            else if (fileCheck == FormatError.OtherError)
                            {
                                if (sourceFileStreams[0] != null) 
                                {
                                    sourceFileStreams[0].Dispose(); 
                                    sourceFileStreams[0] = null;
                                }
                                return;
                            }
                            sourceFileStreams[i] = targetFileStream;
                        }

                        // All kinds are staged for the same slot, each under the theme plus its
                        // own suffix, and the slot is then committed once.
                        for (int i = 0; i < m_itfMyCamera.ItemKindNum; i++)
                        {
                            tmpError = m_itfMyCamera.PrepareSetMyCameraData(setIndex,
                                                                            (C3SUtilNameSpace.myCam_KIND_ID)i,
                                                                            sourceFileStreams[i],
                                                                            themeName + FILE_TITLE_NAMES[i]);
                            if (tmpError.IsError)
                            {
                                if (sourceFileStreams[0] != null)
                                {
                                    sourceFileStreams[0].Dispose();
                                    sourceFileStreams[0] = null;
                                }
                                return;
                            }
                        }

                        // The temporary image stream is closed once staging has finished and
                        // before the commit.
                        if (sourceFileStreams[0] != null)
                        {
                            sourceFileStreams[0].Dispose();
                            sourceFileStreams[0] = null;
                        }

                        tmpError = m_itfMyCamera.SetMyCameraData(setIndex);

                        if (tmpError.IsError)
                        {
                            return;
                        }

                        _CreateMyCameraData();
                        int newSetIndex = view.v_MyCameraSetListBox.SelectedIndex;
                        view.SetMyCameraSetListBox(m_cameraSetList, newSetIndex);
                        view.TransView(V4930_CameraSetView.ID);
                        break;
                }
            }
        }

        /// <summary>
        /// 設定ボタンを選択できないようにする。
        /// ※暫定的処置
        /// </summary>
        /// <param name="view">カメラ設定ビュー</param>
        /// <param name="viewMode">表示モード</param>
        /// <param name="value">イネーブル</param>
        private void _SetIsEnabledSettinButton(Object view, MODE viewMode, Boolean value)
        {
            V4900_CameraSettingView myView = view as V4900_CameraSettingView;
            if (myView == null)
            {
                return;
            }

            // The four sound modes share one set button.
            switch (viewMode)
            {
                case MODE.STARTIMAGE:
                    myView.SetStartImageSettingButtonIsEnabled(value);
                    break;
                case MODE.STARTSOUND:
                case MODE.SHUTTERSOUND:
                case MODE.OPERATIONSOUND:
                case MODE.SELFTIMERSOUND:
                    myView.SetSoundEffectSettingButtonIsEnabled(value);
                    break;
                case MODE.SET:
                    myView.SetMyCameraSettingButtonIsEnabled(value);
                    break;
            }
        }

        /// <summary>
        /// 起動画像の仕様チェック
        /// </summary>
        /// <param name="kind">ファイル種別</param>
        /// <param name="sourceFileStream">ソースファイルストリーム</param>
        /// <param name="targetFileStream">ターゲットファイルストリーム</param>
        /// <returns>FormatError(起動画像形式エラー)</returns>
        private FormatError _CheckStartImage(uint kind, System.IO.FileStream sourceFileStream,out FileStream targetFileStream)
        {
            C3SUtilNameSpace.c3sError tmpError
                = new C3SUtilNameSpace.c3sError();

            targetFileStream = null;

            // The camera lock is held for the whole conversion, covering the spec query and the
            // encode. Callers that already hold it can enter again, because C# locks are
            // re-entrant for the same thread.
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return FormatError.OtherError;
                }

                Bitmap inputPicture = null;
                try
                {
                    // Any stream GDI+ cannot decode is reported as a JPEG format error.
                    inputPicture = new Bitmap(sourceFileStream);
                }
                catch
                {
                    return FormatError.JpegFormatError;
                }

                int widthSize = inputPicture.Width;
                int heightSize = inputPicture.Height;

                // Refused only when both sides are under 320x240: 300x200 fails, while 300x300
                // continues.
                if (widthSize < CAMERA_WIDTH_SIZE && heightSize < CAMERA_HEIGHT_SIZE)
                {
                    if (inputPicture != null)
                    {
                        inputPicture.Dispose();
                        inputPicture = null;
                    }
                    return FormatError.JpegFormatError;
                }


                uint myBufferSize2 = 0;
                uint myItemKindNum2 = 0;
                C3SUtilNameSpace.myCam_FORMAT_ID myCamFormatID3 = default(C3SUtilNameSpace.myCam_FORMAT_ID);
                // The spec for this kind gives the format ID, which selects the target size, and
                // the buffer size later passed to the encoder. A failed query counts as a JPEG
                // format error.
                tmpError = m_itfMyCamera.GetItemKindSpec((C3SUtilNameSpace.myCam_KIND_ID)(int)kind, ref myBufferSize2, ref myItemKindNum2, ref myCamFormatID3);
                if (tmpError.IsError)
                {
                    if (inputPicture != null)
                    {
                        inputPicture.Dispose();
                        inputPicture = null;
                    }
                    return FormatError.JpegFormatError;
                }

                int widthSize2 = 0;
                int heightSize2 = 0;

                switch (myCamFormatID3)
                {
                    case C3SUtilNameSpace.myCam_FORMAT_ID.MYCAM_FMTID_FILE_JPEG:
                        widthSize2 = CAMERA_WIDTH_SIZE;
                        heightSize2 = CAMERA_HEIGHT_SIZE;
                        break;
                    // For FP16x9, an image under 640 wide and under 480 high gets 320x240, and one
                    // reaching either limit gets 640x480; for example, 800x600 becomes 640x480 and
                    // 500x400 becomes 320x240.
                    case C3SUtilNameSpace.myCam_FORMAT_ID.MYCAM_FMTID_FILE_JPEG_FP16x9:
                        if (widthSize < CAMERA_WIDTH_640 && heightSize < CAMERA_HEIGHT_480)
                        {
                            widthSize2 = CAMERA_WIDTH_SIZE;
                            heightSize2 = CAMERA_HEIGHT_SIZE;
                        }
                        else
                        {
                            widthSize2 = CAMERA_WIDTH_640;
                            heightSize2 = CAMERA_HEIGHT_480;
                        }
                        break;
                    // For FSQGA10, the limits are 512 and 288: 600x300 becomes 512x288, and
                    // 400x250 becomes 320x240.
                    case C3SUtilNameSpace.myCam_FORMAT_ID.MYCAM_FMTID_FILE_JPEG_FP16x9_FSQGA10:
                        if (widthSize < CAMERA_WIDTH_512 && heightSize < CAMERA_HEIGHT_288)
                        {
                            widthSize2 = CAMERA_WIDTH_SIZE;
                            heightSize2 = CAMERA_HEIGHT_SIZE;
                        }
                        else
                        {
                            widthSize2 = CAMERA_WIDTH_512;
                            heightSize2 = CAMERA_HEIGHT_288;
                        }
                        break;
                    default:
                        if (inputPicture != null)
                        {
                            inputPicture.Dispose();
                            inputPicture = null;
                        }
                        return FormatError.JpegFormatError;
                }

                Bitmap bitmap;
                // Scales the picture into a bitmap of exactly the target size, padding the spare
                // side with black bars.
                _ResizeRect(inputPicture, widthSize, heightSize, widthSize2, heightSize2, out bitmap);

                if (bitmap == null)
                {
                    if (inputPicture != null)
                    {
                        inputPicture.Dispose();
                        inputPicture = null;
                    }
                    return FormatError.JpegFormatError;
                }

                if (inputPicture != null)
                {
                    inputPicture.Dispose();
                    inputPicture = null;
                }

                // The resized bitmap is saved as JPEG into memory, and the camera library then
                // re-encodes it to the target size within the kind's buffer size; a false result
                // means it could not.
                MemoryStream tmpMemoryStream = new MemoryStream();
                bitmap.Save(tmpMemoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);

                if (bitmap != null)
                {
                    bitmap.Dispose();
                    bitmap = null;
                }

                bool result = false;
                MemoryStream tmpMemoryStream2 = null;
                tmpError = m_itfMyCamera.EncodeJpeg4MyCamera(tmpMemoryStream, widthSize2, heightSize2, myBufferSize2, ref result, ref tmpMemoryStream2);


                if (!result)
                {
                    if (tmpMemoryStream != null)
                    {
                        tmpMemoryStream.Dispose();
                        tmpMemoryStream = null;
                    }
                    return FormatError.JpegFormatError;
                }

                if (tmpMemoryStream != null)
                {
                    tmpMemoryStream.Dispose();
                    tmpMemoryStream = null;
                }

                FileStream tempFileStream = null;
                try
                {
                    // FileMode.Create overwrites the previous temporary image, so only one resized
                    // image exists at a time, inside the session cache folder.
                    tempFileStream = new FileStream(TEMP_FILEPATH, FileMode.Create);
                }
                catch
                {
                    if (tempFileStream != null)
                    {
                        tempFileStream.Dispose();
                        tempFileStream = null;
                    }
                    return FormatError.JpegFormatError;
                }
                
                // Copies the whole encoded stream from its start into the file.
                byte[] tmpMemoryArray = new byte[tmpMemoryStream2.Length];
                tmpMemoryStream2.Seek(0, SeekOrigin.Begin);
                tmpMemoryStream2.Read(tmpMemoryArray, 0, tmpMemoryArray.Length);
                BinaryWriter tempBinaryWriter = new BinaryWriter(tempFileStream);
                tempBinaryWriter.Write(tmpMemoryArray);

                if (tempFileStream != null)
                {
                    tempFileStream.Dispose();
                    tempFileStream = null;
                }

                if (tempBinaryWriter != null)
                {
                    tempBinaryWriter.Close();
                    tempBinaryWriter = null;
                }

                // Reopened read-only and returned; the caller owns this stream and has to dispose
                // it.
                tempFileStream = new FileStream(TEMP_FILEPATH, FileMode.Open, FileAccess.Read);
                targetFileStream = tempFileStream;
            }
            return FormatError.None;

        }

        /// <summary>音系データファイルの仕様チェック</summary>
        /// <remarks>
        /// 起動音と同じストリームを渡したら、
        /// 起動音を破壊するので注意
        /// </remarks>
        /// <param name="kind">ファイル種別</param>
        /// <param name="sourceFileStream">ソースファイルストリーム</param>
        /// <returns>取込みデータチェックエラー</returns>
        private FormatError _CheckSoundEffect(uint kind, System.IO.FileStream sourceFileStream)
        {
            C3SUtilNameSpace.c3sError tmpError
                = new C3SUtilNameSpace.c3sError();

            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return FormatError.OtherError;
                }

                uint myBufferSize = 0;
                uint myItemKindNum = 0;
                C3SUtilNameSpace.myCam_FORMAT_ID myCamFormatID = default(C3SUtilNameSpace.myCam_FORMAT_ID);

                // Reads this kind's buffer size, item count and format ID; failing to read the
                // spec counts as a wave format error.
                tmpError = m_itfMyCamera.GetItemKindSpec((C3SUtilNameSpace.myCam_KIND_ID)(int)kind, ref myBufferSize, ref myItemKindNum, ref myCamFormatID);
                if (tmpError.IsError)
                {
                    return FormatError.WaveFormatError;
                }

                //参照規格に当てはまっているかチェックする
                WaveData waveData = new WaveData();
                // WaveData.CheckWaveFormat checks the stream against those limits, and any result
                // other than NOERROR rejects the file.
                if (waveData.CheckWaveFormat(sourceFileStream, myBufferSize, myItemKindNum, myCamFormatID) != WaveData.MMIOERR.NOERROR)
                {
                    return FormatError.WaveFormatError;
                }
            }

            return FormatError.None;
        }

        /// <summary>
        /// 起動画像・音系データのチェックを行うメソッド
        /// </summary>
        /// <param name="kind">ファイルの種別</param>
        /// <param name="sourceFileStream">取込元のファイル</param>
        /// <param name="targetFileStream">取込先のファイルストリーム</param>
        private FormatError _CheckCameraSet(CameraSetList.KIND kind, System.IO.FileStream sourceFileStream,out FileStream targetFileStream)
        {
            FormatError checkResult = FormatError.None;
            targetFileStream = null;
            // The set kind is cast to the item kind number, so CameraSetList.KIND must follow the
            // same order as FILE_NAMES. An image comes back as a new temporary stream; a sound
            // that passes comes back as the very stream passed in.
            switch (kind)
            {
                case CameraSetList.KIND.START_IMAGE:
                    checkResult = _CheckStartImage((uint)kind, sourceFileStream,out targetFileStream);
                    break;
                case CameraSetList.KIND.START_SOUND:
                case CameraSetList.KIND.SHUTTER_SOUND:
                case CameraSetList.KIND.OPERATION_SOUND:
                case CameraSetList.KIND.SELFTIMER_SOUND:
                    checkResult = _CheckSoundEffect((uint)kind, sourceFileStream);
                    if (checkResult == FormatError.None)
                    {
                        targetFileStream = sourceFileStream;
                    }
                    break;
                default:
                    checkResult = FormatError.OtherError;
                    break;
            }
            return checkResult;
        }

        /// <summary>
        /// ファイルストリームからテーマ名を取得するメソッド
        /// </summary>
        /// <param name="kind">ファイル種別</param>
        /// <param name="fileStream">ソースファイルストリーム</param>
        /// <param name="themeName">[out] テーマ名</param>
        private void _CheckThemeName(uint kind, System.IO.FileStream fileStream, out string themeName)
        {
            themeName = null;
            // Encoding.GetEncoding(0) is the system's default ANSI code page; both the round trip
            // and the byte limit below are measured in it.
            System.Text.Encoding bytes = System.Text.Encoding.GetEncoding(0);

            string fileName = Path.GetFileName(fileStream.Name);
            string tmpFileName = String.Empty;
            // The theme is the text in front of the kind's suffix, or the whole name without its
            // extension when the suffix is absent, so MyPic.JPG used as a start image gives MyPic.
            int index = fileName.IndexOf(FILE_NAMES[(int)kind]);

            if (index != -1)
            {
                tmpFileName = fileName.Substring(0, index);
            }
            else
            {
                tmpFileName = Path.GetFileNameWithoutExtension(fileStream.Name);
            }

            // A round trip through the code page changes any character it cannot represent. Any
            // change shows an alert and leaves the theme null, which makes the callers abort.
            byte[] beforeString = bytes.GetBytes(tmpFileName);
            string afterString = bytes.GetString(beforeString, 0, beforeString.Length);

            if (tmpFileName != afterString)
            {
                MainWindow_Controller.ShowAlertDialog(
                    "ErrorDialog_v_Msg_CustomizeNotSupportedData_str",
                    ErrConfirmManager.IconModeType.Error,
                    ErrConfirmManager.ButtonModeType.OK);
                return;
            }

            string tempThemeName = null;

            //変換しているかもしれないので変換前のテーマ名で取ります
            int count = bytes.GetByteCount(tmpFileName);
            //ユーザーが付けた名前が10バイトより長い場合は名前を変換します
            if (count > THEMENAME_MAX_BYTECOUNT)
            {
                MainWindow_Controller.ShowAlertDialog(
                    "ErrorDialog_v_Msg_CustomizeTooLongFileName_str",
                    ErrConfirmManager.IconModeType.Warning,
                    ErrConfirmManager.ButtonModeType.OK);
                // Names over 10 bytes produce a warning and are then shortened and marked with
                // THEMENAME_ADD_STRING; the write continues with the shortened name.
                _addStringLastByte(tmpFileName, THEMENAME_MAX_BYTECOUNT, THEMENAME_ADD_STRING, bytes, out tempThemeName);
            }
            else
            {
                tempThemeName = tmpFileName;
            }
            themeName = tempThemeName;

        }

        /// <summary>ファイル名の末尾にバイト数を調整しながら文字列を付け加える</summary>
        /// <param name="fileName">元の文字列</param>
        /// <param name="validLength">有効なバイト数</param>
        /// <param name="addString">末尾に付け加える文字列</param>
        /// <param name="encoding">文字列からのバイト取得に使用するエンコーディング</param>
        /// <param name="newFileName">[out] 文字列を付け加えた文字列</param>
        private void _addStringLastByte(string fileName, int validLength, string addString, System.Text.Encoding encoding, out string newFileName)
        {
            newFileName = null;
            // Starts from the full length and drops one character at a time until the prefix is
            // under validLength bytes, which leaves room for the appended string.
            int count = fileName.Length; //後ろ一文字削除
            string tempFileName = null;
            // With 12 single-byte characters and a limit of 10, the loop stops at 9 characters,
            // giving 9 + 1 = 10 bytes with the tilde. With 6 double-byte characters (12 bytes), it
            // stops at 4 characters (8 bytes), giving 9 bytes.
            for (int i = 0; i < fileName.Length; i++)
            {
                tempFileName = fileName.Substring(0, count);

                //文字数をバイトに変換
                int curByte = encoding.GetByteCount(tempFileName);

                //バイト数が有効バイト数未満になったら終わる
                if (curByte < validLength)
                {
                    break;
                }
                count--;
            }
            // count starts at the length and only decreases, so this test always holds and the
            // suffix is always appended.
            if (count <= fileName.Length)
            {
                newFileName = fileName.Substring(0, count) + addString;
            }

        }

        /// <summary>取込候補ファイルのリサイズ処理</summary>
        /// <param name="fullBitmap">リサイズ前のビットマップイメージ</param>
        /// <param name="fullWidth">リサイズ前の横幅</param>
        /// <param name="fullHeight">リサイズ前の高さ</param>
        /// <param name="thumbWidth">リサイズ後の横幅</param>
        /// <param name="thumbHeight">リサイズ後の高さ</param>
        /// <param name="thumbBitmap">[out] リサイズ後のビットマップイメージ</param>
        private void _ResizeRect(System.Drawing.Bitmap fullBitmap, int fullWidth, int fullHeight, int thumbWidth, int thumbHeight, out System.Drawing.Bitmap thumbBitmap)
        {

            thumbBitmap = null;
            Aspect aspect = Aspect.None;

            //フルイメージを画素リサイズ
            int resizeWidth;
            int resizeHeight;
            ResizeBitmap resizebitmap = new ResizeBitmap();
            // ResizeBitmap.Init reports the scaled size that fits the target box. When only one
            // side equals the target, the other side is padded with black bars.
            resizebitmap.Init(fullWidth, fullHeight, thumbWidth, thumbHeight, out resizeWidth, out resizeHeight);

            //縮小後の縁の状態作成
            if (thumbWidth == resizeWidth && thumbHeight == resizeHeight)
            {
                aspect = Aspect.None;
            }
            else if (thumbWidth == resizeWidth)
            {
                aspect = Aspect.TOP_BOTTOM_BlackLine;
            }
            else if (thumbHeight == resizeHeight)
            {
                aspect = Aspect.Right_Left_BlackLine;
            }

            PixelData srcPixelData = new PixelData();
            // The source is read as 24-bit pixels, three bytes each.
            srcPixelData.LockBits(
                fullBitmap,
                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            int imageStrade;
            byte[] imageBits;
            //フルイメージのピクセルデータを配列化
            srcPixelData.GetPixelData(out imageStrade, out imageBits);

            // Each source row is copied with the three bytes of every pixel in reversed order and
            // fed to the scaler, one row at a time for all fullHeight rows. The buffer has the
            // stride's length, so any bytes past fullWidth*3 stay zero.
            byte[] lineBitmap = new byte[imageStrade];
            //フルイメージをラインスキャン
            for (int i = 0; i < fullHeight; i++)
            {
                //検索用ライン起点の算出
                int lineTop = imageStrade * i;
                int pos = 0;
                for (int j = 0; j < fullWidth; j++)
                {
                    //検索用配列のインデックス
                    int index = lineTop + j * 3;
                    lineBitmap[pos++] = imageBits[index + 2];//rgb→bgr
                    lineBitmap[pos++] = imageBits[index + 1];
                    lineBitmap[pos++] = imageBits[index];
                }
                resizebitmap.AccumalateLine(lineBitmap);
            }
            srcPixelData.UnlockBits(fullBitmap);

            // The scaler's output has the scaled size; its rows are copied into the target bitmap
            // below, with the padding the aspect case needs.
            Bitmap tmpResizeBitmap = resizebitmap.GetResizeBitmap();

            thumbBitmap = new Bitmap(thumbWidth, thumbHeight);
            Color blackColor = Color.FromArgb(0, 0, 0);

            if (aspect == Aspect.None)
            {
                PixelData destPixelData = new PixelData();
                destPixelData.LockBits(
                    thumbBitmap,
                    System.Drawing.Imaging.ImageLockMode.ReadWrite,
                    System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                int thumbGdiStrade;
                byte[] thumbGdiBits;
                destPixelData.GetPixelData(out thumbGdiStrade, out thumbGdiBits);

                PixelData srcPixelData2 = new PixelData();
                srcPixelData2.LockBits(
                    tmpResizeBitmap,
                    System.Drawing.Imaging.ImageLockMode.ReadOnly,
                    System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                int resizeGdiStrade;
                byte[] resizeGdiBits;
                srcPixelData2.GetPixelData(out resizeGdiStrade, out resizeGdiBits);

                // No bars: the scaled size equals the target size, so rows and columns copy one to
                // one.
                for (int i = 0; i < resizeHeight; i++)
                {
                    for (int j = 0; j < resizeWidth; j++)
                    {
                        int thumbGdiIndex = i * thumbGdiStrade + j * 3;
                        int resizeGdiIndex = i * resizeGdiStrade + j * 3;
                        //0番が青
                        thumbGdiBits[thumbGdiIndex] = resizeGdiBits[resizeGdiIndex];
                        //1番が緑
                        thumbGdiBits[thumbGdiIndex + 1] = resizeGdiBits[resizeGdiIndex + 1];
                        //2番が赤
                        thumbGdiBits[thumbGdiIndex + 2] = resizeGdiBits[resizeGdiIndex + 2];
                    }
                }
                srcPixelData2.UnlockBits(tmpResizeBitmap);

                destPixelData.SetPixelData(thumbGdiBits);
                destPixelData.UnlockBits(thumbBitmap);
            }
            //上下に黒線がある。
            else if (aspect == Aspect.TOP_BOTTOM_BlackLine)
            {

                //冒頭に黒ラインを追加 
                PixelData destPixelData = new PixelData();
                destPixelData.LockBits(
                    thumbBitmap,
                    System.Drawing.Imaging.ImageLockMode.ReadWrite,
                    System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                int thumbGdiStrade;
                byte[] thumbGdiBits;
                destPixelData.GetPixelData(out thumbGdiStrade, out thumbGdiBits);

                int thumbPosIndex = 0;
                // Top and bottom bars each get half of the spare rows, and an odd leftover row is
                // painted after them; resizeWidth equals thumbWidth here, so bars span the whole
                // row. thumbHeight 240 with resizeHeight 180 gives 30 + 180 + 30 rows; with
                // resizeHeight 181 it gives 29 + 181 + 29 plus the extra row, 240 in total.
                int gapHeight = (thumbHeight - resizeHeight) / 2;
                int lastGapHeight = gapHeight;

                for (int i = 0; i < gapHeight; i++)
                {
                    for (int j = 0; j < resizeWidth; j++)
                    {
                        int resizeGdiIndex = thumbPosIndex * thumbGdiStrade + j * 3;
                        thumbGdiBits[resizeGdiIndex] = blackColor.B;
                        thumbGdiBits[resizeGdiIndex + 1] = blackColor.G;
                        thumbGdiBits[resizeGdiIndex + 2] = blackColor.R;
                    }
                    thumbPosIndex++;
                }
                //取込みイメージ取得 
                PixelData srcPixelData2 = new PixelData();
                srcPixelData2.LockBits(
                    tmpResizeBitmap,
                    System.Drawing.Imaging.ImageLockMode.ReadOnly,
                    System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                int resizeGdiStrade;
                byte[] resizeGdiBits;
                srcPixelData2.GetPixelData(out resizeGdiStrade, out resizeGdiBits);

                for (int i = 0; i < resizeHeight; i++)
                {
                    for (int j = 0; j < resizeWidth; j++)
                    {
                        int thumbGdiIndex = thumbPosIndex * thumbGdiStrade + j * 3;
                        int resizeGdiIndex = i * resizeGdiStrade + j * 3;
                        //0番が青
                        thumbGdiBits[thumbGdiIndex] = resizeGdiBits[resizeGdiIndex];
                        //1番が緑
                        thumbGdiBits[thumbGdiIndex + 1] = resizeGdiBits[resizeGdiIndex + 1];
                        //2番が赤
                        thumbGdiBits[thumbGdiIndex + 2] = resizeGdiBits[resizeGdiIndex + 2];
                    }
                    thumbPosIndex++;
                }
                srcPixelData2.UnlockBits(tmpResizeBitmap);

                for (int i = 0; i < lastGapHeight; i++)
                {
                    for (int j = 0; j < resizeWidth; j++)
                    {
                        int resizeGdiIndex = thumbPosIndex * thumbGdiStrade + j * 3;
                        thumbGdiBits[resizeGdiIndex] = blackColor.B;
                        thumbGdiBits[resizeGdiIndex + 1] = blackColor.G;
                        thumbGdiBits[resizeGdiIndex + 2] = blackColor.R;
                    }
                    thumbPosIndex++;
                }
                if (resizeHeight % 2 != 0)
                {
                    for (int j = 0; j < resizeWidth; j++)
                    {
                        int resizeGdiIndex = thumbPosIndex * thumbGdiStrade + j * 3;
                        thumbGdiBits[resizeGdiIndex] = blackColor.B;
                        thumbGdiBits[resizeGdiIndex + 1] = blackColor.G;
                        thumbGdiBits[resizeGdiIndex + 2] = blackColor.R;
                    }
                }
                destPixelData.SetPixelData(thumbGdiBits);
                destPixelData.UnlockBits(thumbBitmap);
            }
            else if (aspect == Aspect.Right_Left_BlackLine)
            {
                PixelData destPixelData = new PixelData();
                destPixelData.LockBits(
                    thumbBitmap,
                    System.Drawing.Imaging.ImageLockMode.ReadWrite,
                    System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                int thumbGdiStrade;
                byte[] thumbGdiBits;
                destPixelData.GetPixelData(out thumbGdiStrade, out thumbGdiBits);

                int thumbPosIndex;
                // Left and right bars split the spare columns, and the left bar takes the odd
                // extra one: thumbWidth 320 and resizeWidth 301 give a left bar of 10, the image
                // at 301 and a right bar of 9.
                int gapWidth = (thumbWidth - resizeWidth) / 2;
                int lastGapWidth = gapWidth;
                if ((thumbWidth - resizeWidth) % 2 != 0)
                {
                    lastGapWidth++;
                }
                for (int i = 0; i < resizeHeight; i++)
                {
                    thumbPosIndex = 0;
                    //冒頭に黒ラインを追加
                    for (int j = 0; j < lastGapWidth; j++)
                    {
                        int resizeGdiIndex = i * thumbGdiStrade + thumbPosIndex * 3;
                        thumbGdiBits[resizeGdiIndex] = blackColor.B;
                        thumbGdiBits[resizeGdiIndex + 1] = blackColor.G;
                        thumbGdiBits[resizeGdiIndex + 2] = blackColor.R;
                        thumbPosIndex++;
                    }
                    //取込みイメージ取得
                    PixelData srcPixelData2 = new PixelData();
                    srcPixelData2.LockBits(
                        tmpResizeBitmap,
                        System.Drawing.Imaging.ImageLockMode.ReadOnly,
                        System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    int resizeGdiStrade;
                    byte[] resizeGdiBits;
                    srcPixelData2.GetPixelData(out resizeGdiStrade, out resizeGdiBits);

                    for (int j = 0; j < resizeWidth; j++)
                    {
                        int thumbGdiIndex = i * thumbGdiStrade + thumbPosIndex * 3;
                        int resizeGdiIndex = i * resizeGdiStrade + j * 3;
                        //0番が青
                        thumbGdiBits[thumbGdiIndex] = resizeGdiBits[resizeGdiIndex];
                        //1番が緑
                        thumbGdiBits[thumbGdiIndex + 1] = resizeGdiBits[resizeGdiIndex + 1];
                        //2番が赤
                        thumbGdiBits[thumbGdiIndex + 2] = resizeGdiBits[resizeGdiIndex + 2];
                        thumbPosIndex++;
                    }
                    srcPixelData2.UnlockBits(tmpResizeBitmap);

                    for (int j = 0; j < gapWidth; j++)
                    {
                        int resizeGdiIndex = i * thumbGdiStrade + thumbPosIndex * 3;
                        thumbGdiBits[resizeGdiIndex] = blackColor.B;
                        thumbGdiBits[resizeGdiIndex + 1] = blackColor.G;
                        thumbGdiBits[resizeGdiIndex + 2] = blackColor.R;
                        thumbPosIndex++;
                    }

                }
                destPixelData.SetPixelData(thumbGdiBits);
                destPixelData.UnlockBits(thumbBitmap);
            }
            // The scaler is disposed here; the returned bitmap belongs to the caller.
            if (resizebitmap != null)
            {
                resizebitmap.Dispose();
                resizebitmap = null;
            }
        }

        /// <summary>
        /// 設定可能な形式でないことのお知らせを表示するメソッド
        /// </summary>
        private void _ShowSoundEffectInformationDialog()
        {
            #region 取込先のデータ
            C3SUtilNameSpace.c3sError tmpError
                = new C3SUtilNameSpace.c3sError();

            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return;
                }
                // One format ID is gathered for each sound kind, 1 to ItemKindNum - 1; a failed
                // spec read shows no dialog at all.
                uint itemKindNum = m_itfMyCamera.ItemKindNum;
                if (itemKindNum == 0)
                {
                    return;
                }
                // With ItemKindNum 5 the array has 4 entries, the length of each reference set.
                // Any other kind count matches no set, and no dialog appears.
                uint[] myCamFormatIDs = new uint[itemKindNum - 1];
                for (int i = 1; i < itemKindNum; i++)
                {
                    uint myBufferSize = 0;
                    uint myItemKindNum = 0;
                    C3SUtilNameSpace.myCam_FORMAT_ID myCamFormatID = default(C3SUtilNameSpace.myCam_FORMAT_ID);

                    tmpError = m_itfMyCamera.GetItemKindSpec((C3SUtilNameSpace.myCam_KIND_ID)i,
                 ref myBufferSize,
                 ref myItemKindNum,
                 ref myCamFormatID);

                    if (tmpError.IsError)
                    {
                        return;
                    }
                    myCamFormatIDs[i - 1] = (uint)myCamFormatID;
                }
                #endregion

                //ラベル表示させていきます
                //①先ず、タイプA
                if (myCamFormatIDs.Length == SOUND_FORMATID_SET_A.Length)
                {
                    // Sets are tried in the order A, B, C. count reaches the array length only
                    // when no element differed, and then that set's labels are shown and the
                    // method returns; when no set matches, nothing is shown.
                    int count;
                    //数字の個数があってる
                    for (count = 0; count < myCamFormatIDs.Length; count++)
                    {
                        //数字の当てはめがダメ
                        if (myCamFormatIDs[count] != SOUND_FORMATID_SET_A[count])
                        {
                            break;
                        }
                    }
                    //どっちもあってる
                    if (count == myCamFormatIDs.Length)
                    {
                        MainWindow_Controller.ShowAlertDialog(
                            "customizeSpecInfoDlg_v_Label_FileType_str",
                            "customizeSpecInfoDlg_v_Label_QuantizationBit-A_str",
                            "customizeSpecInfoDlg_v_Label_SamplingFrequency-A_str",
                            "customizeSpecInfoDlg_v_Label_Length_SS-A_str",
                            "customizeSpecInfoDlg_v_Label_Length_RL-A_str",
                            "customizeSpecInfoDlg_v_Label_Length_OP-A_str",
                            "customizeSpecInfoDlg_v_Label_Length_TM-A_str",
                            ErrConfirmManager.IconModeType.Infomation,
                            ErrConfirmManager.ButtonModeType.OK);
                        return;
                    }
                }
                //②次に、タイプB
                if (myCamFormatIDs.Length == SOUND_FORMATID_SET_B.Length)
                {
                    int count;
                    //数字の個数があってる
                    for (count = 0; count < myCamFormatIDs.Length; count++)
                    {
                        //数字の当てはめがダメ
                        if (myCamFormatIDs[count] != SOUND_FORMATID_SET_B[count])
                        {
                            break;
                        }
                    }
                    //どっちもあってる
                    if (count == myCamFormatIDs.Length)
                    {
                        MainWindow_Controller.ShowAlertDialog(
                            "customizeSpecInfoDlg_v_Label_FileType_str",
                            "customizeSpecInfoDlg_v_Label_QuantizationBit-B_str",
                            "customizeSpecInfoDlg_v_Label_SamplingFrequency-B_str",
                            "customizeSpecInfoDlg_v_Label_Length_SS-B_str",
                            "customizeSpecInfoDlg_v_Label_Length_RL-B_str",
                            "customizeSpecInfoDlg_v_Label_Length_OP-B_str",
                            "customizeSpecInfoDlg_v_Label_Length_TM-B_str",
                            ErrConfirmManager.IconModeType.Infomation,
                            ErrConfirmManager.ButtonModeType.OK);
                        return;
                    }
                }

                //③次に、タイプC

                if (myCamFormatIDs.Length == SOUND_FORMATID_SET_C.Length)
                {
                    int count;
                    //数字の個数があってる
                    for (count = 0; count < myCamFormatIDs.Length; count++)
                    {
                        //数字の当てはめがダメ
                        if (myCamFormatIDs[count] != SOUND_FORMATID_SET_C[count])
                        {
                            break;
                        }
                    }

                    //どっちもあってる
                    if (count == myCamFormatIDs.Length)
                    {
                        MainWindow_Controller.ShowAlertDialog(
                            "customizeSpecInfoDlg_v_Label_FileType_str",
                            "customizeSpecInfoDlg_v_Label_QuantizationBit-C_str",
                            "customizeSpecInfoDlg_v_Label_SamplingFrequency-C_str",
                            "customizeSpecInfoDlg_v_Label_Length_SS-C_str",
                            "customizeSpecInfoDlg_v_Label_Length_RL-C_str",
                            "customizeSpecInfoDlg_v_Label_Length_OP-C_str",
                            "customizeSpecInfoDlg_v_Label_Length_TM-C_str",
                            ErrConfirmManager.IconModeType.Infomation,
                            ErrConfirmManager.ButtonModeType.OK);
                        return;
                    }
                }

            }
        }

        /// <summary>
        /// CIGからダウンロードしたものを監視するクラスを開始するメソッド
        /// </summary>
        private void _StartCIGDownloadMonitor()
        {
            String monitorFolderPath;
            // Watches the user's Personal folder subtree that the local loaders also scan,
            // creating it if needed; if it cannot be created, no monitor runs.
            _GetMonitorFolderPath(out monitorFolderPath);

            if (monitorFolderPath == null)
            {
                return;
            }

            if (!Directory.Exists(monitorFolderPath))
            {
                try
                {
                    Directory.CreateDirectory(monitorFolderPath);
                }
                catch
                {
                    return;
                }
            }

            lock (m_asyncObj_fileSystemMonitor)
            {
                // Any previous monitor is disposed, so exactly one remains. New files raise
                // TransCIGDownloadData, which moves itself to the UI thread when needed.
                if (m_fileSystemMonitor != null)
                {
                    m_fileSystemMonitor.Dispose();
                    m_fileSystemMonitor = null;
                }
                m_fileSystemMonitor = new FileSystemMonitor();
                m_fileSystemMonitor.FileSystemCreated += new FileSystemChangedEventHandler(this.TransCIGDownloadData);
                m_fileSystemMonitor.MonitorStart(monitorFolderPath);
            }
        }

        /// <summary>
        /// CIGからダウンロードしたものを監視するクラスを終了させるメソッド
        /// </summary>
        private void _EndCIGDownloadMonitor()
        {
            if (m_fileSystemMonitor != null)
            {
                lock (m_asyncObj_fileSystemMonitor)
                {

                    // The path is read before disposal. The folder is then deleted only when it
                    // holds no files or subfolders, such as one just created by
                    // _StartCIGDownloadMonitor, and a failed deletion is ignored.
                    String monitorFolderPath = m_fileSystemMonitor.MonitorFolderPath;
                    m_fileSystemMonitor.Dispose();
                    m_fileSystemMonitor = null;

                    if (Directory.Exists(monitorFolderPath))
                    {
                        String[] files = Directory.GetFileSystemEntries(monitorFolderPath);
                        if (files.Length == 0)
                        {
                            try
                            {
                                Directory.Delete(monitorFolderPath, true);
                            }
                            catch
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CIGのサイトへジャンプするメソッド
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        public void TransCIGWebSite(object sender, EventArgs e)
        {
            _StopSound();
            try
            {
                // Sound stops first; any failure to launch is swallowed, so the button then does
                // nothing.
                System.Diagnostics.Process.Start(IE_EXE_NAME, CIG_WEBSITE_NAME);
            }
            catch
            {
            }
        }

        /// <summary>
        /// CIGからダウンロードしたものを監視した場合のイベントハンドラ
        /// </summary>
        /// <param name="filePath">成果物ファイルのフルパス名</param>
        public void TransCIGDownloadData(String filePath)
        {
            // The controller derives from DispatcherObject, so CheckAccess is false off its
            // creating thread. The call is then posted to that dispatcher with the same path, and
            // this invocation returns.
            if (!this.CheckAccess())
            {
                // 取込みイベントの呼び出しを、UIスレッドに移行 
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new FileSystemChangedEventHandler(TransCIGDownloadData), filePath);
                return;
            }

            lock (m_asyncObj_fileSystemMonitor)
            {
                // A null monitor means EndMyCamera has already run, so events still queued are
                // dropped.
                if (m_fileSystemMonitor == null)
                {
                    return;
                }
                V4900_CameraSettingView view = this.m_nextView as V4900_CameraSettingView;

                if (view == null)
                {
                    return;
                }

                switch (m_viewMode)
                {
                    case MODE.STARTIMAGE:
                        // In image mode, only a .JPG (compared without regard to case) placed
                        // directly in the start image folder under the watched root triggers a
                        // reload.
                        if (String.Compare(Path.GetExtension(filePath), EXT_IMAGE, true) != 0)
                        {
                            return;
                        }
                        bool cmpStartImageResult;
                        _CheckCIGDownloadFilePath(m_viewMode, m_fileSystemMonitor.MonitorFolderPath, filePath, out cmpStartImageResult);
                        if (!cmpStartImageResult)
                        {
                            return;
                        }
                        _CreateLocalMyCameraData();
                        view.SetStartImageLocalListBox(m_stratImageLocalList);

                        if (m_stratImageLocalList.Count != 0)
                        {
                            view.SetStartImageSettingButtonIsEnabled(true);
                        }
                        else
                        {
                            view.SetStartImageSettingButtonIsEnabled(false);
                        }
                        view.TransView(V4910_StartImageView.ID);
                        break;
                    case MODE.STARTSOUND:
                    case MODE.SHUTTERSOUND:
                    case MODE.OPERATIONSOUND:
                    case MODE.SELFTIMERSOUND:
                        // In sound mode, only a .WAV placed in the active sound's own folder
                        // counts.
                        if (String.Compare(Path.GetExtension(filePath), EXT_SOUND, true) != 0)
                        {
                            return;
                        }
                        bool cmpSoundResult;
                        _CheckCIGDownloadFilePath(m_viewMode, m_fileSystemMonitor.MonitorFolderPath, filePath, out cmpSoundResult);
                        if (!cmpSoundResult)
                        {
                            return;
                        }
                        _CreateLocalMyCameraData();
                        view.SetSoundEffectListLocalListBox(m_soundEffectLocalList);
                        if (m_soundEffectLocalList.Count != 0)
                        {
                            view.SetSoundEffectSettingButtonIsEnabled(true);
                        }
                        else
                        {
                            view.SetSoundEffectSettingButtonIsEnabled(false);
                        }
                        view.TransView(V4920_SoundEffectView.ID);
                        break;
                    case MODE.SET:
                        if (String.Compare(Path.GetExtension(filePath), EXT_IMAGE, true) != 0
                            && String.Compare(Path.GetExtension(filePath), EXT_SOUND, true) != 0)
                        {
                            return;
                        }
                        int countN;
                        // A set spans every kind folder, so a .JPG or .WAV in any of them counts.
                        // countN is cast to MODE only to select that folder name.
                        for (countN = 0; countN < m_folderNames.Count; countN++)
                        {
                            bool cmpCameraSetResult;
                            _CheckCIGDownloadFilePath((MODE)countN, m_fileSystemMonitor.MonitorFolderPath, filePath, out cmpCameraSetResult);
                            if (cmpCameraSetResult)
                            {
                                break;
                            }
                        }

                        // Reaching the end of the folder list means no folder matched, and the
                        // file is ignored.
                        if (countN >= m_folderNames.Count)
                        {
                            return;
                        }
                        _CreateLocalMyCameraData();
                        view.SetMyCameraSetLocalListBox(m_cameraSetLocalList);
                        if (m_cameraSetLocalList.Count != 0)
                        {
                            view.SetMyCameraSettingButtonIsEnabled(true);
                            view.SetLocalCameraSetPreviewPlayButtonIsEnabled(true);
                        }
                        else
                        {
                            view.SetMyCameraSettingButtonIsEnabled(false);
                            view.SetLocalCameraSetPreviewPlayButtonIsEnabled(false);
                        }
                        view.TransView(V4930_CameraSetView.ID);
                        break;
                }
            }
        }

        /// <summary>
        /// ダウンロードしたファイルが正確であるか
        /// </summary>
        /// <param name="mode">対象の表示モード</param>
        /// <param name="monitorFolderPath">監視フォルダパス</param>
        /// <param name="filePath">ファイルの絶対パス</param>
        /// <param name="checkResult">ダウンロードしたファイルかどうか</param>
        private void _CheckCIGDownloadFilePath(MODE mode, String monitorFolderPath, String filePath, out Boolean checkResult)
        {
            checkResult = false;

            // Matches only files directly inside <watched root>\<folder name for mode>. With
            // folder name X, <root>\X\a.JPG matches but <root>\X\sub\a.JPG does not. The
            // comparison is an exact, case-sensitive string equality, and the mode must index an
            // existing entry of m_folderNames.
            String directoryName = Path.GetDirectoryName(filePath);
            String cameraFolderPath = Path.Combine(monitorFolderPath, m_folderNames[(int)mode]);

            if (directoryName == cameraFolderPath)
            {
                checkResult = true;
            }
        }

        /// <summary>ファイル監視対象フォルダパスを取得するメソッド</summary>
        /// <remarks>マイドキュメント配下のマイカメラファイルフォルダ</remarks>
        /// <param name="monitorFolderPath">[out] フォルダのパス</param>
        private void _GetMonitorFolderPath(out String monitorFolderPath)
        {
            monitorFolderPath = null;
            // Same root as _GetUserDocumentFolderPathList, so downloaded files land where the
            // local lists look.
            monitorFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), FOLDER_NAME_MYCAMERAFILES_USER);
        }

        /// <summary>カメラへのリセットボタン押下処理中フラグ</summary>
        private Boolean m_isResetToMyCamera = false;

        /// <summary>リセットボタンイベントハンドラ</summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void ResetToMyCamera(Object sender, EventArgs e)
        {
            // 既存の処理が終わっていない場合は、処理しない。
            if (m_isSetToMyCamera || m_isResetToMyCamera)
            {
                return;
            }

            // Without a default set on the camera the press is ignored, which matches the hidden
            // reset pane.
            if (!_IsSupportSetDefaultMyCameraData())
            {
                return;
            }

            // Shares the busy guard with SetToMyCamera; DoEvents below can dispatch queued clicks
            // back into this handler, and they then return early.
            m_isResetToMyCamera = true;

            // リセットボタンを押せないようにする
            _SetIsEnabledResetButtonPane(sender, m_viewMode, false);
            System.Windows.Forms.Application.DoEvents();

            _Sync_ResetToMyCamera(sender, e);

            // リセットボタンを押せるようにする
            _SetIsEnabledResetButtonPane(sender, m_viewMode, true);
            m_isResetToMyCamera = false;
        }
        /// <summary>
        /// リセットボタンによってリストに表示している要素を
        /// 初期化するメソッド
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void _Sync_ResetToMyCamera(Object sender, EventArgs e)
        {
            FileStream beginOfSourceFileStream = null;  
            FileStream sourceFileStream = null;  
            FileStream secondSourceFileStream = null;   
            List<FileStream> sourceFileStreamList = new List<FileStream>();  
            V4900_CameraSettingView view = sender as V4900_CameraSettingView;  
            // Every stream opened here is closed in the finally block, whichever path returns.
            // sourceFileStream holds a default start image, secondSourceFileStream the latest
            // default or temporary stream, and the list the streams staged for a set; closing a
            // stream twice is harmless.
            try
            {
                if (view != null)
                {
                    lock (m_asyncObj_myCamera)
                    {
                        if (m_itfMyCamera == null)
                        {
                            return;
                        }
                        _StopSound();
                        UInt32 kindID = (uint)m_viewMode;
                        UIError uiError = new UIError();
                        C3SUtilNameSpace.c3sError tmpError = new C3SUtilNameSpace.c3sError();
                        FormatError fileCheck = FormatError.None;
                        switch (m_viewMode)
                        {
                            // Reset writes the camera's own default files instead of a selected
                            // local file, so only the camera slot selection is needed.
                            case MODE.STARTIMAGE:
                                if (view.v_CameraImageListBox.SelectedIndex == -1)
                                {
                                    return;
                                }

                                UInt32 imageIndex = m_itfMyCamera.StartNum + (uint)view.v_CameraImageListBox.SelectedIndex;
                                
                                // The default file for this kind is <grandparent of
                                // InstallPath>\MyCameraFiles\DefaultSettings<set name>\<kind
                                // folder>\<set name><suffix>; if it is missing, the no-data alert
                                // is shown.
                                uiError = _GetDefaultMyCameraData((C3SUtilNameSpace.myCam_KIND_ID)(int)kindID, m_itfMyCamera.DefaultSetName.ToString(), out sourceFileStream);
                                if (uiError.IsError)
                                {
                                    MainWindow_Controller.ShowAlertDialog(
                                    "ErrorDialog_v_Msg_CustomizeNoData_str",
                                    ErrConfirmManager.IconModeType.Error,
                                    ErrConfirmManager.ButtonModeType.OK);
                                    return;
                                }

                                string imageThemeName;
                                _CheckThemeName(kindID, sourceFileStream, out imageThemeName);


                                if (imageThemeName == null)
                                {
                                    return;
                                }

                                if (m_itfMyCamera == null)
                                {
                                    return;
                                }

                                // The default image goes through the same size check and resize as
                                // a user file. The temporary stream is kept in
                                // secondSourceFileStream, so the finally block closes it.
                                fileCheck = _CheckStartImage(kindID, sourceFileStream,out secondSourceFileStream);
                                if (fileCheck != FormatError.None)
                                {
                                    if (fileCheck == FormatError.JpegFormatError)
                                    {
                                        MainWindow_Controller.ShowAlertDialog(
                                           "ErrorDialog_v_Msg_CustomizeNotSupportedData_str",
                                           ErrConfirmManager.IconModeType.Error,
                                           ErrConfirmManager.ButtonModeType.OK);
                                    }
                                    return;
                                }

                                tmpError = m_itfMyCamera.PrepareSetMyCameraData(imageIndex,
                                                                                (C3SUtilNameSpace.myCam_KIND_ID)(int)kindID,
                                                                                secondSourceFileStream,
                                                                                imageThemeName + FILE_TITLE_NAMES[kindID]);
                                if (tmpError.IsError)
                                {
                                    return;
                                }

                                tmpError = m_itfMyCamera.SetMyCameraData(imageIndex);
                                if (tmpError.IsError)
                                {
                                    return;
                                }

                                _CreateMyCameraData();
                                int newImageIndex = view.v_CameraImageListBox.SelectedIndex;
                                view.SetStartImageListBox(m_stratImageList, newImageIndex);
                                view.TransView(V4910_StartImageView.ID);
                                break;
                            case MODE.STARTSOUND:
                            case MODE.SHUTTERSOUND:
                            case MODE.OPERATIONSOUND:
                            case MODE.SELFTIMERSOUND:
                                if (view.v_CameraSoundListBox.SelectedIndex == -1)
                                {
                                    return;
                                }

                                UInt32 soundIndex = m_itfMyCamera.StartNum + (uint)view.v_CameraSoundListBox.SelectedIndex;
                                // A default sound is opened straight into secondSourceFileStream
                                // and staged unchanged once its format passes.
                                uiError = _GetDefaultMyCameraData((C3SUtilNameSpace.myCam_KIND_ID)(int)kindID, m_itfMyCamera.DefaultSetName.ToString(), out secondSourceFileStream);
                                if (uiError.IsError)
                                {
                                    MainWindow_Controller.ShowAlertDialog(
                                    "ErrorDialog_v_Msg_CustomizeNoData_str",
                                    ErrConfirmManager.IconModeType.Error,
                                    ErrConfirmManager.ButtonModeType.OK);
                                    return;
                                }
                                string soundThemeName;
                                _CheckThemeName(kindID, secondSourceFileStream, out soundThemeName);

                                if (soundThemeName == null)
                                {
                                    return;
                                }

                                if (m_itfMyCamera == null)
                                {
                                    return;
                                }

                                fileCheck = _CheckSoundEffect(kindID, secondSourceFileStream);
                                
                                if (fileCheck == FormatError.WaveFormatError)
                                {
                                    MainWindow_Controller.ShowAlertDialog(
                                           "ErrorDialog_v_Msg_CustomizeNotSupportedData_str",
                                           ErrConfirmManager.IconModeType.Error,
                                           ErrConfirmManager.ButtonModeType.OK);
                                    _ShowSoundEffectInformationDialog();
                                    return;
                                }
                                else if (fileCheck == FormatError.OtherError)
                                {
                                    return;
                                }

                                tmpError = m_itfMyCamera.PrepareSetMyCameraData(soundIndex,
                                                                                (C3SUtilNameSpace.myCam_KIND_ID)(int)kindID,
                                                                                secondSourceFileStream,
                                                                                soundThemeName + FILE_TITLE_NAMES[kindID]);
                                if (tmpError.IsError)
                                {
                                    return;
                                }

                                tmpError = m_itfMyCamera.SetMyCameraData(soundIndex);

                                if (tmpError.IsError)
                                {
                                    return;
                                }

                                _CreateMyCameraData();
                                int newSoundIndex = view.v_CameraSoundListBox.SelectedIndex;
                                int listBoxIndex = (int)m_viewMode - 1;
                                view.SetSoundEffectListBox(m_soundEffectList, newSoundIndex, listBoxIndex);
                                view.TransView(V4920_SoundEffectView.ID);
                                break;
                            case MODE.SET:
                                if (view.v_MyCameraSetListBox.SelectedIndex == -1)
                                {
                                    return;
                                }
                                UInt32 setIndex = m_itfMyCamera.StartNum + (uint)view.v_MyCameraSetListBox.SelectedIndex;
                                string themeName = null;
                                for (int i = 0; i < m_itfMyCamera.ItemKindNum; i++)
                                {
                                    sourceFileStreamList.Add(null);
                                }
                                for (int i = 0; i < m_itfMyCamera.ItemKindNum; i++)
                                {
                                    secondSourceFileStream = null;
                                    // Each kind's default file is opened in turn. The start
                                    // image's default stream is kept in sourceFileStream because
                                    // secondSourceFileStream is reused on the next pass.
                                    uiError = _GetDefaultMyCameraData((C3SUtilNameSpace.myCam_KIND_ID)i, m_itfMyCamera.DefaultSetName.ToString(), out secondSourceFileStream);
                                    if (uiError.IsError)
                                    {
                                        MainWindow_Controller.ShowAlertDialog(
                                      "ErrorDialog_v_Msg_CustomizeNoData_str",
                                           ErrConfirmManager.IconModeType.Error,
                                           ErrConfirmManager.ButtonModeType.OK);
                                        return;
                                    }
                                    
                                    // The theme, which is the default set name when it is short
                                    // enough, comes from the start image file only.
                                    if (i == 0)
                                    {
                                        sourceFileStream = secondSourceFileStream;
                                        _CheckThemeName((uint)0, secondSourceFileStream, out themeName);
                                    }

                                    if (themeName == null)
                                    {
                                        return;
                                    }

                                    if (m_itfMyCamera == null)
                                    {
                                        return;
                                    }

                                    FileStream targetFileStream;
                                    fileCheck = _CheckCameraSet((CameraSetList.KIND)(uint)i, secondSourceFileStream,out targetFileStream);

                                    if (fileCheck == FormatError.JpegFormatError ||
                                        fileCheck == FormatError.WaveFormatError)
                                    {
                                        MainWindow_Controller.ShowAlertDialog(
                                           "ErrorDialog_v_Msg_CustomizeNotSupportedData_str",
                                            ErrConfirmManager.IconModeType.Error,
                                               ErrConfirmManager.ButtonModeType.OK);

                                        if (fileCheck == FormatError.WaveFormatError)
                                        {
                                            _ShowSoundEffectInformationDialog();
                                        }

                                        if (secondSourceFileStream != null)
                                        {
                                            secondSourceFileStream.Close();
                                            secondSourceFileStream.Dispose();
                                            secondSourceFileStream = null;
                                        }

                                        return;
                                    }
                                    else if (fileCheck == FormatError.OtherError)
                                    {
                                        if (secondSourceFileStream != null)
                                        {
                                            secondSourceFileStream.Close();
                                            secondSourceFileStream.Dispose();
                                            secondSourceFileStream = null;
                                        }
                                        return;
                                    }
                                    // The staged streams are the resized temporary image for kind
                                    // 0 and the default sound streams themselves, all of which the
                                    // finally block closes.
                                    sourceFileStreamList[i] = targetFileStream;
                                }
                                
                                for (int i = 0; i < m_itfMyCamera.ItemKindNum; i++)
                                {
                                    tmpError = m_itfMyCamera.PrepareSetMyCameraData(setIndex,
                                    (C3SUtilNameSpace.myCam_KIND_ID)i,
                                    sourceFileStreamList[i],
                                    themeName + FILE_TITLE_NAMES[i]);

                                    if (tmpError.IsError)
                                    {
                                        return;
                                    }
                                }

                                tmpError = m_itfMyCamera.SetMyCameraData(setIndex);

                                if (tmpError.IsError)
                                {
                                    return;
                                }

                                _CreateMyCameraData();
                                int newSetIndex = view.v_MyCameraSetListBox.SelectedIndex;
                                view.SetMyCameraSetListBox(m_cameraSetList, newSetIndex);
                                view.TransView(V4930_CameraSetView.ID);
                                break;
                        }
                    }
                }
            }
            finally
            {
                if (beginOfSourceFileStream != null)
                {
                    beginOfSourceFileStream.Close();
                    beginOfSourceFileStream.Dispose();
                    beginOfSourceFileStream = null;
                }


                if (sourceFileStream != null)
                {
                    sourceFileStream.Close();
                    sourceFileStream.Dispose();
                    sourceFileStream = null;
                }

                if (secondSourceFileStream != null)
                {
                    secondSourceFileStream.Close();
                    secondSourceFileStream.Dispose();
                    secondSourceFileStream = null;
                }


                for (int i = 0; i < sourceFileStreamList.Count; i++)
                {
                    if (sourceFileStreamList[i] != null)
                    {
                        sourceFileStreamList[i].Close();
                        sourceFileStreamList[i].Dispose();
                        sourceFileStreamList[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// デフォルトマイカメラ用データをセットできるかどうか
        /// </summary>
        private bool _IsSupportSetDefaultMyCameraData()
        {
            bool supportSetDefaultMyCameraData = false;
            lock (m_asyncObj_myCamera)
            {
                if (m_itfMyCamera == null)
                {
                    return supportSetDefaultMyCameraData;
                }
                // Reset needs a nonzero default set name, exactly one custom slot and slot
                // numbering from 1. For example, DefaultSetName 1 with CustomNum 1 and StartNum 1
                // qualifies, and CustomNum 3 does not.
                if ((m_itfMyCamera.DefaultSetName != 0) &&
                    (m_itfMyCamera.CustomNum == 1) &&
                    (m_itfMyCamera.StartNum == 1))
                {
                    supportSetDefaultMyCameraData = true;
                }
                else
                {
                    supportSetDefaultMyCameraData = false;
                }
            }
            return supportSetDefaultMyCameraData;
        }

        /// <summary>
        /// リセットボタンペインのビジビリティを変えるメソッド
        /// </summary>
        /// <param name="view">カメラ設定ビュー</param>
        /// <param name="viewMode">表示モード</param>
        /// <param name="visibility">ビジビリティ</param>
        private void _SetVisibilityResetButtonPane(Object view, MODE viewMode, Visibility visibility)
        {
            V4900_CameraSettingView myView = view as V4900_CameraSettingView;
            if (myView == null)
            {
                return;
            }

            // There is one reset pane per page, and the four sound modes share one.
            switch (viewMode)
            {
                case MODE.STARTIMAGE:
                    myView.v_StartImageResetButtonPane.Visibility = visibility;
                    break;
                case MODE.STARTSOUND:
                case MODE.SHUTTERSOUND:
                case MODE.OPERATIONSOUND:
                case MODE.SELFTIMERSOUND:
                    myView.v_SoundEffectResetButtonPane.Visibility = visibility;
                    break;
                case MODE.SET:
                    myView.v_MyCameraResetButtonPane.Visibility = visibility;
                    break;
            }
        }

        /// <summary>
        /// リセットボタンペインのイネーブルを変えるメソッド
        /// </summary>
        /// <param name="view">カメラ設定ビュー</param>
        /// <param name="viewMode">表示モード</param>
        /// <param name="isEnabled">イネーブル</param>
        private void _SetIsEnabledResetButtonPane(Object view, MODE viewMode, Boolean isEnabled)
        {
            V4900_CameraSettingView myView = view as V4900_CameraSettingView;
            if (myView == null)
            {
                return;
            }

            // Same mode-to-pane mapping as _SetVisibilityResetButtonPane, applied to IsEnabled
            // while a reset runs.
            switch (viewMode)
            {
                case MODE.STARTIMAGE:
                    myView.v_StartImageResetButtonPane.IsEnabled = isEnabled;
                    break;
                case MODE.STARTSOUND:
                case MODE.SHUTTERSOUND:
                case MODE.OPERATIONSOUND:
                case MODE.SELFTIMERSOUND:
                    myView.v_SoundEffectResetButtonPane.IsEnabled = isEnabled;
                    break;
                case MODE.SET:
                    myView.v_MyCameraResetButtonPane.IsEnabled = isEnabled;
                    break;
            }
        }

        /// <summary>ドキュメントのマイカメラのデフォルトセットのファイルストリームを取得するメソッド</summary>
        /// <param name="kindID">カメラのアイテム情報</param>
        /// <param name="defaultSetName">デフォルトセット名</param>
        /// <param name="defaultMyCameraData">取得した情報</param>
        private UIError _GetDefaultMyCameraData(C3SUtilNameSpace.myCam_KIND_ID kindID, String defaultSetName, out System.IO.FileStream defaultMyCameraData)
        {
            UIError uiError = new UIError();
            defaultMyCameraData = null;

            // The InstallPath value cached by StartMyCamera anchors the search; without it no
            // default file can be located.
            if ((m_myCameraAppPath == null) || (m_myCameraAppPath == String.Empty))
            {
                uiError.SetError(ErrorComponentID.UI, UIErrorID.INTERNAL_ERROR);
                return uiError;
            }

            // Two GetDirectoryName calls climb to the grandparent: an InstallPath of
            // D:\Root\App\Sub gives D:\Root, so the folder for set 1 becomes
            // D:\Root\MyCameraFiles\DefaultSettings1.
            string deafaultSettingsFolderPath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(m_myCameraAppPath)), FOLDER_NAME_MYCAMERAFILES_RESET);

            string resetMyCamPath = Path.Combine(deafaultSettingsFolderPath, FOLDER_NAME_DEFAULT_SETTINGS + defaultSetName);

            // kindID indexes m_folderNames, so the folder names from the registry must already be
            // loaded.
            string kindMyCamPath = Path.Combine(resetMyCamPath, m_folderNames[(int)kindID]);

            if (!Directory.Exists(kindMyCamPath))
            {
                uiError.SetError(ErrorComponentID.UI, UIErrorID.INTERNAL_ERROR);
                return uiError;
            }

            //テーマ名作成
            String defaultThemeName = defaultSetName;

            //ファイルパス作る
            String resetFileName = Path.Combine(kindMyCamPath, (defaultThemeName + FILE_NAMES[(int)kindID]));
            // The file name is the set name plus the kind suffix, so the start image of set 1 is
            // 1_SI01.JPG. The caller receives an open read-only stream and must close it.
            if (System.IO.File.Exists(resetFileName) == false)
            {
                uiError.SetError(ErrorComponentID.UI, UIErrorID.INTERNAL_ERROR);
                return uiError;
            }

            //StreamGetする
            try
            {
                defaultMyCameraData = new FileStream(resetFileName, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                uiError.SetError(ErrorComponentID.UI, UIErrorID.INTERNAL_ERROR);
                return uiError;
            }
            return uiError;
        }
        #endregion
        #endregion
        #endregion
    }
}
