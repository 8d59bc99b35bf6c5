/*
 * Holds a thumbnail image together with its rotation angle, and provides the print preview
 * thumbnail strip: a clipped canvas pane above a horizontal scroll bar. The constructor wires two
 * handlers once the XAML elements exist. A left click anywhere in the pane moves keyboard focus to
 * this control, and the scroll bar's context menu is suppressed. Callers get a
 * MicroThumbViewer_Controller through an out parameter, and every call builds a new one around
 * this control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// 微縮画像を保持する内部クラス
    /// </summary>
    public class MicroThumbDataWk
    {
        /// <summary>
        /// クラスの生成
        /// </summary>
        /// <param name="bmpImg">BMP画像</param>
        /// <param name="rotateAngle">回転角度</param>
        public MicroThumbDataWk(BitmapImage bmpImg, double rotateAngle)
        {
            // Both values are set only here and are exposed read-only, so an instance never
            // changes after it is built.
            m_bmpImg = bmpImg;
            m_rotateAngle = rotateAngle;
        }

        /// <summary>
        /// BMP画像を取得する
        /// </summary>
        public BitmapImage BmpImage { get { return m_bmpImg; } }
        /// <summary>
        /// 回転角度を取得する
        /// </summary>
        public double ThumbAngle { get { return m_rotateAngle; } }

        /// <summary>
        /// BMP画像
        /// </summary>
        private BitmapImage m_bmpImg;
        /// <summary>
        /// 回転角度
        /// </summary>
        private double m_rotateAngle;

    }

    /// <summary>
    /// 印刷プレビューサムネイルリストUserControl
    /// </summary>
    public partial class PreviewThumbnailListBox : UserControl
    {
        /// <summary>
        /// クラスの生成
        /// </summary>
        public PreviewThumbnailListBox()
        {
            // This must run before the handlers are hooked up, because it assigns the named pane
            // and scroll bar fields they use. The pane uses the tunnelling Preview event so focus
            // moves before any child handles the click. The handler leaves Handled unset, so the
            // click still reaches the children.
            InitializeComponent();

            // MouseLeft button
            v_MiniThumbnailListPane.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(v_MiniThumbnailListPane_PreviewMouseLeftButtonDown);
            // ContextMenu抑止
            v_PreviewThumbnailScrollBar.ContextMenuOpening += new System.Windows.Controls.ContextMenuEventHandler(v_PreviewThumbnailScrollBar_ContextMenuOpening);
        }


        #region Event Handler
        /// <summary>
        /// サムネイル（ミニ画像）クリック
        /// </summary>
        /// <param name="sender">イベント発信者</param>
        /// <param name="e">イベント情報</param>
        private void v_MiniThumbnailListPane_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 自身にフォーカスを移動させる
            this.Focus();
        }

        /// <summary>
        /// スクロールバー ContextMenu抑止
        /// </summary>
        /// <param name="sender">イベント発信者</param>
        /// <param name="e">イベント情報</param>
        private void v_PreviewThumbnailScrollBar_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            // Marking the event handled stops the scroll bar's built-in context menu from opening.
            e.Handled = true;
        }

        #endregion

        /// <summary>
        /// 再生操作クラスのインターフェイスを供給する
        /// </summary>
        /// <param name="microThumbViewer_Controller">MicroThumbViewer_Controllerを供給する</param>
        public void GetMicroThumbViewer_Controller(out MicroThumbViewer_Controller microThumbViewer_Controller)
        {
            // 生成して引渡す
            microThumbViewer_Controller = new MicroThumbViewer_Controller(this);
        }
    }
}
