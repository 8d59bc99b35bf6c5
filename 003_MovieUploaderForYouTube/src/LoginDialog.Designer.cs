namespace MovieUploaderForYouTube
{
    partial class LoginDialog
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

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.label_PleaseInput = new System.Windows.Forms.Label();
            this.label_Guidance = new System.Windows.Forms.Label();
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.label_ID = new System.Windows.Forms.Label();
            this.textBox_ID = new System.Windows.Forms.TextBox();
            this.textBox_Pass = new System.Windows.Forms.TextBox();
            this.label_Pass = new System.Windows.Forms.Label();
            this.checkBox_Save = new System.Windows.Forms.CheckBox();
            this.button_Login = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_PleaseInput
            // 
            this.label_PleaseInput.AutoEllipsis = true;
            this.label_PleaseInput.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_PleaseInput.ForeColor = System.Drawing.Color.White;
            this.label_PleaseInput.Location = new System.Drawing.Point(30, 30);
            this.label_PleaseInput.Name = "label_PleaseInput";
            this.label_PleaseInput.Size = new System.Drawing.Size(450, 40);
            this.label_PleaseInput.TabIndex = 0;
            this.label_PleaseInput.Text = "label_PleaseInput";
            // 
            // label_Guidance
            // 
            this.label_Guidance.AutoEllipsis = true;
            this.label_Guidance.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_Guidance.ForeColor = System.Drawing.Color.White;
            this.label_Guidance.Location = new System.Drawing.Point(30, 248);
            this.label_Guidance.Name = "label_Guidance";
            this.label_Guidance.Size = new System.Drawing.Size(450, 38);
            this.label_Guidance.TabIndex = 1;
            this.label_Guidance.Text = "label_Guidance";
            // 
            // linkLabel
            // 
            this.linkLabel.ActiveLinkColor = System.Drawing.Color.White;
            this.linkLabel.AutoEllipsis = true;
            this.linkLabel.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.linkLabel.LinkColor = System.Drawing.Color.White;
            this.linkLabel.Location = new System.Drawing.Point(30, 228);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(450, 18);
            this.linkLabel.TabIndex = 7;
            this.linkLabel.TabStop = true;
            this.linkLabel.Text = "linkLabel";
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // label_ID
            // 
            this.label_ID.AutoEllipsis = true;
            this.label_ID.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_ID.ForeColor = System.Drawing.Color.White;
            this.label_ID.Location = new System.Drawing.Point(30, 80);
            this.label_ID.Name = "label_ID";
            this.label_ID.Size = new System.Drawing.Size(450, 16);
            this.label_ID.TabIndex = 2;
            this.label_ID.Text = "label_ID";
            // 
            // textBox_ID
            // 
            this.textBox_ID.Location = new System.Drawing.Point(30, 97);
            this.textBox_ID.Name = "textBox_ID";
            this.textBox_ID.Size = new System.Drawing.Size(450, 19);
            this.textBox_ID.TabIndex = 3;
            this.textBox_ID.TextChanged += new System.EventHandler(this.textBox_ID_TextChanged);
            // 
            // textBox_Pass
            // 
            this.textBox_Pass.Location = new System.Drawing.Point(30, 150);
            this.textBox_Pass.Name = "textBox_Pass";
            this.textBox_Pass.PasswordChar = '*';
            this.textBox_Pass.Size = new System.Drawing.Size(450, 19);
            this.textBox_Pass.TabIndex = 5;
            this.textBox_Pass.TextChanged += new System.EventHandler(this.textBox_Pass_TextChanged);
            // 
            // label_Pass
            // 
            this.label_Pass.AutoEllipsis = true;
            this.label_Pass.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.label_Pass.ForeColor = System.Drawing.Color.White;
            this.label_Pass.Location = new System.Drawing.Point(30, 133);
            this.label_Pass.Name = "label_Pass";
            this.label_Pass.Size = new System.Drawing.Size(450, 16);
            this.label_Pass.TabIndex = 4;
            this.label_Pass.Text = "label_Pass";
            // 
            // checkBox_Save
            // 
            this.checkBox_Save.AutoSize = true;
            this.checkBox_Save.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.checkBox_Save.ForeColor = System.Drawing.Color.White;
            this.checkBox_Save.Location = new System.Drawing.Point(30, 189);
            this.checkBox_Save.Name = "checkBox_Save";
            this.checkBox_Save.Size = new System.Drawing.Size(103, 16);
            this.checkBox_Save.TabIndex = 6;
            this.checkBox_Save.Text = "checkBox_Save";
            this.checkBox_Save.UseVisualStyleBackColor = false;
            // 
            // button_Login
            // 
            this.button_Login.BackColor = System.Drawing.SystemColors.Control;
            this.button_Login.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_Login.Location = new System.Drawing.Point(147, 325);
            this.button_Login.Name = "button_Login";
            this.button_Login.Size = new System.Drawing.Size(125, 31);
            this.button_Login.TabIndex = 1;
            this.button_Login.Text = "button_Login";
            this.button_Login.UseVisualStyleBackColor = true;
            this.button_Login.Click += new System.EventHandler(this.button_Login_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.BackColor = System.Drawing.SystemColors.Control;
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(280, 325);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(125, 31);
            this.button_Cancel.TabIndex = 2;
            this.button_Cancel.Text = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(36, 36, 36);
            this.panel1.Controls.Add(this.checkBox_Save);
            this.panel1.Controls.Add(this.textBox_Pass);
            this.panel1.Controls.Add(this.label_Pass);
            this.panel1.Controls.Add(this.textBox_ID);
            this.panel1.Controls.Add(this.label_ID);
            this.panel1.Controls.Add(this.linkLabel);
            this.panel1.Controls.Add(this.label_Guidance);
            this.panel1.Controls.Add(this.label_PleaseInput);
            this.panel1.Location = new System.Drawing.Point(21, 21);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(510, 292);
            this.panel1.TabIndex = 0;
            // 
            // LoginDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.ClientSize = new System.Drawing.Size(552, 367);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Login);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "LoginDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LoginDialog_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label_PleaseInput;
        private System.Windows.Forms.Label label_Guidance;
        private System.Windows.Forms.LinkLabel linkLabel;
        private System.Windows.Forms.Label label_ID;
        private System.Windows.Forms.TextBox textBox_ID;
        private System.Windows.Forms.TextBox textBox_Pass;
        private System.Windows.Forms.Label label_Pass;
        private System.Windows.Forms.CheckBox checkBox_Save;
        private System.Windows.Forms.Button button_Login;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Panel panel1;
    }
}
