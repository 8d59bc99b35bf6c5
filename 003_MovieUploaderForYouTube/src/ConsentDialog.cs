/*
 * Builds a fixed-size modal consent form whose texts come from the entry assembly's localized
 * resources, whose warning icon comes from an embedded image, and whose terms box is filled from
 * an RTF file beside the executable. The constructor lays out the controls, stores the long-string
 * flag and the category, and then calls SetString. If SetString fails, the failure is swallowed,
 * so the dialog still opens with whatever designer texts were not yet replaced. The OK button
 * starts disabled and is enabled only while the consent box is checked. OK closes the form with
 * DialogResult.OK and Cancel closes it with Cancel.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace MovieUploaderForYouTube {
    public class ConsentDialog : System.Windows.Forms.Form {
        #region 変数
        #region const
        /// <summary>
        /// Height in pixels of the gradient band that OnPaint draws from the top edge. The dark
        /// panel at (21,21) covers the middle of the form, so the band shows only in the margins
        /// around it.
        /// </summary>
        private const int GRADATION_HEIGHT      = 151;  //グラデーションの高さ
        private const int FRAME_WIDTH           = 1;    //コントロールを囲む枠線の太さ（最小１）

        /// <summary>
        /// Appended directly to the directory path from Path.GetDirectoryName, so the leading
        /// backslash supplies the path separator.
        /// </summary>
        private const string TERM_OF_SERVICE_FILE = "\\TermOfService.rtf";  //規約ファイル名

        private const string SPACE = " ";   //半角スペース

        /// <summary>
        /// Prefix shared by the ResourceManager base name and the embedded image's manifest name.
        /// Both lookups are made against the entry assembly.
        /// </summary>
        private const string ESTABLISHED_NAMESPACE = "MovieUploaderForYouTube";     //アセンブリ内のクラス名
        #endregion

        #region メンバ変数
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Panel panel_Line;
        private System.Windows.Forms.Label label_title;
        private System.Windows.Forms.CheckBox checkBox_Consent;
        private System.Windows.Forms.Label label_Warning;
        private System.Windows.Forms.Label label_Explanation;
        private System.Windows.Forms.PictureBox pictureBox_InfoIcon;
        private System.Windows.Forms.RichTextBox textBox_Consent;
        private System.Windows.Forms.Label label_supplement;
        private System.Windows.Forms.Label label_category;
        private System.Windows.Forms.Label label_tag;
        private System.Windows.Forms.Label label_copyright_title;
        private System.Windows.Forms.Panel panel_Line2;

        /// <summary>
        /// When true, every resource string is routed through
        /// DebugModeClass.SetDebugMode4LongString by GetString before it is shown.
        /// </summary>
        private bool m_isLongString;    //メソッドDebugModeClass.SetDebugMode4LongString内のフラグ
        #endregion
        #endregion

        #region クラス破棄時
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region initializeComponent
        private void InitializeComponent() {

            this.button_OK          = new System.Windows.Forms.Button();
            this.button_Cancel      = new System.Windows.Forms.Button();
            this.panel              = new System.Windows.Forms.Panel();
            this.panel_Line2        = new System.Windows.Forms.Panel();
            this.textBox_Consent    = new System.Windows.Forms.RichTextBox();
            this.panel_Line         = new System.Windows.Forms.Panel();
            this.label_copyright_title = new System.Windows.Forms.Label();
            this.label_supplement   = new System.Windows.Forms.Label();
            this.label_category     = new System.Windows.Forms.Label();
            this.label_tag          = new System.Windows.Forms.Label();
            this.label_title        = new System.Windows.Forms.Label();
            this.checkBox_Consent   = new System.Windows.Forms.CheckBox();
            this.label_Warning      = new System.Windows.Forms.Label();
            this.label_Explanation  = new System.Windows.Forms.Label();
            this.pictureBox_InfoIcon= new System.Windows.Forms.PictureBox();

            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_InfoIcon)).BeginInit();
            this.SuspendLayout();

            // 
            // button_OK
            // 
            this.button_OK.BackColor = System.Drawing.SystemColors.Control;
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Enabled = false;
            this.button_OK.Location = new System.Drawing.Point(184, 508);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(125, 31);
            this.button_OK.TabIndex = 1;
            this.button_OK.Text = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;

            // 
            // button_Cancel
            // 
            this.button_Cancel.BackColor = System.Drawing.SystemColors.Control;
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(319, 508);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(125, 31);
            this.button_Cancel.TabIndex = 2;
            this.button_Cancel.Text = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;

            // 
            // panel
            // 
            this.panel.BackColor            = System.Drawing.Color.FromArgb(36, 36, 36);
            this.panel.Controls.Add(this.panel_Line2);
            this.panel.Controls.Add(this.textBox_Consent);
            this.panel.Controls.Add(this.panel_Line);
            this.panel.Controls.Add(this.label_copyright_title);
            this.panel.Controls.Add(this.label_supplement);
            this.panel.Controls.Add(this.label_category);
            this.panel.Controls.Add(this.label_tag);
            this.panel.Controls.Add(this.label_title);
            this.panel.Controls.Add(this.checkBox_Consent);
            this.panel.Controls.Add(this.label_Warning);
            this.panel.Controls.Add(this.label_Explanation);
            this.panel.Controls.Add(this.pictureBox_InfoIcon);
            this.panel.Location = new System.Drawing.Point(21, 21);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(582, 475);
            this.panel.TabIndex = 0;

            // 
            // panel_Line2
            // 
            this.panel_Line2.BackColor = System.Drawing.Color.FromArgb(153, 153, 153);
            this.panel_Line2.Location = new System.Drawing.Point(20, 295);
            this.panel_Line2.Name = "panel_Line2";
            this.panel_Line2.Size = new System.Drawing.Size(542, 1);
            this.panel_Line2.TabIndex = 11;

            // 
            // textBox_Consent
            // 
            this.textBox_Consent.BackColor = System.Drawing.Color.FromArgb(219, 219, 219);
            this.textBox_Consent.DetectUrls = false;
            this.textBox_Consent.ForeColor = System.Drawing.Color.Black;
            this.textBox_Consent.Location = new System.Drawing.Point(20, 333);
            this.textBox_Consent.Name = "textBox_Consent";
            this.textBox_Consent.ReadOnly = true;
            this.textBox_Consent.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.textBox_Consent.Size = new System.Drawing.Size(542, 106);
            this.textBox_Consent.TabIndex = 10;
            this.textBox_Consent.TabStop = false;
            this.textBox_Consent.Text = "";

            // 
            // panel_Line
            // 
            this.panel_Line.BackColor = System.Drawing.Color.FromArgb(153, 153, 153);
            this.panel_Line.Location = new System.Drawing.Point(20, 175);
            this.panel_Line.Name = "panel_Line";
            this.panel_Line.Size = new System.Drawing.Size(542, 1);
            this.panel_Line.TabIndex = 5;

            // 
            // label_copyright_title
            // 
            this.label_copyright_title.AutoEllipsis = true;
            this.label_copyright_title.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_copyright_title.ForeColor = System.Drawing.Color.White;
            this.label_copyright_title.Location = new System.Drawing.Point(30, 311);
            this.label_copyright_title.MaximumSize = new System.Drawing.Size(522, 20);
            this.label_copyright_title.Name = "label_copyright_title";
            this.label_copyright_title.Size = new System.Drawing.Size(522, 20);
            this.label_copyright_title.TabIndex = 4;
            this.label_copyright_title.Text = "label_copyright_title";
            this.label_copyright_title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // 
            // label_supplement
            // 
            this.label_supplement.AutoEllipsis = true;
            this.label_supplement.AutoSize = true;
            this.label_supplement.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_supplement.ForeColor = System.Drawing.Color.White;
            this.label_supplement.Location = new System.Drawing.Point(30, 248);
            this.label_supplement.MaximumSize = new System.Drawing.Size(522, 46);
            this.label_supplement.Name = "label_supplement";
            this.label_supplement.Size = new System.Drawing.Size(91, 12);
            this.label_supplement.TabIndex = 4;
            this.label_supplement.Text = "label_supplement";
            this.label_supplement.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // 
            // label_category
            // 
            this.label_category.AutoEllipsis = true;
            this.label_category.AutoSize = true;
            this.label_category.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_category.ForeColor = System.Drawing.Color.White;
            this.label_category.Location = new System.Drawing.Point(30, 225);
            this.label_category.MaximumSize = new System.Drawing.Size(522, 20);
            this.label_category.Name = "label_category";
            this.label_category.Size = new System.Drawing.Size(77, 12);
            this.label_category.TabIndex = 4;
            this.label_category.Text = "label_category";
            this.label_category.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_category.UseMnemonic = false;

            // 
            // label_tag
            // 
            this.label_tag.AutoEllipsis = true;
            this.label_tag.AutoSize = true;
            this.label_tag.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_tag.ForeColor = System.Drawing.Color.White;
            this.label_tag.Location = new System.Drawing.Point(30, 204);
            this.label_tag.MaximumSize = new System.Drawing.Size(522, 20);
            this.label_tag.Name = "label_tag";
            this.label_tag.Size = new System.Drawing.Size(49, 12);
            this.label_tag.TabIndex = 4;
            this.label_tag.Text = "label_tag";
            this.label_tag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // 
            // label_title
            // 
            this.label_title.AutoEllipsis = true;
            this.label_title.AutoSize = true;
            this.label_title.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_title.ForeColor = System.Drawing.Color.White;
            this.label_title.Location = new System.Drawing.Point(30, 181);
            this.label_title.MaximumSize = new System.Drawing.Size(522, 20);
            this.label_title.Name = "label_title";
            this.label_title.Size = new System.Drawing.Size(53, 12);
            this.label_title.TabIndex = 4;
            this.label_title.Text = "label_title";
            this.label_title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // 
            // checkBox_Consent
            // 
            this.checkBox_Consent.AutoSize      = true;
            this.checkBox_Consent.BackColor     = System.Drawing.Color.FromArgb(36, 36, 36);
            this.checkBox_Consent.ForeColor     = System.Drawing.Color.White;
            this.checkBox_Consent.Location      = new System.Drawing.Point(30, 444);
            this.checkBox_Consent.Name          = "checkBox_Consent";
            this.checkBox_Consent.Size          = new System.Drawing.Size(120, 16);
            this.checkBox_Consent.TabIndex      = 3;
            this.checkBox_Consent.Text          = "checkBox_Consent";
            this.checkBox_Consent.UseVisualStyleBackColor = false;
            this.checkBox_Consent.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);

            // 
            // label_Warning
            // 
            this.label_Warning.AutoEllipsis     = true;
            this.label_Warning.BackColor        = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_Warning.ForeColor        = System.Drawing.Color.White;
            this.label_Warning.Location         = new System.Drawing.Point(92, 100);
            this.label_Warning.Name             = "label_Warning";
            this.label_Warning.Size             = new System.Drawing.Size(460, 72);
            this.label_Warning.TabIndex         = 1;
            this.label_Warning.Text             = "label_Warning";

            // 
            // label_Explanation
            // 
            this.label_Explanation.AutoEllipsis = true;
            this.label_Explanation.BackColor    = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_Explanation.ForeColor    = System.Drawing.Color.White;
            this.label_Explanation.Location     = new System.Drawing.Point(30, 30);
            this.label_Explanation.Name         = "label_Explanation";
            this.label_Explanation.Size         = new System.Drawing.Size(522, 55);
            this.label_Explanation.TabIndex     = 0;
            this.label_Explanation.Text         = "label_Explanation";

            // 
            // pictureBox_InfoIcon
            // 
            this.pictureBox_InfoIcon.BackColor  = System.Drawing.Color.FromArgb(36, 36, 36);
            this.pictureBox_InfoIcon.Location   = new System.Drawing.Point(30, 85);
            this.pictureBox_InfoIcon.Name       = "pictureBox_InfoIcon";
            this.pictureBox_InfoIcon.Size       = new System.Drawing.Size(42, 87);
            this.pictureBox_InfoIcon.TabIndex   = 9;
            this.pictureBox_InfoIcon.TabStop    = false;

            // 
            // ConsentDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.ClientSize = new System.Drawing.Size(624, 550);
            this.ControlBox = false;
            this.Controls.Add(this.panel);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConsentDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ConsentDialog";

            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_InfoIcon)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// Appended after one space to the category label. For a resource text "X" and a category
        /// "Y", the label reads "X Y".
        /// </summary>
        private string m_categoryStr = "";
        /// <summary>
        /// InitializeComponent must run first because SetString writes into the controls it
        /// creates. The flag and the category must be stored before SetString, because GetString
        /// and the category label read them.
        /// </summary>
        public ConsentDialog(bool isLongString, string categoryStr) {
            InitializeComponent();
            m_isLongString  = isLongString;
            m_categoryStr   = categoryStr;
            // Any exception in SetString, such as a missing resource set or image, stops the
            // remaining assignments, and the untouched controls keep their designer names as text.
            try{
                SetString();
            }    
            catch{
            }
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        }
        #endregion

        #region 非公開メソッド
        private void SetString(){
            System.Resources.ResourceManager rm;
            // Resources are looked up in the executable that started the process, not necessarily
            // the assembly that holds this class.
            Assembly asm = Assembly.GetEntryAssembly();
            rm = new System.Resources.ResourceManager(ESTABLISHED_NAMESPACE + ".Resource.Localization", asm);

            // A key missing from the resources makes GetObject return null, and assigning null to
            // Text leaves it empty. A non-string resource would make the cast throw.
            this.Text                       = GetString((string)rm.GetObject("CONSENT_TITLE"));
            this.button_OK.Text             = GetString((string)rm.GetObject("CONSENT_BUTTON_UPLOAD_MOVIE"));
            this.button_Cancel.Text         = GetString((string)rm.GetObject("COMMON_CANCEL"));
            this.label_Explanation.Text     = GetString((string)rm.GetObject("CONSENT_LABEL_EXPLANATION"));
            this.label_Warning.Text         = GetString((string)rm.GetObject("CONSENT_LABEL_MES_UPLOAD_SO_LONG"));
            this.checkBox_Consent.Text      = GetString((string)rm.GetObject("CONSENT_CHECKBOX_ACCEPT"));
            this.label_title.Text           = GetString((string)rm.GetObject("CONSENT_LABEL_MES_MOVIE_INFO_TITLE"));
            this.label_tag.Text             = GetString((string)rm.GetObject("CONSENT_LABEL_MES_MOVIE_INFO_TAG"));
            this.label_category.Text        = GetString((string)rm.GetObject("CONSENT_LABEL_MES_MOVIE_INFO_CATEGORY")) + SPACE + m_categoryStr;
            this.label_supplement.Text      = GetString((string)rm.GetObject("CONSENT_LABEL_MES_MOVIE_INFO_SUPPLEMENT"));
            this.label_copyright_title.Text = GetString((string)rm.GetObject("CONSENT_LABEL_COPYRIGHT_TITLE"));

            //警告アイコン貼り付け
            Bitmap bmp = new Bitmap(asm.GetManifestResourceStream(ESTABLISHED_NAMESPACE + ".Resources.Image.Icon_Warning.png"));
            // With no argument, MakeTransparent treats the colour of the bitmap's lower-left pixel
            // as transparent.
            bmp.MakeTransparent();
            this.pictureBox_InfoIcon.Image = bmp;

            //規約読み込み
            try{
                // Example: for an entry assembly in C:\App, the result is
                // C:\App\TermOfService.rtf.
                string consentTxt = System.IO.Path.GetDirectoryName(asm.Location) + TERM_OF_SERVICE_FILE;
                // A missing file leaves the terms box empty. If LoadFile fails, for instance
                // because the file is not valid RTF, only this inner catch is reached, so the icon
                // and texts set above stay in place.
                if (System.IO.File.Exists(consentTxt)){
                    textBox_Consent.LoadFile(consentTxt);
                }
            }
            catch {}
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// Child controls paint themselves over this, so the gradient and frame appear only where
        /// the form's own surface is exposed.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {

            base.OnPaint(e);

            //勾配上の矩形を描画する(上部)
            Rectangle oUpRect = new Rectangle(0, 0, this.ClientSize.Width, GRADATION_HEIGHT);
            using (System.Drawing.Drawing2D.LinearGradientBrush oBrush = 
                new System.Drawing.Drawing2D.LinearGradientBrush(oUpRect, Color.FromArgb(180, 180, 180), Color.FromArgb(120, 120, 120), System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(oBrush, oUpRect);
            }

            //フレームを描画する
            //※座標・大きさは、枠線の太さを保持
            Rectangle oFrameRect = this.ClientRectangle;
            // DrawRectangle places the right and bottom edges at X+Width and Y+Height. Shrinking
            // by one keeps them inside the client area: a 624x550 client gives a frame from (0,0)
            // to (623,549).
            oFrameRect.Width -= 1;
            oFrameRect.Height -= 1;
            using (Pen oFramePen = new Pen(Color.White)) {
                oFramePen.Width = FRAME_WIDTH;
                e.Graphics.DrawRectangle(oFramePen, oFrameRect);
            }
        }
        #endregion

        #region イベント定義
        //チェックボックス状態が変更されたとき
        private void checkBox_CheckedChanged(object sender, System.EventArgs e) {
            // The button mirrors the check state both ways, so unchecking the box locks the upload
            // again.
            if (this.checkBox_Consent.Checked == true) {
                this.button_OK.Enabled = true;
            }
            else {
                this.button_OK.Enabled = false;
            }
        }
        #endregion

        #region 汎用メソッド
        // LongString用文字列取得
        private string GetString(string tmp){
            // Both branches return the resource text, either unchanged or through the debug
            // helper, so a null from a missing key reaches the helper when the flag is set.
            if (m_isLongString){
                return DebugModeClass.SetDebugMode4LongString(tmp);
            }
            else{
                return tmp;
            }
        }
        #endregion
    }
}
