using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using CA301UI.Common.Controls;

namespace CA301UI
{
	/// <summary>
	/// MDPプレビュー用GUIコンポーネント群
	/// </summary>
	public class MDPControls
	{
        #region グローバル関数
		/// <summary>
		/// 総再生時間
		/// </summary>
        public TextBlock			TotalTimeLabel;
		/// <summary>
		/// 現在再生時間
		/// </summary>
        public TextBlock			CurrentTimeLabel;
		/// <summary>
		/// 動画ポジション位置変更スライダー
		/// </summary>
        public Slider				MoviePositionSlider;
		/// <summary>
		/// Startボタン
		/// </summary>
        public System.Windows.Controls.Button	StartButton;
		/// <summary>
		/// 巻き戻しボタン
		/// </summary>
        public System.Windows.Controls.Primitives.RepeatButton	PrevButton;
		/// <summary>
		/// 再生ボタン
		/// </summary>
        public System.Windows.Controls.Button	PlayButton;
		/// <summary>
		/// 早送りボタン
		/// </summary>
        public System.Windows.Controls.Primitives.RepeatButton	FFButton;
		/// <summary>
		/// ミュートボタン
		/// </summary>
        public System.Windows.Controls.Primitives.ToggleButton		MuteVolumeButton;
		/// <summary>
		/// ボリューム変更スライダー
		/// </summary>
        public Slider				VolumeSlider;
		/// <summary>
		/// マックスボリュームボタン
		/// </summary>
        public System.Windows.Controls.Button	MaxVolumeButton;
		/// <summary>
		/// 高速動画コントロール
		/// </summary>
		public HighSpeedMovieControl	HighSpeedMovie;
        #endregion
	}


	/// <summary>
	/// アイコンコントロール束ね
	/// </summary>
    public class IconControls
    {
		/// <summary>
		/// DPOFアイコン
		/// </summary>
		public Image			ImageDPOF;
		/// <summary>
		/// 未転送アイコン
		/// </summary>
		public Image			ImageUntransfer;
		/// <summary>
		/// プロテクトアイコン
		/// </summary>
		public Image			ImageProtect;
		/// <summary>
		/// 音声アイコン
		/// </summary>
		public Image			ImageMusic;
		/// <summary>
		/// RAWアイコン
		/// </summary>
        public Image			ImageRaw;
		/// <summary>
		/// 動画アイコン
		/// </summary>
        public Image			ImageMovie;
		/// <summary>
		/// 高速動画アイコン
		/// </summary>
		public Image			ImageHighSpeedMovie;
		/// <summary>
		/// メモ動画アイコン
		/// </summary>
        public Image			ImageMovieDigest;
		/// <summary>
		/// RAW+アイコン
		/// </summary>
        public Image			ImageRawJpg;
		/// <summary>
		/// 軽減アイコン
		/// </summary>
		public Image			ImageReduction;
		/// <summary>
		/// 合成アイコン
		/// </summary>
		public Image			ImageStitch;
		/// <summary>
		/// 不可アイコン
		/// </summary>
		public Image			ImageCannot;
	}

	/// <summary>
	/// プレビュー データ（静止画／動画）
	/// </summary>
	public class PreviewData
	{
		private bool							m_isImageSet;
		private BitmapImage						m_DispData;
		private Size							m_DispSize;
		private double							m_DispRotate;
		private FileKindType					m_DispType;

        #region プロパティ
		/// <summary>
		/// 画像をセットしているか
		/// </summary>
		public bool IsImageSet
		{
			get { return m_isImageSet; }
			set { m_isImageSet = value; }
		}

		/// <summary>
		/// プレビュー表示データ（静止画用）
		/// </summary>
		public BitmapImage DispData
		{
			get { return( m_DispData ); }
			set { m_DispData = value; }
		}

		/// <summary>
		/// プレビュー表示サイズ
		/// </summary>
		public Size DispSize
		{
			get { return( m_DispSize ); }
			set { m_DispSize = value; }
		}

