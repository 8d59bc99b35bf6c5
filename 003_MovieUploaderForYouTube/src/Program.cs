/*
 * Runs the uploader as a guarded single instance and cleans up afterwards. Main hands the
 * arguments to StartUp. StartUp uses a BootManager to see whether another instance is running or
 * preparing, coordinating through a bit set of alert flags read and written via that manager. It
 * then either runs the main window through StartApplication or shows a boot error. Once StartUp
 * returns the window has closed, so Main loads the settings file named by the second argument and
 * deletes its cache folder.
 */
using System;
using System.Windows.Forms;
using MovieUploaderForYouTube.UserClass;
using System.IO;

namespace MovieUploaderForYouTube
{
	static class Program
	{
		/// <summary>
		/// RestraintProperNameのMutex
		/// </summary>
		private const string DEF_RESTRAINT_PROPER_NAME = "MOVIE_UPLOADER_DEF_RESTRAINT_PROPER_NAME";
		private const int NUMBER_OF_ARGS = 2;

		/// <summary>
		/// 起動中フラグ
		/// </summary>
		private const int ALERT_RUNNING = 1;

		/// <summary>
		/// 多重起動フラグ
		/// </summary>
		private const int ALERT_HAS_ALREADY_STARTED_SAME_EXE = 2;

		/// <summary>
		/// ファイル削除待ちフラグ
		/// </summary>
		private const int ALERT_STARTING_OTHER_EXE_GET_READY = 4;

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main( string[] args )
		{
			/* ビジュアルオプション設定 */
			Application.EnableVisualStyles(); 
			Application.SetCompatibleTextRenderingDefault( false );

			/* メインウィンドウ表示 */
			bool isDebugMode;
			StartUp( args, out isDebugMode );
		
			// Cleanup runs only when a settings file path was passed and not in debug mode; a
			// settings file that fails to load or validate leaves the folder in place.
			if( args.Length > 1 && !isDebugMode  ) {
				MovieUploaderBootInfo tmpItem;
				Setting setting_Class = new Setting();
				tmpItem = new MovieUploaderBootInfo();
				UIError ret = setting_Class.LoadSettingFile( args[ 1 ], ref tmpItem );
				if( !ret.IsError ) {
					// 作業フォルダ内データを削除
					try {
						DeleteDirectory( tmpItem.StdCacheFolderElement.Path );
					}
					catch {
						// 削除失敗は許容する
					}
				}
			}
		}

		/// <summary>
		/// アプリケーション起動できるかを判定し、OKならアプリケーション起動する
		/// </summary>
		/// <param name="args">コマンドライン引数</param>
		/// <param name="isdebugmode">デバッグモードかどうか</param>
		private static void StartUp( string[] args, out bool isdebugmode )
		{
			UIError Err = new UIError();

			BootManager bm = null;
			int alert = 0;
			BootManager.SetCurrentCulture();
			using( bm = new BootManager( args, DEF_RESTRAINT_PROPER_NAME ) ) {
				isdebugmode = bm.IsDebugMode;

				// 起動チェック
				Err = bm.BootCheck();
				if( Err.IsError ) {
					// 他のプロセスがエラーで異常終了 or 排他処理で異常
					// → 作業系ファイル削除待ち or 再起動（アプリを終了する）
					if( bm.GetAlertFlag( ref alert ) == BootManager.BMError.ERROR ) {
						Err.SetError( ErrorComponentID.UI, UIErrorID.ERROR_STARTING_FAULT );
					}
					else if( 0 < ( alert & ALERT_RUNNING ) ) {
						if( 0 < ( alert & ALERT_HAS_ALREADY_STARTED_SAME_EXE )
							|| 0 < ( alert & ALERT_STARTING_OTHER_EXE_GET_READY ) ) {
							System.Windows.Forms.Application.Exit();
							return;
						}
					}
						
					// あきらめず、なんとかアプリケーション起動ルートへ 
					else if( 0 < ( alert & ALERT_HAS_ALREADY_STARTED_SAME_EXE )
						|| 0 < ( alert & ALERT_STARTING_OTHER_EXE_GET_READY ) ) {
						// Reached when no instance is running but bit 2 or 4 remains, e.g. alert =
						// 4: the error is cleared and the app starts anyway, except that a
						// get-ready error starts it only when the argument count equals
						// bm.NUMBER_OF_ARGS.
						if( Err.ErrorID == UIErrorID.ERROR_STARTING_OTHER_EXE_GET_READY ) {
							Err.SetNoError();
							if( args.Length == bm.NUMBER_OF_ARGS ) {
								// CWから起動されていないなら、アプリ起動画面へ (CWからはいきません)
								Err = StartApplication( bm, alert );
							}
						}
						else {
							Err.SetNoError();
							Err = StartApplication( bm, alert );
						}
					}
				} // 起動チェックエラーの終わり
				else {
					Err = StartApplication( bm, alert );
				}
					
				if( Err.IsError ) {

					// エラー分類
					switch( Err.ErrorID ) {

					// アプリ多重起動
					case UIErrorID.ERROR_HAS_ALREADY_STARTED_SAME_EXE:
						// The matching bit is published so other starts see it while the error
						// dialog is open; if writing fails the error becomes a general startup
						// fault.
						alert |= ALERT_HAS_ALREADY_STARTED_SAME_EXE;
						if( bm.SetAlertFlag( alert ) == BootManager.BMError.ERROR ) {
							Err.SetError( ErrorComponentID.UI, UIErrorID.ERROR_STARTING_FAULT );
						}
						break;
							
					// ファイルリムーバ フラグが立っているなら同一バイナリ起動禁止
					case UIErrorID.ERROR_STARTING_OTHER_EXE_GET_READY:
						alert |= ALERT_STARTING_OTHER_EXE_GET_READY;
						if( bm.SetAlertFlag( alert ) == BootManager.BMError.ERROR ) {
							Err.SetError( ErrorComponentID.UI, UIErrorID.ERROR_STARTING_FAULT );
						}
						break;
					}
					BootError( Err );

					// ここでErr変更後取得し直す
					bm.GetAlertFlag( ref alert );
					// Flags are re-read after the blocking dialog because other processes may have
					// changed them, then XOR drops the bit this start added before writing them
					// back and bringing a window forward.
					switch( Err.ErrorID ) {
					case UIErrorID.ERROR_HAS_ALREADY_STARTED_SAME_EXE:
						alert ^= ALERT_HAS_ALREADY_STARTED_SAME_EXE;
						break;
					case UIErrorID.ERROR_STARTING_OTHER_EXE_GET_READY:
						alert ^= ALERT_STARTING_OTHER_EXE_GET_READY;
						break;
					}
					bm.SetAlertFlag( alert );
					bm.SetForegroundWindowEx();
				} // エラー終わり
			}
		}
		
