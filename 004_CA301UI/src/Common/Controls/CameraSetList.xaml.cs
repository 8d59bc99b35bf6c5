/*
 * One customization set entry. It holds up to five file streams, the start image and four sounds,
 * chosen by KIND. It shows the set name, and in the MYCAMERA modes it shows the matching numbered
 * icon. The start image is decoded into a thumbnail, and its size recorded, only when
 * ChangeListView runs, so a newly set image appears after the next mode change. The getters either
 * copy a stream's bytes into a MemoryStream or hand back the stored FileStream itself, rewound.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// CameraSetList.xaml の相互作用ロジック
    /// </summary>
    public partial class CameraSetList : UserControl
    {
        #region Enums
        /// <summary>
        /// ビューモード定義
        /// </summary>
        public enum MODE
        {
            /// <summary>
            /// NORMAL hides the icon pane. MYCAMERA1 to MYCAMERA3 each show only the icon with the
            /// same number.
            /// </summary>
            NORMAL = 0,
            MYCAMERA1,
            MYCAMERA2,
            MYCAMERA3
        }

        /// <summary>
        /// Selects which of the five stream fields the getters and the setter use. For any value
        /// not listed they do nothing.
        /// </summary>
        public enum KIND : uint
        {
            START_IMAGE = 0,
            START_SOUND,
            SHUTTER_SOUND,
            OPERATION_SOUND,
            SELFTIMER_SOUND,
        }
        #endregion

        #region Fields

        /// <summary>
        /// 選択状態フィールド
        /// </summary>
        private MODE m_viewMode;

        /// <summary>
        /// 設定名
        /// </summary>
        private string m_cameraSetName = string.Empty;

        /// <summary>
        /// These are held by reference; the control never opens or closes them. Each is null until
        /// SetCameraSetData gives it a stream.
        /// </summary>
        private FileStream m_startImageStream = null;

        private FileStream m_startSoundStream = null;

        private FileStream m_shutterSoundStream = null;

        private FileStream m_operationSoundStream = null;

        private FileStream m_selfTimerSoundStream = null;

        /// <summary>
        /// Filled from the decoded start image by _DrawThumbnailImage. They stay 0 until a
        /// thumbnail has been decoded and keep their last values if a later decode fails.
        /// </summary>
        private double m_width = 0;
        private double m_height = 0;

        #endregion

        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CameraSetList()
        {
            InitializeComponent();
            // No start image is set at construction, so this only collapses the icon pane.
            this.ChangeListView(MODE.NORMAL);
        }

        #endregion

        #region Methods

        /// <summary>
        /// 選択状態による表示変更処理
        /// </summary>
        /// <param name="viewMode"></param>
        public void ChangeListView(MODE viewMode)
        {
            this.m_viewMode = viewMode;

            // Every mode redraws the thumbnail first, which is how a start image set after
            // construction gets shown. A value not listed changes nothing on screen but is still
            // stored in m_viewMode.
            switch (this.m_viewMode)
            {
                case MODE.NORMAL:
                    this._DrawThumbnailImage();
                    this.v_MyCameraIconPane.Visibility = Visibility.Collapsed;
                    break;
                case MODE.MYCAMERA1:
                    this._DrawThumbnailImage();
                    this.v_MyCameraIconPane.Visibility = Visibility.Visible;
                    this.v_MyCamera1IconImage.Visibility = Visibility.Visible;
                    this.v_MyCamera2IconImage.Visibility = Visibility.Collapsed;
                    this.v_MyCamera3IconImage.Visibility = Visibility.Collapsed;
                    break;
                case MODE.MYCAMERA2:
                    this._DrawThumbnailImage();
                    this.v_MyCameraIconPane.Visibility = Visibility.Visible;
                    this.v_MyCamera1IconImage.Visibility = Visibility.Collapsed;
                    this.v_MyCamera2IconImage.Visibility = Visibility.Visible;
                    this.v_MyCamera3IconImage.Visibility = Visibility.Collapsed;
                    break;
                case MODE.MYCAMERA3:
                    this._DrawThumbnailImage();
                    this.v_MyCameraIconPane.Visibility = Visibility.Visible;
                    this.v_MyCamera1IconImage.Visibility = Visibility.Collapsed;
                    this.v_MyCamera2IconImage.Visibility = Visibility.Collapsed;
                    this.v_MyCamera3IconImage.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        public string CameraSetName
        {
            get { return m_cameraSetName; }
        }

        public double StartImageWidth
        {
            get { return m_width; }
        }

        public double StartImageHeight
        {
            get { return m_height; }
        }

        /// <summary>
        /// Copies the whole stream, from position 0, into a new array and wraps it. For example, a
        /// 3000-byte sound file gives a 3000-byte MemoryStream that does not depend on the file.
        /// The FileStream is left positioned after the bytes read. stream stays null when that slot
        /// is empty or kind is not listed.
        /// </summary>
        public void GetCameraSetData(KIND kind, out   MemoryStream stream)
        {
            stream = null;
            byte[] streamData = null;

            switch (kind)
            {
                case KIND.START_IMAGE:
                    if (m_startImageStream == null)
                    {
                        return;
                    }
                    streamData = new byte[m_startImageStream.Length];
                    m_startImageStream.Seek(0, SeekOrigin.Begin);
                    m_startImageStream.Read(streamData, 0, streamData.Length);
                    break;
                case KIND.START_SOUND:
                    if (m_startSoundStream == null)
                    {
                        return;
                    }
                    streamData = new byte[m_startSoundStream.Length];
                    m_startSoundStream.Seek(0, SeekOrigin.Begin);
                    m_startSoundStream.Read(streamData, 0, streamData.Length);
                    break;
                case KIND.SHUTTER_SOUND:
                    if (m_shutterSoundStream == null)
                    {
                        return;
                    }
                    streamData = new byte[m_shutterSoundStream.Length];
                    m_shutterSoundStream.Seek(0, SeekOrigin.Begin);
                    m_shutterSoundStream.Read(streamData, 0, streamData.Length);
                    break;
                case KIND.OPERATION_SOUND:
                    if (m_operationSoundStream == null)
                    {
                        return;
                    }
                    streamData = new byte[m_operationSoundStream.Length];
                    m_operationSoundStream.Seek(0, SeekOrigin.Begin);
                    m_operationSoundStream.Read(streamData, 0, streamData.Length);
                    break;
                case KIND.SELFTIMER_SOUND:
                    if (m_selfTimerSoundStream == null)
                    {
                        return;
                    }
                    streamData = new byte[m_selfTimerSoundStream.Length];
                    m_selfTimerSoundStream.Seek(0, SeekOrigin.Begin);
                    m_selfTimerSoundStream.Read(streamData, 0, streamData.Length);
                    break;
                default:
                    return;
            }

            stream = new MemoryStream(streamData);
        }

        /// <summary>
        /// Returns the stored FileStream itself, not a copy, rewound to 0, so the caller shares its
        /// position and lifetime with this control. stream is null when the slot is empty, the
        /// stream cannot seek (a closed FileStream reports this too), or kind is not listed.
        /// </summary>
        public void GetCameraSetData(KIND kind, out FileStream stream)
        {
            stream = null;

            switch (kind)
            {
                case KIND.START_IMAGE:
                    if (m_startImageStream == null)
                    {
                        return;
                    }
                    if (!m_startImageStream.CanSeek)
                    {
                        return;
                    }
                    m_startImageStream.Seek(0, SeekOrigin.Begin);
                    stream = m_startImageStream;
                    break;
                case KIND.START_SOUND:
                    if (m_startSoundStream == null)
                    {
                        return;
                    }
                    if (!m_startSoundStream.CanSeek)
                 {
                    return;
                    }
                    m_startSoundStream.Seek(0, SeekOrigin.Begin);
                    stream = m_startSoundStream;
                    break;
                case KIND.SHUTTER_SOUND:
                    if (m_shutterSoundStream == null)
                    {
                        return;
                    }
                    if (!m_shutterSoundStream.CanSeek)
                    {
                        return;
                    }
                    m_shutterSoundStream.Seek(0, SeekOrigin.Begin);
                    stream = m_shutterSoundStream;
                    break;
                case KIND.OPERATION_SOUND:
                    if (m_operationSoundStream == null)
                    {
                        return;
                    }
                    if (!m_operationSoundStream.CanSeek)
                 {
                    return;
                    }
                    m_operationSoundStream.Seek(0, SeekOrigin.Begin);
                    stream = m_operationSoundStream;
                    break;
                case KIND.SELFTIMER_SOUND:
                    if (m_selfTimerSoundStream == null)
                    {
                        return;
                    }
                    if (!m_selfTimerSoundStream.CanSeek)
                    {
                        return;
                    }
                    m_selfTimerSoundStream.Seek(0, SeekOrigin.Begin);
                    stream = m_selfTimerSoundStream;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Stores the reference as given, replacing any earlier stream of that kind without closing
        /// it. Passing null empties the slot, and the getters then return null. The thumbnail is
        /// not redrawn here.
        /// </summary>
        public void SetCameraSetData(FileStream fileStream, KIND kind)
        {
            switch (kind)
            {
                case KIND.START_IMAGE:
                    this.m_startImageStream = fileStream;
                    break;
                case KIND.START_SOUND:
                    this.m_startSoundStream = fileStream;
                    break;
                case KIND.SHUTTER_SOUND:
                    this.m_shutterSoundStream = fileStream;
                    break;
                case KIND.OPERATION_SOUND:
                    this.m_operationSoundStream = fileStream;
                    break;
                case KIND.SELFTIMER_SOUND:
                    this.m_selfTimerSoundStream = fileStream;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Stores the name for CameraSetName and shows it in the label at once.
        /// </summary>
        public void SetCameraSetName(string setName)
        {
            m_cameraSetName = setName;
            this.v_CameraSetNameLabel.Text = m_cameraSetName;
        }

        /// <summary>
        /// Copies the image into memory so the BitmapImage does not read from the shared
        /// FileStream. The FileStream is left positioned after the bytes read.
        /// </summary>
        private void _DrawThumbnailImage()
        {
            if (this.m_startImageStream == null)
            {
                return;
            }

            byte[] imageData = new byte[m_startImageStream.Length];
            m_startImageStream.Seek(0, SeekOrigin.Begin);
            m_startImageStream.Read(imageData, 0, imageData.Length);

            MemoryStream stream = new MemoryStream(imageData);

            BitmapImage imageSource = new BitmapImage();
            // A stream that cannot be decoded makes EndInit throw. The catch clears the thumbnail
            // and the size, so no stale image is reported.
            try
            {
                imageSource.BeginInit();
                imageSource.StreamSource = stream;
                imageSource.EndInit();
            }
            catch
            {
                this.m_width = 0;
                this.m_height = 0;
                this.v_CameraSetThumbnailImage.Source = null;
                return;
            }

            // Width and Height are in the device-independent units that WPF reports for the
            // decoded image.
            this.m_width = imageSource.Width;
            this.m_height = imageSource.Height;

            this.v_CameraSetThumbnailImage.Source = imageSource;
        }
        #endregion
    }
}
