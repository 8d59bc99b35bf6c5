/*
 * Builds the views and dialogs for the image-organizing screens from a screen id, wires their
 * buttons back to this controller, and passes the result to the subscriber of
 * TransNextViewEventHandler or TransNextDialogViewEventHandler. TransView creates a new object on
 * every call, remembers it in m_nextView or m_nextDialogView, and raises at most one of the two
 * events, preferring the view. Button events from the views come back through private forwarders
 * that re-raise them as the controller's own events, or through handlers that call TransView again
 * with a fixed id. The controller's settings, version, help and action events need their
 * subscribers before TransView is called, since those delegates are copied onto the view when it
 * is built.
 */
using System;
using System.Windows;
using CA301UI.OrganizeImages.View;
using CA301UI.Common.Controls;

namespace CA301UI.OrganizeImages.Controller
{
    /// <summary>
    /// [V1400]の基本コントローラ
    /// </summary>
    internal class OrganizeImagesController : IController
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
        public V1100_ThumbnailView m_tmpTest_thumbnailView;

        /// <summary>
        /// [V1140]サムネイル表示View
        /// </summary>
        public V1140_ThumbnailView m_V1140_ThumbnailView;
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
            // Ids are matched exactly and case-sensitively. An unmatched id creates nothing and
            // leaves both stored objects from earlier calls in place for the dispatch below.
            switch (nextViewId)
            {
                case "V1100":
                    // Each V1100 request creates a new thumbnail view and overwrites the public
                    // field with it, so the field points at the most recently built one.
                    V1100_ThumbnailView tmpTest_thumbnailView = new V1100_ThumbnailView();
                    m_tmpTest_thumbnailView = tmpTest_thumbnailView;
                    // Menu, full-screen and normal-screen go through private forwarders that look
                    // up the controller's events at click time. The PC-to-camera action button
                    // goes to TransPCtoCameraExecutionView, which calls TransView again.
                    tmpTest_thumbnailView.SelectedMenuButton += this.TransMenuView;
                    tmpTest_thumbnailView.SelectedPCToCameraActionButton += this.TransPCtoCameraExecutionView;
                    tmpTest_thumbnailView.SelectedFullScreenButton += this.TransFullScreen;
                    tmpTest_thumbnailView.SelectedNormalScreenButton += this.TransNormalScreen;
                    // These lines add the controller's current event delegates to the view's
                    // events, a copy taken now. A handler subscribed to the controller after this
                    // point is not called for these buttons, and an event with no subscriber yet
                    // adds nothing.
                    tmpTest_thumbnailView.SelectedShowSettingViewButton += this.TransSettingViewEventHandler;
                    tmpTest_thumbnailView.SelectedVersionInformationViewButton += this.TransVersionInformationViewEventHandler;
                    tmpTest_thumbnailView.SelectedHelpViewButton += this.TransHelpViewEventHandler;
                    tmpTest_thumbnailView.ActionEvent += this.ActionEvent;
                    // m_nextDialogView keeps any dialog from an earlier call; the dispatch still
                    // sends this view when TransNextViewEventHandler has a subscriber.
                    m_nextView = tmpTest_thumbnailView;
                    break;
                case "V1140":
                    {
                        // The V1140 view gets only menu, settings, version and help wiring, and
                        // its reference is kept in its own public field, separate from the V1100
                        // one.
                        V1140_ThumbnailView V1140Test_thumbnailView = new V1140_ThumbnailView();
                        m_V1140_ThumbnailView = V1140Test_thumbnailView;
                        V1140Test_thumbnailView.SelectedMenuButton += this.TransMenuView;
                        V1140Test_thumbnailView.SelectedShowSettingViewButton += this.TransSettingViewEventHandler;
                        V1140Test_thumbnailView.SelectedVersionInformationViewButton += this.TransVersionInformationViewEventHandler;
                        V1140Test_thumbnailView.SelectedHelpViewButton += this.TransHelpViewEventHandler;
                        m_nextView = V1140Test_thumbnailView;
                        break;
                    }
                case "V1430":
                    {
                        // The V1430 completion screen is handled as a dialog, not a screen: it
                        // goes into m_nextDialogView and its completion button closes it through
                        // TransCloseDialog.
                        V1430_PCToCameraCompleteView completeView = new V1430_PCToCameraCompleteView();
                        completeView.SelectedPCToCameraCompleteButton += this.TransCloseDialog;
                        // Nulling m_nextView forces the dispatch into the dialog branch; without
                        // it a screen stored by an earlier call would be sent again instead of
                        // this object.
                        m_nextView = null;
                        m_nextDialogView = completeView;
                        break;
                    }
                case "ProgressDialog":
                    {
                        ProgressDialog pd = new ProgressDialog();
                        pd.SelectedProgressCancelButton += this.TransCloseDialog;
                        // Same null-then-store pattern as V1430, so the progress dialog is
                        // dispatched as a dialog.
                        m_nextView = null;
                        m_nextDialogView = pd;
                        break;
                    }
                case "AlertDialog":
                    {
                        AlertDialog ad = new AlertDialog();
                        ad.ChangeDialogIcon(AlertDialog.ICON_MODE.INFORMATION);
                        // Title and details come from application resources; FindResource throws
                        // for a missing key, and the as casts pass null when the resource has
                        // another type.
                        ad.SetDialogTitle(Application.Current.FindResource("alertDialog_v_DialogTitleLabel_SelectedCancelConfirm_str") as System.Windows.Controls.TextBlock);
                        ad.SetDialogDetails(Application.Current.FindResource("alertDialog_v_DialogDetailsLabel_SelectedCancelConfirm_str") as String);
                        // OK and Cancel both just close the dialog through the same forwarder, so
                        // subscribers to TransCloseDialogEventHandler cannot tell which was
                        // pressed.
                        ad.SelectedAlertOKButton += this.TransCloseDialog;
                        ad.SelectedAlertCancelButton += this.TransCloseDialog;
                        m_nextView = null;
                        m_nextDialogView = ad;
                        break;
                    }
            }

            // Example: after "V1430", m_nextView is null and m_nextDialogView holds the completion
            // view, so only TransNextDialogViewEventHandler is raised. If the view branch's event
            // has no subscriber, the dialog branch is still tried, and if that also fails nothing
            // is raised.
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
            // The view's event args are passed on unchanged, but the sender becomes this
            // controller, so subscribers cannot see which view raised the click; with no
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
            // Shared by the completion view, the progress cancel button and both alert buttons;
            // subscribers see the controller as sender.
            if (this.TransCloseDialogEventHandler != null)
            {
                this.TransCloseDialogEventHandler(this, e);
            }
        }

        /// <summary>
        /// サムネイル表示遷移イベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void TransThumbnailView(object sender, EventArgs e)
        {
            // Requesting V1100 again builds a brand-new thumbnail view rather than reusing
            // m_tmpTest_thumbnailView.
            TransView("V1100");
        }

        /// <summary>
        /// PCtoCameraコピー実行遷移イベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void TransPCtoCameraExecutionView(object sender, EventArgs e)
        {
            // Reached from the V1100 view's PC-to-camera action button; hands a fixed id to
            // TransView.
            TransView("V1420");
        }

        /// <summary>
        /// PCtoCameraコピー完了遷移イベント
        /// </summary>
        /// <param name="sender">指定したオブジェクトからイベントが発生</param>
        /// <param name="e">イベントが発生したオブジェクト</param>
        private void TransPCtoCameraCompleteView(object sender, EventArgs e)
        {
            // Leads to the V1430 case, so the completion view is sent as a dialog.
            TransView("V1430");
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
