/*
 * Bundles a thumbnail stream with the preview data and the strings shown in the left and right
 * columns beside it. The constructor keeps the caller's stream reference and starts with an empty
 * PreviewDataInfo, two empty string lists and an angle of 0. Only the thumbnail is fixed after
 * construction; the other four properties can be replaced wholesale through their setters.
 */
using System.Collections.Generic;
using System.IO;

namespace CA301UI
{
    /// <summary>
    /// プレビュー情報クラス
    /// </summary>
    public class PreviewExifInfo
    {
        // サムネイルデータ
        private MemoryStream m_thmData;
        // プレビュー情報クラス
        private PreviewDataInfo m_dataInfo;
        // 左側に表示する文字列リスト
        private List<string> m_lstTitleString;
        // 右側に表示する文字列リスト
        private List<string> m_lstValueString;
        // サムネイルデータの回転情報
        private double m_rotateAngle;

        /// <summary>
        /// サムネイルデータ取得
        /// </summary>
        public MemoryStream ThumbnailData
        {
            // Returns the very stream reference given to the constructor, so its position and
            // lifetime stay with whoever created it.
            get { return m_thmData; }
        }

        /// <summary>
        /// プレビュー情報クラス取得関数
        /// </summary>
        public PreviewDataInfo DataInfo
        {
            get { return m_dataInfo; }
            set { m_dataInfo = value; }
        }

        /// <summary>
        /// 左側に表示する文字列リスト取得関数
        /// </summary>
        public List<string> TitleList
        {
            get { return m_lstTitleString; }
            set { m_lstTitleString = value; }
        }

        /// <summary>
        /// 右側に表示する文字列リスト取得関数
        /// </summary>
        public List<string> ValueList
        {
            get { return m_lstValueString; }
            set { m_lstValueString = value; }
        }

        /// <summary>
        /// サムネイルデータの回転情報取得関数
        /// </summary>
        public double RotateAngle
        {
            get { return m_rotateAngle; }
            set { m_rotateAngle = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="thmData">サムネイルデータ</param>
        public PreviewExifInfo(MemoryStream thmData)
        {
            // No null check: a null stream is stored here and later returned by ThumbnailData.
            m_thmData = thmData;
            m_dataInfo = new PreviewDataInfo();
            m_lstTitleString = new List<string>();
            m_lstValueString = new List<string>();
            // Starts at zero until a caller sets RotateAngle.
            m_rotateAngle = 0;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~PreviewExifInfo()
        {
            m_thmData = null;
            m_dataInfo = null;
            m_lstTitleString = null;
            m_lstValueString = null;
        }
    }
}
