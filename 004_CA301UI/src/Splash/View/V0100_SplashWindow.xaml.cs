using System;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace CA301UI.Splash.View
{
	/// <summary>
	/// V0100_SplashWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class V0100_SplashWindow : Window
	{
		#region 定数	// スプラッシュダイアログにXボタンを表示しない設定
		private const int GWL_STYLE = -16;
		private const int WS_SYSMENU = 0x80000;
		#endregion

		#region WindowsAPI
		[DllImport("user32.dll")]
		private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll")]
		private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
		#endregion

		public V0100_SplashWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// パブリックメソッド
		/// </summary>
		/// <param name="version"></param>
		public void SetVersion(string version)
		{
			this.v_VersionLabel.Text = version;
		}

		/// <summary>
		/// パブリックメソッド
		/// </summary>
		/// <param name="copyright"></param>
		public void SetCopyright(string copyright)
		{
			this.v_CopyrightLabel.Text = copyright;
		}

		/// <summary>
		/// オーバーライドメソッド
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			//<<スプラッシュダイアログにXボタンを表示しない設定>>
			IntPtr wndHnd = new WindowInteropHelper(this).Handle;
			int val = GetWindowLong(wndHnd, GWL_STYLE);
			// Clearing only the WS_SYSMENU bit drops the system menu and its title-bar close box;
			// the other style bits read by GetWindowLong are written back unchanged.
			val = val & ~WS_SYSMENU;
			SetWindowLong(wndHnd, GWL_STYLE, val);
		}
	}
}
