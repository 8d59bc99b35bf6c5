namespace MovieUploaderForYouTube
{
    partial class ProgressDialog
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.messageLbl = new System.Windows.Forms.Label();
            this.filenameLbl = new System.Windows.Forms.Label();
            this.countLbl = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.imageIcon = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.BackColor = System.Drawing.SystemColors.Control;
            this.progressBar.Location = new System.Drawing.Point(92, 211);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(303, 15);
            this.progressBar.TabIndex = 3;
            // 
            // cancelBtn
            // 
            this.cancelBtn.BackColor = System.Drawing.SystemColors.Control;
            this.cancelBtn.Location = new System.Drawing.Point(202, 289);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(125, 31);
            this.cancelBtn.TabIndex = 1;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // messageLbl
            // 
            this.messageLbl.ForeColor = System.Drawing.Color.White;
            this.messageLbl.Location = new System.Drawing.Point(92, 30);
            this.messageLbl.Name = "messageLbl";
            this.messageLbl.Size = new System.Drawing.Size(303, 37);
            this.messageLbl.TabIndex = 0;
            this.messageLbl.Text = "label_Upload";
            // 
            // filenameLbl
            // 
            this.filenameLbl.AutoEllipsis = true;
            this.filenameLbl.ForeColor = System.Drawing.Color.White;
            this.filenameLbl.Location = new System.Drawing.Point(92, 191);
            this.filenameLbl.Name = "filenameLbl";
            this.filenameLbl.Size = new System.Drawing.Size(234, 17);
            this.filenameLbl.TabIndex = 1;
            this.filenameLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // countLbl
            // 
            this.countLbl.AutoEllipsis = true;
            this.countLbl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(36)))), ((int)(((byte)(36)))));
            this.countLbl.ForeColor = System.Drawing.Color.White;
            this.countLbl.Location = new System.Drawing.Point(332, 191);
            this.countLbl.Name = "countLbl";
            this.countLbl.Size = new System.Drawing.Size(63, 17);
            this.countLbl.TabIndex = 2;
            this.countLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(36)))), ((int)(((byte)(36)))));
            this.panel1.Controls.Add(this.countLbl);
            this.panel1.Controls.Add(this.filenameLbl);
            this.panel1.Controls.Add(this.imageIcon);
            this.panel1.Controls.Add(this.progressBar);
            this.panel1.Controls.Add(this.messageLbl);
            this.panel1.Location = new System.Drawing.Point(21, 21);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(487, 256);
            this.panel1.TabIndex = 0;
            // 
            // imageIcon
            // 
            this.imageIcon.Location = new System.Drawing.Point(118, 86);
            this.imageIcon.Name = "imageIcon";
            this.imageIcon.Size = new System.Drawing.Size(250, 100);
            this.imageIcon.TabIndex = 4;
            this.imageIcon.TabStop = false;
            // 
            // ProgressDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.ClientSize = new System.Drawing.Size(529, 331);
            this.ControlBox = false;
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Form1";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imageIcon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Label messageLbl;
        private System.Windows.Forms.Label filenameLbl;
        private System.Windows.Forms.Label countLbl;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox imageIcon;
    }
}
