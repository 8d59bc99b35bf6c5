namespace MovieUploaderForYouTube
{
    partial class UploadItemCtrl
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        private void InitializeComponent()
        {
            this.tumb = new System.Windows.Forms.PictureBox();
            this.filename = new System.Windows.Forms.Label();
            this.title = new System.Windows.Forms.Label();
            this.statusIcon = new System.Windows.Forms.PictureBox();
            this.playbacktime = new System.Windows.Forms.Label();
            this.filesize = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.capdate = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.tumb)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusIcon)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tumb
            // 
            this.tumb.BackColor = System.Drawing.Color.Black;
            this.tumb.Location = new System.Drawing.Point(1, 1);
            this.tumb.Name = "tumb";
            this.tumb.Size = new System.Drawing.Size(62, 62);
            this.tumb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.tumb.TabIndex = 0;
            this.tumb.TabStop = false;
            this.tumb.MouseLeave += new System.EventHandler(this.tumb_MouseLeave);
            this.tumb.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.tumb_PreviewKeyDown);
            this.tumb.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tumb_MouseDown);
            this.tumb.MouseHover += new System.EventHandler(this.tumb_MouseHover);
            // 
            // filename
            // 
            this.filename.AutoEllipsis = true;
            this.filename.AutoSize = true;
            this.filename.BackColor = System.Drawing.Color.Transparent;
            this.filename.CausesValidation = false;
            this.filename.ForeColor = System.Drawing.Color.White;
            this.filename.Location = new System.Drawing.Point(77, 27);
            this.filename.MaximumSize = new System.Drawing.Size(162, 18);
            this.filename.Name = "filename";
            this.filename.Size = new System.Drawing.Size(48, 12);
            this.filename.TabIndex = 0;
            this.filename.Text = "filename";
            this.filename.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.filename.MouseLeave += new System.EventHandler(this.filename_MouseLeave);
            this.filename.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.filename_PreviewKeyDown);
            this.filename.MouseDown += new System.Windows.Forms.MouseEventHandler(this.filename_MouseDown);
            this.filename.MouseHover += new System.EventHandler(this.filename_MouseHover);
            // 
            // title
            // 
            this.title.AutoEllipsis = true;
            this.title.AutoSize = true;
            this.title.BackColor = System.Drawing.Color.Transparent;
            this.title.CausesValidation = false;
            this.title.ForeColor = System.Drawing.Color.White;
            this.title.Location = new System.Drawing.Point(77, 5);
            this.title.MaximumSize = new System.Drawing.Size(162, 18);
            this.title.Name = "title";
            this.title.Size = new System.Drawing.Size(47, 12);
            this.title.TabIndex = 0;
            this.title.Text = "titleGgw";
            this.title.MouseLeave += new System.EventHandler(this.title_MouseLeave);
            this.title.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.title_PreviewKeyDown);
            this.title.MouseDown += new System.Windows.Forms.MouseEventHandler(this.title_MouseDown);
            this.title.MouseHover += new System.EventHandler(this.title_MouseHover);
            // 
            // statusIcon
            // 
            this.statusIcon.BackColor = System.Drawing.Color.Transparent;
            this.statusIcon.Location = new System.Drawing.Point(244, 28);
            this.statusIcon.Name = "statusIcon";
            this.statusIcon.Size = new System.Drawing.Size(20, 20);
            this.statusIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.statusIcon.TabIndex = 3;
            this.statusIcon.TabStop = false;
            this.statusIcon.MouseLeave += new System.EventHandler(this.statusIcon_MouseLeave);
            this.statusIcon.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.statusIcon_PreviewKeyDown);
            this.statusIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.statusIcon_MouseDown);
            this.statusIcon.MouseHover += new System.EventHandler(this.statusIcon_MouseHover);
            // 
            // playbacktime
            // 
            this.playbacktime.AutoEllipsis = true;
            this.playbacktime.BackColor = System.Drawing.Color.Transparent;
            this.playbacktime.CausesValidation = false;
            this.playbacktime.ForeColor = System.Drawing.Color.White;
            this.playbacktime.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.playbacktime.Location = new System.Drawing.Point(0, 73);
            this.playbacktime.Name = "playbacktime";
            this.playbacktime.Size = new System.Drawing.Size(72, 18);
            this.playbacktime.TabIndex = 0;
            this.playbacktime.Text = "PBT";
            this.playbacktime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.playbacktime.MouseLeave += new System.EventHandler(this.playbacktime_MouseLeave);
            this.playbacktime.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.playbacktime_PreviewKeyDown);
            this.playbacktime.MouseDown += new System.Windows.Forms.MouseEventHandler(this.playbacktime_MouseDown);
            this.playbacktime.MouseHover += new System.EventHandler(this.playbacktime_MouseHover);
            // 
            // filesize
            // 
            this.filesize.AutoEllipsis = true;
            this.filesize.AutoSize = true;
            this.filesize.BackColor = System.Drawing.Color.Transparent;
            this.filesize.CausesValidation = false;
            this.filesize.ForeColor = System.Drawing.Color.White;
            this.filesize.Location = new System.Drawing.Point(77, 71);
            this.filesize.MaximumSize = new System.Drawing.Size(162, 18);
            this.filesize.Name = "filesize";
            this.filesize.Size = new System.Drawing.Size(41, 12);
            this.filesize.TabIndex = 0;
            this.filesize.Text = "filesize";
            this.filesize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.filesize.MouseLeave += new System.EventHandler(this.filesize_MouseLeave);
            this.filesize.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.filesize_PreviewKeyDown);
            this.filesize.MouseDown += new System.Windows.Forms.MouseEventHandler(this.filesize_MouseDown);
            this.filesize.MouseHover += new System.EventHandler(this.filesize_MouseHover);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.tumb);
            this.panel1.Location = new System.Drawing.Point(4, 9);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(64, 64);
            this.panel1.TabIndex = 2;
            // 
            // capdate
            // 
            this.capdate.AutoEllipsis = true;
            this.capdate.AutoSize = true;
            this.capdate.BackColor = System.Drawing.Color.Transparent;
            this.capdate.CausesValidation = false;
            this.capdate.ForeColor = System.Drawing.Color.White;
            this.capdate.Location = new System.Drawing.Point(77, 49);
            this.capdate.MaximumSize = new System.Drawing.Size(182, 18);
            this.capdate.Name = "capdate";
            this.capdate.Size = new System.Drawing.Size(45, 12);
            this.capdate.TabIndex = 0;
            this.capdate.Text = "capdate";
            this.capdate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.capdate.MouseLeave += new System.EventHandler(this.capdate_MouseLeave);
            this.capdate.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.capdate_PreviewKeyDown);
            this.capdate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.capdate_MouseDown);
            this.capdate.MouseHover += new System.EventHandler(this.capdate_MouseHover);
            // 
            // UploadItemCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.playbacktime);
            this.Controls.Add(this.statusIcon);
            this.Controls.Add(this.title);
            this.Controls.Add(this.capdate);
            this.Controls.Add(this.filesize);
            this.Controls.Add(this.filename);
            this.DoubleBuffered = true;
            this.Name = "UploadItemCtrl";
            this.Size = new System.Drawing.Size(270, 92);
            this.MouseLeave += new System.EventHandler(this.UploadItemCtrl_MouseLeave);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.UploadItemCtrl_Paint);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.UploadItemCtrl_PreviewKeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UploadItemCtrl_MouseDown);
            this.MouseHover += new System.EventHandler(this.UploadItemCtrl_MouseHover);
            ((System.ComponentModel.ISupportInitialize)(this.tumb)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusIcon)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox tumb;
        private System.Windows.Forms.Label filename;
        private System.Windows.Forms.Label title;
        private System.Windows.Forms.PictureBox statusIcon;
        private System.Windows.Forms.Label filesize;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label capdate;
        private System.Windows.Forms.Label playbacktime;
    }
}
