/*
 * Holds the list of videos in the uploader, a shared-data object and a flag for process-shared
 * mode. It also counts on demand how many entries are marked for upload and adds up their sizes.
 * Both figures rescan the whole list on every property read, so they always follow the current
 * IsUpload flags. Disposing this object disposes every entry and empties the list, and later
 * Dispose calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActionServiceFramework.Upload.YouTube.Data;

namespace MovieUploaderForYouTube.UserClass
{
    /// <summary>
    /// ムービーアップローダー(YouTube用)データクラス
    /// </summary>
    public class MovieUploaderData : IDisposable
    {
        #region Filed

        // 共有モードかどうか
        private bool m_isShare;

        // 破棄済みフラグ
        private bool disposed = false;

        // MovieUploaderData格納用
        private List<BaseMovieUploaderData> m_DataAry = new List<BaseMovieUploaderData>();

        // ムービーアップローダー共有データ
        private MovieUploaderShareData m_shareData = new MovieUploaderShareData();

        #endregion

        #region プロパティ

        /// <summary>
        /// ムービーデータ配列 プロパティ
        /// </summary>
        public List<BaseMovieUploaderData> DataAry
        {
            // Dispose acts on whatever list is held at that moment, so entries of a list replaced
            // through this setter are left to the caller.
            get { return m_DataAry; }
            set { m_DataAry = value; }
        }

        /// <summary>
        /// アップロード可能ファイル数 プロパティ
        /// </summary>
        public int UploadableFileNum
        {
            // Computed on each read; for three entries with IsUpload true, false and true, the
            // result is 2.
            get { return GetUploadableFileNum(); }
        }

        /// <summary>
        /// アップロード可能ファイルのトータルサイズ プロパティ
        /// </summary>
        public long UploadableFileSize
        {
            // Adds FileSize over marked entries only; for sizes 100 and 250 with only the second
            // one marked, the result is 250. The total is kept in a long.
            get { return GetUploadableFileSize(); }
        }

        /// <summary>
        /// ムービーアップローダー共有データ プロパティ
        /// </summary>
        public MovieUploaderShareData ShareData
        {
            get { return m_shareData; }
            set { m_shareData = value; }
        }

        /// <summary>
        /// プロセス間共有データかどうか プロパティ
        /// </summary>
        public bool IsShare
        {
            get { return m_isShare; }
            set { m_isShare = value; }
        }
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// アップロード可能ファイル数を取得します。
        /// </summary>
        /// <returns></returns>
        private int GetUploadableFileNum()
        {
            int count = 0;

            for (int i = 0; i < m_DataAry.Count; i++)
            {
                if (m_DataAry[i].IsUpload)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// アップロードファイルのトータルサイズを取得します。
        /// </summary>
        /// <returns></returns>
        private long GetUploadableFileSize()
        {
            long fileSize = 0;

            for (int i = 0; i < m_DataAry.Count; i++)
            {
                if (m_DataAry[i].IsUpload)
                {
                    fileSize += m_DataAry[i].FileSize;
                }
            }

            return fileSize;
        }
        #endregion

        #region IDisposable 実装

        #region Dispose

        public void Dispose()
        {
            Dispose(true);

            // Dispose(true) releases the entries, and SuppressFinalize keeps the runtime from
            // finalizing this object afterwards.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool dipsosing)
        {
            // On a second call this check is false, so entries are not disposed twice.
            if (!this.disposed)
            {
                if (dipsosing)
                {
                    if (0 < m_DataAry.Count)
                    {
                        // If one entry's Dispose throws, the loop stops: later entries stay
                        // undisposed, the list is not cleared and disposed stays false.
                        foreach (var data in m_DataAry)
                        {
                            data.Dispose();
                        }
                    }

                    // After this, DataAry is empty and both upload figures read 0.
                    m_DataAry.Clear();
                }
            }

            // Also set when the argument is false, which marks the object done without touching
            // its entries.
            this.disposed = true;
        }
        #endregion

        #endregion
    }
}