		/// <summary>
		/// プレビュー表示タイプ
		/// </summary>
		public FileKindType DispType
		{
			get { return( m_DispType ); }
		}

		/// <summary>
		/// プレビュー表示角度
		/// </summary>
		public double DispRotate
		{
			get { return( m_DispRotate ); }
			set { m_DispRotate = value; }
		}
        #endregion

        #region 構築／消滅
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dispType">FileKindType=このプレビューの表示タイプ</param>
		public PreviewData( FileKindType dispType )
		{
			m_DispType = dispType;

			m_DispSize = new Size();
			m_DispRotate = 0.0d;
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~PreviewData()
		{
			m_DispData = null;
		}
        #endregion
    }

	/// <summary>
	/// プレビューアイコン情報
	/// </summary>
	public class PreviewIconInfo
	{
		private FileKindType	m_fileType;
		private bool			m_isDPOF;
		private bool			m_isUntransfer;
		private bool			m_isProtect;
		private bool			m_isMusic;
		private bool			m_isReduction;
		private bool			m_isStitch;
		private bool			m_isCannot;

		#region プロパティ
		/// <summary>
		/// ファイルタイプ
		/// </summary>
		public FileKindType fileType
		{
			get{ return m_fileType; }
		}

		/// <summary>
		/// DPOF情報他
		/// </summary>
		public bool isDPOF
		{
			get{ return m_isDPOF; }
			set{ m_isDPOF = value; }
		}

		/// <summary>
		/// 未転送情報
		/// </summary>
		public bool isUntransfer
		{
			get{ return m_isUntransfer; }
			set{ m_isUntransfer = value; }
		}

		/// <summary>
		/// プロテクト情報
		/// </summary>
		public bool isProtect
		{
			get{ return m_isProtect; }
			set{ m_isProtect = value; }
		}

		/// <summary>
		/// 音声付き静止画ファイルか
		/// </summary>
		public bool isMusic
		{
			get{ return m_isMusic; }
			set{ m_isMusic = value; }
		}

		/// <summary>
		/// 軽減プレビューか
		/// </summary>
		public bool isReduction
		{
			get{ return m_isReduction; }
			set{ m_isReduction = value; }
		}

		/// <summary>
		/// 合成プレビューか
		/// </summary>
		public bool isStitch
		{
			get{ return m_isStitch; }
			set{ m_isStitch = value; }
		}

		/// <summary>
		/// 表示アイコンの変更／取消
		/// </summary>
		public bool isCannot
		{
			get{ return m_isCannot; }
			set{ m_isCannot = value; }
		}
        #endregion

        #region 構築／消滅
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="fileType">FileKindType=ファイルタイプ（静止画／動画）</param>
		public PreviewIconInfo( FileKindType fileType )
		{
			m_fileType = fileType;
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~PreviewIconInfo()
		{
		}
        #endregion
	}

	/// <summary>
	/// プレビューデータ管理用
	/// </summary>
	public class PreviewDataInfo
	{
		private string					m_strName;
		private PreviewIconInfo			m_iconInfo;
		private DateTime				m_captureDate;

		#region プロパティ
		/// <summary>
		/// プレビューのファイル名
		/// </summary>
		public string Name
		{
			get{ return m_strName; }
			set
			{
				m_strName = value;
				if( m_strName == null )
				{
					m_strName = String.Empty;
				}
			}
		}

		/// <summary>
		/// プレビュー表示しているファイルの撮影日時
		/// </summary>
		public DateTime CaptureDate
		{
			get{ return m_captureDate; }
			set{ m_captureDate = value; }
		}

		/// <summary>
		/// アイコン情報
		/// </summary>
		public PreviewIconInfo IconInfo
		{
			get{ return m_iconInfo; }
			set{ m_iconInfo = value; }
		}
        #endregion

        #region 構築／消滅
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PreviewDataInfo()
		{
			m_strName = String.Empty;
			m_captureDate = DateTime.MinValue;
			m_iconInfo = new PreviewIconInfo( FileKindType.Image );
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~PreviewDataInfo()
		{
			m_iconInfo = null;
		}
        #endregion
	}
}
