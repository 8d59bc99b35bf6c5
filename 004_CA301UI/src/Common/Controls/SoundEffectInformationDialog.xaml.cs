/*
 * Shows sound data details in a dialog: the caller fills seven text labels through
 * SetDialogDetails, and the OK button is re-raised as SelectedAlertOKButton for the controller to
 * handle. Show and Hide run the ShowStoryboard and HideStoryboard resources and report the end of
 * each animation through ShowCompleted and HideCompleted. GetControl hands this same control to
 * code that works with IView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// サウンド情報確認ダイアログコントローラ
    /// </summary>
    public partial class SoundEffectInformationDialog : UserControl, IView
    {
        #region イベント定義
        /// <summary>
        /// OKボタン決定イベントハンドラ
        /// </summary>
        public event EventHandler SelectedAlertOKButton = null;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// サウンド情報確認ダイアログコントローラ(デフォルトコンストラクタ)
        /// </summary>
        public SoundEffectInformationDialog()
        {
            // InitializeComponent creates the named elements, so the Click subscription has to
            // come after it or v_AlertOKButton would not exist yet.
            InitializeComponent();
            this.v_AlertOKButton.Click += this.v_AlertOKButton_Click;
        }
        #endregion

        /// <summary>
        /// アラートダイアログ枠詳細情報セット処理
        /// </summary>
        /// <param name="fileFormat">ファイル形式</param>
        /// <param name="bitsPerSample">量子化ビット数</param>
        /// <param name="samplesPerSec">サンプリング周波数</param>
        /// <param name="startSoundDataSize">作動音サイズ</param>
        /// <param name="shutterSoundDataSize">シャッター音サイズ</param>
        /// <param name="operationSoundDataSize">操作音サイズ</param>
        /// <param name="selfTimerSoundDataSize">セルフタイマー音サイズ</param>
        public void SetDialogDetails(String fileFormat, String bitsPerSample, String samplesPerSec, String startSoundDataSize,
            String shutterSoundDataSize, String operationSoundDataSize, String selfTimerSoundDataSize)
        {
            // それぞれに情報をセットする
            this.v_FileFormatDetailsLabel.Text = fileFormat;
            // Each argument is shown exactly as passed, with no formatting or units added here, so
            // the caller must supply ready-to-display text.
            this.v_BitsPerSampleDetailsLabel.Text = bitsPerSample;
            this.v_SamplesPerSecDetailsLabel.Text = samplesPerSec;
            this.v_StartSoundDataSizeLabel.Text = startSoundDataSize;
            this.v_ShutterSoundDataSizeLabel.Text = shutterSoundDataSize;
            this.v_OperationSoundDataSizeLabel.Text = operationSoundDataSize;
            this.v_SelfTimerSoundDataSizeLabel.Text = selfTimerSoundDataSize;
        }

        /// <summary>
        /// アラートダイアログ[OK]ボタンクリックイベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void v_AlertOKButton_Click(object sender, RoutedEventArgs e)
        {
            // Passes the button's RoutedEventArgs on with this dialog as sender; if no one
            // subscribed, the click does nothing.
            if (null != this.SelectedAlertOKButton)
            {
                // [OK]ボタン押下イベントをViewコントローラへ通知
                this.SelectedAlertOKButton(this, e);
            }
        }


        #region IView メンバ

        // 表示終了イベントハンドラ
        public event EventHandler ShowCompleted = null;
        // 非表示終了イベントハンドラ
        public event EventHandler HideCompleted = null;

        /// <summary>
        /// 表示コントロールを表示させる処理
        /// </summary>
        public void Show()
        {
            // FrameworkElement.FindResource throws when the key is not found; the as cast yields
            // null only when the resource is not a Storyboard, and then Show does nothing.
            Storyboard showStoryboard = this.FindResource("ShowStoryboard") as Storyboard;

            if (null != showStoryboard)
            {
                // 表示終了時コールバック
                if (null != ShowCompleted)
                {
                    // Removing before adding keeps a single subscription from this dialog even
                    // when Show is called repeatedly on the same storyboard. The handler is
                    // attached only if ShowCompleted already has a subscriber when Show is called.
                    showStoryboard.Completed -= this.ShowStoryboard_Completed;
                    showStoryboard.Completed += this.ShowStoryboard_Completed;
                }

                // 表示アニメーションの開始
                showStoryboard.Begin(this);
            }
        }

        /// <summary>
        /// 表示コントロールを非表示にさせる処理
        /// </summary>
        public void Hide()
        {
            Storyboard hideStoryboard = this.FindResource("HideStoryboard") as Storyboard;

            if (null != hideStoryboard)
            {
                // Same conditional, remove-then-add guard as in Show, so repeated Hide calls do
                // not stack handlers.
                if (null != HideCompleted)
                {
                    hideStoryboard.Completed -= this.HideStoryboard_Completed;
                    hideStoryboard.Completed += this.HideStoryboard_Completed;
                }

                // 非表示アニメーションの開始
                hideStoryboard.Begin(this);
            }
        }

        /// <summary>
        /// 表示アニメーション終了時の処理
        /// </summary>
        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (null != this.ShowCompleted)
            {
                // Forwards the storyboard's own sender and args rather than this dialog.
                this.ShowCompleted(sender, e);
            }
        }

        /// <summary>
        /// 非表示アニメーション終了時の処理
        /// </summary>
        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (null != this.HideCompleted)
            {
                // Forwards the storyboard's own sender and args rather than this dialog.
                this.HideCompleted(sender, e);
            }
        }

        /// <summary>
        /// Viewコントローラへの値の通知
        /// </summary>
        public void SetData()
        {
        }

        /// <summary>
        ///  M-MDU固有のUserControlを取得する処理
        /// </summary>
        public System.Windows.Controls.UserControl GetControl()
        {
            // Returns this dialog itself, since it is already a UserControl.
            return this;
        }
        #endregion
    }
}
