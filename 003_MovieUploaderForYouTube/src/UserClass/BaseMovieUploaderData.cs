/*
 * Holds one video's upload metadata behind plain get/set properties: file path and name, title,
 * description, category, keywords, public and upload flags, thumbnail, and display strings for
 * length, size and capture date. It also owns the thumbnail image. Dispose releases the image and
 * clears the keyword list, and a flag makes repeated calls do nothing more. The setters store the
 * references they are handed, so a list or image passed in is shared with the caller, not copied.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using ActionServiceFramework;

namespace MovieUploaderForYouTube.UserClass
{
	/// <summary>
	/// ムービーデータクラス
	/// </summary>
	public class BaseMovieUploaderData : IBaseMovieUploaderItemInfo, IYouTubeExecuteObject, IDisposable
	{
		#region [スタックメンバ(private)]
		private string m_filePath = "";
		private string m_title = "";
		private string m_description = "";
		private IBaseYouTubeVideoCategory m_category = null;
		private List<string> m_keywords = new List<string>();
		/// <summary>
		/// This field has no initializer, so DeveloperTag stays null until set, unlike the
		/// neighbouring string fields, which start empty.
		/// </summary>
		private string m_devTag;
		private bool m_isUpload = false;
		private bool m_isPublic = false;
		private Image m_thumnail = null;
		private string m_captureDate = "";
		
		//DataGridView get set コード化
		private string m_fileName = "";
		private string m_playBackTime = "";
		private double m_playBackTimeValue = 0;
		private long m_fileSize = 0;

		/// <summary>
		/// The constructor does not set this field, so it holds the enum's zero value until
		/// assigned.
		/// </summary>
		private UploadItemState m_ItemState;

	    private bool disposed;
		#endregion

		#region [コンストラクタ]
		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public BaseMovieUploaderData()
		{
			// Repeats the field initializers. ItemState, PlayBackTimeValue and DeveloperTag keep
			// their default values.
			this.m_filePath = "";
			this.m_title = "";
			this.m_description = "";
			this.m_category = null;
			this.m_keywords = new List<string>();
			this.m_isUpload = false;
			this.m_isPublic = false;
			this.m_thumnail = null;

			this.m_fileName = "";
			this.m_playBackTime = "";
			this.m_fileSize = 0;
			this.m_captureDate = "";
		}
		#endregion

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~BaseMovieUploaderData()
        {
            // From the finalizer nothing is released, because the thumbnail and the list are
            // managed objects; only the flag is set.
            this.Dispose(false);
        }

        /// <summary>
        /// リソースの開放を行います。
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// リソースを開放します。
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // After the first call the flag is set, so a second Dispose touches nothing.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (null != this.m_thumnail)
                    {
                        // The image is disposed even if the caller still holds it, so whoever
                        // assigns Thumnail hands its lifetime over to this object.
                        this.m_thumnail.Dispose();
                    }
                    if (0 < this.m_keywords.Count)
                    {
                        // Because Keywords stores the list it is given, clearing it here also
                        // empties that same list for anyone else who holds it.
                        this.m_keywords.Clear();
                    }
                }
            }
            this.disposed = true;
        }

        #region [プロパティ(set, get)]
        #region [プロパティメンバ(add) getset 実装]
        /// <summary>
        /// キーワード
        /// </summary>
        public List<string> Keywords
        {
            get { return this.m_keywords; }
            set { this.m_keywords = value; }
        }

        /// <summary>
        /// 処理状態
        /// </summary>
        public UploadItemState ItemState
        {
            get { return m_ItemState; }
            set { m_ItemState = value; }
        }

        /// <summary>
        /// アップロード対象かどうか
        /// </summary>
        public bool IsUpload
        {
            get { return this.m_isUpload; }
            set { this.m_isUpload = value; }
        }

        /// <summary>
        /// サムネイル画像
        /// </summary>
        public System.Drawing.Image Thumnail
        {
            get { return this.m_thumnail; }
            set { this.m_thumnail = value; }
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName
        {
            get { return this.m_fileName; }
            set { this.m_fileName = value; }
        }

        /// <summary>
        /// 動画の長さ
        /// </summary>
        public string PlayBackTime
        {
            // The text and the numeric length are set separately, and nothing keeps the two in
            // step.
            get { return this.m_playBackTime; }
            set { this.m_playBackTime = value; }
        }

        /// <summary>
        /// 動画の長さ(数値演算用)
        /// </summary>
        public double PlayBackTimeValue
        {
            get { return this.m_playBackTimeValue; }
            set { this.m_playBackTimeValue = value; }
        }

        /// <summary>
        /// ファイルサイズ
        /// </summary>
        public long FileSize
        {
            get { return this.m_fileSize; }
            set { this.m_fileSize = value; }
        }

        /// <summary>
        /// 録画日時
        /// </summary>
        public string CaptureDate
        {
            // Calling ToString on a string returns the same text.
            get { return this.m_captureDate.ToString(); }
            set { this.m_captureDate = value; }
        }

        #endregion

        #region [プロパティ(add) getset 実装]

        /// <summary>
        /// カテゴリ
        /// </summary>
        public IBaseYouTubeVideoCategory Category
        {
            get { return this.m_category; }
            set { this.m_category = value; }
        }

        /// <summary>
        /// 説明
        /// </summary>
        public string Description
        {
            get { return this.m_description; }
            set { this.m_description = value; }
        }

        /// <summary>
        /// ファイルパス
        /// </summary>
        public string FilePath
        {
            get { return this.m_filePath; }
            set { this.m_filePath = value; }
        }

        /// <summary>
        /// 公開モード
        /// </summary>
        public bool IsPublic
        {
            get { return this.m_isPublic; }
            set { this.m_isPublic = value; }
        }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title
        {
            get { return this.m_title; }
            set { this.m_title = value; }
        }

        /// <summary>
        /// 開発元タグ
        /// </summary>
        public string DeveloperTag
        {
            get { return this.m_devTag; }
            set { this.m_devTag = value; }
        }
        #endregion
        #endregion

    }
}
