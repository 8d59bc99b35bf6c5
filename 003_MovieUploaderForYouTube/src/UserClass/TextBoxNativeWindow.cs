using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace MovieUploaderForYouTube.UserClass
{
	/// <summary>
	/// TextBoxNativeWindow。
	/// </summary>
	internal class TextBoxNativeWindow : NativeWindow
	{
		/// <summary>
		/// PASTE
		/// </summary>
		private const int WM_PASTE         = 0x0302;
		/// <summary>
		/// MOUSEWHEEL
		/// </summary>
		private const int WM_MOUSEWHELL    = 0x020A;

		/// <summary>
		/// user32.dll
		/// </summary>
		private const string USER32DLL     = "user32.dll";

		/// <summary>
		/// ctrlPrent
		/// </summary>
		private TextBox ctrlPrent          = null;

		/// <summary>
		/// errorDialog
		/// </summary>
		private UIErrorDialog m_eDialog    = null;

		/// <summary>
		/// SendMessage
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="Msg"></param>
		/// <param name="wParam"></param>
		/// <param name="lParam"></param>
		/// <returns></returns>
		[DllImport( USER32DLL, CharSet = CharSet.Auto )]
		private static extern IntPtr SendMessage( IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam );

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="parent">A control that is to be inherited</param>
		public TextBoxNativeWindow( TextBox parent )
		{
			// An external control instance itself, and it is registered
			parent.HandleCreated += new EventHandler( OnHandleCreated );
			parent.HandleDestroyed += new EventHandler( OnHandleDestroyed );
			
			ctrlPrent = parent;

			// ERROR_DLGについて
			this.m_eDialog = new UIErrorDialog( false );
		}

		/// <summary>
		/// OnHandleCreated
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		internal void OnHandleCreated( object sender, EventArgs e )
		{
			AssignHandle( ( (TextBox) sender ).Handle );
		}

		/// <summary>
		/// OnHandleDestroyed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		internal void OnHandleDestroyed( object sender, EventArgs e )
		{
			ReleaseHandle();
		}

		/// <summary>
		/// Customization of the windows messages
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc( ref Message m )
		{
			int mMsg = m.Msg;
			
			if(mMsg == WM_MOUSEWHELL && m.LParam != IntPtr.Zero) {
				// It sends a message to parents of the TextBox and manages it to process it.
				SendMessage( ctrlPrent.Parent.Handle, WM_MOUSEWHELL, m.WParam, m.LParam );
			}
			
			base.WndProc( ref m );
		}
	}
}
