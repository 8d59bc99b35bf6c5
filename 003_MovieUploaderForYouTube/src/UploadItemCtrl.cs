/*
 * Shows one video entry as a black 270x92 tile with a thumbnail, title, file name, capture date,
 * size, playback time and status icon, and passes input from every child control on to whatever
 * hosts the tile. Each child label or picture box has its own MouseDown, PreviewKeyDown,
 * MouseHover and MouseLeave handler, wired in InitializeComponent, and each handler only re-raises
 * the matching Item...Event, so a subscriber attaches once per item instead of once per child. The
 * control paints itself with double buffering and draws a half-transparent gray line along its
 * bottom edge as a separator. The child controls are exposed as properties so their text and
 * images can be set from outside.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using MovieUploaderForYouTube.UserClass;

namespace MovieUploaderForYouTube
{
    public partial class UploadItemCtrl : UserControl
    {
        /// <summary>
        /// Stored and returned by IsEnable only; nothing in this class reads it, so it changes
        /// neither painting nor input forwarding.
        /// </summary>
        private bool m_isEnable = true;

        /// <summary>
        /// 枠線カラー
        /// </summary>
        private readonly Color ITEM_LINE_COLOR = Color.FromArgb(128, 204, 204, 204);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UploadItemCtrl()
        {
            // Must run first, because it creates the child controls and attaches every child
            // handler below.
            InitializeComponent();

            //ビットマップバッファの設定
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);  //ダブルバッファ
            SetStyle(ControlStyles.UserPaint, true);              //コントロール自身で描画する
            // With the two styles above, all painting happens in one buffered Paint pass, so the
            // separator drawn in UploadItemCtrl_Paint does not flicker when the list redraws.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);   //背景消去メッセージを無視する
        }


        /// <summary>
        /// マウスダウンイベント関連
        /// </summary>
        public event ItemMouseDownEventHandler ItemMouseDownEvent;
        /// <summary>
        /// Raised for a button press anywhere on the tile, and every MouseDown handler passes the
        /// item itself as sender, so a subscriber always receives the UploadItemCtrl.
        /// </summary>
        public delegate void ItemMouseDownEventHandler(object sender, MouseEventArgs e);

        /// <summary>
        /// キープレスイベント関連
        /// </summary>
        public event ItemPreviewKeyDownEventHandler ItemPreviewKeyDownEvent;
        /// <summary>
        /// Unlike ItemMouseDownEvent, the sender here is whichever control had focus, for example
        /// the title label, and not necessarily the item.
        /// </summary>
        public delegate void ItemPreviewKeyDownEventHandler(object sender, PreviewKeyDownEventArgs e);

        /// <summary>
        /// マウスホバーイベント関連
        /// </summary>
        public event ItemMouseHoverEventHandler ItemMouseHoverEvent;
        /// <summary>
        /// The sender is the hovered child, such as the thumbnail PictureBox inside panel1, and not
        /// the item.
        /// </summary>
        public delegate void ItemMouseHoverEventHandler(object sender, EventArgs e);

        /// <summary>
        /// マウスリーブイベント関連
        /// </summary>
        public event ItemMouseLeaveEventHandler ItemMouseLeaveEvent;
        /// <summary>
        /// Uses the same sender rule as hover. In Windows Forms, moving the pointer from the tile
        /// background onto a child label raises the item's own MouseLeave, so subscribers can see a
        /// leave while the pointer is still over the tile.
        /// </summary>
        public delegate void ItemMouseLeaveEventHandler(object sender, EventArgs e);


        #region プロパティ
        /// <summary>
        /// A plain flag kept apart from Control.Enabled, which this property never changes.
        /// </summary>
        public bool IsEnable
        {
            get { return m_isEnable; }
            set { m_isEnable = value; }
        }

        /// <summary>
        /// サムネイル プロパティ
        /// </summary>
        public PictureBox Thumb
        {
            // The setters in this region replace only the field reference; the control that
            // InitializeComponent added to Controls stays on screen and keeps its event wiring.
            get { return tumb; }
            set { tumb = value; }
        }

        /// <summary>
        /// サムネイルパネル プロパティ
        /// </summary>
        public Panel ThumbPanel
        {
            // panel1 is a white 64x64 frame, and the 62x62 thumbnail sits inside it at (1,1),
            // which leaves a white border one pixel wide.
            get { return panel1; }
            set { panel1 = value; }
        }

        /// <summary>
        /// ファイル名 プロパティ
        /// </summary>
        public Label FileName
        {
            get { return filename; }
            set { filename = value; }
        }

        /// <summary>
        /// タイトル プロパティ
        /// </summary>
        public Label Tiltle
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// ステータスアイコン プロパティ
        /// </summary>
        public PictureBox StatusIcon
        {
            get { return statusIcon; }
            set { statusIcon = value; }
        }

        /// <summary>
        /// 再生時間 プロパティ
        /// </summary>
        public Label PlayBackTime
        {
            get { return playbacktime; }
            set { playbacktime = value; }
        }

        /// <summary>
        /// ファイルサイズ プロパティ
        /// </summary>
        public Label FileSize
        {
            get { return filesize; }
            set { filesize = value; }
        }

        /// <summary>
        /// 撮影日時 プロパティ
        /// </summary>
        public Label CaptureDate
        {
            get { return capdate; }
            set { capdate = value; }
        }
        #endregion


        /// <summary>
        /// コントロール描画
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">コントロール描画イベント</param>
        private void UploadItemCtrl_Paint(object sender, PaintEventArgs e)
        {
            //枠線表示
            using (Pen pen = new Pen(ITEM_LINE_COLOR, 2))
            {
                e.Graphics.DrawLine(pen, new Point(0, ClientRectangle.Bottom), new Point(ClientRectangle.Width, ClientRectangle.Bottom));
            }
        }


        #region マウス押下
        /// <summary>
        /// Handles presses on the tile background, so sender here is already the item.
        /// </summary>
        private void UploadItemCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            // The event is invoked directly, so at least one handler must be attached before the
            // item receives a mouse press.
            this.ItemMouseDownEvent(sender, e);
        }

        private void tumb_MouseDown(object sender, MouseEventArgs e)
        {
            // Passes this rather than the PictureBox so the subscriber gets the item, but e still
            // holds coordinates relative to the thumbnail and not to the tile.
            this.ItemMouseDownEvent(this, e);
        }

        private void title_MouseDown(object sender, MouseEventArgs e)
        {
            this.ItemMouseDownEvent(this, e);
        }

        private void statusIcon_MouseDown(object sender, MouseEventArgs e)
        {
            this.ItemMouseDownEvent(this, e);
        }

        private void playbacktime_MouseDown(object sender, MouseEventArgs e)
        {
            this.ItemMouseDownEvent(this, e);
        }

        private void filesize_MouseDown(object sender, MouseEventArgs e)
        {
            this.ItemMouseDownEvent(this, e);
        }

        private void filename_MouseDown(object sender, MouseEventArgs e)
        {
            this.ItemMouseDownEvent(this, e);
        }

        private void capdate_MouseDown(object sender, MouseEventArgs e)
        {
            this.ItemMouseDownEvent(this, e);
        }
        #endregion


        #region キープレス
        /// <summary>
        /// The key, hover and leave handlers below forward sender unchanged, so the sender a
        /// subscriber sees depends on which control raised the event.
        /// </summary>
        private void UploadItemCtrl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.ItemPreviewKeyDownEvent(sender, e);
        }

        private void tumb_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.ItemPreviewKeyDownEvent(sender, e);
        }

        private void playbacktime_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.ItemPreviewKeyDownEvent(sender, e);
        }

        private void title_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.ItemPreviewKeyDownEvent(sender, e);
        }

        private void filename_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.ItemPreviewKeyDownEvent(sender, e);
        }

        private void capdate_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.ItemPreviewKeyDownEvent(sender, e);
        }

        private void filesize_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.ItemPreviewKeyDownEvent(sender, e);
        }

        private void statusIcon_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.ItemPreviewKeyDownEvent(sender, e);
        }
        #endregion


        #region マウスホバー
        private void UploadItemCtrl_MouseHover(object sender, EventArgs e)
        {
            this.ItemMouseHoverEvent(sender, e);
        }

        private void tumb_MouseHover(object sender, EventArgs e)
        {
            this.ItemMouseHoverEvent(sender, e);
        }

        private void playbacktime_MouseHover(object sender, EventArgs e)
        {
            this.ItemMouseHoverEvent(sender, e);
        }

        private void title_MouseHover(object sender, EventArgs e)
        {
            this.ItemMouseHoverEvent(sender, e);
        }

        private void filename_MouseHover(object sender, EventArgs e)
        {
            this.ItemMouseHoverEvent(sender, e);
        }

        private void capdate_MouseHover(object sender, EventArgs e)
        {
            this.ItemMouseHoverEvent(sender, e);
        }

        private void filesize_MouseHover(object sender, EventArgs e)
        {
            this.ItemMouseHoverEvent(sender, e);
        }

        private void statusIcon_MouseHover(object sender, EventArgs e)
        {
            this.ItemMouseHoverEvent(sender, e);
        }
        #endregion


        #region マウスリーブ
        private void UploadItemCtrl_MouseLeave(object sender, EventArgs e)
        {
            this.ItemMouseLeaveEvent(sender, e);
        }

        private void tumb_MouseLeave(object sender, EventArgs e)
        {
            this.ItemMouseLeaveEvent(sender, e);
        }

        private void playbacktime_MouseLeave(object sender, EventArgs e)
        {
            this.ItemMouseLeaveEvent(sender, e);
        }

        private void title_MouseLeave(object sender, EventArgs e)
        {
            this.ItemMouseLeaveEvent(sender, e);
        }

        private void filename_MouseLeave(object sender, EventArgs e)
        {
            this.ItemMouseLeaveEvent(sender, e);
        }

        private void capdate_MouseLeave(object sender, EventArgs e)
        {
            this.ItemMouseLeaveEvent(sender, e);
        }

        private void filesize_MouseLeave(object sender, EventArgs e)
        {
            this.ItemMouseLeaveEvent(sender, e);
        }

        private void statusIcon_MouseLeave(object sender, EventArgs e)
        {
            this.ItemMouseLeaveEvent(sender, e);
        }
        #endregion
    }
}
