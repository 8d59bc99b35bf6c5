/*
 * Main window that switches between normal and full-screen display with paired storyboards and
 * dims itself behind dialogs. ChangeFullScreen records whether the window was maximized, hides it
 * and runs a pre storyboard; that storyboard's Completed handler makes the window borderless and
 * maximized and plays the show animation. ChangeNormalScreen mirrors this, restoring the maximized
 * or normal state and raising Complete_UnMaxWindow on the next size change. StateChanged keeps the
 * current and previous window states so RestoreWindowState can report what to return to.
 * ShowDialogBackground and SetVisibility re-run themselves on the dispatcher thread when called
 * from another thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace CA301UI
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        // フルスクリーン後に最大化かを判定するためのフラグ
        private bool m_windowMaximizedFlg = false;

        /// <summary>
        /// Raised once per return from full screen, on the first SizeChanged after the normal style
        /// is restored; the sender is this window and the event args are null.
        /// </summary>
        public event EventHandler Complete_UnMaxWindow;
        // ダイアログ表示時にMainWindowが使用不可にする処理に使用
        private bool m_isActiveBackground = true;

        /// <summary>
        /// Looked up once in the constructor; only the two pre storyboards get Completed handlers,
        /// which drive the second half of each switch.
        /// </summary>
        private Storyboard m_preFullScreenStoryboard;
        private Storyboard m_fullScreenStoryboard;
        private Storyboard m_preNormalScreenStoryboard;
        private Storyboard m_normalScreenStoryboard;

        /// <summary>
        /// m_currWindowState follows the latest state, and m_restoreWindowState holds the state
        /// before the latest StateChanged.
        /// </summary>
        private WindowState m_currWindowState = WindowState.Normal;
        private WindowState m_restoreWindowState = WindowState.Normal;

        private delegate void voidDispatcher_bool(bool flag);

        /// <summary>
        /// MainWindowの初期化処理
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();
            
            m_preFullScreenStoryboard = FindResource("preFullScreen_Storyboard") as Storyboard;
            m_preFullScreenStoryboard.Completed += new EventHandler(preFullScreenStoryboard_Completed);

            m_fullScreenStoryboard = FindResource("showFullScreen_Storyboard") as Storyboard;

            m_preNormalScreenStoryboard = FindResource("preNormalScreen_Storyboard") as Storyboard;
            m_preNormalScreenStoryboard.Completed += new EventHandler(preNormalScreenStoryboard_Completed);
            
            m_normalScreenStoryboard = FindResource("showNormalScreen_Storyboard") as Storyboard;

            this.StateChanged += new EventHandler(MainWindow_StateChanged);
        }

        /// <summary>
        /// 背景が操作可能かを判定
        /// </summary>
        public bool IsActiveBackground
        {
            get { return m_isActiveBackground; }
        }

        /// <summary>
        /// フルスクリーン後に戻す用のWindowの状態を取得
        /// </summary>
        public WindowState RestoreWindowState
        {
            get 
            {
                // m_windowMaximizedFlg is true only between ChangeFullScreen and the end of the
                // normal-screen switch. Example: the user maximizes from Normal, which sets
                // restore to Normal and current to Maximized, then enters full screen; this
                // returns Maximized, whereas the stored state alone would give Normal.
                if ((WindowState == WindowState.Maximized) && m_windowMaximizedFlg)
                {
                    return WindowState.Maximized;
                }

                return m_restoreWindowState; 
            }

            set
            {
                // Setting both fields makes the next StateChanged move this value into
                // m_restoreWindowState.
                m_currWindowState = value;
                m_restoreWindowState = value;
            }
        }

        /// <summary>
        /// メインウインドウコントローラ取得
        /// </summary>
        /// <param name="mainWindow_Controller">コントローラ</param>
        public void GetMainWindow_Controller(out MainWindow_Controller mainWindow_Controller)
        {
            // Each call creates a new controller bound to this window.
            mainWindow_Controller = new MainWindow_Controller(this);
        }        

        /// <summary>
        /// ダイアログ表示時のバックグラウンド表示有無
        /// </summary>
        /// <param name="showFlg">表示有無</param>
        public void ShowDialogBackground(bool showFlg)
        {
            // ディスパッチャスレッド以外から呼ばれた場合はディスパッチャスレッドで処理を行う
            if (!this.CheckAccess()) 
            {
                // Dispatcher.Invoke is synchronous, so the calling thread waits until the
                // dispatcher has run the storyboard logic.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new voidDispatcher_bool(ShowDialogBackground), showFlg);
                return;    
            }

            Storyboard storyBoard = null;

            if (showFlg)
            {                
                // The flag makes show and hide idempotent: a second show, or a hide while already
                // active, starts no storyboard.
                if (IsActiveBackground == false)
                {
                    return;
                }

                storyBoard = FindResource("showDialogBackground_Storyboard") as Storyboard;
                m_isActiveBackground = false;
            }
            else
            {
                if (IsActiveBackground == true)
                {
                    return;
                }

                storyBoard = FindResource("hideDialogBackground_Storyboard") as Storyboard;
                m_isActiveBackground = true;
            }

            if (storyBoard != null)
            {
                storyBoard.Begin(this);
            }
        }

        /// <summary>
        /// メインウインドウ表示有無
        /// </summary>
        /// <param name="isVisible">表示可否</param>
        public void SetVisibility(bool isVisible)
        {
            // ディスパッチャスレッド以外から呼ばれた場合はディスパッチャスレッドで処理を行う
            if (!this.CheckAccess())
            {
                // Same synchronous marshalling as ShowDialogBackground.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new voidDispatcher_bool(SetVisibility), isVisible);
                return;
            }

            if (isVisible)
            {
                this.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// フルスクリーンに変更する
        /// </summary>
        public void ChangeFullScreen()
        {
            // 現在の「this」はディスパッチャスレッド

            // フルスクリーン後に状態を戻すため最大化かを判定
            if (window.WindowState == WindowState.Maximized)
            {
                // Set here and cleared only at the end of preNormalScreenStoryboard_Completed, so
                // it carries the pre-full-screen state across the switch.
                m_windowMaximizedFlg = true;
            }

            // 非表示（ロジックは動いているので、スライドショーの自動継続動作は止まらない）
            window.Visibility = System.Windows.Visibility.Hidden;
            // Style and state change only in the storyboard's Completed handler, after this hidden
            // phase has finished.
            m_preFullScreenStoryboard.Begin(this);
        }

        /// <summary>
        /// フルスクリーン切り替え用非表示ストーリーボード終了時の処理
        /// マルチスレッドからの呼び出しに留意
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントの引数</param>
        private void preFullScreenStoryboard_Completed(object sender, EventArgs e)
        {
            // 現在の「this」はディスパッチャスレッド

            // フルスクリーンにするためにスタイルなどを変更
            window.ResizeMode = ResizeMode.NoResize;
            // Made visible and borderless before maximizing, so the maximized window opens without
            // a frame, then the show animation plays and focus returns to the window.
            window.Visibility = System.Windows.Visibility.Visible;
            window.WindowStyle = WindowStyle.None;
            window.WindowState = WindowState.Maximized;


            m_fullScreenStoryboard.Begin(this);

            this.Focus();
        }

        /// <summary>
        /// ウインドウ状態を通常状態に変更
        /// </summary>
        public void  ChangeNormalScreen()
        {
            // Nothing changes until this storyboard completes; the restore work runs in its
            // Completed handler.
            m_preNormalScreenStoryboard.Begin(this);
        }

        /// <summary>
        /// 通常状態に変更用非表示アニメーションの終了時処理
        /// マルチスレッドからの呼び出しに留意
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントの引数</param>
        private void preNormalScreenStoryboard_Completed(object sender, EventArgs e)
        {
            // 現在の「this」はディスパッチャスレッド

            // フルスクリーン解除の時の背景画像の再描画に使用する。
            this.SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);
            
            // スタイル用更新処理
            window.WindowStyle = WindowStyle.SingleBorderWindow;

            // フルスクリーン前の状態が最大化だった場合最大化状態にする。
            if (m_windowMaximizedFlg)
            {
                // The SizeChanged handler added above already observes the resize caused by these
                // style and state changes.
                window.WindowState = WindowState.Maximized;
            }
            else
            {
                window.WindowState = WindowState.Normal;
            }

            window.ResizeMode = ResizeMode.CanResize;
            window.Visibility = System.Windows.Visibility.Visible;
            m_normalScreenStoryboard.Begin(this);
            
            // Cleared after use so the next ChangeFullScreen evaluates the maximized state again.
            this.m_windowMaximizedFlg = false;
        }

        /// <summary>
        /// ウインドウサイズが変更されたときのイベント処理
        /// マルチスレッドからの呼び出しに留意
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントの引数</param>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 現在の「this」はディスパッチャスレッド

            this.SizeChanged -= MainWindow_SizeChanged;

            // The handler has already removed itself, so only the first size change after leaving
            // full screen raises the event.
            if (Complete_UnMaxWindow != null)
            {
                Complete_UnMaxWindow(this, null);
            }
        }

        /// <summary>
        /// ウィンドウの状態変更時のイベント処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントの引数</param>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            // Shifts the old current state into the restore slot before recording the new one,
            // giving a one-step history.
            m_restoreWindowState = m_currWindowState;
            m_currWindowState = this.WindowState;

        }
    }
}
