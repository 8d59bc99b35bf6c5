/*
 * Shows the outcome of an upload run in a fixed-layout dialog. The constructor loads localized
 * strings and three status icons once, and caches the result messages in m_ResourceDic.
 * SetCompletionDialog then picks the message, icon and layout for one CompletionType and lists any
 * failed file names. OnPaint draws a gray gradient band across the top and a white one-pixel frame
 * around the client area. The caller reads CheckBox after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using MovieUploaderForYouTube.UserClass;

namespace MovieUploaderForYouTube
{
    public partial class CompletionDialog : Form
    {
        /// <summary>
        /// SUCCESS, WARNING and FAIL each select a message, an icon and a layout in
        /// SetCompletionDialog; NONE leaves the layout as it was.
        /// </summary>
        public enum CompletionType : uint
        {
             NONE = 0 , SUCCESS , WARNING , FAIL
        }

        private const string MY_VIDEOS_URL = "http://www.YouTube.com/my_videos";
        private const int GRADATION_HEIGHT = 151;
        private const int FRAME_WIDTH = 1;

        private const string ESTABLISHED_NAMESPACE = "MovieUploaderForYouTube";

        /// <summary>
        /// SetString fills this once with the three result messages, keyed by their resource names;
        /// SetCompletionDialog indexes it directly, so a key that was never added throws
        /// KeyNotFoundException there.
        /// </summary>
        private Dictionary<string, object> m_ResourceDic = new Dictionary<string,object>();

        private Bitmap m_InfoIcon = null;
        private Bitmap m_WarningIcon = null;
        private Bitmap m_ErrIcon = null;

        /// <summary>
        /// When set, GetString passes every resource string through DebugModeClass before it is
        /// shown.
        /// </summary>
        private bool m_isLongString;

        /// <summary>
        /// SetCompletionDialog hides the check box in every case and forces it off for FAIL, so
        /// after a FAIL this always returns false.
        /// </summary>
        public bool CheckBox
        {
            get { return checkBox_OpenYouTube.Checked; }
        }

       public CompletionDialog(bool isLongString)
        {
            m_isLongString = isLongString;

            InitializeComponent();

            // Any exception while loading strings or icons is swallowed, so the dialog still opens
            // with the designer's placeholder texts and whatever was loaded before the failure.
            try
            {
                SetString();
            }
            catch{}

            StartPosition = FormStartPosition.CenterParent;
        }

        private void SetString()
        {
            ResourceManager ResManager ;
            // The entry assembly, which is the running executable, supplies both the resource
            // table and the embedded images, whichever assembly holds this class.
            Assembly myAssembly = Assembly.GetEntryAssembly(); ;
            ResManager = new ResourceManager(ESTABLISHED_NAMESPACE + ".Resource.Localization", myAssembly);

            //タイトル
            Text = GetString((string)ResManager.GetObject("COMPLETION_TITLE"));
            button_OK.Text = GetString((string)ResManager.GetObject("COMMON_OK"));
            label_FailFile.Text = GetString((string)ResManager.GetObject("COMPLETION_LABEL_FAILFILE"));

            //辞書
            m_ResourceDic.Add("COMPLETION_LABEL_MES_SUCCESS", GetString((string)ResManager.GetObject("COMPLETION_LABEL_MES_SUCCESS")));
            m_ResourceDic.Add("COMPLETION_LABEL_MES_WARNING", GetString((string)ResManager.GetObject("COMPLETION_LABEL_MES_WARNING")));
            m_ResourceDic.Add("COMPLETION_LABEL_MES_FAIL", GetString((string)ResManager.GetObject("COMPLETION_LABEL_MES_FAIL")));

            //画像
            m_InfoIcon = new Bitmap(myAssembly.GetManifestResourceStream(ESTABLISHED_NAMESPACE + ".Resources.Image.Icon_Information.png"));
            m_InfoIcon.MakeTransparent();
            m_WarningIcon = new Bitmap(myAssembly.GetManifestResourceStream(ESTABLISHED_NAMESPACE + ".Resources.Image.Icon_Warning.png"));
            m_WarningIcon.MakeTransparent();
            m_ErrIcon = new Bitmap(myAssembly.GetManifestResourceStream(ESTABLISHED_NAMESPACE + ".Resources.Image.Icon_Error.png"));
            m_ErrIcon.MakeTransparent();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            //全体のグラデーション
            //描くグラデーションの範囲を決定する
            Rectangle rectangleBG = new Rectangle(0, 0, ClientSize.Width, GRADATION_HEIGHT);

            //覆うようにグラデーション
            using (System.Drawing.Drawing2D.LinearGradientBrush gBrushBG =
                new System.Drawing.Drawing2D.LinearGradientBrush(rectangleBG,
                    Color.FromArgb(0xb4, 0xb4, 0xb4),
                    Color.FromArgb(0x78, 0x78, 0x78),
                    System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(gBrushBG, rectangleBG);
            }

            //外枠
            using (Pen pen = new Pen(Color.White))
            {
                Rectangle rectangle = ClientRectangle;
                // DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by the pen width
                // keeps the right and bottom edges inside the client area. With a ClientSize of
                // 598x468, the outline runs from 0 to 597 across and from 0 to 467 down.
                rectangle.Width -= FRAME_WIDTH;
                rectangle.Height -= FRAME_WIDTH;
                pen.Width = FRAME_WIDTH;
                e.Graphics.DrawRectangle(pen, rectangle);
            }
            }

        public void SetCompletionDialog(CompletionType cType,
                                        BootManager.BootTypes bootType,
                                        bool isChecked,
                                        List<string> strFailFileArray,
                                        System.Windows.Forms.DialogResult uploadDlgResult)
        {
            // The cases below append to Text, so clearing first keeps names from an earlier call
            // from piling up.
            textBox_FailFile.Clear();
            this.checkBox_OpenYouTube.Checked = isChecked;

            switch (cType)
            {
                case CompletionType.SUCCESS:

                    // The panel sits at y=21, so a panel height of 144 ends at 165, and the OK
                    // button at 177 sits just below it. WARNING (393, bottom 414, button 425) and
                    // FAIL (348, bottom 369, button 381) keep the same spacing.
                    this.Height = 251;
                    this.panel.Height = 144;

                    label_Result.Text = (string)m_ResourceDic["COMPLETION_LABEL_MES_SUCCESS"];

                    label_Explanation.Location = new Point(92, 68);

                    checkBox_OpenYouTube.Visible = false;
                    checkBox_OpenYouTube.Location = new Point(92, 100);

                    panel_Line.Visible = false;

                    label_FailFile.Visible = false;
                    textBox_FailFile.Visible = false;
                    button_OK.Location = new Point(237, 177);

                    pictureBox_icon.Image = m_InfoIcon;
                    break;

                case CompletionType.WARNING:

                    this.Height = 500;
                    this.panel.Height = 393;

                    label_Result.Text = (string)m_ResourceDic["COMPLETION_LABEL_MES_WARNING"];

                    label_Explanation.Location = new Point(92, 91);

                    checkBox_OpenYouTube.Visible = false;
                    checkBox_OpenYouTube.Location = new Point(92, 135);

                    panel_Line.Visible = true;
                    panel_Line.Location = new Point(20, 180);

                    label_FailFile.Visible = true;
                    label_FailFile.Location = new Point(30, 190);
                    textBox_FailFile.Visible = true;
                    textBox_FailFile.Location = new Point(20, 228);
                    button_OK.Location = new Point(237, 425);

                    pictureBox_icon.Image = m_WarningIcon;

                    // A null list leaves the box empty. Names are joined with CRLF and no trailing
                    // break, so ["a","b"] gives "a\r\nb".
                    if (strFailFileArray != null)
                    {
                        for (int i = 0; i < strFailFileArray.Count; i++)
                        {
                            textBox_FailFile.Text += strFailFileArray[i];
                            if (i != strFailFileArray.Count - 1)
                            {
                                textBox_FailFile.Text += "\r\n";
                            }
                        }
                    }
                    break;

                case CompletionType.FAIL:

                    this.Height = 455;
                    this.panel.Height = 348;

                    label_Result.Text = (string)m_ResourceDic["COMPLETION_LABEL_MES_FAIL"];

                    label_Explanation.Location = new Point(92, 92);

                    checkBox_OpenYouTube.Visible = false;
                    // Only FAIL overrides the isChecked value set above.
                    checkBox_OpenYouTube.Checked = false;

                    panel_Line.Visible = true;
                    panel_Line.Location = new Point(20, 135);

                    label_FailFile.Visible = true;
                    label_FailFile.Location = new Point(30, 145);
                    textBox_FailFile.Visible = true;
                    textBox_FailFile.Location = new Point(20, 183);
                    button_OK.Location = new Point(237, 381);

                    pictureBox_icon.Image = m_ErrIcon;

                    // Same join as in WARNING.
                    if (strFailFileArray != null)
                    {
                        for (int i = 0; i < strFailFileArray.Count; i++)
                        {
                            textBox_FailFile.Text += strFailFileArray[i];
                            if (i != strFailFileArray.Count - 1)
                            {
                                textBox_FailFile.Text += "\r\n";
                            }
                        }
                    }
                    break;
                // NONE and any other value change only the cleared text box and the check box
                // state; size, message and icon stay as the designer or an earlier call left them.
                default:
                    break;
            }
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            // The designer also gives button_OK DialogResult.OK, so a caller using ShowDialog gets
            // OK.
            this.Close();
        }

        /// <summary>
        /// Returns the input unchanged unless m_isLongString is set; in that case it returns
        /// DebugModeClass.SetDebugMode4LongString's result.
        /// </summary>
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
