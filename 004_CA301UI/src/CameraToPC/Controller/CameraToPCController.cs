/*
 * Turns a screen id into a newly built view or dialog for the camera-to-PC screens, wires that
 * object's buttons back to this controller, and hands it to whoever subscribed to
 * TransNextViewEventHandler or TransNextDialogViewEventHandler. TransView is the single entry
 * point: it builds the object, stores it in m_nextView or m_nextDialogView, then raises one of the
 * two transition events. The private Trans* handlers either re-raise a view's button event as the
 * controller's own event, with the controller as sender, or feed a fixed id back into TransView.
 * Subscribers to the settings, version, help and action events must be attached to this controller
 * before TransView runs, because those delegates are copied onto the view when it is built.
 */
using System;
using System.Windows;
using CA301UI.CameraToPC.View;
using CA301UI.Common.Controls;

namespace CA301UI.CameraToPC.Controller
{
    /// <summary>
    /// CameraToPC画面の基本コントローラ
    /// </summary>
    internal class CameraToPCController : IController
    {

        #region メンバ変数定義
        /// <summary>
        /// 次の画面用View格納先
        /// </summary>
        private IView m_nextView;

        /// <summary>
        /// 次のダイアログ用View格納先
        /// </summary>
        private IView m_nextDialogView;

        /// <summary>
        /// サムネイル表示View
        /// </summary>
        public V2110_ThumbnailView m_tmpTest_thumbnailView;

        /// <summary>
        /// [V2140]サムネイル表示View
        /// </summary>
        public V2140_ThumbnailView m_V2140_ThumbnailView;
        #endregion

        #region イベントハンドラ定義
        /// <summary>
        /// メニュー画面遷移イベントハンドラ定義
        /// </summary>
        public event EventHandler TransMenuViewEventHandler = null;

        /// <summary>
        /// フルスクリーン画面遷移イベントハンドラ定義
        /// </summary>
        public event EventHandler TransFullScreenEventHandler = null;

        /// <summary>
        /// 通常表示画面遷移イベントハンドラ定義
        /// </summary>
        public event EventHandler TransNormalScreenEventHandler = null;

        /// <summary>
        /// ダイアログクローズ遷移イベントハンドラ定義
        /// </summary>
        public event EventHandler TransCloseDialogEventHandler = null;

        /// <summary>
        /// ビュー遷移イベントハンドラ
        /// </summary>
        public event TransViewEventHandler TransNextViewEventHandler = null;

        /// <summary>
        /// ダイアログ遷移イベントハンドラ
        /// </summary>
        public event TransViewEventHandler TransNextDialogViewEventHandler = null;

        /// <summary>
        /// アクションイベント
        /// </summary>
        public event ParentActionEvent ActionEvent = null;

        /// <summary>
        /// 画面操作設定ダイアログ更新イベントハンドラ
        /// </summary>
        public event EventHandler TransSettingViewEventHandler = null;

        /// <summary>
        /// バージョン情報ダイアログ更新イベントハンドラ
        /// </summary>
        public event EventHandler TransVersionInformationViewEventHandler = null;

        /// <summary>
        /// ヘルプビュー遷移イベントハンドラ
        /// </summary>
        public event EventHandler TransHelpViewEventHandler = null;
        #endregion

