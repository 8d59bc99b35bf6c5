/*
 * Holds plain settings data and has no behavior beyond storage. AppInfo pairs an application's
 * name and path with an AppSettings.ExecAppType. VFInfo pairs a C3SUtilFilterType with an item
 * kind and a processing kind, both defined by its own nested enums. UserSetting gathers the
 * start-up view, thumbnail size, camera-to-PC choices, sub-folder naming rule and an application
 * to run, all as public fields. The properties are direct get/set over private fields, and the
 * constructors store their arguments with no null or range checks, so callers own validation.
 */
using System;
using System.Security.Cryptography;

namespace CA301UI
{
    // 外部公開
    public class AppInfo
    {
        /// <summary>「名前」プロパティを設定値へアクセスさせるためフィールド</summary>
        private string m_strName;

        /// <summary>「パス」プロパティを設定値へアクセスさせるためフィールド</summary>
        private string m_strPath;

        /// <summary>「アプリケーションタイプ」プロパティを設定値へアクセスさせるためフィールド</summary>
        private AppSettings.ExecAppType m_appType;
        
        /// <summary>
        /// プロパティ「名前」取得/設定アクセサ
        /// </summary>
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        /// <summary>
        /// プロパティ「パス」取得/設定アクセサ
        /// </summary>
        public string Path
        {
            get { return m_strPath; }
            set { m_strPath = value; }
        }

        /// <summary>
        /// プロパティ「アプリケーションタイプ」取得/設定アクセサ
        /// </summary>
        public AppSettings.ExecAppType Type
        {
            get { return m_appType; }
            set { m_appType = value; }
        }
        
        /// <summary>
        /// コンストラクタ(引数付き)
        /// </summary>
        public AppInfo(string name,string path,AppSettings.ExecAppType type)
        {
            // Arguments are stored as given; a null name or path is kept and only surfaces where
            // the value is later read.
            this.m_strName = name;
            this.m_strPath = path;
            this.m_appType = type;
        }

        ~AppInfo()
        {
        }

    }

    // 外部公開(デフォルトモード)
    /// <summary>
    /// VirtualFolderの持つ属性を扱うクラス
    /// </summary>
    public class VFInfo
    {
        /// <summary>「フィルタ」プロパティを設定値へアクセスさせるためフィールド</summary>
        private C3SUtilNameSpace.C3SUtilFilterType m_filterType;
        
        /// <summary>「作成アイテム」プロパティを設定値へアクセスさせるためフィールド</summary>
        private ItemType m_itemType;
        
        /// <summary>「処理」プロパティを設定値へアクセスさせるためフィールド</summary>
        private FuncType m_funcType;


        /// <summary>
        /// プロパティ「フィルタ」取得/設定アクセサ
        /// </summary>
        public C3SUtilNameSpace.C3SUtilFilterType FilterType
        {
            get { return m_filterType; }
            set { m_filterType = value; }
        }
        
        /// <summary>
        /// プロパティ「作成アイテム」取得/設定アクセサ
        /// </summary>
        public ItemType Item
        {
            get { return m_itemType; }
            set { m_itemType = value; }
        }
        
        /// <summary>
        /// プロパティ「処理」取得/設定アクセサ
        /// </summary>
        public FuncType Func
        {
            get { return m_funcType; }
            set { m_funcType = value; }
        }


        /// <summary>
        /// コンストラクタ(引数付き)
        /// </summary>
        public VFInfo(C3SUtilNameSpace.C3SUtilFilterType filterType, ItemType item, FuncType func)
        {
            // Any enum values are accepted unchanged, including integers cast to these enum types
            // that match no named member.
            this.m_filterType = filterType;
            this.m_itemType = item;
            this.m_funcType = func;
        }
        
        ~VFInfo()
        {
        }



        /// <summary>
        /// 登録されているデフォルトアイテム
        /// </summary>
        public enum ItemType
        {
            /// <summary>デフォルトアイテム</summary>
            defaultItem,

            /// <summary>独自アイテム</summary>
            Custom
        }

        /// <summary>
        /// VFに付随する処理の種類
        /// </summary>
        public enum FuncType
        {
            /// <summary>処理なし</summary>
            None,

            /// <summary>画像整理</summary>
            OrganizeImage,

            /// <summary>カメラ→PC</summary>
            CameraToPC,

            /// <summary>印刷</summary>
            Print
        }

    }

    /// <summary>
    /// UserSetting has public mutable fields and no constructor, so a new instance starts with null
    /// strings, false flags and the zero value of each enum until a caller fills it in.
    /// </summary>
    public class UserSetting
    {
        public StartView startView;
        public AppSettings.ThumbnailSize startThumbnailSize;
        public bool isAutoCameraToPC;
        public AppSettings.CameraToPCObject cameraToPCObject;
        public CommonServiceFramework.nsFolderNamingRuleID subFolderNameType;
        /// <summary>
        /// isExecApp sits beside execAppType and execAppName, but nothing here ties them together,
        /// so the latter two keep their values whether or not the flag is set.
        /// </summary>
        public bool isExecApp;
        public AppSettings.ExecAppType execAppType;
        public string execAppName;
    }
    
      
}
