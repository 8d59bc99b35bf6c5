/*
 * Shows upload progress in a dialog that other threads drive through IProgressInfo and the public
 * update methods. The owner calls SetProgressInfo to set the bar's maximum and keeps
 * AccumulationValue as a running base. UpdateProgress then draws that base plus the current step,
 * and UpdateInfo shows the file name and an "n / total" count. UpdateProgress, UpdateInfo and
 * EndDialog move themselves onto the UI thread with Invoke, so callers on worker threads need no
 * marshalling. Cancel only raises the IsCancel flag for the caller to read; EndDialog sets
 * DialogResult to finish the dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using MovieUploaderForYouTube.UserClass;

namespace MovieUploaderForYouTube
{
    public partial class ProgressDialog : Form, IProgressInfo
    {
        /// <summary>
        /// Height in pixels of the gradient band that OnPaint draws across the top of the client
        /// area.
        /// </summary>
        private const int GRADATION_HEIGHT = 151;
        /// <summary>
        /// Pen width of the white border drawn by OnPaint, and also how far the border rectangle is
        /// shrunk so the border stays visible.
        /// </summary>
        private const int FRAME_WIDTH = 1;
        /// <summary>
        /// Prefix of the manifest resource name used to load the icon image in SetString.
        /// </summary>
        private const string ESTABLISHED_NAMESPACE = "MovieUploaderForYouTube";

        #region [Const(Private)]
        #endregion

        #region [変数(Private)]
        private bool m_isCancel;
        private int _finishedBlockNum;
        private int _blockLength;
        private int _accumulationValue;
        private long _uploadSize;
        /// <summary>
        /// Chosen at construction; when true, GetString passes every localized text through
        /// DebugModeClass.SetDebugMode4LongString.
        /// </summary>
        private bool m_isLongString;
        private Dictionary<string, object> m_ResourceDic = new Dictionary<string, object>();
        #endregion

        #region [delegate]
        private delegate void UpdateProgressDelegate(int value);
        private delegate void UpdateInfoDelegate(
            int itemIndex,
            int uploadIndex,
            MovieUploaderData data);
        private delegate void EndDialogDelegate(DialogResult result);
        #endregion

        #region [IProgressInfo メンバ]

        public int FinishedBlockNum
        {
            get { return this._finishedBlockNum; }
            set { this._finishedBlockNum = value; }
        }

        /// <summary>
        /// Read-only here; in this class only Reset writes the backing field, setting it to zero.
        /// </summary>
        public int BlockLength
        {
            get { return this._blockLength; }
        }

        public int AccumulationValue
        {
            get { return this._accumulationValue; }
            set { this._accumulationValue = value; }
        }

        public void SetProgressInfo(long uploadSize, int progressMax)
        {
            this._uploadSize = uploadSize;
            this.progressBar.Maximum = progressMax;
        }

        /// <summary>
        /// Besides zeroing the counters and the bar, this clears the cancel flag and sets
        /// DialogResult to OK. On a form shown with ShowDialog, assigning DialogResult closes it.
        /// </summary>
        public void Reset()
        {
            this._finishedBlockNum = 0;
            this._blockLength = 0;
            this._accumulationValue = 0;

            this.m_isCancel = false;
            this.progressBar.Value = 0;

            this.DialogResult = DialogResult.OK;
        }

        #endregion

        #region [constructor]
        public ProgressDialog(bool isLongString)
        {
            this.m_isLongString = isLongString;
            this.InitializeComponent();
            // Any failure while loading the localized texts or the icon is swallowed, and the
            // designer texts ("Form1", "label_Upload", "Cancel") stay in place.
            try
            {
                SetString();
            }
            catch
            {
            }

            this.Reset();

            this.StartPosition = FormStartPosition.CenterParent;
        }
        #endregion

        #region [プロパティ]

        public bool IsCancel
        {
            get { return this.m_isCancel; }
        }
        public System.Windows.Forms.ProgressBar Progress
        {
            get { return progressBar; }
            set { this.progressBar = value; }
        }

        public string FileName
        {
            set { this.filenameLbl.Text = value; }
            get { return this.filenameLbl.Text; }
        }

        public long UploadSize
        {
            get { return this._uploadSize; }
        }
        #endregion

        #region [フォームイベントハンドラ]
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The gradient runs from light gray down to the form's own back color (120,120,120),
            // so the band fades into the background below it.
            Rectangle rect = new Rectangle(
                0, 0, this.ClientSize.Width, GRADATION_HEIGHT);
            LinearGradientBrush brush = new LinearGradientBrush(
                rect,
                Color.FromArgb(180, 180, 180),
                Color.FromArgb(120, 120, 120),
                LinearGradientMode.Vertical);
            using (brush)
            {
                e.Graphics.FillRectangle(brush, rect);
            }

            Rectangle rect2 = this.ClientRectangle;
            // DrawRectangle covers one pixel more than the rectangle's width and height, so
            // shrinking by the frame width keeps the right and bottom edges inside the client
            // area.
            rect2.Width -= FRAME_WIDTH;
            rect2.Height -= FRAME_WIDTH;
            Pen pen = new Pen(Color.White);
            using (pen)
            {
                pen.Width = (float)FRAME_WIDTH;
                e.Graphics.DrawRectangle(pen, rect2);
            }
        }
        #endregion

        #region [メソッド]
        private void SetString()
        {
            Assembly assemblyInfo= Assembly.GetEntryAssembly();
            ResourceManager resManager = null;

            resManager = new ResourceManager("MovieUploaderForYouTube.Resource.Localization", assemblyInfo);
            
            this.Text = this.GetString((string)resManager.GetObject("UPLOAD_TITLE"));
            this.messageLbl.Text = this.GetString((string)resManager.GetObject("UPLOAD_LABEL_UPLOADING"));
            this.cancelBtn.Text = this.GetString((string)resManager.GetObject("COMMON_CANCEL"));

            this.imageIcon.Image = new System.Drawing.Bitmap(assemblyInfo.GetManifestResourceStream(ESTABLISHED_NAMESPACE + ".Resources.Image.Wizard_V6412_Shadow.png"));
        }

        #endregion

        #region [メソッド(public)]
        public void UpdateProgress(int value)
        {
            // The check is on countLbl, which is created on this form's thread, so it gives the
            // same answer as checking the form itself.
            if (this.countLbl.InvokeRequired)
            {
                UpdateProgressDelegate d = new UpdateProgressDelegate(this.UpdateProgress);
                this.Invoke(d, new object[] { value });
            }
            else
            {
                // The bar shows the accumulated base plus this step, clamped to Maximum. With
                // Maximum 100, AccumulationValue 80 and value 30, the sum is 110, which exceeds
                // 100, so the bar is set to 100.
                if (this.progressBar.Maximum < this._accumulationValue + value)
                {
                    this.progressBar.Value = this.progressBar.Maximum;
                    return;
                }
                this.progressBar.Value = this._accumulationValue + value;
            }
        }
        public void UpdateInfo(
            int itemIndex,
            int uploadIndex,
            MovieUploaderData data)
        {
            if (this.InvokeRequired)
            {
                UpdateInfoDelegate d = new UpdateInfoDelegate(this.UpdateInfo);
                this.Invoke(d, new object[] {
                    itemIndex,
                    uploadIndex,
                    data });
            }
            else
            {
                // With uploadIndex 2 and five uploadable files the label reads "2 / 5". itemIndex
                // must be a valid index into data.DataAry.
                this.countLbl.Text = String.Format(
                    "{0} / {1}",
                    uploadIndex,
                    data.UploadableFileNum);
                this.filenameLbl.Text = data.DataAry[itemIndex].FileName;
            }
        }
        #endregion

        #region [リスナー]
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            // Only the flag changes here; the dialog stays open until EndDialog or Reset assigns
            // DialogResult.
            this.m_isCancel = true;
        }
        #endregion

        #region [公開メソッド]
        public void EndDialog(DialogResult result)
        {
            if (this.InvokeRequired)
            {
                EndDialogDelegate d = new EndDialogDelegate(this.EndDialog);
                this.Invoke(d, new object[] { result });
                return;
            }
            // On a dialog shown with ShowDialog, assigning DialogResult closes it, and ShowDialog
            // returns this value.
            this.DialogResult = result;
        }
        #endregion

        /// <summary>
        /// Returns the text unchanged unless long-string mode was chosen in the constructor.
        /// </summary>
        private string GetString(string tmp)
        {
            if (this.m_isLongString)
            {
                return DebugModeClass.SetDebugMode4LongString(tmp);
            }
            else {
                return tmp;
            }
        }

    }
}
