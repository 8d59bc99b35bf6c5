/*
 * Reads the startup command line and detects a second running copy. The constructor derives a lock
 * file and an alert file from the given name in the local application data folder, and picks the
 * start view and the camera name out of the arguments. BootCheck opens and locks the lock file and
 * keeps it open in this object, reporting an already-started error when that fails. The alert
 * file's existence is a flag that every running copy can see, and SetForegroundWindowEx brings
 * another copy's window forward.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace CA301UI.Base
{
    /// <summary>
    /// 起動管理クラス
    /// コマンドライン:
    ///   /view:&lt;StartView の名前&gt;   起動時の画面 (例: /view:CameraToPC)
    ///   /device:&lt;カメラの内部名&gt;     接続するカメラ (省略時は最初のカメラ)
    /// 二重起動の判定は、ユーザーのデータフォルダに置くロックファイルを開いたままにして行う。
    /// </summary>
    public class BootManager
    {
        #region 定義
        /// <summary>
        /// 起動種別
        /// </summary>
        public enum BootType
        {
            /// <summary>カメラの指定なしで起動された</summary>
            Alone,
            /// <summary>カメラを指定して起動された</summary>
            Selector,
        }

        private const string ARG_VIEW = "/view:";
        private const string ARG_DEVICE = "/device:";
        private const string LOCK_FILE_EXT = ".lock";
        private const string ALERT_FILE_EXT = ".alert";
        private const int SW_RESTORE = 9;
        #endregion

        #region DLLインポート
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);
        #endregion

        #region フィールド
        private readonly string m_lockPath;
        private readonly string m_alertPath;
        private string m_internalName;
        private StartView m_startTransView = StartView.ToolMenu;
        /// <summary>起動中は開いたままにするロックファイル</summary>
        private FileStream m_lockFile;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="args">コマンドライン引数</param>
        /// <param name="restraintName">二重起動を抑止する名前</param>
        public BootManager(string[] args, string restraintName)
        {
            string dataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Every copy started with the same restraint name, e.g. "App", contends for the same
            // App.lock in that folder.
            m_lockPath = Path.Combine(dataPath, restraintName + LOCK_FILE_EXT);
            m_alertPath = Path.Combine(dataPath, restraintName + ALERT_FILE_EXT);

            // Prefixes match ignoring case. Later arguments override earlier ones, and arguments
            // with neither prefix are skipped.
            foreach (string arg in args)
            {
                if (arg.StartsWith(ARG_VIEW, StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        // Because case is ignored, "/VIEW:cameratopc" parses to
                        // StartView.CameraToPC. An empty or unknown name throws ArgumentException.
                        m_startTransView = (StartView)Enum.Parse(typeof(StartView), arg.Substring(ARG_VIEW.Length), true);
                    }
                    catch (ArgumentException)
                    {
                        // Falls back to the tool menu, which also discards an earlier valid /view:
                        // argument.
                        m_startTransView = StartView.ToolMenu;
                    }
                }
                else if (arg.StartsWith(ARG_DEVICE, StringComparison.OrdinalIgnoreCase))
                {
                    // Kept as given, so "/device:" alone stores an empty string, not null, and
                    // still makes a Selector start.
                    m_internalName = arg.Substring(ARG_DEVICE.Length);
                }
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// コマンドラインで指定された起動時画面
        /// </summary>
        public StartView StartTransView
        {
            get { return m_startTransView; }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 表示言語をユーザーの設定に合わせる
        /// </summary>
        public static void SetCurrentCulture()
        {
            // Only the calling thread's UI culture changes.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// 起動状態チェック
        /// 同じ名前で起動中のものがあれば ERROR_HAS_ALREADY_STARTED_SAME_EXE を返す。
        /// </summary>
        public UIError BootCheck(out BootType bootType)
        {
            UIError err = new UIError();
            // The start is Alone only when no /device: argument appeared at all.
            bootType = (m_internalName == null) ? BootType.Alone : BootType.Selector;

            FileStream fs = null;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_lockPath));
                // 共有なしで開き、さらに先頭をロックする(プロセス間でも判定できるように)
                fs = new FileStream(m_lockPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                // On success the stream is kept in m_lockFile and not closed, so the lock holds
                // while this object keeps it open.
                fs.Lock(0, 1);
                m_lockFile = fs;
            }
            catch (IOException)
            {
                // fs is still null when opening threw, as when another copy holds the file. It is
                // set only when Lock itself failed.
                if (fs != null)
                {
                    fs.Close();
                }
                err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_HAS_ALREADY_STARTED_SAME_EXE);
            }
            return err;
        }

        /// <summary>
        /// 二重起動のアラート表示中かどうかを取得する(起動中のもの同士で共有)
        /// </summary>
        public void GetAlertFlag(out bool isAlert)
        {
            // True whenever the alert file exists, whichever running copy created it.
            isAlert = File.Exists(m_alertPath);
        }

        /// <summary>
        /// 二重起動のアラート表示中かどうかを設定する
        /// </summary>
        public void SetAlertFlag(bool isAlert)
        {
            if (isAlert)
            {
                File.WriteAllText(m_alertPath, string.Empty);
            }
            else
            {
                // File.Delete does not throw when the file is already absent, so clearing an unset
                // flag is harmless.
                File.Delete(m_alertPath);
            }
        }

        /// <summary>
        /// 起動中の同じプログラムのウィンドウを前面に出す
        /// </summary>
        public void SetForegroundWindowEx()
        {
            Process current = Process.GetCurrentProcess();
            // Candidates are matched by process name only, so any process with the same executable
            // name counts.
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                IntPtr hWnd = process.MainWindowHandle;
                // Skips this process and processes without a main window. The first match is
                // handled and the loop stops.
                if (process.Id != current.Id && hWnd != IntPtr.Zero)
                {
                    if (IsIconic(hWnd))
                    {
                        // SW_RESTORE un-minimizes the window before it is brought to the front.
                        ShowWindowAsync(hWnd, SW_RESTORE);
                    }
                    SetForegroundWindow(hWnd);
                    break;
                }
            }
        }

        /// <summary>
        /// コマンドラインで指定されたカメラの内部名を取得する(指定なしは null)
        /// </summary>
        public UIError GetDeviceInternalNameFromSelector(out string internalName)
        {
            internalName = m_internalName;
            // The returned error is always empty.
            return new UIError();
        }
        #endregion
    }
}
