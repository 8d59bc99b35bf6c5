/*
 * Shows the name and thumbnail of a start image held as an open FileStream, and in the MYCAMERA
 * modes a matching camera icon. SetStartImageData only stores the stream, so ChangeListView must
 * run afterwards to refresh the label, the thumbnail and the cached width and height. The name and
 * size properties report what the last ChangeListView read, not the last stream that was set. The
 * two GetStartImageData overloads both rewind the stream: one returns an in-memory copy, the other
 * hands back the same FileStream instance.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// StartImageList.xaml の相互作用ロジック
    /// </summary>
    public partial class StartImageList : UserControl
    {
        /// <summary>
        /// 表示モード
        /// </summary>
        public enum MODE
        {
            /// <summary>
            /// NORMAL collapses the camera icon pane; each MYCAMERAn shows the pane with only icon
            /// n visible and shortens the displayed name to drop its extension.
            /// </summary>
            NORMAL,
            MYCAMERA1,
            MYCAMERA2,
            MYCAMERA3
        }

        // 現在のモード
        MODE m_viewMode;

        /// <summary>
        /// スタート画像名
        /// </summary>
        string m_startImageName = string.Empty;

        /// <summary>
        /// スタート画像ストリーム
        /// </summary>
        FileStream m_startImageStream = null;

        /// <summary>
        /// スタート画像幅
        /// </summary>
        double m_width;

        /// <summary>
        /// スタート画像高さ
        /// </summary>
        double m_height;

        public StartImageList()
        {
            this.InitializeComponent();

            // With no stream set yet, this sets the label to the empty-data resource string and
            // collapses the icon pane; the thumbnail is left untouched.
            ChangeListView(MODE.NORMAL);
        }

        /// <summary>
        /// 指定したリストビューに変更
        /// </summary>
        /// <param name="viewMode">リストビューモード</param>
        public void ChangeListView(MODE viewMode)
        {
            // The mode is stored before _SetStartImageName runs, because that method reads
            // m_viewMode to choose between the full file name and the name without extension.
            m_viewMode = viewMode;

            switch (m_viewMode)
            {
                case MODE.NORMAL:
                    // The name is set before the thumbnail is drawn; both steps handle a null
                    // stream on their own, so every mode can call them unconditionally.
                    _SetStartImageName();
                    _DrawThumbnailImage();
                    v_MyCameraIconPane.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case MODE.MYCAMERA1:
                    _SetStartImageName();
                    _DrawThumbnailImage();
                    v_MyCameraIconPane.Visibility = System.Windows.Visibility.Visible;
                    v_MyCamera1IconImage.Visibility = System.Windows.Visibility.Visible;
                    v_MyCamera2IconImage.Visibility = System.Windows.Visibility.Collapsed;
                    v_MyCamera3IconImage.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case MODE.MYCAMERA2:
                    _SetStartImageName();
                    _DrawThumbnailImage();
                    v_MyCameraIconPane.Visibility = System.Windows.Visibility.Visible;
                    v_MyCamera1IconImage.Visibility = System.Windows.Visibility.Collapsed;
                    v_MyCamera2IconImage.Visibility = System.Windows.Visibility.Visible;
                    v_MyCamera3IconImage.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case MODE.MYCAMERA3:
                    _SetStartImageName();
                    _DrawThumbnailImage();
                    v_MyCameraIconPane.Visibility = System.Windows.Visibility.Visible;
                    v_MyCamera1IconImage.Visibility = System.Windows.Visibility.Collapsed;
                    v_MyCamera2IconImage.Visibility = System.Windows.Visibility.Collapsed;
                    v_MyCamera3IconImage.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// スタート画像名取得
        /// </summary>
        public string StartImageName
        {
            // Holds the empty-data resource string when no stream was set at the last
            // ChangeListView.
            get { return m_startImageName; }
        }

        /// <summary>
        /// スタート画像幅取得
        /// </summary>
        public double StartImageWidth
        {
            // Taken from BitmapImage.Width after the last successful decode; 0 before any decode
            // and after a failed one.
            get { return m_width; }
        }

        /// <summary>
        /// スタート画像高さ取得
        /// </summary>
        public double StartImageHeight
        {
            get { return m_height; }
        }

        /// <summary>
        /// ストリーム取得
        /// </summary>
        /// <param name="stream">ストリーム</param>
        public void GetStartImageData(out MemoryStream stream)
        {
            // Callers get null when no stream has been set.
            stream = null;

            if (m_startImageStream == null)
            {
                return;
            }

            // The whole FileStream is read into a new array, so the returned MemoryStream is
            // independent and starts at position 0, while the FileStream's position is left
            // wherever the read stopped.
            byte[] data = new byte[m_startImageStream.Length];
            m_startImageStream.Seek(0, SeekOrigin.Begin);
            m_startImageStream.Read(data, 0, data.Length);

            stream = new MemoryStream(data);
        }

        /// <summary>
        /// FileStream取得
        /// </summary>
        /// <param name="stream">ストリーム</param>
        public void GetStartImageData(out FileStream stream)
        {
            stream = null;

            if (m_startImageStream == null)
            {
                return;
            }

            // This rewinds and returns the stored instance itself, so whatever the caller does to
            // it, such as reading or disposing, also affects later reads by this control.
            m_startImageStream.Seek(0, SeekOrigin.Begin);

            stream = m_startImageStream;
        }

        /// <summary>
        /// FileStreamセット
        /// </summary>
        /// <param name="fileStream">FileStream</param>
        public void SetStartImageData(FileStream fileStream)
        {
            // Passing null makes later calls treat the control as holding no image.
            m_startImageStream = fileStream;
        }

        /// <summary>
        /// サムネイル描画
        /// </summary>
        private void _DrawThumbnailImage()
        {
            if (m_startImageStream == null)
            {
                return;
            }

            // The file bytes are copied into memory so that BitmapImage decodes from a
            // MemoryStream instead of reading the shared FileStream.
            byte[] data = new byte[m_startImageStream.Length];
            m_startImageStream.Seek(0, SeekOrigin.Begin);
            m_startImageStream.Read(data, 0, data.Length);

            MemoryStream memoryStream = new MemoryStream(data);

            BitmapImage bitmapImage = new BitmapImage();

            try
            {
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.EndInit();
            }
            catch
            {
                // Any decode failure resets the cached size to 0x0 and clears the thumbnail
                // instead of throwing.
                m_width = 0;
                m_height = 0;
                v_StartImageThumbnailImage.Source = null;
                return;
            }

            m_width = bitmapImage.Width;
            m_height = bitmapImage.Height;
            v_StartImageThumbnailImage.Source = bitmapImage as ImageSource;
        }

        /// <summary>
        /// スタート画像名設定
        /// </summary>
        private void _SetStartImageName()
        {
            if (m_startImageStream == null)
            {
                m_startImageName = Application.Current.FindResource("v49xx_v_Label_CustomizeData-Empty_str") as string;
                v_StartImageNameLabel.Text = m_startImageName;
                return;
            }
            
            if (m_viewMode == MODE.NORMAL)
            {
                // Example: a stream named "C:\img\start.jpg" gives "start.jpg" in NORMAL and
                // "start" in any MYCAMERA mode.
                m_startImageName = Path.GetFileName(m_startImageStream.Name);
            }
            else
            {
                m_startImageName = Path.GetFileNameWithoutExtension(m_startImageStream.Name);
            }

            v_StartImageNameLabel.Text = m_startImageName;
        }
    }
}
