/*
 * Builds a modal confirmation dialog whose header, message and count labels come from string
 * resources chosen by enum modes. The constructor wires the buttons and applies the dialog mode
 * and animation visibility. ChangeTransferMode can then replace those texts and show a photo count
 * before AutoShowDialog sets the owner and blocks. OK and Cancel set DialogResult and then raise
 * the matching public event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace CA301UI.Common.Controls
{
	/// <summary>
	/// CommonConfirmationWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class CommonConfirmationWindow : Window
	{
		#region WindowsAPI
		[SuppressMessage("Microsoft.Usage", "CA2205:UseManagedEquivalentsOfWin32Api", Justification = "Win32メソッドにマネージド代替がないため。"), DllImport("user32.dll")]
		private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[SuppressMessage("Microsoft.Usage", "CA2205:UseManagedEquivalentsOfWin32Api", Justification = "Win32メソッドにマネージド代替がないため。"), DllImport("user32.dll")]
		private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
		#endregion

		#region Local Field
		/// <summary>
		/// Set only by AutoShowDialog, where it also becomes the Owner so the dialog stays above
		/// that window.
		/// </summary>
		private MainWindow m_mainWindow = null;	// 親画面
		#endregion

		#region 定数
		private const int GWL_STYLE = -16;
		private const int WS_SYSMENU = 0x80000;
		#endregion

		#region 外部イベント用
		public event EventHandler SelectedOKButton;
		public event EventHandler SelectedCancelButton;
		#endregion

		#region 列挙体
		public enum DIALOG_MODE
		{
			AUTO_CAMERATOPC,
		}	

		public enum TRANSFER_MODE
		{
			UNTRANSFER,
			ALLTRANSFER,
		}
		#endregion

		/// <summary>
		/// The header and message set here from dialogMode are overwritten if ChangeTransferMode is
		/// called afterwards; showAnimationFlg decides whether the image and count rows are
		/// visible.
		/// </summary>
		public CommonConfirmationWindow(DIALOG_MODE dialogMode, Boolean showAnimationFlg)
		{
			InitializeComponent();

			// イベントハンドラの登録
			this.v_OKButton.Click += new RoutedEventHandler(this.v_OKButton_Click);
			this.v_CancelButton.Click += new RoutedEventHandler(this.v_CancelButton_Click);

			// ダイアログモード 切り替え処理
			this.ChangeDialogMode(dialogMode);
			// アニメーション表示 切り替え処理
			this.ChangeShowAnimation(showAnimationFlg);

			this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
		}

		public void AutoShowDialog(MainWindow mainWindow)
		{
			this.m_mainWindow = mainWindow;
			this.Owner = this.m_mainWindow;
			this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

			// ダイアログの×ボタン押下時のイベントハンドラを登録する
			this.Closing += new CancelEventHandler(this.CommonConfirmationWindow_Closing);

			// Blocks until DialogResult is set or the window closes; the return value is
			// discarded, so callers read DialogResult or subscribe to the events.
			this.ShowDialog();
		}

		private void CommonConfirmationWindow_Closing(object sender, CancelEventArgs e)
		{
		}

		/// <summary>
		/// ダイアログのモード切り替えを行う
		/// </summary>
		/// <param name="dialogMode"></param>
		public void ChangeDialogMode(DIALOG_MODE dialogMode)
		{
			TextBlock headerTitle = null;
			TextBlock messageLabel = null;

			// A mode without a case leaves both locals null, which clears the header and message
			// content.
			switch (dialogMode)
			{
				case DIALOG_MODE.AUTO_CAMERATOPC:
					headerTitle = this.FindResource("commonConfirmationWindow_v_HeaderLabel_AutoCameraToPC_str") as TextBlock;
					messageLabel = this.FindResource("commonConfirmationWindow_v_MessageLabel_AutoCameraToPC_str") as TextBlock;
					break;
			}

			this.v_HeaderLabel.Content = headerTitle;
			this.v_MessageLabel.Content = messageLabel;
		}	

		/// <summary>
		/// ダイアログに表示するアニメーションを切り替える
		/// </summary>
		/// <param name="showAnimationFlg"></param>
		public void ChangeShowAnimation(Boolean showAnimationFlg)
		{
			if (showAnimationFlg == true)
			{
				this.v_AnimationPane.Visibility = Visibility.Visible;
			}
			else
			{
				this.v_AnimationPane.Visibility = Visibility.Collapsed;
			}
		}
		
		/// <summary>
		/// ダイアログの転送モード切り替えを行う
		/// </summary>
		/// <param name="transferMode"></param>
		public void ChangeTransferMode(TRANSFER_MODE transferMode, int numberOfPhoto)
		{
			TextBlock headerTitle = null;
			TextBlock messageLabel = null;
			TextBlock countTitle = null;

			// The two modes load different header and message resources, and each puts its own
			// title resource into v_CountTitleLabel: UNTRANSFER uses a count-title resource and
			// ALLTRANSFER a file-title resource.
			switch (transferMode)
			{
				case TRANSFER_MODE.UNTRANSFER:
					headerTitle = this.FindResource("commonConfirmationWindow_v_HeaderLabel_UnTransfer_str") as TextBlock;
					messageLabel = this.FindResource("commonConfirmationWindow_v_MessageLabel_UnTransfer_str") as TextBlock;
					countTitle = this.FindResource("commonConfirmationWindow_v_CountTitleLabel_AutoCameraToPC_str") as TextBlock;
					break;
				case TRANSFER_MODE.ALLTRANSFER:
					headerTitle = this.FindResource("commonConfirmationWindow_v_HeaderLabel_AllTransfer_str") as TextBlock;
					messageLabel = this.FindResource("commonConfirmationWindow_v_MessageLabel_AllTransfer_str") as TextBlock;
					countTitle = this.FindResource("commonConfirmationWindow_v_FileTitleLabel_AllTransfer_str") as TextBlock;
					break;
			}

			this.v_HeaderLabel.Content = headerTitle;
			this.v_MessageLabel.Content = messageLabel;
			this.v_CountTitleLabel.Content = countTitle;
			// The count is shown as plain decimal text, for example 12 becomes "12"; this method
			// does not set v_FileTitleLabel or v_FileLabel.
			this.v_CountLabel.Text = numberOfPhoto.ToString();
		}		

		private void v_OKButton_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult on a window shown with ShowDialog closes it and ends
			// ShowDialog; the event is raised after that assignment.
			DialogResult = true;
			if (this.SelectedOKButton != null)
			{
				this.SelectedOKButton(this, e);
			}
		}

		private void v_CancelButton_Click(object sender, RoutedEventArgs e)
		{
			// The button is IsCancel, so pressing Escape also comes here and yields false.
			DialogResult = false;
			if (this.SelectedCancelButton != null)
			{
				this.SelectedCancelButton(this, e);
			}
		}

		/// <summary>
		/// オーバーライドメソッド
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			//<<ダイアログにXボタンを表示しない設定>>
			IntPtr wndHnd = new WindowInteropHelper(this).Handle;
			int val = GetWindowLong(wndHnd, GWL_STYLE);
			// As in the constructor-time setup, only the system-menu bit is cleared, which removes
			// the close box while keeping the rest of the window style.
			val = val & ~WS_SYSMENU;
			SetWindowLong(wndHnd, GWL_STYLE, val);
		}
	}
}
