/*
 * Creates the web-upload screens on request by id and passes each one up to the owning parent
 * through events. TransView builds a view or an alert dialog, wires the view's button events to
 * private relays, stores it in a field, and then hands it on through TransNextViewEventHandler or
 * TransNextDialogViewEventHandler. Each relay only checks for a subscriber and re-raises a
 * parent-facing event, so menu, full-screen, setting, version, help, dialog-close and action
 * requests go from the view through this controller to the parent without being handled here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CA301UI.Common.Controls;
using CA301UI.WebUpload.View;

namespace CA301UI.WebUpload.Controller
{
    /// <summary>
    /// レイアウトコントローラークラス
    /// </summary>
    internal class WebUploadController : IController
    {
        // 次にViewイベントを伝搬するViewを保持する
        private IView m_nextView;

        // 次にViewイベントを伝搬するダイアログViewを保持する
        private IView m_nextDialogView;

        /// <summary>生成したサムネイル一覧画面(V6100)</summary>
        public V6100_ThumbnailView m_tmpTest_thumbnailView;

        /// <summary>生成したサムネイル一覧画面(V6140)</summary>
        public V6140_ThumbnailView m_V6140_ThumbnailView;


        /// <summary>
        /// 親相対からの通知イベントを通知する
        /// </summary>
        public event EventHandler TransMenuViewEventHandler = null;

        /// <summary>
        /// 親相対からの通知イベントを通知する
        /// </summary>
        public event EventHandler TransFullScreenEventHandler = null;

        /// <summary>
        /// 親相対からの通知イベントを通知する
        /// </summary>
        public event EventHandler TransNormalScreenEventHandler = null;

        /// <summary>
        /// 親相対からの通知イベントを通知する
        /// </summary>
        public event EventHandler TransCloseDialogEventHandler = null;

        /// <summary>
        /// 親相対からの通知イベントを通知する
        /// </summary>
        public event TransViewEventHandler TransNextViewEventHandler = null;

        /// <summary>
        /// 親相対からの通知イベントを通知する
        /// </summary>
        public event TransViewEventHandler TransNextDialogViewEventHandler = null;

        /// <summary>
        /// 親相対からの通知イベントを通知する
        /// </summary>
        public event ParentActionEvent ActionEvent = null;

        /// <summary>
        /// 親相対からの通知イベントを通知する
        /// </summary>
        public event EventHandler TransSettingViewEventHandler = null;

        /// <summary>
        /// 親相対からの通知イベントを通知する
        /// </summary>
        public event EventHandler TransVersionInformationViewEventHandler = null;

        /// <summary>
        /// 親相対からの通知イベントを通知する
        /// </summary>
        public event EventHandler TransHelpViewEventHandler = null;

        /// <summary>コンストラクタ</summary>
        public WebUploadController()
        {
        }

        /// <summary>Viewを切り替える</summary>
        public void TransView(string nextViewId)
        {
            // An id that matches no case leaves m_nextView and m_nextDialogView as they were, so
            // the dispatch below sends again whatever an earlier call stored.
            switch (nextViewId)
            {

                // Each call creates a new V6100 view and overwrites the public field, so only the
                // latest instance can be reached through it.
                case "V6100":
                    {
                        V6100_ThumbnailView nextView = null;
                        nextView = new V6100_ThumbnailView();
                        m_tmpTest_thumbnailView = nextView;
                        // V6100 is the only view wired for the full-screen, normal-screen and
                        // action events; V6140 gets only the menu, setting, version and help
                        // events.
                        nextView.SelectedMenuButton += new EventHandler(TransMenuView);
                        nextView.SelectedFullScreenButton += new EventHandler(TransFullScreen);
                        nextView.SelectedNormalScreenButton += new EventHandler(TransNormalScreen);
                        nextView.SelectedShowSettingViewButton += new EventHandler(TransSettingView);
                        nextView.SelectedVersionInformationViewButton += new EventHandler(TransVersionInformationView);
                        nextView.SelectedHelpViewButton += new EventHandler(TransHelpView);
                        nextView.ActionEvent += new ParentActionEvent(_ActionEvent);

                        m_nextView = nextView;
                        break;
                    }

                case "V6140":
                    {
                        V6140_ThumbnailView nextView = null;
                        nextView = new V6140_ThumbnailView();
                        m_V6140_ThumbnailView = nextView;
                        nextView.SelectedMenuButton += new EventHandler(TransMenuView);
                        nextView.SelectedShowSettingViewButton += new EventHandler(TransSettingView);
                        nextView.SelectedVersionInformationViewButton += new EventHandler(TransVersionInformationView);
                        nextView.SelectedHelpViewButton += new EventHandler(TransHelpView);

                        m_nextView = nextView;
                        break;
                    }

                // The title is looked up as a TextBlock resource and the details as a string;
                // either cast gives null when the resource has another type, and FindResource
                // throws when the key is missing.
                case "AlertDialog":
                    {
                        AlertDialog nextDialogView = null;
                        nextDialogView = new AlertDialog();
                        nextDialogView.ChangeDialogIcon(AlertDialog.ICON_MODE.INFORMATION);
                        nextDialogView.SetDialogTitle(Application.Current.FindResource("alertDialog_v_DialogTitleLabel_SelectedCancelConfirm_str") as TextBlock);
                        nextDialogView.SetDialogDetails(Application.Current.FindResource("alertDialog_v_DialogDetailsLabel_SelectedCancelConfirm_str") as string);
                        // OK and Cancel both lead to the same close request, so the parent cannot
                        // tell them apart from this controller's event.
                        nextDialogView.SelectedAlertOKButton += new EventHandler(TransCloseDialog);
                        nextDialogView.SelectedAlertCancelButton += new EventHandler(TransCloseDialog);

                        // Clearing m_nextView lets the dispatch below fall through to the dialog
                        // branch; the view cases never clear m_nextDialogView, so a dialog stored
                        // earlier stays in that field.
                        m_nextView = null;
                        m_nextDialogView = nextDialogView;
                        break;
                    }
            }

            // A view takes precedence over a dialog: after AlertDialog and then V6100,
            // m_nextDialogView still holds the old dialog, but only the new view is sent.
            if (TransNextViewEventHandler != null && m_nextView != null)
            {
                this.TransNextViewEventHandler(this, new TransViewEventArgs(m_nextView));
            }
            else if (TransNextDialogViewEventHandler != null && m_nextDialogView != null)
            {
                this.TransNextDialogViewEventHandler(this, new TransViewEventArgs(m_nextDialogView));
            }
        }

        /// <summary>メニュー表示ボタンクリックイベント</summary>
        private void TransMenuView(object sender, EventArgs e)
        {
            // The menu, full-screen, normal-screen and dialog-close relays re-raise with this
            // controller as sender.
            if (TransMenuViewEventHandler != null)
            {
                this.TransMenuViewEventHandler(this, e);
            }
        }

        /// <summary>全画面ボタンクリックイベント</summary>
        private void TransFullScreen(object sender, EventArgs e)
        {
            if (TransFullScreenEventHandler != null)
            {
                this.TransFullScreenEventHandler(this, e);
            }
        }

        /// <summary>全画面解除ボタンクリックイベント</summary>
        private void TransNormalScreen(object sender, EventArgs e)
        {
            if (TransNormalScreenEventHandler != null)
            {
                this.TransNormalScreenEventHandler(this, e);
            }
        }

        /// <summary>ダイアログを破棄するボタンクリックイベント</summary>
        private void TransCloseDialog(object sender, EventArgs e)
        {
            if (TransCloseDialogEventHandler != null)
            {
                this.TransCloseDialogEventHandler(this, e);
            }
        }

        /// <summary>設定画面表示ボタンクリックイベント</summary>
        private void TransSettingView(object sender, EventArgs e)
        {
            // The settings, version and help relays forward the original sender, unlike the menu,
            // screen and dialog relays, which substitute this controller.
            if (TransSettingViewEventHandler != null)
            {
                this.TransSettingViewEventHandler(sender, e);
            }
        }

        /// <summary>バージョン情報表示ボタンクリックイベント</summary>
        private void TransVersionInformationView(object sender, EventArgs e)
        {
            if (TransVersionInformationViewEventHandler != null)
            {
                this.TransVersionInformationViewEventHandler(sender, e);
            }
        }

        /// <summary>ヘルプ表示ボタンクリックイベント</summary>
        private void TransHelpView(object sender, EventArgs e)
        {
            if (TransHelpViewEventHandler != null)
            {
                this.TransHelpViewEventHandler(sender, e);
            }
        }

        /// <summary>画面からのアクション通知</summary>
        private void _ActionEvent(object sender, ActionType actionType, ActionComplete actionComplete)
        {
            // The action type and completion object are passed through untouched, and the view
            // stays the sender.
            if (ActionEvent != null)
            {
                this.ActionEvent(sender, actionType, actionComplete);
            }
        }

        /// <summary>[戻る] ボタンクリックイベント</summary>
        /// <remarks>サムネイル一覧表示に遷移</remarks>
        private void TransThumbnailView(object sender, EventArgs e)
        {
            // Builds a new V6100 view every time instead of reusing m_tmpTest_thumbnailView.
            TransView("V6100");
        }

        /// <summary>閉じるボタンが押下した時に閉じる確認ダイアログを表示 SelectedCancelConfirm</summary>
        /// <remarks>確認ダイアログを表示する</remarks>
        private void TransAlertDialogView(object sender, EventArgs e)
        {
            // Builds a new confirmation dialog each time and sends it through
            // TransNextDialogViewEventHandler, since the AlertDialog case clears the view field
            // first.
            TransView("AlertDialog");
        }

    }
}