		/// <summary>
		/// アプリケーションを起動する
		/// </summary>
		/// <param name="_bm">起動制御クラス</param>
		/// <param name="alert">他プロセスとの兼ね合い結果</param>
		/// <returns>UIError</returns>
		private static UIError StartApplication( BootManager _bm, int alert )
		{
			UIError Err = new UIError();
				
			// 同一アプリケーション起動、ファイル削除待ち起動、クラッシュしたアプリケーション回復起動、ダイレクトにこっち
			alert |= ALERT_RUNNING;
			// The running bit is stored before the window opens; alert is a by-value copy, so
			// StartUp's own variable never gains this bit.
			if( _bm.SetAlertFlag( alert ) == BootManager.BMError.ERROR ) {
				Err.SetError( ErrorComponentID.UI, UIErrorID.ERROR_STARTING_FAULT );
				return Err;
			}
				
			// アプリケーション起動
			MainWindow window;
			try {
				window = new MainWindow( _bm );
				// Run blocks until the main window closes; a FileNotFoundException from creating
				// or running it becomes a startup fault.
				System.Windows.Forms.Application.Run( window );
			}
			catch( FileNotFoundException ) {
				Err.SetError( ErrorComponentID.UI, UIErrorID.ERROR_STARTING_FAULT );
				return Err;
			}
				
			// アプリケーションを閉じるとここにくる
			_bm.GetAlertFlag( ref alert );
			// Fresh flags are read because others may have changed them during the session, and
			// XOR removes the running bit set above.
			alert ^= ALERT_RUNNING;
			_bm.SetAlertFlag( alert );
			return Err;
		}
		
		/// <summary>
		/// 起動時エラー表示ダイアログを表示する。
		/// </summary>
		private static void BootError( UIError err )
		{
			UIErrorDialog dialog = new UIErrorDialog( false );
			dialog.StartPosition = FormStartPosition.CenterScreen;
			dialog.SetDialog( err );
			dialog.ShowDialog_custom();
		}
		/// <summary>
		/// ディレクトリを再帰的に全ファイル削除
		/// </summary>
		/// <param name="folderPath">ルートからの削除するフォルダパス</param>
		private static void DeleteDirectory( string folderPath )
		{		
			try {
				// A missing folder is not an error, and any failure during deletion is swallowed,
				// so cleanup never stops shutdown.
				if( !Directory.Exists( folderPath ) ) {
					return;
				}
				_DeleteDirectory( new DirectoryInfo( folderPath ) );
			}
			catch {
			}
		}
		/// <summary>
		/// 再帰的にサブフォルダを削除する。
		/// </summary>
		/// <param name="DirInfo">目的のDir情報</param>
		private static void _DeleteDirectory( DirectoryInfo DirInfo ) 
		{		
			// DirInfoからフォルダまたはファイルに対するFileInfo配列を取得する
			FileInfo[] files = DirInfo.GetFiles();	// ファイル配列取得
			
			for( int i = 0; i < files.Length; ++i ) {
				// Read-only files would make the recursive Delete fail, so their attributes are
				// reset first; subfolders are handled by recursion before this folder's own
				// read-only flag is cleared.
				if( ( files[i].Attributes & FileAttributes.ReadOnly ) == FileAttributes.ReadOnly ) {
					files[i].Attributes = FileAttributes.Normal;
				}
			}

			DirectoryInfo[] subFolders = DirInfo.GetDirectories(); // 指定ディレクトリに含まれるディレクトリ
			
			foreach( DirectoryInfo subdir in subFolders ){ 
				_DeleteDirectory( subdir ); 
			}
						
			// Readonlyを解除
			if( ( DirInfo.Attributes & FileAttributes.ReadOnly ) == FileAttributes.ReadOnly ) {
				DirInfo.Attributes = FileAttributes.Directory;
			}
			
			// DirInfoの示すディレクトリを削除する (引数にtrueでサブディレクトリを削除する)
			DirInfo.Delete( true );
		}
	}
}
