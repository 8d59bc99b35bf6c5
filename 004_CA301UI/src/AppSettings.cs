/*
 * Holds the user's application settings in memory, saves them as UTF-8 XML through XmlSerializer,
 * and decides which external program to launch after images have been transferred. LoadAppSettings
 * replaces the shared SettingInfo instance from disk and SaveAppSettings writes it back. Between
 * those calls, the properties and the UserSetting conversions read and write that same instance.
 * LoadAPPRegInfo fills three nested registry readers that record whether each helper application
 * is present and where its executable is. GetExecApplication combines the settings, those readers
 * and the files recorded through AddTransFile into a command, falling back to Windows Explorer,
 * while IsSupportedVersion is a shared dotted-version comparer used by the readers.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Collections.Generic;
using CommonServiceFramework;
using C3SUtilNameSpace;
using Microsoft.Win32;

namespace CA301UI
{
    /// <summary>
    /// アプリケーション設定情報の管理クラス
    /// </summary>
    public class AppSettings : IDisposable
    {
        /// <summary>
        /// XMLファイル名
        /// </summary>
        private const string STR_XML_FILE_NAME = "AppSettings.xml";
        /// <summary>
        /// ファイルエンコーディング
        /// </summary>
        private const string STR_FILE_ENCODING = "utf-8";
        /// <summary>
        /// スティッチアシストホルダ名ヘッダー
        /// </summary>
        private const string STITCH_ASSIST_HEADER = "STITCH_";

        /// <summary>
        /// カメラウィンドウのファイルパス
        /// </summary>
        private static readonly string m_tempPath = MainWindow_Controller.M_UI_TEMPORARY_PATH;
        /// <summary>
        /// 設定ファイル保存先のファイルパス
        /// </summary>
        private static readonly string m_settingPath = MainWindow_Controller.M_APP_FILEPATH;
        /// <summary>
        /// ファイルリストファイル名
        /// </summary>
        private const string STR_ZB_LIST_FILE = "zb_filelist.txt";
        /// <summary>
        /// ZoomBrowserの起動用コマンドライン(アプリケーション名)
        /// </summary>
        public const string ZB_COMLINE_APP_NAME = "/newcw";
        /// <summary>
        /// DPPの起動用コマンドライン(パス)
        /// </summary>
        private const string DPP_COMLINE_PATH = " /Path";
        /// <summary>
        /// Windowsの起動用コマンドライン(アプリケーション名)
        /// </summary>
        public const string EXP_COMLINE_APP_NAME = "explorer.exe";
        /// <summary>
        /// Windowsの起動用コマンドライン(引数_選択ファイル)
        /// </summary>
        public const string EXP_COMLINE_ARGS_01 = "/e,";
        /// <summary>
        /// Windowsの起動用コマンドライン(引数_パス指定のみ)
        /// </summary>
        public const string EXP_COMLINE_ARGS_02 = "";

        /// <summary>
        /// 仮想フォルダ
        /// </summary>
        private static readonly VFInfo[] m_lstVFInfo = new VFInfo[]{
            new VFInfo(	// RAW
                C3SUtilFilterType.RAW,
                VFInfo.ItemType.defaultItem,
                VFInfo.FuncType.None),
            new VFInfo(	// レーティング
                C3SUtilFilterType.Favorite,
                VFInfo.ItemType.defaultItem,
                VFInfo.FuncType.None),
            new VFInfo(	// 本日撮影
                C3SUtilFilterType.TodateShooting,
                VFInfo.ItemType.defaultItem,
                VFInfo.FuncType.None),
            new VFInfo(	// 動画
                C3SUtilFilterType.Movie,
                VFInfo.ItemType.defaultItem,
                VFInfo.FuncType.None)};
        /// <summary>
        /// 設定ファイル保存に利用するサイズ
        /// </summary>
        private static readonly System.Windows.Size SIZE_80_60 	   = new System.Windows.Size(80d, 60d);
        /// <summary>
        /// Width-by-height pairs named after the ThumbnailSize and ImageSize members; for example,
        /// SIZE_120_90 is 120 wide and 90 high.
        /// </summary>
        private static readonly System.Windows.Size SIZE_120_90    = new System.Windows.Size(120d, 90d);
        private static readonly System.Windows.Size SIZE_160_120   = new System.Windows.Size(160d, 120d);
        private static readonly System.Windows.Size SIZE_640_480   = new System.Windows.Size(640d, 480d);
        private static readonly System.Windows.Size SIZE_1280_768  = new System.Windows.Size(1280d, 768d);
        private static readonly System.Windows.Size SIZE_1600_1200 = new System.Windows.Size(1600d, 1200d);

        /// <summary>
        /// Guards Dispose so that the second and later calls return at once; the finalizer also
        /// goes through Dispose.
        /// </summary>
        private bool m_bDisposed = false;
        /// <summary>
        /// Start screen requested by a transfer option; GetStartTransView gives it priority over
        /// the saved settings whenever it differs from StartView.ToolMenu. It is not part of
        /// SettingInfo, so it is never written to the XML file.
        /// </summary>
        private StartView m_startTransView;		// 起動時画面(転送画面指定時)
        private SettingVersion m_currSettingVersion;
        /// <summary>
        /// The single live settings object: every property below reads or writes it,
        /// LoadAppSettings4XmlSerializer may replace it wholesale, and
        /// SaveAppSettings4XmlSerializer serializes it.
        /// </summary>
        private SettingInfo m_settingInfo = new SettingInfo();
        /// <summary>
        /// Full paths of transferred files, in the order AddTransFile received them;
        /// GetExecApplication needs at least one, GetLatestFolder uses only the last, and
        /// CreateZBListFile writes all of them.
        /// </summary>
        private List<string> m_lstTransFile = new List<string>();
        /// <summary>
        /// Registry readers start with IsInstalled false and empty paths until their Load runs, so
        /// LoadAPPRegInfo must be called before GetExecApplication can pick the first two
        /// application types.
        /// </summary>
        private AppRegistryInfo4ZB m_regInfo4ZB = new AppRegistryInfo4ZB();
        private AppRegistryInfo4DPP m_regInfo4DPP = new AppRegistryInfo4DPP();
        private AppRegistryInfo4MUY m_regInfo4MUY = new AppRegistryInfo4MUY();

        /// <summary>
        /// アプリケーション設定情報の列挙型定義
        /// </summary>
        /// <remarks>
        /// 項目の追加時は新規にバージョンを定義すること.
        /// </remarks>
        public enum SettingVersion : byte
        {
            /// <summary>Ver:1.0.0</summary>
            Version_1_0_0 = 0
        }
        /// <summary>
        /// アプリケーション設定情報の項目定義
        /// </summary>
        public class SettingInfo
        {
            /// <summary>
            /// XmlSerializer reads and writes these public fields. Their initializers are the
            /// defaults used for a missing file, a failed load and GetDefaultUserSetting, and for
            /// any element the XML leaves out.
            /// </summary>
            public SettingVersion settingVersion = SettingVersion.Version_1_0_0;
            public StartView startView = StartView.ToolMenu;
            public ThumbnailSize startThumbnailSize = ThumbnailSize.Pixel_120;
            public ThumbnailDetail thumbnailDetail = ThumbnailDetail.FileName;
            /// <summary>
            /// Filter types the user chose to show; AddViewVirtualFolder keeps out duplicates, and
            /// GetVirtualFolderViewList consults this list for entries that are not shown by
            /// default.
            /// </summary>
            public List<C3SUtilFilterType> lstViewVirtualFolder = new List<C3SUtilFilterType>();

            public bool isReductionImage = false;
            public ImageSize reductionImageSize = ImageSize.Size_640_480;
            // 自動転送
            public bool isAutoCameraToPC = false;
            public CameraToPCObject cameraToPCObject = CameraToPCObject.UntransferImage;
            // 格納先フォルダの名前種別
            public nsFolderNamingRuleID subFolderNameType = nsFolderNamingRuleID.CURRENT_DATE_SERIAL_NUMBER;
            public bool isDeleteImage = false;
            // 自動実行アプリケーションの実行
            public bool isExecApp = true;
            /// <summary>
            /// lstExecAppName and lstExecAppPath are parallel lists: index i of one describes the
            /// same application as index i of the other, and every add, remove and clear in this
            /// class changes both together.
            /// </summary>
            public List<string> lstExecAppName = new List<string>();
            public List<string> lstExecAppPath = new List<string>();
            /// <summary>
            /// With execAppType set to Others, execAppName picks an entry from lstExecAppName by
            /// exact, case-sensitive string match in GetExecApplication.
            /// </summary>
            public ExecAppType execAppType = ExecAppType.ZB;
            public string execAppName = string.Empty;
            // アプリケーション設定情報(ウィンドウ情報)
            public System.Windows.Point lastWindowLocation = new System.Windows.Point();
            public System.Windows.Size lastWindowSize   = new System.Windows.Size();
            public System.Windows.WindowState lastWindowState = System.Windows.WindowState.Normal;
            public bool isDefaultTransPath = true;
        }

        /// <summary>
        /// 自動転送設定対象
        /// </summary>
        public enum CameraToPCObject : byte
        {
            /// <summary>未転送のみ</summary>
            UntransferImage = 0,
            /// <summary>すべて</summary>
            AllImage = 1
        }

        /// <summary>
        /// 自動実行アプリケーションの列挙型定義
        /// </summary>
        public enum ExecAppType : byte
        {
            /// <summary>ZoomBrowserEX</summary>
			ZB = 0,
            /// <summary>DPP</summary>
            DPP = 1,
            /// <summary>Windowsエクスプローラ</summary>
            Explorer = 2,
            /// <summary>WindowsPhotoGallery</summary>
            PhotoGallery = 3,
            /// <summary>その他</summary>
            Others = 4
        }
        /// <summary>
        /// 画像サイズの列挙型定義
        /// </summary>
        public enum ImageSize : byte
        {
            /// <summary>1600*1200</summary>
			Size_1600_1200 = 0,
            /// <summary>640*480</summary>
            Size_640_480   = 1,
            /// <summary>1280*768</summary>
            SIZE_1280_768  = 2
        }

        /// <summary>
        /// サムネイルサイズの列挙型定義
        /// </summary>
        public enum ThumbnailSize : byte
        {
            /// <summary>80x60</summary>
			Pixel_80  = 0,
            /// <summary>120x90</summary>
            Pixel_120 = 1,
            /// <summary>160x120</summary>
            Pixel_160 = 2
        }

        /// <summary>
        /// サムネイルの詳細表示の列挙型定義
        /// </summary>
        /// <remarks>
        /// 表示されていないものは設定値の変更があっても動作しない.
        /// </remarks>
		public enum ThumbnailDetail : byte
		{
			/// <summary>ファイル名</summary>
			FileName = 0,
            /// <summary>隅付き番号</summary>
            ImageNumber = 1
		}

        /// <summary>
        /// States how the real version must relate to the supported one in IsSupportedVersion; for
        /// example, GreaterOrEqual passes when the real version is the same as or newer than the
        /// supported one.
        /// </summary>
        public enum JudgType : int
        {
            Greater,
            GreaterOrEqual,
            Equal,
            LessOrEqual,
            Less
        }

        /// <summary>
        /// アプリケーション設定情報の管理クラス
        /// </summary>
        public AppSettings()
        {
        }

        /// <summary>
        /// ファイナライザ
        /// </summary>
        ~AppSettings()
        {
            // Goes through Dispose, so finalization only sets the disposed flag; Dispose then
            // suppresses any further finalization.
            Dispose();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        public virtual void Dispose()
        {
            // Only the flag and finalizer suppression are handled here; no other resources are
            // released, so repeated calls have no further effect.
            if (m_bDisposed)
            {
                return;
            }
            m_bDisposed = true;

            GC.SuppressFinalize(this);
        }

        #region public メソッド

        /// <summary>
        /// 起動時画面の取得と設定
        /// </summary>
        public StartView startView
        {
            get { return m_settingInfo.startView; }
            set { m_settingInfo.startView = value; }
        }
        /// <summary>
        /// サムネイルサイズの取得と設定
        /// </summary>
        public ThumbnailSize startThumbnailSize
        {
            get { return m_settingInfo.startThumbnailSize; }
            set { m_settingInfo.startThumbnailSize = value; }
        }
        /// <summary>
        /// サムネイルの詳細表示の取得と設定
        /// </summary>
		public ThumbnailDetail thumbnailDetail
		{
			get { return m_settingInfo.thumbnailDetail; }
			set { m_settingInfo.thumbnailDetail = value; }
        }

        /// <summary>
        /// 転送先の画像ファイルを縮小下の取得と設定
        /// </summary>
        public bool isReductionImage
        {
            get { return m_settingInfo.isReductionImage; }
            set { m_settingInfo.isReductionImage = value; }
        }
        /// <summary>
        /// 転送先の画像ファイルの縮小サイズの取得と設定
        /// </summary>
        public ImageSize reductionImageSize
        {
            get { return m_settingInfo.reductionImageSize; }
            set { m_settingInfo.reductionImageSize = value; }
        }
        /// <summary>
        /// 自動転送（カメラーPC転送）の取得と設定
        /// </summary>
        public bool isAutoCameraToPC
        {
            get { return m_settingInfo.isAutoCameraToPC; }
            set { m_settingInfo.isAutoCameraToPC = value; }
        }
        /// <summary>
        /// 自動転送（カメラーPC転送）の対象の取得と設定
        /// </summary>
        public CameraToPCObject cameraToPCObject
        {
            get { return m_settingInfo.cameraToPCObject; }
            set { m_settingInfo.cameraToPCObject = value; }
        }
        /// <summary>
        /// 格納先フォルダの名前種別の取得と設定
        /// </summary>
        public nsFolderNamingRuleID subFolderNameType
        {
            get { return m_settingInfo.subFolderNameType; }
            set { m_settingInfo.subFolderNameType = value; }
        }
        /// <summary>
        /// カメラの削除の設定の取得と設定
        /// </summary>
        public bool isDeleteImage
        {
            get { return m_settingInfo.isDeleteImage; }
            set { m_settingInfo.isDeleteImage = value; }
        }

        /// <summary>
        /// 自動実行アプリケーションの実行するかの取得と設定
        /// </summary>
        public bool isExecApp
        {
            get { return m_settingInfo.isExecApp; }
            set { m_settingInfo.isExecApp = value; }
        }
        /// <summary>
        /// インストールされているアプリケーションリスト
        /// </summary>
        public AppInfo[] execAppList
        {
            get 
            {
                // Builds a new array on every read, pairing each name with the path at the same
                // index, which relies on lstExecAppPath being at least as long as lstExecAppName.
                // Every entry is tagged ExecAppType.Others, whatever it is.
                AppInfo[] result = new AppInfo[m_settingInfo.lstExecAppName.Count];
                for (int i = 0; i < m_settingInfo.lstExecAppName.Count; i++)
                {
                    result[i] = new AppInfo(m_settingInfo.lstExecAppName[i], m_settingInfo.lstExecAppPath[i], ExecAppType.Others);
                }
                return result;
            }
        }
        /// <summary>
        /// 自動実行アプリケーションの取得と設定
        /// </summary>
        public ExecAppType execAppType
        {
            get { return m_settingInfo.execAppType; }
            set { m_settingInfo.execAppType = value; }
        }
        /// <summary>
        /// 自動実行アプリケーション(その他)の取得と設定
        /// </summary>
        /// <remarks>
        /// ExecAppType.Othersが設定時の自動実行アプリケーション名
        /// </remarks>
        public string execAppName
        {
            get { return m_settingInfo.execAppName; }
            set { m_settingInfo.execAppName = value; }
        }

        /// <summary>
        /// アプリケーションウィンドウの矩形(位置され状態)の取得
        /// </summary>
        public System.Windows.Rect lastWindowRect
        {
            // Combines the saved location and size; with both at their defaults, this gives a
            // rectangle at (0,0) with zero width and height.
            get { return new System.Windows.Rect(m_settingInfo.lastWindowLocation, m_settingInfo.lastWindowSize); }
        }
        /// <summary>
        /// アプリケーションウィンドウの位置の取得と設定
        /// </summary>
        public System.Windows.Point lastWindowLocation
        {
            get { return m_settingInfo.lastWindowLocation; }
            set { m_settingInfo.lastWindowLocation = value; }
        }
        /// <summary>
        /// アプリケーションウィンドウのサイズ状態の取得と設定
        /// </summary>
        public System.Windows.Size lastWindowSize
        {
            get { return m_settingInfo.lastWindowSize; }
            set { m_settingInfo.lastWindowSize = value; }
        }
        /// <summary>
        /// アプリケーションウィンドウのサイズ状態の取得と設定
        /// </summary>
        public System.Windows.WindowState lastWindowState
        {
            get { return m_settingInfo.lastWindowState; }
            set { m_settingInfo.lastWindowState = value; }
        }
        /// <summary>
        /// Stored in SettingInfo and saved with it, but not part of UserSetting, so GetUserSetting
        /// and SetUserSetting leave it alone.
        /// </summary>
        public bool isDefaultTransPath
        {
            get { return m_settingInfo.isDefaultTransPath; }
            set { m_settingInfo.isDefaultTransPath = value; }
        }

        /// <summary>
        /// アプリケーション設定情報の取得と設定(ZoomBrowser)
        /// </summary>
        public IAppRegistryInfo RegInfo4ZB
        {
            // Reflects the last LoadRegInfo4ZB call; before any load, IsInstalled is false and
            // ExePath is empty.
            get { return m_regInfo4ZB; }
        }

        /// <summary>
        /// アプリケーション設定情報の取得と設定(DPP)
        /// </summary>
        public IAppRegistryInfo RegInfo4DPP
        {
            get { return m_regInfo4DPP; }
        }

        /// <summary>
        /// アプリケーション設定情報の取得と設定(MUY)
        /// </summary>
        public IAppRegistryInfo RegInfo4MUY
        {
            get { return m_regInfo4MUY; }
        }

        /// <summary>
        /// アプリケーション設定情報の読み込み処理
        /// </summary>
        public void LoadAppSettings()
        {
            // Delegates to the XML loader, which replaces the in-memory settings and falls back to
            // defaults on any read or parse failure.
            LoadAppSettings4XmlSerializer();
        }

        /// <summary>
        /// アプリケーション設定情報の保存処理
        /// </summary>
        public void SaveAppSettings()
        {
            // The XML saver swallows write errors, so the caller never learns that a save failed.
            SaveAppSettings4XmlSerializer();
        }

        #region UserSetting情報操作用関数
        /// <summary>
        /// 初期アプリケーション設定情報の取得処理
        /// </summary>
        /// <param name="userSetting">初期アプリケーション設定情報</param>
        public void GetDefaultUserSetting(out UserSetting userSetting)
        {
            // A fresh SettingInfo carries the field initializers (start view ToolMenu, thumbnail
            // Pixel_120, isExecApp true, execAppType ZB), so the result ignores whatever has been
            // loaded.
            SettingInfo info = new SettingInfo();
            userSetting = ConvertToUserSetting(info);
        }

        /// <summary>
        /// アプリケーション設定情報の取得処理
        /// </summary>
        /// <param name="userSetting">アプリケーション設定情報</param>
        public void GetUserSetting(out UserSetting userSetting)
        {
            // Returns a copy of eight fields; changing it does not alter m_settingInfo until
            // SetUserSetting is called.
            userSetting = ConvertToUserSetting(m_settingInfo);
        }

        /// <summary>
        /// アプリケーション設定情報の設定処理
        /// </summary>
        /// <param name="userSetting">アプリケーション設定情報</param>
        public void SetUserSetting(UserSetting userSetting)
        {
            // Copies exactly the eight fields that ConvertToUserSetting exports. Thumbnail detail,
            // reduction, image deletion, virtual folders, the application list and the window
            // fields keep their current values.
            m_settingInfo.startView = userSetting.startView;
            m_settingInfo.startThumbnailSize = userSetting.startThumbnailSize;
            m_settingInfo.isAutoCameraToPC = userSetting.isAutoCameraToPC;
            m_settingInfo.cameraToPCObject = userSetting.cameraToPCObject;
            m_settingInfo.subFolderNameType = userSetting.subFolderNameType;
            m_settingInfo.isExecApp = userSetting.isExecApp;
            m_settingInfo.execAppType = userSetting.execAppType;
            m_settingInfo.execAppName = userSetting.execAppName;
        }
        #endregion

        /// <summary>
        /// アプリケーションに関する情報の読み込み処理
        /// </summary>
        public void LoadAPPRegInfo()
        {
            // Each reader queries the registry on its own, so one application's absence does not
            // stop the others from loading.
            LoadRegInfo4ZB();
            LoadRegInfo4DPP();
            LoadRegInfo4MUY();
        }

        /// <summary>
        /// アプリケーションに関する情報(ZoomBrowser)の読み込み処理
        /// </summary>
        public void LoadRegInfo4ZB()
        {
            m_regInfo4ZB.Load();
        }

        /// <summary>
        /// アプリケーションに関する情報(DPP)の読み込み処理
        /// </summary>
        public void LoadRegInfo4DPP()
        {
            m_regInfo4DPP.Load();
        }

        /// <summary>
        /// アプリケーションに関する情報(MUY)の読み込み処理
        /// </summary>
        public void LoadRegInfo4MUY()
        {
            m_regInfo4MUY.Load();
        }

        /// <summary>
        /// 自動実行アプリケーションの追加処理
        /// </summary>
        /// <param name="appInfo">アプリケーションの情報</param>
        public void AddExecutionApplication(AppInfo appInfo)
        {
            // Appends to both parallel lists together without a duplicate check, so a name can
            // appear twice; RemoveExecutionApplication then removes only the first one.
            m_settingInfo.lstExecAppName.Add(appInfo.Name);
            m_settingInfo.lstExecAppPath.Add(appInfo.Path);
        }

        /// <summary>
        /// 自動実行アプリケーションの削除処理
        /// </summary>
        /// <param name="name">アプリケーションの名前</param>
        /// <remarks>削除できなかった時や該当なしも失敗扱いなしとする</remarks>
        public void RemoveExecutionApplication(string name)
        {
            // Stops after the first exact match and removes that same index from both lists; with
            // no match, the lists are untouched and nothing is reported.
            for(int i = 0; i < m_settingInfo.lstExecAppName.Count; i++)
            {
                if (m_settingInfo.lstExecAppName[i] == name)
                {
                    m_settingInfo.lstExecAppName.RemoveAt(i);
                    m_settingInfo.lstExecAppPath.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// 自動実行アプリケーションのクリア処理
        /// </summary>
        public void ClearExecutionApplication()
        {
            m_settingInfo.lstExecAppName.Clear();
            m_settingInfo.lstExecAppPath.Clear();
        }

        /// <summary>
        /// 仮想フォルダを追加する処理
        /// </summary>
        /// <param name="type">仮想フォルダの種別</param>
        public void AddViewVirtualFolder(C3SUtilFilterType type)
        {
            // Skips types already present, so building the list through this method keeps each
            // filter type at most once.
            for(int x = 0; x < m_settingInfo.lstViewVirtualFolder.Count; x++)
            {
                if (m_settingInfo.lstViewVirtualFolder[x] == type)
                {
                    return;
                }
            }
            m_settingInfo.lstViewVirtualFolder.Add(type);
        }
        /// <summary>
        /// 仮想フォルダを削除する処理
        /// </summary>
        /// <param name="type">仮想フォルダの種別</param>
        public void RemoveViewVirtualFolder(C3SUtilFilterType type)
        {
            // List.Remove drops only the first match and does nothing when the type is absent.
            m_settingInfo.lstViewVirtualFolder.Remove(type);
        }
        /// <summary>
        /// 仮想フォルダのクリア処理
        /// </summary>
        public void ClearViewVirtualFolder()
        {
            m_settingInfo.lstViewVirtualFolder.Clear();
        }
        /// <summary>
        /// デフォルトの仮想フォルダの一覧の取得処理
        /// </summary>
        /// <param name="func">機能</param>
        public C3SUtilFilterType[] GetDefaultVirtualFolder(VFInfo.FuncType func)
        {
            // Collects default-table entries whose function matches func or is None. Every entry
            // in the table as defined is a default item with FuncType.None, so each call returns
            // RAW, Favorite, TodateShooting and Movie in that order, whatever func is.
            List<C3SUtilFilterType> lst = new List<C3SUtilFilterType>();
            for(int x = 0; x < m_lstVFInfo.Length; x++)
            {
                if (m_lstVFInfo[x].Item == VFInfo.ItemType.defaultItem)
                {
                    if ((m_lstVFInfo[x].Func == func) || (m_lstVFInfo[x].Func == VFInfo.FuncType.None))
                    {
                        lst.Add(m_lstVFInfo[x].FilterType);
                    }
                }
            }
            C3SUtilFilterType[] result = new C3SUtilFilterType[lst.Count];
            lst.CopyTo(result);
            return result;
        }
        /// <summary>
        /// カスタム仮想フォルダの一覧の取得処理
        /// </summary>
        /// <param name="func">機能</param>
        public C3SUtilFilterType[] GetCustomVirtualFolder(VFInfo.FuncType func)
        {
            // Collects Custom entries plus default entries tied to a different function other than
            // None. All four table entries are default items with FuncType.None, so the result is
            // currently an empty array.
            List<C3SUtilFilterType> lst = new List<C3SUtilFilterType>();
            for(int x = 0; x < m_lstVFInfo.Length; x++)
            {
                // 該当
                if (m_lstVFInfo[x].Item == VFInfo.ItemType.Custom)
                {
                    lst.Add(m_lstVFInfo[x].FilterType);
                }
                    // 該当なし
                else
                {
                    if ((m_lstVFInfo[x].Func != func) && (m_lstVFInfo[x].Func != VFInfo.FuncType.None))
                    {
                        lst.Add(m_lstVFInfo[x].FilterType);
                    }
                }
            }
            C3SUtilFilterType[] result = new C3SUtilFilterType[lst.Count];
            lst.CopyTo(result);
            return result;
        }
        /// <summary>
        /// 仮想フォルダの表示一覧の取得処理
        /// </summary>
        /// <param name="func">機能</param>
        public C3SUtilFilterType[] GetVirtualFolderViewList(VFInfo.FuncType func)
        {
            // Default entries that match func or have FuncType.None always appear; any other entry
            // appears only if the user added its filter type. The output follows the order of
            // m_lstVFInfo, not the user's list, and user choices with no table entry are ignored.
            List<C3SUtilFilterType> lst = new List<C3SUtilFilterType>();
            for(int x = 0; x < m_lstVFInfo.Length; x++)
            {
                if (m_lstVFInfo[x].Item == VFInfo.ItemType.defaultItem)
                {
                    if ((m_lstVFInfo[x].Func == func) || (m_lstVFInfo[x].Func == VFInfo.FuncType.None))
                    {
                        lst.Add(m_lstVFInfo[x].FilterType);
                    }
                    else
                    {
                        // The break stops a duplicated user entry from adding the same filter
                        // twice.
                        for(int y = 0; y < m_settingInfo.lstViewVirtualFolder.Count; y++)
                        {
                            if (m_settingInfo.lstViewVirtualFolder[y] == m_lstVFInfo[x].FilterType)
                            {
                                lst.Add(m_lstVFInfo[x].FilterType);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    for(int y = 0; y < m_settingInfo.lstViewVirtualFolder.Count; y++)
                    {
                        if (m_settingInfo.lstViewVirtualFolder[y] == m_lstVFInfo[x].FilterType)
                        {
                            lst.Add(m_lstVFInfo[x].FilterType);
                            break;
                        }
                    }
                }
            }
            C3SUtilFilterType[] result = new C3SUtilFilterType[lst.Count];
            lst.CopyTo(result);
            return result;
        }

        /// <summary>
        /// 起動時画面(転送系)取得処理
        /// </summary>
        /// <returns>起動時画面(転送系)</returns>
        public StartView GetStartTransView()
        {
            // Priority order: a transfer option set through SetStartTransView, then the automatic
            // transfer setting, then the saved start view.
            StartView startView = StartView.ToolMenu;
            if (m_startTransView != StartView.ToolMenu)
            {	// 転送オプション指定あり
                startView = m_startTransView;
            }
            else
            {
                // 自動転送指定
                if (this.isAutoCameraToPC == true)
                {
                    // A cameraToPCObject value outside the two enum members leaves the result at
                    // ToolMenu.
                    switch (this.cameraToPCObject)
                    {
                        case CameraToPCObject.UntransferImage:
                            startView = StartView.AutoTransfer_Untrans;
                            break;
                        case CameraToPCObject.AllImage:
                            startView = StartView.AutoTransfer_All;
                            break;
                    }
                }
                else
                {
                    startView = this.startView;
                }
            }
            return startView;
        }

        /// <summary>
        /// 起動時画面(転送系)設定処理
        /// </summary>
        /// <param name="startView">設定する起動時画面</param>
        public void SetStartTransView(StartView startView)
        {
            // Held only in memory; it is not copied into SettingInfo and so is not saved.
            m_startTransView = startView;
        }

        /// <summary>
        /// 自動実行アプリケーションの取得処理
        /// </summary>
        /// <param name="strExePath">起動するコマンドのパス</param>
        /// <param name="strCmdLine">起動するコマンドの引数</param>
        /// <returns>true：成功, false：失敗</returns>
        public bool GetExecApplication(out string strExePath, out string strCmdLine)
        {
            // Both outputs start empty, so a false return always comes with an empty path and
            // empty arguments.
            bool result = false;
            strExePath = string.Empty;
            strCmdLine = string.Empty;
            // Nothing is launched unless automatic execution is on and at least one file has been
            // recorded. Once past this check, the method always returns true because of the
            // Explorer fallback below.
            if ((this.isExecApp == true)
                && (m_lstTransFile.Count > 0))
            {	// 自動実行指定あり&転送ファイル数1以上
                switch (this.execAppType)
                {
                    case ExecAppType.ZB:
                        // IsInstalled needs a successful LoadRegInfo4ZB. ExePath comes back empty
                        // if the file has vanished since loading; File.Exists then fails on the
                        // empty path and the fallback is used.
                        if (m_regInfo4ZB.IsInstalled == true)
                        {
                            strExePath = m_regInfo4ZB.ExePath;
                            // The arguments are the switch ZB_COMLINE_APP_NAME followed by the
                            // quoted path of a list file holding every transferred file; if that
                            // file cannot be written, the quoted path is empty.
                            strCmdLine = ZB_COMLINE_APP_NAME + " \"" + CreateZBListFile() + "\"";
                            if (File.Exists(strExePath) == true)
                            {
                                result = true;
                            }
                        }
                        break;
                    case ExecAppType.DPP:
                        if (m_regInfo4DPP.IsInstalled == true)
                        {
                            strExePath = m_regInfo4DPP.ExePath;
                            // The leading space in DPP_COMLINE_PATH stays in the argument string;
                            // for a last transferred file in D:\Pics, the arguments become  /Path
                            // "D:\Pics".
                            strCmdLine = DPP_COMLINE_PATH + " \"" + GetLatestFolder() + "\"";
                            if (File.Exists(strExePath) == true)
                            {
                                result = true;
                            }
                        }
                        break;
                    case ExecAppType.Explorer:
                        // Explorer is started by name, not by a checked path, so this case counts
                        // as success without a File.Exists test; the folder D:\Pics gives the
                        // arguments /e,"D:\Pics".
                        strExePath = EXP_COMLINE_APP_NAME;
                        strCmdLine = EXP_COMLINE_ARGS_01 + "\"" + GetLatestFolder() + "\"";
                        result = true;
                        break;

                    case ExecAppType.Others:
                        // Looks up the chosen name in the parallel lists and passes no arguments.
                        // A missing name, or a path whose file no longer exists, leaves result
                        // false and leads to the Explorer fallback. PhotoGallery has no case at
                        // all, so it always falls back too.
                        for (int x = 0; x < m_settingInfo.lstExecAppName.Count; x++)
                        {
                            if (m_settingInfo.lstExecAppName[x] == execAppName)
                            {
                                strExePath = m_settingInfo.lstExecAppPath[x];
                                if (File.Exists(strExePath) == true)
                                {
                                    result = true;
                                }
                                break;
                            }
                        }
                        break;
                }
                
                // 他のアプリで起動できなかったので【Windowsエクスプローラ】で代替
                if (result == false)
                {
                    // Reached when the application is uninstalled or missing, when an Others entry
                    // is not found, or for PhotoGallery; any path and arguments set above are
                    // overwritten here.
                    strExePath = EXP_COMLINE_APP_NAME;
                    strCmdLine = EXP_COMLINE_ARGS_01 + "\"" + GetLatestFolder() + "\"";
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// 転送ファイル名の保存処理
        /// </summary>
        /// <param name="strFile">転送ファイル名</param>
        public void AddTransFile(string strFile)
        {
            // Order matters, because GetLatestFolder uses the last path added; entries build up
            // for the lifetime of this object.
            m_lstTransFile.Add(strFile);
        }

        /// <summary>
        /// バージョン比較処理
        /// </summary>
        /// <param name="SupportVer">サポートバージョン</param>
        /// <param name="realVer">実バージョン</param>
        /// <param name="compLevel">比較レベル</param>
        /// <param name="type">比較種別</param>
        /// <returns>true：成功, false：失敗</returns>
        public static bool IsSupportedVersion(string SupportVer, string realVer, int compLevel, JudgType type)
        {
            bool result = false;
            string[] supports = SupportVer.Split('.');
            string[] verisons = realVer.Split('.');

            for (int x = 0; x < compLevel; x++)
            {
                if ((supports.Length < x + 1)
                    || (verisons.Length < x + 1))
                {
                    return false;
                }
                int support = -1;
                int verison = -1;
                try
                {
                    // A non-numeric or empty field fails the test; an empty realVer splits into
                    // one empty field, so a missing registry value gives false.
                    support = int.Parse(supports[x]);
                    verison = int.Parse(verisons[x]);
                }
                catch
                {
                    return false;
                }

                // 同じ場合(階層進める)
                if (support == verison)
                {
                    // For the strict types, equal fields pass only while a later field can still
                    // differ; equality on the last compared field returns false, as with Greater
                    // for 1.0 against 1.0 at level 2.
                    if ((type == JudgType.Greater) || (type == JudgType.Less))
                    {
                        if ((x + 1 >= compLevel)
                            || (x + 1 >= supports.Length)
                            || (x + 1 >= verisons.Length))
                        {
                            return false;
                        }
                    }
                    continue;
                }
                    // サポートバージョン小さい
                else if (support < verison)
                {
                    // Here the real version is newer, so Greater and GreaterOrEqual succeed and
                    // the other three fail.
                    if ((type == JudgType.Equal)
                        || (type == JudgType.LessOrEqual))
                    {
                        return false;
                    }
                    else if (type == JudgType.Less)
                    {
                        return false;
                    }
                    else
                    {
                        result = true;
                        break;
                    }

                }
                    // サポートバージョン大きい
                else
                {
                    // Here the real version is older, so Less and LessOrEqual succeed and the
                    // other three fail.
                    if ((type == JudgType.Equal)
                        || (type == JudgType.GreaterOrEqual))
                    {
                        return false;
                    }
                    else if (type == JudgType.Greater)
                    {
                        return false;
                    }
                    else
                    {
                        result = true;
                        break;
                    }
                }
            }
            // ループを抜けた場合(全部同じバージョン)
            if (result == false)
            {
                // Reached with result false only when every compared field was equal, which passes
                // Equal, GreaterOrEqual and LessOrEqual; the strict types have already returned
                // false above.
                result = true;
            }
            return result;
        }
        #endregion

        #region private メソッド
        #region アプリケーション設定情報の保存・読込処理
        /// <summary>
        /// アプリケーション設定情報の読み込み処理(XmlSerializer)
        /// </summary>
        private void LoadAppSettings4XmlSerializer()
        {
            // The file sits in the application settings folder; the saver builds the same path.
            string xmlPath = Path.Combine(m_settingPath, STR_XML_FILE_NAME);
            XmlSerializer serializer = new XmlSerializer(typeof(SettingInfo));

            // Emptying the lists first matters when no file exists: m_settingInfo is then kept
            // with its other fields unchanged, but its virtual-folder and application lists are
            // cleared.
            m_settingInfo.lstViewVirtualFolder.Clear();
            m_settingInfo.lstExecAppName.Clear();
            m_settingInfo.lstExecAppPath.Clear();

            try
            {
                // 格納先ディレクトリの作成
                Directory.CreateDirectory(m_settingPath);
                // 読み込む
                if (File.Exists(xmlPath) == true)
                {
                    // Deserialization builds a new SettingInfo from the field initializers and
                    // overwrites only the elements present in the file, so a file without a field
                    // keeps that field's default.
                    using (TextReader sr = new StreamReader(xmlPath, Encoding.GetEncoding(STR_FILE_ENCODING)))
                    {
                        m_settingInfo = (SettingInfo)serializer.Deserialize(sr);
                    }
                }
            }
            catch
            {
                // Any failure in creating the folder, reading the file or parsing the XML discards
                // everything and restores all defaults.
                m_settingInfo = new SettingInfo();
            }
        }
        /// <summary>
        /// アプリケーション設定情報の保存処理(XmlSerializer)
        /// </summary>
        private void SaveAppSettings4XmlSerializer()
        {
            string xmlPath = Path.Combine(m_settingPath, STR_XML_FILE_NAME);
            XmlSerializer serializer = new XmlSerializer(typeof(SettingInfo));

            try
            {
                // Overwrites any existing file rather than appending. The folder is not created
                // here, so writing depends on it already existing, as
                // LoadAppSettings4XmlSerializer ensures.
                using (TextWriter sw = new StreamWriter(xmlPath, false, Encoding.GetEncoding(STR_FILE_ENCODING)))
                {
                    serializer.Serialize(sw, m_settingInfo);
                }
            }
            catch
            {
            }
        }
        #endregion
        /// <summary>
        /// Writes every recorded transfer path, one per line, as UTF-16 to a list file in the
        /// temporary folder, and returns that file's path, or an empty string if the folder or file
        /// cannot be written.
        /// </summary>
        private string CreateZBListFile()
		{
			string strListPath = string.Empty;
			try
			{
				Directory.CreateDirectory(m_tempPath);
				strListPath = Path.Combine(m_tempPath, STR_ZB_LIST_FILE);
				// The inner finally closes the writer even if a write fails; the outer catch then
				// turns that failure into an empty result.
				StreamWriter writer = new StreamWriter(strListPath, false, Encoding.Unicode);
				try
				{
					for (int x = 0; x < m_lstTransFile.Count; x++)
					{
						writer.WriteLine(m_lstTransFile[x]);
					}
				}
				finally
				{
					writer.Close();
				}
			}
			catch
			{
				strListPath = string.Empty;
			}
			return strListPath;
        }

        /// <summary>
        /// 最新画像保存先取得処理
        /// </summary>
        private string GetLatestFolder()
        {
            // Returns empty when no file has been recorded. Otherwise it gives the folder of the
            // last recorded file, stepping up one level when that folder's name starts with
            // STITCH_. For example, D:\Pics\STITCH_001\IMG_1.JPG and D:\Pics\IMG_1.JPG both give
            // D:\Pics.
            string strFolder = string.Empty;
            if ((m_lstTransFile != null) && (m_lstTransFile.Count > 0))
            {
                string path = m_lstTransFile[m_lstTransFile.Count - 1];
                FileInfo fileInfo = new FileInfo(path);
                // The prefix test is case-sensitive, so a folder named stitch_001 is not stepped
                // out of.
                if (fileInfo.Directory.Name.StartsWith(STITCH_ASSIST_HEADER))
                {
                    strFolder = fileInfo.Directory.Parent.FullName;
                }
                else
                {
                    strFolder = fileInfo.Directory.FullName;
                }
            }
            return strFolder;
        }
        /// <summary>
        /// アプリケーション設定情報の変換処理
        /// </summary>
        /// <param name="info">アプリケーション設定情報</param>
        private UserSetting ConvertToUserSetting(SettingInfo info)
        {
            // Exports the same eight fields that SetUserSetting imports, keeping the two
            // conversions matched.
            UserSetting userSetting = new UserSetting();
            userSetting.startView = info.startView;
            userSetting.startThumbnailSize = info.startThumbnailSize;
            userSetting.isAutoCameraToPC = info.isAutoCameraToPC;
            userSetting.cameraToPCObject = info.cameraToPCObject;
            userSetting.subFolderNameType = info.subFolderNameType;
            userSetting.isExecApp = info.isExecApp;
            userSetting.execAppType = info.execAppType;
            userSetting.execAppName = info.execAppName;
            return userSetting;
        }
        #endregion

        #region AppRegistryInfoクラス
        /// <summary>
        /// Shared base for the three registry readers: each subclass fills m_appName, m_exePath and
        /// m_isInstalled in Load using the protected helpers.
        /// </summary>
        private abstract class AppRegistryInfo : IAppRegistryInfo
        {
            protected bool m_isInstalled = false;
            protected string m_appName = string.Empty;
            protected string m_exePath = string.Empty;
            public abstract void Load();

            public bool IsInstalled
            {
                get { return m_isInstalled; }
            }
            public string ApplicationName
            {
                get { return m_appName; }
            }
            public string ExePath
            {
                get
                {
                    // Checked again on every read, so an executable deleted after Load shows up as
                    // an empty path while IsInstalled can still be true.
                    if (File.Exists(m_exePath))
                    {
                        return m_exePath;
                    }
                    return string.Empty;
                }
            }

            #region レジストリからの取得処理
            /// <summary>
            /// レジストリからの取得処理
            /// </summary>
            /// <param name="strPath">パス</param>
            /// <param name="strEntry">エントリー</param>
            /// <returns>取得した文字列(取得時に失敗:empty)</returns>
            protected string GetRegistryInfo(string strPath, string strEntry)
            {
                // Reads values under HKEY_LOCAL_MACHINE. A missing key, a missing value or any
                // exception all give an empty string, so callers cannot tell them apart. The value
                // is turned into text, so a numeric 1 reads as "1".
                string result = string.Empty;
                RegistryKey key = null;
                try
                {
                    key = Registry.LocalMachine.OpenSubKey(strPath);
                    if (key != null)
                    {
                        result = key.GetValue(strEntry, string.Empty).ToString();
                        key.Close();
                    }
                }
                catch (Exception)
                {
                    // レジストリ取得エラー
                    result = string.Empty;
                }
                return result;
            }
            /// <summary>
            /// レジストリ存在確認処理
            /// </summary>
            /// <param name="path">パス</param>
            /// <returns>true:成功, false:失敗</returns>
            protected bool IsExistRegistryPath(string path)
            {
                // Only reports whether the key can be opened under HKEY_LOCAL_MACHINE; an
                // exception such as denied access counts as absent.
                bool result = false;
                RegistryKey key = null;
                try
                {
                    key = Registry.LocalMachine.OpenSubKey(path);
                    if (key != null)
                    {
                        result = true;
                        key.Close();
                    }
                }
                catch (Exception)
                {
                    // レジストリ取得エラー
                }
                return result;
            }
            #endregion
        }
        /// <summary>
        /// Reads the version, display name and executable path for ExecAppType.ZB from two registry
        /// keys.
        /// </summary>
        private class AppRegistryInfo4ZB : AppRegistryInfo
        {
            private const string ZB_NAME = "ZoomBrowser EX";
            private const string ZB_VERSION_6_0 = "6.0.0.0";
            private const string ZB_VERSION_6_2 = "6.2.0.0";
            private const string REG_ZB_INSTALLED_PATH = @"Software\Selnevel_INC_IC\ZoomBrowser EX Shared\Install";
            private const string REG_ZB_INSTALLED_ENTRY = "ZoomBrowser.exe Path";
            private const string REG_ZB_SOFTWARE_ENTRY = "APPName";
            private const string REG_ZB_VERSION_PATH = @"Software\Selnevel_INC_IC\ZoomBrowser EX";
            private const string REG_ZB_VERSION_ENTRY = "InstVersion_forUIW";

            public override void Load()
            {
                bool bRes = false;
                string verZB = GetRegistryInfo(REG_ZB_VERSION_PATH, REG_ZB_VERSION_ENTRY);
                // ZB 6以降？
                if (IsSupportedVersion(ZB_VERSION_6_0, verZB, ZB_VERSION_6_0.Split('.').Length, JudgType.GreaterOrEqual) == true)
                {
                    if (IsSupportedVersion(ZB_VERSION_6_2, verZB, ZB_VERSION_6_2.Split('.').Length, JudgType.GreaterOrEqual) == true)
                    {
                        m_appName = GetRegistryInfo(REG_ZB_INSTALLED_PATH, REG_ZB_SOFTWARE_ENTRY);
                    }
                    else
                    {
                        m_appName = ZB_NAME;
                    }
                    m_exePath = GetRegistryInfo(REG_ZB_INSTALLED_PATH, REG_ZB_INSTALLED_ENTRY);
                    // Installation counts only with a non-empty name and an existing executable;
                    // otherwise the path is cleared, though m_appName keeps what was read.
                    if (m_appName != string.Empty && File.Exists(m_exePath))
                    {
                        bRes = true;
                    }
                    else
                    {
                        m_exePath = string.Empty;
                    }
                }
                m_isInstalled = bRes;
            }
        }
        /// <summary>
        /// Reader for ExecAppType.DPP; all three values come from the same registry key.
        /// </summary>
        private class AppRegistryInfo4DPP : AppRegistryInfo
        {
            private const string REG_DPP_INSTALLED_PATH = @"Software\Selnevel_INC_IC\DPP Shared";
            private const string REG_DPP_INSTALLED_ENTRY = "ExePath";
            private const string REG_DPP_SOFTWARE_ENTRY = "AppName";
            private const string REG_DPP_LAUNCH_ENTRY = "Launch_DPP";
            public override void Load()
            {
                bool bRes = false;
                // Continues only when the launch value reads exactly "1"; any other value, or a
                // missing key, leaves IsInstalled false.
                if (GetRegistryInfo(REG_DPP_INSTALLED_PATH, REG_DPP_LAUNCH_ENTRY) == "1")
                {
                    m_appName = GetRegistryInfo(REG_DPP_INSTALLED_PATH, REG_DPP_SOFTWARE_ENTRY);
                    m_exePath = GetRegistryInfo(REG_DPP_INSTALLED_PATH, REG_DPP_INSTALLED_ENTRY);
                    if (m_appName != string.Empty && File.Exists(m_exePath))
                    {
                        bRes = true;
                    }
                    else
                    {
                        m_exePath = string.Empty;
                    }
                }
                m_isInstalled = bRes;
            }
        }
        /// <summary>
        /// Adds a support-information file path and its version to the common reader;
        /// SetLimitedXmlVersion can later withdraw the installed state.
        /// </summary>
        private class AppRegistryInfo4MUY : AppRegistryInfo, IAppRegistryInfo4MUY
        {
            private const string REG_MUY_INSTALLED_PATH = @"Software\Selnevel_INC_IC\CameraWindow\MovieUploaderForYouTube";
            private const string REG_MUY_SHARED_PATH = @"Software\Selnevel_INC_IC\MovieUploaderForYouTube Shared";
            private const string REG_MUY_INSTALLED_ENTRY = "ExePath";
            private const string REG_MUY_SOFTWARE_ENTRY = "AppName";
            private const string REG_MUY_LIMITED_ENTRY = "SupportInfoPath";
            private const string REG_MUY_VERSION_PATH = @"Software\Selnevel_INC_IC\MovieUploaderForYouTube";
            private const string REG_MUY_VERSION_ENTRY = "InstVersion_forUIW";
            /// <summary>
            /// Each version is compared at its own field count: four fields for the application and
            /// two for the support file.
            /// </summary>
            private readonly string SUPPORTED_VERSION = "1.0.0.0";
            private readonly string SUPPORTED_VERSION_FOR_LIMITED_XML = "1.0";
            private string m_limitedXmlPath = string.Empty;
            private string m_limitedXmlVersion = string.Empty;

            public string LimitedXmlPath
            {
                get 
                {
                    // Checked again on every read, like ExePath, so a file removed after Load
                    // gives an empty string.
                    if (File.Exists(m_limitedXmlPath))
                    {
                        return m_limitedXmlPath;
                    }
                    return string.Empty;
                }
            }
            public string LimitedXmlVersion
            {
                get { return m_limitedXmlVersion; }
            }

            public override void Load()
            {
                bool bRes = false;
                string verMuy = GetRegistryInfo(REG_MUY_VERSION_PATH, REG_MUY_VERSION_ENTRY);
                // An empty version means the registry value was missing; IsSupportedVersion would
                // reject it anyway, and this check skips that call.
                if (verMuy != string.Empty)
                {
                    // バージョン番号チェック
                    if (IsSupportedVersion(SUPPORTED_VERSION, verMuy, SUPPORTED_VERSION.Split('.').Length, JudgType.GreaterOrEqual))
                    {
                        string path = string.Empty;
                        // The shared key is used whenever it exists, even if its values are empty;
                        // only when it is absent does the reader fall back to the install key.
                        if (IsExistRegistryPath(REG_MUY_SHARED_PATH))
                        {
                            path = REG_MUY_SHARED_PATH;
                        }
                        else
                        {
                            path = REG_MUY_INSTALLED_PATH;
                        }
                        
                        m_appName = GetRegistryInfo(path, REG_MUY_SOFTWARE_ENTRY);
                        m_exePath = GetRegistryInfo(path, REG_MUY_INSTALLED_ENTRY);
                        m_limitedXmlPath = GetRegistryInfo(path, REG_MUY_LIMITED_ENTRY);
                        // All three conditions must hold: a non-empty name, an existing executable
                        // and an existing support file; on failure, both paths are cleared.
                        if (m_appName != string.Empty && File.Exists(m_exePath) && File.Exists(m_limitedXmlPath))
                        {
                            bRes = true;
                        }
                        else
                        {
                            m_exePath = string.Empty;
                            m_limitedXmlPath = string.Empty;
                        }
                    }
                }
                m_isInstalled = bRes;
            }

            public void SetLimitedXmlVersion(string version)
            {
                // MUYバージョン取得失敗時はCWから起動しない
                if (version != string.Empty)
                {
                    // バージョン番号チェック
                    if (AppSettings.IsSupportedVersion(SUPPORTED_VERSION_FOR_LIMITED_XML, version, SUPPORTED_VERSION_FOR_LIMITED_XML.Split('.').Length, JudgType.GreaterOrEqual))
                    {
                        // 対応バージョン
                    }
                    else
                    {
                        // 非対応バージョン
                        m_isInstalled = false;
                    }
                }
                else
                {
                    // バージョン番号読込失敗
                    m_isInstalled = false;
                }
                // The version is stored even when it was rejected, so LimitedXmlVersion reports
                // whatever was supplied.
                m_limitedXmlVersion = version;
            }
        }
        #endregion
    }
}
