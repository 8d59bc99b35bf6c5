namespace MovieUploaderForYouTube
{
    partial class VersionDialog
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

        #region Windows フォーム デザイナで生成されたコード

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.label_Copyright = new System.Windows.Forms.Label();
            this.label_Version = new System.Windows.Forms.Label();
            this.label_AppliName = new System.Windows.Forms.Label();
            this.pictureBox_icon = new System.Windows.Forms.PictureBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_icon)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.panel1.Controls.Add(this.label_Copyright);
            this.panel1.Controls.Add(this.label_Version);
            this.panel1.Controls.Add(this.label_AppliName);
            this.panel1.Controls.Add(this.pictureBox_icon);
            this.panel1.Location = new System.Drawing.Point(21, 21);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(556, 158);
            this.panel1.TabIndex = 0;
            // 
            // label_Copyright
            // 
            this.label_Copyright.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_Copyright.ForeColor = System.Drawing.Color.White;
            this.label_Copyright.Location = new System.Drawing.Point(92, 107);
            this.label_Copyright.Name = "label_Copyright";
            this.label_Copyright.Size = new System.Drawing.Size(425, 18);
            this.label_Copyright.TabIndex = 2;
            this.label_Copyright.Text = "label_Copyright";
            // 
            // label_Version
            // 
            this.label_Version.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_Version.ForeColor = System.Drawing.Color.White;
            this.label_Version.Location = new System.Drawing.Point(92, 85);
            this.label_Version.Name = "label_Version";
            this.label_Version.Size = new System.Drawing.Size(425, 18);
            this.label_Version.TabIndex = 1;
            this.label_Version.Text = "label_Version";
            // 
            // label_AppliName
            // 
            this.label_AppliName.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_AppliName.ForeColor = System.Drawing.Color.White;
            this.label_AppliName.Location = new System.Drawing.Point(92, 45);
            this.label_AppliName.Name = "label_AppliName";
            this.label_AppliName.Size = new System.Drawing.Size(425, 21);
            this.label_AppliName.TabIndex = 0;
            this.label_AppliName.Text = "label_AppliName";
            // 
            // pictureBox_icon
            // 
            this.pictureBox_icon.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.pictureBox_icon.Location = new System.Drawing.Point(30, 30);
            this.pictureBox_icon.Name = "pictureBox_icon";
            this.pictureBox_icon.Size = new System.Drawing.Size(42, 87);
            this.pictureBox_icon.TabIndex = 12;
            this.pictureBox_icon.TabStop = false;
            // 
            // button_OK
            // 
            this.button_OK.BackColor = System.Drawing.SystemColors.Control;
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Location = new System.Drawing.Point(237, 191);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(125, 31);
            this.button_OK.TabIndex = 1;
            this.button_OK.Text = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;
            // 
            // VersionDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.ClientSize = new System.Drawing.Size(598, 233);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VersionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "VersionDialog";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_icon)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label_Copyright;
        private System.Windows.Forms.Label label_Version;
        private System.Windows.Forms.Label label_AppliName;
        private System.Windows.Forms.PictureBox pictureBox_icon;
        private System.Windows.Forms.Button button_OK;
    }
}
