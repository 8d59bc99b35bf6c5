/*
 * Shows a modal completion dialog for camera import, PC-to-camera transfer and print. The
 * constructor chooses which image and which header and message TextBlocks to show for the given
 * mode, and whether the animation pane is visible. AutoShowDialog then makes the main window the
 * owner and blocks in ShowDialog. Pressing the complete button sets DialogResult and raises
 * SelectedComplteButton. Once the native window exists, the system menu style bit is cleared.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// CommonCompleteWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class CommonCompleteWindow : Window
    {
        /// <summary>
        /// Index passed to GetWindowLong and SetWindowLong to read or write the window's style
        /// bits.
        /// </summary>
        private const int GWL_STYLE = -16;
        /// <summary>
        /// Style bit for the title-bar system menu; clearing it also removes the caption buttons,
        /// including the close box.
        /// </summary>
        private const int WS_SYSMENU = 0x00080000;
        /// <summary>
        /// Raised from the complete button handler after DialogResult has been set to true.
        /// </summary>
        public event System.EventHandler SelectedComplteButton;

        /// <summary>
        /// Set by AutoShowDialog and used as the Owner; null until that call.
        /// </summary>
        private MainWindow m_mainWindow;

        /// <summary>
        /// ダイアログモード
        /// </summary>
        public enum DIALOG_MODE
        {
            /// <summary>
            /// 自動検出時のカメラ本体からパソコンへのインポートで使用する画像表示
            /// </summary>
            AUTO_CAMERATOPC,

            /// <summary>
            /// カメラ本体からパソコンへのインポートで使用する画像表示
            /// </summary>
            CAMERATOPC,

            /// <summary>
            /// パソコンからカメラへのインポートで使用する画像表示
            /// </summary>
            PCTOCAMERA,

            /// <summary>
            /// プリントで使用する画像を表示
            /// </summary>
            PRINT,

            /// <summary>
            /// 削除で使用する画像を表示
            /// </summary>
            DELETE,

            /// <summary>
            /// 回転
            /// </summary>
            ROTATION,

            /// <summary>
            /// 保護
            /// </summary>
            PROTECT,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dialogMode">表示モード</param>
        public CommonCompleteWindow(DIALOG_MODE dialogMode, bool showAnimationFlg)
        {
            // Must run first, because the named elements used below are created here and the mode
            // switch reads resources defined in the XAML.
            InitializeComponent();

            this.v_ComplteButton.Click += new RoutedEventHandler(v_ComplteButton_Click);

            //ダイアログモードの切り替え
            ChangeDialogMode(dialogMode);

            //アニメーションモードの切り替え
            ChangeShowAnimation(showAnimationFlg);

            // Set before any Show call, because WPF reads it only when the window is first shown;
            // AutoShowDialog sets it again.
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen; // DCF-3642 [仕様変更]カメラ本体からパソコン転送完了ダイアログを表示する場合の表示位置を変更する

        }

        /// <summary>
        /// Makes the main window the owner so the dialog stays above it, then blocks in ShowDialog
        /// until the dialog closes. A WPF window that has been closed cannot be shown again, so
        /// each instance supports one call.
        /// </summary>
        public void AutoShowDialog(MainWindow mainWindow)
        {
            m_mainWindow = mainWindow;

            //メインウィンドウに依存する
            this.Owner = m_mainWindow;

            //画面の中央に表示する
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            this.Closing += new System.ComponentModel.CancelEventHandler(CommonConfirmationWindow_Closing);

            //自動検出時の画像取り込み確認
            this.ShowDialog();

        }

        private void CommonConfirmationWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MainWindow mainWindow = m_mainWindow;
        }

        /// <summary>
        /// Hides all three images, then for the camera and print modes shows one image and takes
        /// header and message TextBlocks from the window's resources. DELETE, ROTATION and PROTECT
        /// leave every image hidden and set header and message content to null. FindResource throws
        /// if a key is missing.
        /// </summary>
        public void ChangeDialogMode(DIALOG_MODE dialogMode)
        {
            TextBlock headerLabelStr = null;
            TextBlock messageLabelStr = null;
            TextBlock nextMessageLabelStr = null;
            string nextMessage = null;

            {
                // Resetting first keeps an image from an earlier mode from staying visible after a
                // second call with another mode.
                this.v_CameraToPCImage.Visibility = System.Windows.Visibility.Collapsed;
                this.v_PCToCameraImage.Visibility = System.Windows.Visibility.Collapsed;
                this.v_PrintImage.Visibility = System.Windows.Visibility.Collapsed;

                switch (dialogMode)
                {
                    case DIALOG_MODE.AUTO_CAMERATOPC:
                        this.v_CameraToPCImage.Visibility = System.Windows.Visibility.Visible;
                        headerLabelStr = this.FindResource("commonCompleteWindow_v_HeaderLabel_AutoCameraToPC_str") as TextBlock;
                        messageLabelStr = this.FindResource("commonCompleteWindow_v_MessageLabel_AutoCameraToPC_str") as TextBlock;
                        nextMessage = this.FindResource("CommonProgress_v_Message_ImportFromCamera-Complete-Plus_str") as string;

                        // The TextBlock comes from resources, so a later call may return the same
                        // instance. The line break and extra text are added only while it still
                        // holds its single original inline. For example, the first call goes from
                        // 1 to 3 inlines, and a second call sees 3 and skips the append. A
                        // resource that is not a TextBlock becomes null here and fails on Inlines.
                        if (messageLabelStr.Inlines.Count == 1)
                        {
                            messageLabelStr.Inlines.Add(new LineBreak());
                            messageLabelStr.Inlines.Add(new Run(nextMessage));
                        }
                        break;
                    case DIALOG_MODE.CAMERATOPC:
                        this.v_CameraToPCImage.Visibility = System.Windows.Visibility.Visible;
                        headerLabelStr = this.FindResource("commonCompleteWindow_v_HeaderLabel_CameraToPC_str") as TextBlock;
                        messageLabelStr = this.FindResource("commonCompleteWindow_v_MessageLabel_CameraToPC_str") as TextBlock;
                        nextMessage = this.FindResource("CommonProgress_v_Message_ImportFromCamera-Complete-Plus_str") as string;

                        if (messageLabelStr.Inlines.Count == 1)
                        {
                            messageLabelStr.Inlines.Add(new LineBreak());
                            messageLabelStr.Inlines.Add(new Run(nextMessage));
                        }
                        break;

                    case DIALOG_MODE.PCTOCAMERA:
                        this.v_PCToCameraImage.Visibility = System.Windows.Visibility.Visible;
                        headerLabelStr = this.FindResource("commonCompleteWindow_v_HeaderLabel_PCToCamera_str") as TextBlock;
                        messageLabelStr = this.FindResource("commonCompleteWindow_v_MessageLabel_PCToCamera_str") as TextBlock;
                        break;

                    case DIALOG_MODE.PRINT:
                        this.v_PrintImage.Visibility = System.Windows.Visibility.Visible;
                        headerLabelStr = this.FindResource("commonCompleteWindow_v_HeaderLabel_Print_str") as TextBlock;
                        messageLabelStr = this.FindResource("commonCompleteWindow_v_MessageLabel_Print_str") as TextBlock;
                        break;

                    case DIALOG_MODE.DELETE:
                        break;

                    case DIALOG_MODE.ROTATION:
                        break;

                    case DIALOG_MODE.PROTECT:
                        break;

                }
            }

            this.v_HeaderLabel.Content = headerLabelStr;
            this.v_MessageLabel.Content = messageLabelStr;
            this.v_NextMessageLabel.Content = nextMessageLabelStr;
        }

        /// <summary>
        /// アニメーションモードを切り替える
        /// </summary>
        /// <param name="showAnimationFlg">true：アニメーションを表示する、false：アニメーションを表示しない</param>
        public void ChangeShowAnimation(bool showAnimationFlg)
        {
            if (showAnimationFlg)
            {
                this.v_AnimationPane.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.v_AnimationPane.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void v_ComplteButton_Click(object sender, RoutedEventArgs e)
        {
            // Valid only while the dialog is shown through ShowDialog; setting it closes the
            // dialog and makes ShowDialog return true.
            this.DialogResult = true;

            // Checked because invoking the event with no subscribers would call a null delegate.
            if (this.SelectedComplteButton != null)
            { this.SelectedComplteButton(this, e); }
        }

        /// <summary>
        /// ダイアログ化
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(System.EventArgs e)
        {
            // The native handle exists only from this point on, so the style change cannot be made
            // in the constructor.
            base.OnSourceInitialized(e);

            IntPtr handle = new WindowInteropHelper(this).Handle;
            int style = GetWindowLong(handle, GWL_STYLE);
            // For example, ANDing a style that has 0x00080000 set with the complement of that
            // value clears only that bit and keeps every other style bit.
            style &= ~WS_SYSMENU;
            SetWindowLong(handle, GWL_STYLE, style);
        }

        /// <summary>
        /// Used only in OnSourceInitialized, together with GetWindowLong, to rewrite the style of
        /// this window's handle.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);
    }
}
