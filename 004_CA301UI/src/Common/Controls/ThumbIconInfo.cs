/*
 * Carries one thumbnail's icon flags and object type as plain read/write properties over private
 * fields, with no checks and no links between them, so a new instance starts with every flag false
 * and the object type at its enum default until a caller sets them.
 */
namespace CA301UI.Common.Controls {
    /// <summary>
    /// サムネイル表示に必要なアイコンを判別する情報を保持します｡
    /// </summary>
    public class ThumbIconInfo {
        #region Private Member
        /// <summary>
        /// The empty constructor leaves each of these flags at false, so an instance nobody fills
        /// in reports every state as absent.
        /// </summary>
        private bool m_isDpof;
        private bool m_isProtect;
        private bool m_isSoundMemo;
        private bool m_isUntrans;
        private bool m_isStitch;
        //再生不可
        private bool m_isShow_Cannot;
        //ジオタグ
        private bool m_isGeoTag;
        //オブジェクトタイプ
        private ThumbDataWk.ObjectType m_objectType;
        #endregion

        #region Constractor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ThumbIconInfo() {
        }
        #endregion Constractor
        #region Public Method

        /// <summary>
        /// DPOF設定有無を取得します｡
        /// </summary>
        public bool IsDpof {
            get { return m_isDpof; }
            // Setters store the value exactly as given and change no other field, so any flags may
            // be true together.
            set { m_isDpof = value; }
        }
        /// <summary>
        /// 保護状態を取得します｡
        /// </summary>
        public bool IsProtect {
            get { return m_isProtect; }
            set { m_isProtect = value; }
        }

        /// <summary>
        /// サウンドメモ有無を取得します｡
        /// </summary>
        public bool IsSoundMemo {
            get { return m_isSoundMemo; }
            set { m_isSoundMemo = value; }
        }

        /// <summary>
        /// 抑制対象状態を取得します｡
        /// </summary>
        public bool IsUntrans {
            get { return m_isUntrans; }
            set { m_isUntrans = value; }
        }

        /// <summary>
        /// 静止画合成状態を取得します｡
        /// </summary>
        public bool IsStitch {
            get { return m_isStitch; }
            set { m_isStitch = value; }
        }

        /// <summary>
        /// 再生不可の有無を取得します｡
        /// </summary>
        public bool IsShow_Cannot {
            // Nothing here keeps this flag consistent with the others; any such rule is up to the
            // caller.
            get { return m_isShow_Cannot; }
            set { m_isShow_Cannot = value; }
        }

        /// <summary>
        /// ジオタグの有無を取得します｡
        /// </summary>
        public bool IsGeoTag {
            get { return m_isGeoTag; }
            set { m_isGeoTag = value; }
        }

        /// <summary>
        /// オブジェクトタイプを取得します｡
        /// </summary>
        public ThumbDataWk.ObjectType ObjectType {
            // Until set, this holds the enum's zero value, whichever member that is.
            get { return m_objectType; }
            set { m_objectType = value; }
        }
    }
    #endregion Public Method
}
