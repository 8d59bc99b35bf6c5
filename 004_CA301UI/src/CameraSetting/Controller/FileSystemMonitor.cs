/*
 * Watches one folder and all its subfolders, and passes the full path of each newly created file
 * to subscribers of FileSystemCreated. MonitorStart builds and enables the FileSystemWatcher. The
 * watcher's Created handler drops directories before raising the event, and Dispose stops event
 * delivery and releases the watcher. No SynchronizingObject is set, so the event arrives on a
 * thread-pool thread, not on the UI thread.
 */
using System;
using System.IO;

namespace CA301UI.CameraSetting.Controller
{
    /// <summary>
    /// Receives the full path of a newly created file.
    /// </summary>
    public delegate void FileSystemChangedEventHandler(string fullPath);

    /// <summary>
    /// ファイルシステムクラス
    /// </summary>
    public class FileSystemMonitor : IDisposable
    {
        /// <summary>
        /// 解放フラグ
        /// </summary>
        private bool m_isDispose;

        /// <summary>
        /// ファイルシステム監視オブジェクト
        /// </summary>
        private FileSystemWatcher m_fileSystemWatcher;

        /// <summary>
        /// モニターフォルダパス
        /// </summary>
        private string m_monitorFolderPath;

        /// <summary>
        /// ファイル・ディレクトリ作成イベント
        /// </summary>
        public event FileSystemChangedEventHandler FileSystemCreated;

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~FileSystemMonitor()
        {
            this.Dispose();
        }

        /// <summary>
        /// 解放処理
        /// </summary>
        public void Dispose()
        {
            // A second call returns here, so the watcher is released only once.
            if (this.m_isDispose)
            {
                return;
            }
            this.m_isDispose = true;

            // ファイルシステム変更処理
            if (this.m_fileSystemWatcher != null)
            {
                // Raising is switched off first, so the watcher stops starting new Created
                // callbacks before it is disposed.
                this.m_fileSystemWatcher.EnableRaisingEvents = false;
                this.m_fileSystemWatcher.Dispose();
                this.m_fileSystemWatcher = null;
            }

            // モニターファイルパス
            if (this.m_monitorFolderPath != null)
            {
                this.m_monitorFolderPath = null;
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// ファイルパス
        /// </summary>
        public string MonitorFolderPath
        {
            get
            {
                return this.m_monitorFolderPath;
            }
        }

        /// <summary>
        /// ファイルシステムオブジェクト開始処理
        /// </summary>
        /// <param name="folderPath">ファイル・フォルダパス</param>
        public void MonitorStart(string folderPath)
        {
            if (this.m_fileSystemWatcher != null)
            {
                this.m_fileSystemWatcher.EnableRaisingEvents = false;
                this.m_fileSystemWatcher.Dispose();
            }
            this.m_fileSystemWatcher = new FileSystemWatcher();
            // The path is kept so MonitorFolderPath can report it. Setting Path to a folder that
            // does not exist throws ArgumentException.
            this.m_monitorFolderPath = folderPath;
            this.m_fileSystemWatcher.Path = this.m_monitorFolderPath;
            this.m_fileSystemWatcher.IncludeSubdirectories = true;
            this.m_fileSystemWatcher.Created += this.FileSystemWatcher_Created;
            // Events flow only once this is true, which is why the handler is attached first.
            this.m_fileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// ファイルシステム作成通知
        /// </summary>
        /// <param name="source">送信元</param>
        /// <param name="e">引数</param>
        private void FileSystemWatcher_Created(object source, FileSystemEventArgs e)
        {
            // File.Exists is false for a directory, so new folders are dropped and only files
            // reach subscribers. A file that is deleted again before this check is dropped as
            // well.
            if (e.ChangeType == WatcherChangeTypes.Created && File.Exists(e.FullPath) && this.FileSystemCreated != null)
            {
                this.FileSystemCreated(e.FullPath);
            }
        }
    }
}
