namespace MovieUploaderForYouTube
{
    partial class CompletionDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button_OK = new System.Windows.Forms.Button();
            this.pictureBox_icon = new System.Windows.Forms.PictureBox();
            this.label_Result = new System.Windows.Forms.Label();
            this.label_Explanation = new System.Windows.Forms.Label();
            this.checkBox_OpenYouTube = new System.Windows.Forms.CheckBox();
            this.label_FailFile = new System.Windows.Forms.Label();
            this.textBox_FailFile = new System.Windows.Forms.TextBox();
            this.panel_Line = new System.Windows.Forms.Panel();
            this.panel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_icon)).BeginInit();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_OK
            // 
            this.button_OK.BackColor = System.Drawing.SystemColors.Control;
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Location = new System.Drawing.Point(237, 425);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(125, 31);
            this.button_OK.TabIndex = 1;
            this.button_OK.Text = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // pictureBox_icon
            // 
            this.pictureBox_icon.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.pictureBox_icon.Location = new System.Drawing.Point(30, 30);
            this.pictureBox_icon.Name = "pictureBox_icon";
            this.pictureBox_icon.Size = new System.Drawing.Size(42, 87);
            this.pictureBox_icon.TabIndex = 9;
            this.pictureBox_icon.TabStop = false;
            // 
            // label_Result
            // 
            this.label_Result.AutoEllipsis = true;
            this.label_Result.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_Result.ForeColor = System.Drawing.Color.White;
            this.label_Result.Location = new System.Drawing.Point(92, 45);
            this.label_Result.Name = "label_Result";
            this.label_Result.Size = new System.Drawing.Size(434, 46);
            this.label_Result.TabIndex = 0;
            this.label_Result.Text = "label_Result";
            // 
            // label_Explanation
            // 
            this.label_Explanation.AutoEllipsis = true;
            this.label_Explanation.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_Explanation.ForeColor = System.Drawing.Color.White;
            this.label_Explanation.Location = new System.Drawing.Point(92, 91);
            this.label_Explanation.Name = "label_Explanation";
            this.label_Explanation.Size = new System.Drawing.Size(434, 41);
            this.label_Explanation.TabIndex = 1;
            this.label_Explanation.Text = "label_Explanation";
            this.label_Explanation.Visible = false;
            // 
            // checkBox_OpenYouTube
            // 
            this.checkBox_OpenYouTube.AutoSize = true;
            this.checkBox_OpenYouTube.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.checkBox_OpenYouTube.ForeColor = System.Drawing.Color.White;
            this.checkBox_OpenYouTube.Location = new System.Drawing.Point(92, 135);
            this.checkBox_OpenYouTube.Name = "checkBox_OpenYouTube";
            this.checkBox_OpenYouTube.Size = new System.Drawing.Size(148, 16);
            this.checkBox_OpenYouTube.TabIndex = 2;
            this.checkBox_OpenYouTube.Text = "checkBox_OpenYouTube";
            this.checkBox_OpenYouTube.UseVisualStyleBackColor = false;
            this.checkBox_OpenYouTube.Visible = false;
            // 
            // label_FailFile
            // 
            this.label_FailFile.AutoEllipsis = true;
            this.label_FailFile.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_FailFile.ForeColor = System.Drawing.Color.White;
            this.label_FailFile.Location = new System.Drawing.Point(30, 190);
            this.label_FailFile.Name = "label_FailFile";
            this.label_FailFile.Size = new System.Drawing.Size(506, 35);
            this.label_FailFile.TabIndex = 4;
            this.label_FailFile.Text = "label_FailFile";
            this.label_FailFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox_FailFile
            // 
            this.textBox_FailFile.BackColor = System.Drawing.Color.FromArgb(219, 219, 219);
            this.textBox_FailFile.ForeColor = System.Drawing.Color.Black;
            this.textBox_FailFile.Location = new System.Drawing.Point(20, 228);
            this.textBox_FailFile.Multiline = true;
            this.textBox_FailFile.Name = "textBox_FailFile";
            this.textBox_FailFile.ReadOnly = true;
            this.textBox_FailFile.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_FailFile.Size = new System.Drawing.Size(516, 145);
            this.textBox_FailFile.TabIndex = 5;
            this.textBox_FailFile.TabStop = false;
            // 
            // panel_Line
            // 
            this.panel_Line.BackColor = System.Drawing.Color.FromArgb(153, 153, 153);
            this.panel_Line.Location = new System.Drawing.Point(20, 180);
            this.panel_Line.Name = "panel_Line";
            this.panel_Line.Size = new System.Drawing.Size(516, 1);
            this.panel_Line.TabIndex = 3;
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.panel.Controls.Add(this.panel_Line);
            this.panel.Controls.Add(this.textBox_FailFile);
            this.panel.Controls.Add(this.label_FailFile);
            this.panel.Controls.Add(this.checkBox_OpenYouTube);
            this.panel.Controls.Add(this.label_Explanation);
            this.panel.Controls.Add(this.label_Result);
            this.panel.Controls.Add(this.pictureBox_icon);
            this.panel.Location = new System.Drawing.Point(21, 21);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(556, 393);
            this.panel.TabIndex = 1;
            // 
            // CompletionDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.ClientSize = new System.Drawing.Size(598, 468);
            this.ControlBox = false;
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CompletionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "CompletionDialog";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_icon)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.PictureBox pictureBox_icon;
        private System.Windows.Forms.Label label_Result;
        private System.Windows.Forms.Label label_Explanation;
        private System.Windows.Forms.CheckBox checkBox_OpenYouTube;
        private System.Windows.Forms.Label label_FailFile;
        private System.Windows.Forms.TextBox textBox_FailFile;
        private System.Windows.Forms.Panel panel_Line;
        private System.Windows.Forms.Panel panel;
    }
}
