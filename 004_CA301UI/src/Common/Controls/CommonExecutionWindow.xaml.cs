/*
 * Shows a modal progress window whose header text, message text, progress bar style and picture
 * are all picked by one DIALOG_MODE value. The constructor loads the markup, wires the Cancel
 * button and applies the mode and the animation flag before the window is shown. ChangeDialogMode
 * and ChangeShowAnimation can be called again later, and the owner pushes progress through
 * SetProgressState. AutoShowDialog sets the owner and blocks in ShowDialog until the window
 * closes. Cancel sets DialogResult to false, which closes the modal window, and then raises
 * SelectedCancelButton so the owner can stop its work.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for CommonExecutionWindow.xaml
    /// </summary>
    public partial class CommonExecutionWindow : System.Windows.Window
    {
        // The event of Cancel button down.
        public event EventHandler SelectedCancelButton;

        // Dialog Mode. 
        public enum DIALOG_MODE : int
        {
            // The mode in which the system related to connection undertakes. 
            AUTO_CAMERATOPC = 0,
            // The mode in which the action which replaces a camera by a personal computer undertakes. 
            CAMERATOPC = 1,
            // The mode in which the action which replaces a personal computer by a camera undertakes. 
            PCTOCAMERA = 2,
            // The mode in which the print in a camera undertakes. 
            PRINT = 3,
            // The mode in which the deletion of the data in a camera undertakes. 
            DELETE = 4,
            // The mode in which the rotation of the data in a camera undertakes. 
            ROTATION = 5,
            // The mode in which the protection in a camera undertakes. 
            PROTECT = 6,
            // The mode in which the demonstration operation of the camera undertakes. 
            DIRECT_OPERATION = 7,
            /// <summary>
            ///  the mode in which the web contents upload undertakes. 
            /// </summary>
            MUY = 8
        }

        /// <summary>
        /// Win32 index and style bit used by OnSourceInitialized to strip the system menu, and with
        /// it the title bar close button, from the native window.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x00080000;

        /// <summary>
        /// Set by AutoShowDialog and also used as the WPF Owner, so the dialog centres and
        /// minimises with that window.
        /// </summary>
        private MainWindow m_mainWindow;

        /// <summary>
        /// Initializes a new instance of the CommonExecutionWindow class.
        /// </summary>
        public CommonExecutionWindow(DIALOG_MODE dialogMode, bool showAnimationFlg)
        {
            // Must run first: the named elements used by the following lines are only assigned by
            // InitializeComponent.
            this.InitializeComponent();

            // The handler sets DialogResult, so the window must be shown with ShowDialog for
            // Cancel to work; after a plain Show, WPF throws InvalidOperationException there.
            this.v_CancelButton.Click += new RoutedEventHandler(v_CancelButton_Click);

            // Button's IsDefault is set to true for Default of Enter key operation.
            this.v_CancelButton.IsDefault = true;

            // Mode and animation are applied before the window is shown, so the first frame
            // already has the right texts and picture.
            ChangeDialogMode(dialogMode);
            ChangeShowAnimation(showAnimationFlg);
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// Display auto process dialog.(mainWindow is SDK Layer.)
        /// </summary>
        /// <param name="mainWindow"></param>
        public void AutoShowDialog(MainWindow mainWindow)
        {
            // Owner must be set before ShowDialog; WPF does not allow changing it once the modal
            // loop has begun.
            this.m_mainWindow = mainWindow;
            this.Owner = this.m_mainWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Each call adds the handler again, so calling AutoShowDialog twice on one instance
            // attaches it twice.
            this.Closing += new System.ComponentModel.CancelEventHandler(CommonConfirmationWindow_Closing);

            // Returns only after the window closes, for example when Cancel sets DialogResult.
            this.ShowDialog();
        }

        /// <summary>
        /// Handles the closing of the window.
        /// </summary>
        private void CommonConfirmationWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// This function changes DialogMode.
        /// </summary>
        public void ChangeDialogMode(DIALOG_MODE dialogMode)
        {
            // Stay null for any mode the switch does not set, which leaves the matching presenter
            // or style empty.
            TextBlock headerLabel = null;
            TextBlock messageLabel = null;
            Style messageStyle = null;

            // Every picture is hidden first so that only the one chosen by the mode shows. Hidden,
            // not Collapsed, keeps the pane's space, so a SizeToContent window keeps its size when
            // the mode changes.
            this.v_CameraToPCImage.Visibility = Visibility.Hidden;
            this.v_PCToCameraImage.Visibility = Visibility.Hidden;
            this.v_PrintImage.Visibility = Visibility.Hidden;
            this.v_WebUploadImage.Visibility = Visibility.Hidden;

            switch (dialogMode)
            {
                // AUTO_CAMERATOPC and CAMERATOPC share the picture and progress bar style and
                // differ only in their texts.
                case DIALOG_MODE.AUTO_CAMERATOPC:
                    this.v_CameraToPCImage.Visibility = Visibility.Visible;

                    headerLabel = this.FindResource("commonExecutionWindow_v_HeaderLabel_AutoCameraToPC_str") as TextBlock;
                    messageLabel = this.FindResource("commonExecutionWindow_v_MessageLabel_AutoCameraToPC_str") as TextBlock;
                    messageStyle = this.FindResource("WizardProgressBar_CameraToPCStyle") as Style;
                    break;

                case DIALOG_MODE.CAMERATOPC:
                    this.v_CameraToPCImage.Visibility = Visibility.Visible;

                    headerLabel = this.FindResource("commonExecutionWindow_v_HeaderLabel_CameraToPC_str") as TextBlock;
                    messageLabel = this.FindResource("commonExecutionWindow_v_MessageLabel_CameraToPC_str") as TextBlock;
                    messageStyle = this.FindResource("WizardProgressBar_CameraToPCStyle") as Style;
                    break;

                case DIALOG_MODE.PCTOCAMERA:
                    this.v_PCToCameraImage.Visibility = Visibility.Visible;

                    headerLabel = this.FindResource("commonExecutionWindow_v_HeaderLabel_PCToCamera_str") as TextBlock;
                    messageLabel = this.FindResource("commonExecutionWindow_v_MessageLabel_PCToCamera_str") as TextBlock;
                    messageStyle = this.FindResource("WizardProgressBar_OrganizeImagesStyle") as Style;
                    break;

                case DIALOG_MODE.PRINT:
                    this.v_PrintImage.Visibility = Visibility.Visible;

                    headerLabel = this.FindResource("commonExecutionWindow_v_HeaderLabel_Print_str") as TextBlock;
                    messageLabel = this.FindResource("commonExecutionWindow_v_MessageLabel_Print_str") as TextBlock;
                    messageStyle = this.FindResource("WizardProgressBar_PrintStyle") as Style;
                    break;

                // DELETE, ROTATION and PROTECT show no picture and no header; they all use the
                // same duration message and the plain progress bar style.
                case DIALOG_MODE.DELETE:
                    messageLabel = this.FindResource("CommonDuration_v_Label_DurationLabel") as TextBlock;
                    messageStyle = this.FindResource("WizardProgressBarStyle") as Style;
                    break;

                case DIALOG_MODE.ROTATION:
                    messageLabel = this.FindResource("CommonDuration_v_Label_DurationLabel") as TextBlock;
                    messageStyle = this.FindResource("WizardProgressBarStyle") as Style;
                    break;

                case DIALOG_MODE.PROTECT:
                    messageLabel = this.FindResource("CommonDuration_v_Label_DurationLabel") as TextBlock;
                    messageStyle = this.FindResource("WizardProgressBarStyle") as Style;
                    break;

                case DIALOG_MODE.DIRECT_OPERATION:
                    headerLabel = this.FindResource("commonExecutionWindow_v_HeaderLabel_DirectOperation_str") as TextBlock;
                    messageLabel = this.FindResource("commonExecutionWindow_v_MessageLabel_DirectOperation_str") as TextBlock;
                    messageStyle = this.FindResource("WizardProgressBarStyle") as Style;
                    // Nothing in this class makes the button visible again, so it stays hidden
                    // even if the mode is later changed to one that expects cancelling.
                    this.v_CancelButton.Visibility = Visibility.Hidden;
                    break;

                case DIALOG_MODE.MUY:// for web upload
                    this.v_WebUploadImage.Visibility = Visibility.Visible;

                    headerLabel = this.FindResource("commonExecutionWindow_v_HeaderLabel_WebUpload_str") as TextBlock;
                    messageLabel = this.FindResource("commonExecutionWindow_v_MessageLabel_WebUpload_str") as TextBlock;
                    messageStyle = this.FindResource("WizardProgressBar_WebUploadStyle") as Style;
                    break;
            }

            // FindResource throws if a key is missing, and the as casts give null if a resource is
            // not a TextBlock or Style, which leaves that part blank.
            this.v_HeaderLabel.Content = headerLabel;
            this.v_MessageLabel.Content = messageLabel;
            this.v_ProgressBar.Style = messageStyle;
        }

        /// <summary>
        /// This function changes ShowAnimation.
        /// </summary>
        public void ChangeShowAnimation(bool showAnimationFlg)
        {
            // Animation is shown.
            if (showAnimationFlg)
            {
                // Hides or shows the whole picture pane; which picture inside it is visible is
                // still decided by ChangeDialogMode.
                this.v_AnimationPane.Visibility = Visibility.Visible;
            }
            // Animation is not shown.
            else
            {
                this.v_AnimationPane.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// This function changes ProgressBar.
        /// </summary>
        public void SetProgressState(int percent, string count, string totalCount)
        {
            // The bar's range is 0 to 100, and WPF coerces Value into that range: passing 150
            // shows a full bar, and -5 shows an empty one.
            v_ProgressBar.Value = percent;
            // The counts are shown exactly as passed, so the caller formats them.
            v_CountLabel.Text = count;
            v_TotalCountLabel.Text = totalCount;
        }

        // Handles the Button down event on the Cancel button.
        private void v_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // On a modal window this closes it at once; the event below is still raised afterwards
            // in the same call.
            this.DialogResult = false;
            if (this.SelectedCancelButton != null)
            {
                // Raised after the dialog result is set, so handlers run while the window is
                // already closing.
                this.SelectedCancelButton(this, e);
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The native handle first exists at this point, which is why the style is changed here
            // and not in the constructor.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            int style = GetWindowLong(hwnd, GWL_STYLE);
            // Clearing WS_SYSMENU removes the window icon menu and the close button, leaving
            // Cancel as the only way to close the window with the mouse.
            style = style & ~WS_SYSMENU;
            SetWindowLong(hwnd, GWL_STYLE, style);
        }

        /// <summary>
        /// Native calls used by OnSourceInitialized to read the window style and write it back.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