        #region public
        /// <summary>
        /// ビュー遷移イベント
        /// </summary>
        /// <param name="nextViewId">次の画面ID</param>
        public void TransView(String nextViewId)
        {
            // Each case builds a fresh object on every call. An id with no matching case builds
            // nothing and leaves m_nextView and m_nextDialogView holding whatever an earlier call
            // stored, and the dispatch below then uses those.
            switch (nextViewId)
            {
                case "V2110":
                    // The new view is also kept in a public field so code outside this method can
                    // reach the thumbnail screen that was built last; a later V2110 call replaces
                    // the reference with another new instance.
                    V2110_ThumbnailView tmpTest_thumbnailView = new V2110_ThumbnailView();
                    m_tmpTest_thumbnailView = tmpTest_thumbnailView;
                    // These four buttons go through private forwarders that read the controller's
                    // events when the button fires, so subscribers added to the controller later
                    // are still reached. The camera-to-PC action button goes to
                    // TransCameraToPCExecutionView, which calls TransView again with a fixed id.
                    tmpTest_thumbnailView.SelectedMenuButton += this.TransMenuView;
                    tmpTest_thumbnailView.SelectedCameraToPCActionButton += this.TransCameraToPCExecutionView;
                    tmpTest_thumbnailView.SelectedFullScreenButton += this.TransFullScreen;
                    tmpTest_thumbnailView.SelectedNormalScreenButton += this.TransNormalScreen;
                    // The controller's own event delegates are added directly here, which copies
                    // their invocation lists as they stand now. Handlers subscribed to the
                    // controller after this call never hear these buttons, and an event with no
                    // subscriber yet adds nothing. The same holds for ActionEvent below.
                    tmpTest_thumbnailView.SelectedShowSettingViewButton += this.TransSettingViewEventHandler;
                    tmpTest_thumbnailView.SelectedVersionInformationViewButton += this.TransVersionInformationViewEventHandler;
                    tmpTest_thumbnailView.SelectedHelpViewButton += this.TransHelpViewEventHandler;
                    tmpTest_thumbnailView.ActionEvent += this.ActionEvent;
                    // m_nextDialogView is not cleared here; the dispatch below still sends this
                    // view first as long as TransNextViewEventHandler has a subscriber.
                    m_nextView = tmpTest_thumbnailView;
                    break;
                case "V2140":
                    {
                        // The V2140 view gets only menu, settings, version and help wiring, with
                        // no full-screen, normal-screen, action-button or ActionEvent hookup, and
                        // it is kept in its own public field.
                        V2140_ThumbnailView V2140Test_thumbnailView = new V2140_ThumbnailView();
                        m_V2140_ThumbnailView = V2140Test_thumbnailView;
                        V2140Test_thumbnailView.SelectedMenuButton += this.TransMenuView;
                        V2140Test_thumbnailView.SelectedShowSettingViewButton += this.TransSettingViewEventHandler;
                        V2140Test_thumbnailView.SelectedVersionInformationViewButton += this.TransVersionInformationViewEventHandler;
                        V2140Test_thumbnailView.SelectedHelpViewButton += this.TransHelpViewEventHandler;
                        m_nextView = V2140Test_thumbnailView;
                        break;
                    }
                case "ProgressDialog":
                    {
                        ProgressDialog pd = new ProgressDialog();
                        // The cancel button only raises TransCloseDialogEventHandler through the
                        // forwarder.
                        pd.SelectedProgressCancelButton += this.TransCloseDialog;
                        // Clearing m_nextView makes the dispatch below skip the view branch and
                        // send this dialog, even if a screen was stored by an earlier call.
                        m_nextView = null;
                        m_nextDialogView = pd;
                        break;
                    }
                case "AlertDialog":
                    {
                        AlertDialog ad = new AlertDialog();
                        ad.ChangeDialogIcon(AlertDialog.ICON_MODE.INFORMATION);
                        // Application.Current.FindResource throws when a key is missing; the as
                        // casts give null when the resource exists but has another type, and that
                        // null is what the dialog receives.
                        ad.SetDialogTitle(Application.Current.FindResource("alertDialog_v_DialogTitleLabel_SelectedCancelConfirm_str") as System.Windows.Controls.TextBlock);
                        ad.SetDialogDetails(Application.Current.FindResource("alertDialog_v_DialogDetailsLabel_SelectedCancelConfirm_str") as String);
                        // OK and Cancel both route to the same close forwarder, so the
                        // controller's subscribers cannot tell from this event which button was
                        // pressed.
                        ad.SelectedAlertOKButton += this.TransCloseDialog;
                        ad.SelectedAlertCancelButton += this.TransCloseDialog;
                        m_nextView = null;
                        m_nextDialogView = ad;
                        break;
                    }
            }

            // At most one event is raised per call: the view branch wins when a view and its
            // subscriber both exist, otherwise the dialog branch is tried, and if neither matches
            // the call ends silently. Example: after "AlertDialog", m_nextView is null, so
            // TransNextDialogViewEventHandler receives the alert dialog.
            if (this.TransNextViewEventHandler != null && m_nextView != null)
            {
                this.TransNextViewEventHandler(this, new TransViewEventArgs(m_nextView));
            }
            else if (this.TransNextDialogViewEventHandler != null && m_nextDialogView != null)
            {
                this.TransNextDialogViewEventHandler(this, new TransViewEventArgs(m_nextDialogView));
            }
        }

        /// <summary>
        /// ビューからメニュー遷移イベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void TransMenuView(Object sender, EventArgs e)
        {
            // Re-raises the view's menu button as the controller's event, replacing the sender
            // with this controller and passing the view's event args on unchanged; with no
            // subscriber the click is dropped.
            if (this.TransMenuViewEventHandler != null)
            {
                this.TransMenuViewEventHandler(this, e);
            }
        }

        /// <summary>
        /// フルスクリーン画面遷移イベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void TransFullScreen(object sender, EventArgs e)
        {
            // Same forwarding as TransMenuView, for the full-screen button.
            if (this.TransFullScreenEventHandler != null)
            {
                this.TransFullScreenEventHandler(this, e);
            }
        }

        /// <summary>
        /// 通常画面に戻る遷移イベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void TransNormalScreen(object sender, EventArgs e)
        {
            // Same forwarding as TransMenuView, for the normal-screen button.
            if (this.TransNormalScreenEventHandler != null)
            {
                this.TransNormalScreenEventHandler(this, e);
            }
        }

        /// <summary>
        /// ダイアログクローズ遷移イベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void TransCloseDialog(object sender, EventArgs e)
        {
            // Shared by the progress cancel button and both alert buttons; subscribers see the
            // controller as sender, not the dialog.
            if (this.TransCloseDialogEventHandler != null)
            {
                this.TransCloseDialogEventHandler(this, e);
            }
        }

        /// <summary>
        /// CameraToPC操作確認遷移イベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void TransCameraToPCConfirmationView(object sender, EventArgs e)
        {
            // Hands a fixed id to TransView, which does all building and dispatch.
            TransView("V2400");
        }

        /// <summary>
        /// CameraToPC操作実行遷移イベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void TransCameraToPCExecutionView(object sender, EventArgs e)
        {
            // Reached from the V2110 view's camera-to-PC action button; hands a fixed id to
            // TransView.
            TransView("V2410");
        }

        /// <summary>
        /// CameraToPC操作完了遷移イベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void TransPCtoCameraCompleteView(object sender, EventArgs e)
        {
            // Hands a fixed id to TransView, which does all building and dispatch.
            TransView("V2420");
        }

        /// <summary>
        /// 進捗ダイアログ表示遷移イベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void TransProgressDialogView(object sender, EventArgs e)
        {
            // Goes through the ProgressDialog case, so the dialog is sent via
            // TransNextDialogViewEventHandler.
            TransView("ProgressDialog");
        }

        /// <summary>
        /// アラートダイアログ表示遷移イベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void TransAlertDialogView(object sender, EventArgs e)
        {
            // Goes through the AlertDialog case, so the alert is sent via
            // TransNextDialogViewEventHandler.
            TransView("AlertDialog");
        }
        #endregion
    }
}
