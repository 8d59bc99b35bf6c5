/*
 * Routes screen changes for the whole application. The constructor creates one controller per
 * feature and subscribes to their navigation events; TransView maps a view id to the controller
 * that owns it. The handlers place the view a controller hands back either into the main window's
 * grid or into a modal DialogWindow. In Mode_A, list screens first show a wait screen while a
 * background thread waits for fragmentation, then switch on the UI dispatcher unless that wait was
 * cancelled. The camera-setting controller is created on demand and ended whenever a screen
 * outside camera settings opens.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using CA301UI.Menu.Controller;
using CA301UI.OrganizeImages.Controller;
using CA301UI.CameraToPC.Controller;
using CA301UI.Print.Controller;
using CA301UI.WebUpload.Controller;
using CA301UI.CameraSetting.Controller;
using CA301UI.CameraSetting.View;
using CA301UI.Setting.Controller;
using CA301UI.Setting.View;

namespace CA301UI
{
    /// <summary>
    /// 画面遷移の基本コントローラ
    /// 各機能のコントローラを保持し、次画面をメインウィンドウに表示する
    /// </summary>
    internal class MainController : IController
    {
        #region 定数
        /// <summary>
        /// ヘルプファイル名(実行ファイルと同じフォルダ)
        /// </summary>
        private static readonly string HELP_FILE_NAME = "Help.html";
        #endregion

        #region メンバ変数定義
        /// <summary>
        /// Supplies the fragmentation state and the resume and wait calls used by
        /// _TransThumbnailView.
        /// </summary>
        private MainWindow_Controller m_mainWindowController;
        private MainWindow m_mainWindow;

        private MenuController m_menuController;
        private OrganizeImagesController m_organizeImagesController;
        private CameraToPCController m_cameraToPCController;
        private PrintController m_printController;
        private WebUploadController m_webUploadController;
        /// <summary>
        /// Null except while a camera-setting session started by _TransCameraSettingView is open;
        /// DestroyCameraSettingController ends it and clears the field.
        /// </summary>
        private CameraSettingController m_cameraSettingController;
        /// <summary>
        /// Set only while TransSettingView shows the settings window modally.
        /// </summary>
        private SettingController m_settingController;

        /// <summary>表示中の画面</summary>
        private IView m_currentView;
        /// <summary>表示中のダイアログ</summary>
        private DialogWindow m_dialogWindow;
        /// <summary>表示中の環境設定画面</summary>
        private V5100_SettingWindow m_settingWindow;
        /// <summary>ヘルプのプロセス</summary>
        private Process m_helpProcess;
        /// <summary>Vxx40表示中の断片化待ちのキャンセル</summary>
        private ManualResetEvent m_cancelWait4Fragment;
        #endregion

        #region イベント
        /// <summary>
        /// 親に通知するアクションイベント
        /// </summary>
        public event ParentActionEvent ActionEvent;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Wires handlers only; no view is shown here.
        /// </summary>
        public MainController(MainWindow_Controller mainWindowController, MainWindow mainWindow)
        {
            m_mainWindowController = mainWindowController;
            m_mainWindow = mainWindow;

            // 各コントローラのイベントは TransView より前に登録する(new EventHandler(イベント) で null は例外となるため)
            m_menuController = new MenuController();
            m_menuController.TransOrganizeImagesViewEventHandler += new EventHandler(TransOrganizeImagesView);
            m_menuController.TransCameraToPCViewEventHandler += new EventHandler(TransCameraToPCView);
            m_menuController.TransPrintViewEventHandler += new EventHandler(TransPrintView);
            m_menuController.TransMuyViewEventHandler += new EventHandler(TransMuyView);
            // The three camera-setting items go through TransView ids V4900, V4920 and V4930, so
            // they share one camera-setting session instead of reaching a controller directly.
            m_menuController.TransCameraSettingViewEventHandler += new EventHandler(TransStartImageView);
            m_menuController.TransSoundEffectViewEventHandler += new EventHandler(TransSoundEffectView);
            m_menuController.TransMyCameraViewEventHandler += new EventHandler(TransCameraSetView);
            m_menuController.TransSettingViewEventHandler += new EventHandler(TransSettingView);
            m_menuController.TransVersionInformationViewEventHandler += new EventHandler(TransVersionInformationView);
            m_menuController.TransHelpViewEventHandler += new EventHandler(TransHelpView);
            m_menuController.TransNextViewEventHandler += new TransViewEventHandler(TransNextView);
            m_menuController.ActionEvent += new ParentActionEvent(_ActionEvent);

            // Each feature controller gets the same set of handlers where it exposes the event:
            // back to menu, full and normal screen, close dialog, next view, next dialog,
            // settings, version information and help.
            m_organizeImagesController = new OrganizeImagesController();
            m_organizeImagesController.TransMenuViewEventHandler += new EventHandler(TransMenuView);
            m_organizeImagesController.TransFullScreenEventHandler += new EventHandler(TransFullScreen);
            m_organizeImagesController.TransNormalScreenEventHandler += new EventHandler(TransNormalScreen);
            m_organizeImagesController.TransCloseDialogEventHandler += new EventHandler(TransCloseDialog);
            m_organizeImagesController.TransNextViewEventHandler += new TransViewEventHandler(TransNextView);
            m_organizeImagesController.TransNextDialogViewEventHandler += new TransViewEventHandler(TransNextDialogView);
            m_organizeImagesController.ActionEvent += new ParentActionEvent(_ActionEvent);
            m_organizeImagesController.TransSettingViewEventHandler += new EventHandler(TransSettingView);
            m_organizeImagesController.TransVersionInformationViewEventHandler += new EventHandler(TransVersionInformationView);
            m_organizeImagesController.TransHelpViewEventHandler += new EventHandler(TransHelpView);

            m_cameraToPCController = new CameraToPCController();
            m_cameraToPCController.TransMenuViewEventHandler += new EventHandler(TransMenuView);
            m_cameraToPCController.TransFullScreenEventHandler += new EventHandler(TransFullScreen);
            m_cameraToPCController.TransNormalScreenEventHandler += new EventHandler(TransNormalScreen);
            m_cameraToPCController.TransCloseDialogEventHandler += new EventHandler(TransCloseDialog);
            m_cameraToPCController.TransNextViewEventHandler += new TransViewEventHandler(TransNextView);
            m_cameraToPCController.TransNextDialogViewEventHandler += new TransViewEventHandler(TransNextDialogView);
            m_cameraToPCController.ActionEvent += new ParentActionEvent(_ActionEvent);
            m_cameraToPCController.TransSettingViewEventHandler += new EventHandler(TransSettingView);
            m_cameraToPCController.TransVersionInformationViewEventHandler += new EventHandler(TransVersionInformationView);
            m_cameraToPCController.TransHelpViewEventHandler += new EventHandler(TransHelpView);

            m_printController = new PrintController();
            m_printController.TransMenuViewEventHandler += new EventHandler(TransMenuView);
            m_printController.TransFullScreenEventHandler += new EventHandler(TransFullScreen);
            m_printController.TransNormalScreenEventHandler += new EventHandler(TransNormalScreen);
            m_printController.TransCloseDialogEventHandler += new EventHandler(TransCloseDialog);
            m_printController.TransNextViewEventHandler += new TransViewEventHandler(TransNextView);
            m_printController.TransNextDialogViewEventHandler += new TransViewEventHandler(TransNextDialogView);
            m_printController.TransSettingViewEventHandler += new EventHandler(TransSettingView);
            m_printController.TransVersionInformationViewEventHandler += new EventHandler(TransVersionInformationView);

            m_webUploadController = new WebUploadController();
            m_webUploadController.TransMenuViewEventHandler += new EventHandler(TransMenuView);
            m_webUploadController.TransFullScreenEventHandler += new EventHandler(TransFullScreen);
            m_webUploadController.TransNormalScreenEventHandler += new EventHandler(TransNormalScreen);
            m_webUploadController.TransCloseDialogEventHandler += new EventHandler(TransCloseDialog);
            m_webUploadController.TransNextViewEventHandler += new TransViewEventHandler(TransNextView);
            m_webUploadController.TransNextDialogViewEventHandler += new TransViewEventHandler(TransNextDialogView);
            m_webUploadController.ActionEvent += new ParentActionEvent(_ActionEvent);
            m_webUploadController.TransSettingViewEventHandler += new EventHandler(TransSettingView);
            m_webUploadController.TransVersionInformationViewEventHandler += new EventHandler(TransVersionInformationView);
            m_webUploadController.TransHelpViewEventHandler += new EventHandler(TransHelpView);
        }
        #endregion

        #region 画面遷移
        /// <summary>
        /// 引数で渡された画面IDの画面へ遷移する
        /// </summary>
        /// <param name="nextViewId">次画面ID</param>
        public void TransView(string nextViewId)
        {
            // Unknown ids are ignored. Menu and print cancel any fragmentation wait and end the
            // camera-setting session before handing over; the V49xx ids keep that session, so
            // moving between its screens reuses it.
            switch (nextViewId)
            {
                case "V0200":
                    _CancelWait4Fragment();
                    DestroyCameraSettingController();
                    m_menuController.TransView("V0200");
                    break;
                case "V3100":
                    _CancelWait4Fragment();
                    DestroyCameraSettingController();
                    m_printController.TransView("V3100");
                    break;
                case "V4900":
                    _TransCameraSettingView(V4900_CameraSettingView.ID);
                    break;
                case "V4920":
                    _TransCameraSettingView(V4920_SoundEffectView.ID);
                    break;
                case "V4930":
                    _TransCameraSettingView(V4930_CameraSetView.ID);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 画像を整理する画面へ遷移する(Mode_Aで断片化中はV1140で待つ)
        /// </summary>
        public void TransOrganizeImagesView(object sender, EventArgs e)
        {
            _TransThumbnailView(m_organizeImagesController, "V1140", "V1100");
        }

        /// <summary>
        /// カメラ内の画像をPCへ画面へ遷移する(Mode_Aで断片化中はV2140で待つ)
        /// </summary>
        public void TransCameraToPCView(object sender, EventArgs e)
        {
            _TransThumbnailView(m_cameraToPCController, "V2140", "V2110");
        }

        /// <summary>
        /// Web アップロード画面へ遷移する(Mode_Aで断片化中はV6140で待つ)
        /// </summary>
        public void TransMuyView(object sender, EventArgs e)
        {
            _TransThumbnailView(m_webUploadController, "V6140", "V6100");
        }

        private void TransMenuView(object sender, EventArgs e)
        {
            // Each of these handlers only maps an event to a view id for TransView.
            TransView("V0200");
        }

        private void TransPrintView(object sender, EventArgs e)
        {
            TransView("V3100");
        }

        private void TransStartImageView(object sender, EventArgs e)
        {
            TransView("V4900");
        }

        private void TransSoundEffectView(object sender, EventArgs e)
        {
            TransView("V4920");
        }

        private void TransCameraSetView(object sender, EventArgs e)
        {
            TransView("V4930");
        }

        private void TransFullScreen(object sender, EventArgs e)
        {
            // Only the window mode changes; the current view stays in place.
            m_mainWindow.ChangeFullScreen();
        }

        private void TransNormalScreen(object sender, EventArgs e)
        {
            m_mainWindow.ChangeNormalScreen();
        }

        /// <summary>
        /// 次画面をメインウィンドウに表示する
        /// </summary>
        private void TransNextView(object sender, TransViewEventArgs e)
        {
            // A null view or the view already shown is ignored, so the same control is never
            // re-added to the grid or shown twice.
            if (e.TransView == null || e.TransView == m_currentView)
            {
                return;
            }

            m_currentView = e.TransView;
            // Clearing first keeps exactly one view in the grid.
            m_mainWindow.baseGrid.Children.Clear();
            m_mainWindow.baseGrid.Children.Add(m_currentView.GetControl());
            // SetData runs before Show so the view has its values when it appears.
            m_currentView.SetData();
            m_currentView.Show();
        }

        /// <summary>
        /// 次のダイアログをモーダルで表示する
        /// </summary>
        private void TransNextDialogView(object sender, TransViewEventArgs e)
        {
            // A null view opens no dialog and leaves any open one as it is.
            if (e.TransView == null)
            {
                return;
            }

            // Closes any dialog still open, so m_dialogWindow tracks only one at a time.
            TransCloseDialog(sender, e);

            DialogWindow dialog = new DialogWindow();
            dialog.Owner = m_mainWindow;
            // Each call builds a new DialogWindow owned by the main window around the view's
            // control.
            dialog.baseGrid.Children.Add(e.TransView.GetControl());
            m_dialogWindow = dialog;

            // ShowDialog blocks, so the dimmed background stays on until the dialog is closed by
            // its user or by TransCloseDialog.
            m_mainWindow.ShowDialogBackground(true);
            e.TransView.SetData();
            e.TransView.Show();
            dialog.ShowDialog();
            m_mainWindow.ShowDialogBackground(false);
        }

        /// <summary>
        /// 表示中のダイアログを閉じる
        /// </summary>
        private void TransCloseDialog(object sender, EventArgs e)
        {
            if (m_dialogWindow != null)
            {
                // The field is cleared before Close, so anything that calls back here while the
                // window closes finds nothing to close.
                DialogWindow dialog = m_dialogWindow;
                m_dialogWindow = null;
                dialog.Close();
            }
        }

        /// <summary>
        /// 環境設定画面を表示する
        /// </summary>
        private void TransSettingView(object sender, EventArgs e)
        {
            // A second request while the settings window is open does nothing.
            if (m_settingWindow != null)
            {
                return;
            }

            // A fresh window and controller are built for each opening.
            m_settingWindow = new V5100_SettingWindow();
            m_settingWindow.Owner = m_mainWindow;
            m_settingController = new SettingController(m_settingWindow);
            m_settingWindow.ShowDialog();
            // ShowDialog has returned, so the window is closed; both fields are cleared so the
            // next request can open it again, and then the menu info is refreshed.
            m_settingController = null;
            m_settingWindow = null;

            UpdateMenuViewInfo();
        }

        /// <summary>
        /// バージョン情報画面を表示する
        /// </summary>
        private void TransVersionInformationView(object sender, EventArgs e)
        {
            V5220_VersionInformationWindow window = new V5220_VersionInformationWindow();
            window.Owner = m_mainWindow;
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            window.SetVersion((Application.Current.FindResource("Splush_v_Label_Version_str") as string) + " " + info.ProductVersion);
            window.SetCopyright(info.LegalCopyright);
            window.ShowDialog();
        }

        /// <summary>
        /// ヘルプを表示する(実行ファイルと同じフォルダのヘルプファイルを開く)
        /// </summary>
        private void TransHelpView(object sender, EventArgs e)
        {
            // Only one help process is kept; while it is still running, further requests are
            // ignored.
            if (m_helpProcess != null && !m_helpProcess.HasExited)
            {
                return;
            }

            try
            {
                // The help file is looked up in the application's base directory, not the current
                // working directory.
                string helpPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, HELP_FILE_NAME);
                m_helpProcess = Process.Start(helpPath);
            }
            catch
            {
                // Any failure to start leaves the field null, so no help opens and the next
                // request tries again.
                m_helpProcess = null;
            }
        }

        /// <summary>
        /// Mode_A で断片化が終わっていなければ待ち画面を表示し、終わってから一覧画面へ遷移する
        /// </summary>
        private void _TransThumbnailView(IController controller, string waitViewId, string viewId)
        {
            // Cancels an earlier wait first, so its pending callback cannot switch screens after
            // this request.
            _CancelWait4Fragment();
            DestroyCameraSettingController();

            // Goes straight to the list when the mode is not Mode_A or IsFragment is true;
            // otherwise it shows the wait screen, resumes fragmentation and waits.
            if (MainWindow_Controller.m_carpManager.AppliMode != CarpManager.AppMode.Mode_A ||
                m_mainWindowController.IsFragment)
            {
                controller.TransView(viewId);
                return;
            }

            controller.TransView(waitViewId);
            m_mainWindowController.ResumeFragment();

            // A new event is made for each wait; the field always points at the latest one, and
            // the thread's callback uses it as a token.
            ManualResetEvent cancelEvent = new ManualResetEvent(false);
            m_cancelWait4Fragment = cancelEvent;
            // The wait runs on its own thread with a 131072-byte stack, leaving the UI thread free
            // to show the wait screen.
            Thread thread = new Thread(delegate()
            {
                m_mainWindowController.Wait4FragmentSp(cancelEvent);
                m_mainWindow.Dispatcher.BeginInvoke(new dispatcherCtrl(delegate()
                {
                    // Example: the user opens the wait screen and then goes to the menu;
                    // _CancelWait4Fragment sets the field to null, so when the wait ends this
                    // check fails and the menu stays. The same happens if a newer wait replaced
                    // the event or the main window is exiting.
                    if (m_cancelWait4Fragment != cancelEvent || m_mainWindowController.IsMainWindowExit)
                    {
                        return;
                    }
                    // Cleared before switching so a later cancel does not signal a finished wait.
                    m_cancelWait4Fragment = null;
                    controller.TransView(viewId);
                }));
            }, 131072);
            thread.Start();
        }

        /// <summary>
        /// Vxx40 の断片化待ちを取り消す
        /// </summary>
        private void _CancelWait4Fragment()
        {
            if (m_cancelWait4Fragment != null)
            {
                // Signals the event handed to the waiting thread; dropping the field turns that
                // thread's final callback into a no-op.
                m_cancelWait4Fragment.Set();
                m_cancelWait4Fragment = null;
            }
        }

        /// <summary>
        /// カメラの設定画面へ遷移する(マイカメラを開始してから)
        /// </summary>
        private void _TransCameraSettingView(string viewId)
        {
            _CancelWait4Fragment();

            // An existing session is reused; a new controller is kept only if StartMyCamera
            // reports success.
            if (m_cameraSettingController == null)
            {
                CameraSettingController controller = new CameraSettingController();
                controller.TransMenuViewEventHandler += new EventHandler(TransMenuView);
                controller.TransNextViewEventHandler += new TransViewEventHandler(TransNextView);
                controller.TransSettingViewEventHandler += new EventHandler(TransSettingView);
                controller.TransVersionInformationViewEventHandler += new EventHandler(TransVersionInformationView);
                controller.TransHelpViewEventHandler += new EventHandler(TransHelpView);

                bool isStart;
                controller.StartMyCamera(out isStart);
                if (!isStart)
                {
                    // On failure the controller is ended and discarded and an error alert is
                    // shown; if no view has been shown yet, the menu opens so the window is not
                    // left empty.
                    controller.EndMyCamera();
                    MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_CustomizeNotSupport_str",
                                                          ErrConfirmManager.IconModeType.Error,
                                                          ErrConfirmManager.ButtonModeType.OK);
                    if (m_currentView == null)
                    {
                        m_menuController.TransView("V0200");
                    }
                    return;
                }
                m_cameraSettingController = controller;
            }

            // Shows the requested screen in the active session, whether it was just created or
            // reused.
            m_cameraSettingController.TransView(viewId);
        }
        #endregion

        #region アクション
        /// <summary>
        /// 各画面のアクションを親に通知する
        /// </summary>
        private void _ActionEvent(object sender, ActionType actionType, ActionComplete actionComplete)
        {
            // Forwards view actions to the parent unchanged; with no subscriber, nothing happens.
            if (ActionEvent != null)
            {
                ActionEvent(sender, actionType, actionComplete);
            }
        }

        /// <summary>
        /// メニュー情報(ヘッダ、小カメラ情報、ツールメニュー)を更新する
        /// </summary>
        public void UpdateMenuViewInfo()
        {
            // Delegates to the menu controller; TransSettingView calls this after the settings
            // window closes.
            m_menuController.UpdateMenuViewInfo();
        }

        /// <summary>
        /// 断片化の進捗を表示中の Vxx40 に通知する(断片化スレッドから呼ばれる)
        /// </summary>
        public void SetProgress_Vxx40(int count, int totalCount)
        {
            // Called off the UI thread, so the update is queued on the window's dispatcher; the
            // current view is read when the update runs, and views that are not
            // IProgressController ignore it.
            m_mainWindow.Dispatcher.BeginInvoke(new dispatcherCtrl(delegate()
            {
                IProgressController progress = m_currentView as IProgressController;
                if (progress != null)
                {
                    progress.SetProgress(count, totalCount);
                }
            }));
        }
        #endregion

        #region 最大化解除の完了通知
        public void Complete_UnMaxWindow_V1100()
        {
            // Forwarded only when that feature's thumbnail view is the one on screen; the two
            // methods below follow the same rule.
            if (m_currentView != null && m_currentView == m_organizeImagesController.m_tmpTest_thumbnailView)
            {
                m_organizeImagesController.m_tmpTest_thumbnailView.Complete_UnMaxWindow();
            }
        }

        public void Complete_UnMaxWindow_V2210()
        {
            if (m_currentView != null && m_currentView == m_cameraToPCController.m_tmpTest_thumbnailView)
            {
                m_cameraToPCController.m_tmpTest_thumbnailView.Complete_UnMaxWindow();
            }
        }

        public void Complete_UnMaxWindow_V6300()
        {
            if (m_currentView != null && m_currentView == m_webUploadController.m_tmpTest_thumbnailView)
            {
                m_webUploadController.m_tmpTest_thumbnailView.Complete_UnMaxWindow();
            }
        }
        #endregion

        #region 終了処理(終了スレッドから呼ばれる)
        public void Destroy_V5100()
        {
            // Copied to a local because the UI thread clears the field when the window closes;
            // Invoke then closes the window synchronously on its own thread.
            V5100_SettingWindow settingWindow = m_settingWindow;
            if (settingWindow != null)
            {
                settingWindow.Dispatcher.Invoke(new dispatcherCtrl(settingWindow.Close));
            }
        }

        public void Destroy_V1100()
        {
            // Disposes the thumbnail view only if the feature created one; V2110 and V6100 below
            // follow the same pattern.
            if (m_organizeImagesController.m_tmpTest_thumbnailView != null)
            {
                m_organizeImagesController.m_tmpTest_thumbnailView.Dispose();
            }
        }

        public void Destroy_V2110()
        {
            if (m_cameraToPCController.m_tmpTest_thumbnailView != null)
            {
                m_cameraToPCController.m_tmpTest_thumbnailView.Dispose();
            }
        }

        public void Destroy_V6100()
        {
            if (m_webUploadController.m_tmpTest_thumbnailView != null)
            {
                m_webUploadController.m_tmpTest_thumbnailView.Dispose();
            }
        }

        public void DestroyCameraSettingController()
        {
            if (m_cameraSettingController != null)
            {
                // Ends the camera session and clears the field, so the next camera-setting screen
                // starts a new session.
                m_cameraSettingController.EndMyCamera();
                m_cameraSettingController = null;
            }
        }

        public void DestroyHelpProcess()
        {
            // Any exception from the process object is swallowed; CloseMainWindow only asks the
            // help window to close, and the field is cleared either way.
            try
            {
                if (m_helpProcess != null && !m_helpProcess.HasExited)
                {
                    m_helpProcess.CloseMainWindow();
                }
            }
            catch
            {
            }
            m_helpProcess = null;
        }
        #endregion
    }
}
