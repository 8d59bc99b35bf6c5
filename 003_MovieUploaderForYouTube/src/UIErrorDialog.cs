/*
 * The uploader's error dialog: an icon, the message for a UIErrorID and an OK button. The message
 * is the string resource "UIERROR_" + the UIErrorID's name. One dialog may be set and shown again
 * and again. Login errors (the second constructor with true) show the error icon, others the
 * warning icon.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace MovieUploaderForYouTube
{
	public class UIErrorDialog : Form
	{
		private const string ESTABLISHED_NAMESPACE = "MovieUploaderForYouTube";
		private const string MESSAGE_KEY_HEAD = "UIERROR_";

		private bool m_isLongString;
		private ResourceManager m_rm;
		private PictureBox pictureBox_icon;
		private Label label_Message;
		private Button button_OK;

		public UIErrorDialog(bool isLongString)
			: this(isLongString, false)
		{
		}

		public UIErrorDialog(bool isLongString, bool isLoginError)
		{
			m_isLongString = isLongString;
			Assembly asm = Assembly.GetEntryAssembly();
			m_rm = new ResourceManager(ESTABLISHED_NAMESPACE + ".Resource.Localization", asm);

			this.pictureBox_icon = new PictureBox();
			this.label_Message = new Label();
			this.button_OK = new Button();
			this.SuspendLayout();
			this.pictureBox_icon.Location = new Point(12, 12);
			this.pictureBox_icon.Size = new Size(42, 87);
			this.pictureBox_icon.Image = new Bitmap(asm.GetManifestResourceStream(ESTABLISHED_NAMESPACE + ".Resources.Image." + (isLoginError ? "Icon_Error.png" : "Icon_Warning.png")));
			this.label_Message.Location = new Point(66, 12);
			this.label_Message.Size = new Size(330, 87);
			this.label_Message.Name = "label_Message";
			this.button_OK.Location = new Point(316, 110);
			this.button_OK.Size = new Size(80, 26);
			this.button_OK.DialogResult = DialogResult.OK;
			this.button_OK.Text = GetString(m_rm.GetString("COMMON_OK"));
			this.ClientSize = new Size(408, 148);
			this.Controls.Add(this.pictureBox_icon);
			this.Controls.Add(this.label_Message);
			this.Controls.Add(this.button_OK);
			this.AcceptButton = this.button_OK;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = GetString(m_rm.GetString("APPLICATION_LONG_NAME"));
			this.ResumeLayout(false);
		}

		public void SetDialog(UIError err)
		{
			label_Message.Text = GetString(m_rm.GetString(MESSAGE_KEY_HEAD + err.ErrorID.ToString()));
		}

		public DialogResult ShowDialog_custom()
		{
			return ShowDialog();
		}

		private string GetString(string tmp)
		{
			if (m_isLongString)
			{
				return DebugModeClass.SetDebugMode4LongString(tmp);
			}
			return tmp;
		}
	}
}
