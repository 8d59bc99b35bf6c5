/*
 * Defines a panel that paints its own background as a two-colour linear gradient and can draw a
 * dashed or solid border with rounded corners. Colour and border settings live in private fields.
 * Every property setter calls Invalidate, so each change leads to a full repaint through OnPaint.
 * The two background colours fall back to the parent's colour until they are explicitly set, and
 * the ShouldSerialize and Reset methods let the Windows Forms designer tell set colours from
 * defaults. OnPaintBackground skips the base erase unless parent pixels must show through: at
 * rounded corners or where a colour is transparent. OnPaint fills either the whole client area or
 * a rounded path built from the corner style and curvature.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Text;

namespace MovieUploaderForYouTube {
    #region ArcPanel クラス
    /// <summary>
    /// ArcPanel コントロールはコンポーネントの背景色のグラデーション表示と
    /// 角を丸くする機能をもったコントロールです。
    /// 角を丸くする機能を使用した場合、角を丸くしている部分は背景色では
    /// なく親か兄弟コントロールの色が出力されます。
    /// </summary>
    internal class ArcPanel : System.Windows.Forms.Panel {
        #region 変数
        private Color _BorderColor;
        private BorderStyle _BorderStyle;
        private int _BorderWidth;
        private int _Curvature;
        private RectStyle _RectStyle;
        /// <summary>
        /// Color.Empty, the default value of a Color field, marks these two colours as unset. The
        /// BackColor and BackColor2 getters then return a fallback colour.
        /// </summary>
        private Color _BackColor;
        private Color _BackColor2;
        private LinearGradientMode _GradientMode;
        #endregion

        #region プロパティ
        /// <summary>
        /// コンポーネントの背景色のグラデーションの方向を設定します
        /// </summary>
        [Category("表示"),
        DefaultValue(typeof(LinearGradientMode), "Horizontal"),
        Description("コンポーネントの背景色のグラデーションの方向です。")]
        public LinearGradientMode GradientMode {
            get { return this._GradientMode; }
            // Each setter stores the value and invalidates the control. Assigning the same value
            // again still triggers a repaint.
            set {
                this._GradientMode = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Hides Panel.BackColor, so the base control keeps the transparent colour set in the
        /// constructor. This colour is used only for the gradient brush.
        /// </summary>
        public new Color BackColor {
            get {
                // Falls back first to the parent's BackColor and then to the system default. An
                // unparented panel with no colour set therefore paints in the default control
                // colour.
                if (this._BackColor != Color.Empty) { return this._BackColor; }
                if (this.Parent != null) { return Parent.BackColor; }

                return Control.DefaultBackColor;
            }
            set {
                this._BackColor = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// コントロールの背景終了色を取得または設定します。
        /// </summary>
        [Category("表示"),
        Description("コントロールの背景終了色を取得または設定します。")]
        public Color BackColor2 {
            get {
                // Falls back to the parent's BackColor, not to BackColor2. If neither colour is
                // set, both gradient ends match the parent and the fill looks flat.
                if (this._BackColor2 != Color.Empty) { return this._BackColor2; }
                if (this.Parent != null) { return Parent.BackColor; }
                return Control.DefaultBackColor;
            }
            set {
                this._BackColor2 = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// コントロールの境界線色を取得または設定します。
        /// </summary>
        [Category("表示"),
        DefaultValue(typeof(Color), "Black"),
        Description("コントロールの境界線色を取得または設定します。")]
        public Color BorderColor {
            get { return this._BorderColor; }
            set {
                this._BorderColor = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// コントロールの境界線スタイルを取得または設定します。
        /// </summary>
        [Category("表示"),
        DefaultValue(typeof(BorderStyle), "None"),
        Description("コントロールの境界線スタイルを取得または設定します。")]
        public new BorderStyle BorderStyle {
            get { return this._BorderStyle; }
            set {
                this._BorderStyle = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// コントロールの境界線の幅を取得または設定します。
        /// </summary>
        [Category("表示"),
        DefaultValue(1),
        Description("コントロールの境界線の幅を取得または設定します。")]
        public int BorderWidth {
            get { return this._BorderWidth; }
            set {
                // Used both as the pen width and as the amount the border rectangle is shrunk by
                // in OnPaint.
                this._BorderWidth = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// コントロールの境界線の角の半径を取得または設定します。
        /// </summary>
        [Category("表示"),
        DefaultValue(0),
        Description("コントロールの境界線の角の半径を取得または設定します。")]
        public int Curvature {
            get { return this._Curvature; }
            set {
                // OnPaint uses this as the width and height of each corner arc's bounding box and
                // clamps it to the border rectangle's size.
                this._Curvature = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// コントロールの角のスタイルを取得または設定します。
        /// </summary>
        [Category("表示"),
        DefaultValue(typeof(RectStyle), "ALL"),
        Description("コントロールの角のスタイルを取得または設定します。")]
        public RectStyle RectangleStyle {
            get { return this._RectStyle; }
            set {
                this._RectStyle = value;
                this.Invalidate();
            }
        }
        #endregion

        #region 初期化
        public ArcPanel() {
            // A transparent base colour makes the base background painting reproduce the parent,
            // which is what shows through the cut-off rounded corners.
            base.BackColor = Color.Transparent;
            base.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._BorderColor = Color.Black;
            this._BorderStyle = BorderStyle.None;
            this._BorderWidth = 1;
            this._Curvature = 0;
            this._RectStyle = RectStyle.ALL;
            base.BackColor = Color.Transparent;
            this._GradientMode = LinearGradientMode.Horizontal;
            // Together these styles route all painting through OnPaint into an off-screen buffer,
            // with no separate erase step, which avoids flicker.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }
        #endregion

        #region データのシリアル化
        /// <summary>
        /// Clearing to Color.Empty makes the getter fall back to the parent's colour again. The
        /// designer uses this together with ShouldSerializeBackColor.
        /// </summary>
        public override void ResetBackColor() { this.BackColor = Color.Empty; }
        #endregion

        #region 描画
        //背景を透過している物を使う場合
        //背景を隠さないと残像がのこる
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent) {
            // && binds tighter than ||. The base erase runs for a rounded border, or when either
            // gradient colour is transparent. Otherwise OnPaint covers every pixel, and the erase
            // is skipped.
            if (this.BorderStyle != BorderStyle.None && this.Curvature > 0
                || this.BackColor == Color.Transparent
                || this.BackColor2 == Color.Transparent) { base.OnPaintBackground(pevent); }
        }
        /// <summary>
        /// コントロールの背景を描画
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe) {
            // Without a border, the gradient fills the whole client rectangle and nothing else is
            // drawn.
            if (this.BorderStyle == BorderStyle.None) {
                using (LinearGradientBrush oBrush = new LinearGradientBrush(this.ClientRectangle, BackColor, BackColor2, this.GradientMode)) {
                    pe.Graphics.FillRectangle(oBrush, this.ClientRectangle);
                }

            }
            else {
                using (Pen oPen = new Pen(this.BorderColor, (float)this.BorderWidth)) {
                    // The border style is mapped through ConvertToDashStyle, so it must be a value
                    // other than None here, which this branch guarantees.
                    oPen.DashStyle = ConvertToDashStyle(this.BorderStyle);
                    Rectangle rect = this.ClientRectangle;
                    // ClientRectangle starts at (0,0), so X and Y end up as BorderWidth/2 in
                    // integer division. Floor adds nothing to this. For a width of 3, the offset
                    // is 1, and Width and Height shrink by 3, which keeps the pen's stroke inside
                    // the control.
                    rect.X += rect.X + Convert.ToInt32(Math.Floor(Convert.ToDecimal(this.BorderWidth / 2)));
                    rect.Y += rect.Y + Convert.ToInt32(Math.Floor(Convert.ToDecimal(this.BorderWidth / 2)));
                    rect.Width -= this.BorderWidth;
                    rect.Height -= this.BorderWidth;
                    // With no curvature, the gradient fills the full client area and the inset
                    // rectangle is stroked over it.
                    if (this.Curvature == 0) {
                        using (LinearGradientBrush oBrush = new LinearGradientBrush(this.ClientRectangle, BackColor, BackColor2, this.GradientMode)) {
                            pe.Graphics.FillRectangle(oBrush, this.ClientRectangle);
                        }
                        pe.Graphics.DrawRectangle(oPen, rect);
                    }
                    else {
                        // Clamps the arc width and height separately. With Curvature 20 on a
                        // 100x10 rectangle, the arcs are 20 wide and 10 high.
                        int nCurv = this.Curvature;
                        if (this.Curvature > rect.Width) { nCurv = rect.Width; }
                        int nCurv2 = this.Curvature;
                        if (this.Curvature > rect.Height) { nCurv2 = rect.Height; }

                        //角を丸くして描画
                        GraphicsPath oPath = new GraphicsPath();
                        // The figure is closed after the switch for every style, so both FillPath
                        // and DrawPath work on a closed outline.
                        oPath.StartFigure();

                        switch (this._RectStyle) {
                            // Arcs are added clockwise: top-right from 270°, bottom-right from 0°,
                            // bottom-left from 90°, then top-left from 180°. GraphicsPath joins
                            // consecutive segments with straight lines, which draws the sides.
                            case RectStyle.ALL:

                                oPath.AddArc((rect.Right - nCurv), rect.Top, nCurv, nCurv2, 270, 90);
                                oPath.AddArc((rect.Right - nCurv), (rect.Bottom - nCurv2), nCurv, nCurv2, 0, 90);
                                oPath.AddArc(rect.Left, (rect.Bottom - nCurv2), nCurv, nCurv2, 90, 90);
                                oPath.AddArc(rect.Left, rect.Top, nCurv, nCurv2, 180, 90);
                                oPath.CloseFigure();

                                break;
                            case RectStyle.Bottom:

                                // Zero-length lines add a single point, so the path passes through
                                // a square corner there. Only the corners named by the style get
                                // arcs.
                                oPath.AddLine(new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Top));
                                oPath.AddArc((rect.Right - nCurv), (rect.Bottom - nCurv2), nCurv, nCurv2, 0, 90);
                                oPath.AddArc(rect.Left, (rect.Bottom - nCurv2), nCurv, nCurv2, 90, 90);
                                oPath.AddLine(new Point(rect.Left, rect.Top), new Point(rect.Left, rect.Top));

                                break;
                            case RectStyle.Top:

                                oPath.AddLine(new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Bottom));
                                oPath.AddArc(rect.Left, rect.Top, nCurv, nCurv2, 180, 90);
                                oPath.AddArc((rect.Right - nCurv), rect.Top, nCurv, nCurv2, 270, 90);
                                oPath.AddLine(new Point(rect.Right, rect.Bottom), new Point(rect.Right, rect.Bottom));

                                break;
                            case RectStyle.TopRight:

                                oPath.AddLine(new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Bottom));
                                oPath.AddLine(new Point(rect.Left, rect.Top), new Point(rect.Left, rect.Top));
                                oPath.AddArc((rect.Right - nCurv), rect.Top, nCurv, nCurv2, 270, 90);
                                oPath.AddLine(new Point(rect.Right, rect.Bottom), new Point(rect.Right, rect.Bottom));

                                break;
                            case RectStyle.TopLeft:

                                oPath.AddLine(new Point(rect.Right, rect.Bottom), new Point(rect.Right, rect.Bottom));
                                oPath.AddLine(new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Bottom));
                                oPath.AddArc(rect.Left, rect.Top, nCurv, nCurv2, 180, 90);
                                oPath.AddLine(new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Top));

                                break;
                            case RectStyle.TopLeftBottomLeft:

                                oPath.AddLine(new Point(rect.Right, rect.Bottom), new Point(rect.Right, rect.Bottom));
                                oPath.AddArc(rect.Left, (rect.Bottom - nCurv2), nCurv, nCurv2, 90, 90);
                                oPath.AddArc(rect.Left, rect.Top, nCurv, nCurv2, 180, 90);
                                oPath.AddLine(new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Top));

                                break;
                            case RectStyle.TopRightBottomRight:

                                oPath.AddLine(new Point(rect.Left, rect.Top), new Point(rect.Left, rect.Top));
                                oPath.AddArc((rect.Right - nCurv), rect.Top, nCurv, nCurv2, 270, 90);
                                oPath.AddArc((rect.Right - nCurv), (rect.Bottom - nCurv2), nCurv, nCurv2, 0, 90);
                                oPath.AddLine(new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Bottom));

                                break;
                        }
                        oPath.CloseFigure();

                        // The brush always spans the whole client rectangle, so the gradient runs
                        // across the full control even though only the path area is filled.
                        using (LinearGradientBrush oBrush = new LinearGradientBrush(this.ClientRectangle, BackColor, BackColor2, this.GradientMode)) {
                            pe.Graphics.FillPath(oBrush, oPath);
                        }
                        // Anti-aliasing is turned on only for the outline and then restored, so
                        // later drawing on the same Graphics is unaffected.
                        SmoothingMode OldMode = pe.Graphics.SmoothingMode;
                        pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        pe.Graphics.DrawPath(oPen, oPath);
                        pe.Graphics.SmoothingMode = OldMode;
                        oPath.Dispose();
                    }
                }
            }
        }
        #endregion

        #region デザイナでのシリアル化メソッド
        /// <summary>
        /// シリアル化の時、BackColorが切り替わったかチェックする
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeBackColor() {
            // The designer writes BackColor into generated code only when it was explicitly set,
            // so the fallback to the parent survives round-trips.
            return this._BackColor != Color.Empty;
        }
        /// <summary>
        /// シリアル化の時、BackColor2が切り替わったかチェックする
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeBackColor2() {
            // Same rule as for BackColor, applied to the end colour of the gradient.
            return this._BackColor2 != Color.Empty;
        }
        /// <summary>
        /// 背景終了色をデフォルトにリセット
        /// </summary>
        public void ResetBackColor2() { this.BackColor2 = Color.Empty; }
        #endregion
        #region mothods
        private System.Drawing.Drawing2D.DashStyle ConvertToDashStyle(BorderStyle style) {
            // The style's numeric value minus one is cast to DashStyle, so this relies on the
            // style's members after None following DashStyle's order. For example, a value of 1
            // gives DashStyle 0, which is Solid.
            return (DashStyle)(System.Convert.ToInt32(style) - 1);
        }
        #endregion
    }
    #endregion
}
