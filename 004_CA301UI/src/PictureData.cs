/*
 * Holds a photo's file name, file path and shooting date-time as plain get/set properties with no
 * checks, so any value, null strings included, is accepted as given. PhotographDate is
 * DateTime.MinValue until it is set.
 */
using System;

namespace CA301UI
{
    /// <summary>画像データクラス</summary>
    /// <remarks>写真のファイル情報を保持する</remarks>
    public class PictureData
    {
        /// <summary>ファイル名</summary>
        private string m_fileName;

        /// <summary>ファイルパス</summary>
        private string m_filePath;

        /// <summary>撮影日時</summary>
        private DateTime m_photographDate;

        /// <summary>ファイル名</summary>
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        /// <summary>ファイルパス</summary>
        public string FilePath
        {
            get { return m_filePath; }
            set { m_filePath = value; }
        }

        /// <summary>撮影日時</summary>
        public DateTime PhotographDate
        {
            get { return m_photographDate; }
            set { m_photographDate = value; }
        }

        /// <summary>コンストラクタ</summary>
        public PictureData()
        {
        }
    }
}
