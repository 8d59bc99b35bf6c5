using System.Windows.Forms;
using MovieUploaderForYouTube.UserClass;
using MovieUploaderForYouTube;

namespace MovieUploaderForYouTube.UserClass
{
	/// <summary>
	/// 送信完了時の状態
	/// </summary>
	public enum UploadItemState
	{
		/// <summary>
		/// 送信成功
		/// </summary>
		UPLOAD_SUCCESS = 0,

		/// <summary>
		/// 送信失敗
		/// </summary>
		UPLOAD_FAIL,

		/// <summary>
		/// 送信できる
		/// </summary>
		UPLOADABLE,

		/// <summary>
		/// 送信できない
		/// </summary>
		NOT_UPLOADABLE,

		/// <summary>
		/// 送信できない可能性がある
		/// </summary>
		NOT_UPLOADABLE_LIMIT,
	}

	/// <summary>
	/// IBaseMovieUploaderItemInfo
	/// </summary>
	public interface IBaseMovieUploaderItemInfo
	{

		/// <summary>
		/// IsUpload
		/// </summary>
		bool IsUpload
		{
			set;
			get;
		}

		/// <summary>
		/// Thumnail
		/// </summary>
		System.Drawing.Image Thumnail
		{
			set;
			get;
		}

		/// <summary>
		/// FileName
		/// </summary>
		string FileName
		{
			set;
			get;
		}

		/// <summary>
		/// PlayBackTime
		/// </summary>
		string PlayBackTime
		{
			set;
			get;
		}

		/// <summary>
		/// FileSize
		/// </summary>
		long FileSize
		{
			set;
			get;
		}
		
		/// <summary>
		/// CaptureDate
		/// </summary>
		string CaptureDate
		{
			set;
			get;
		}
	}

	/// <summary>
	/// IBaseMovieUploaderDetailData
	/// </summary>
	public interface IBaseMovieUploaderShareData
	{
		/// <summary>
		/// Description
		/// </summary>
		string Description
		{
			set;
			get;
		}

		/// <summary>
		/// IsPublic
		/// </summary>
		bool IsPublic
		{
			set;
			get;
		}
	}

	/// <summary>
	/// プログレスバーに進捗を映す情報
	/// </summary>
	public interface IProgressInfo
	{
		/// <summary>
		/// プログレスバーの情報にセットする
		/// </summary>
		/// <param name="uploadSize">アップロードするファイル NB (分母)</param>
		/// <param name="progressMax">全ファイル数 </param>
		void SetProgressInfo( long uploadSize, int progressMax );
		
		/// <summary>
		/// 累積値
		/// </summary>
		int AccumulationValue
		{
			set;
			get;
		}

		/// <summary>
		/// 更新する分子
		/// </summary>
		int FinishedBlockNum
		{
			set;
			get;
		}
		
		/// <summary>
		/// 単位ブロック長
		/// </summary>
		int BlockLength
		{
			get;
		}
		
		/// <summary>
		/// Reset
		/// </summary>
		void Reset();
	}
}
