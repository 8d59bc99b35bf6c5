/*
 * Window subclass whose only behavior is to strip the Win32 system-menu style from its native
 * window once that window exists, so the dialog shows no system menu, caption icon or close
 * button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using CA301UI.Common.Converters;
using System.Windows.Markup;
using CA301UI.Common.Controls;
using CommonServiceFramework;
using System.Windows.Media.Animation;

namespace CA301UI
{
    /// <summary>
    /// DialogWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DialogWindow : Window
    {
        // ダイアログウィンドウからシステムメニューを削除する用に追加
        #region DLLインポート
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        #endregion

        #region 定数
        /// <summary>
        /// GWL_STYLE selects the standard style word in GetWindowLong and SetWindowLong, and
        /// WS_SYSMENU is the single bit cleared from it.
        /// </summary>
        private const Int32 GWL_STYLE = -16;                // ウィンドウスタイルの設定に使用するフラグ
        private const Int32 WS_SYSMENU = 0x80000;           // システムメニューを作成するウィンドウスタイル
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DialogWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region 保護メソッド
        /// <summary>
        /// ウィンドウプロシージャ
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The handle from WindowInteropHelper is only valid once the source is initialized,
            // which is why the style change happens here. The code reads the style, clears
            // WS_SYSMENU by ANDing with its complement, and writes the style back, leaving every
            // other bit unchanged.
            base.OnSourceInitialized(e);

            // ウィンドウハンドルを取得
            IntPtr windowHandle = new WindowInteropHelper(this).Handle;

            // 現在のウィンドウスタイルを取得
            Int32 windowForm = GetWindowLong(windowHandle, GWL_STYLE);

            // システムメニューを削除
            windowForm &= ~WS_SYSMENU;

            // ウィンドウスタイルを変更
            SetWindowLong(windowHandle, GWL_STYLE, windowForm);
        }
        #endregion
    }
}
