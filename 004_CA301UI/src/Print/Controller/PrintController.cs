/*
 * Turns a view id into a newly built screen or dialog, wires that view's buttons back to the
 * controller, and announces it through TransNextViewEventHandler or
 * TransNextDialogViewEventHandler so a subscriber can display it. Requests for menu, full screen
 * and normal screen are not handled here. They are re-raised through the controller's own events
 * with the controller as sender. Dialogs chain through TransView itself: the thumbnail view's
 * print button opens V3410, its completion opens V3420, and cancel or completion buttons ask
 * subscribers to close the dialog.
 */
using System;
using System.Windows;
using CA301UI.Common;
using CA301UI.Common.Controls;
using CA301UI.Print.View;

namespace CA301UI.Print.Controller
{
    /// <summary>
    /// プリント画面コントローラのクラス
    /// </summary>
    class PrintController : IController
    {

        #region フィールド

        /// <summary>ビュー：次画面オブジェクト</summary>
        private IView m_nextView;
        /// <summary>ビュー：次ダイアログ画面オブジェクト</summary>
        private IView m_nextDialogView;

        #endregion


        #region <イベント>

        /// <summary>
        /// メニュー画面イベント：次のイベントは、次画面を「メニュー画面」にする事を通知するイベント
        /// </summary>
        public event EventHandler TransMenuViewEventHandler;

        /// <summary>
        /// フルスクリーンイベント：次のイベントは、ウィンドウ画面を「フルスクリーン」にする事を通知するイベント
        /// </summary>
        public event EventHandler TransFullScreenEventHandler;

        /// <summary>
        /// 通常画面イベント：次のイベントは、ウィンドウ画面を「通常画面」にする事を通知するイベント
        /// </summary>
        public event EventHandler TransNormalScreenEventHandler;

        /// <summary>
        /// ダイアログ画面を閉じるイベント：次のイベントは、「ダイアログ画面を閉じる」事を通知するイベント
        /// </summary>
        public event EventHandler TransCloseDialogEventHandler;

        /// <summary>
        /// 画面イベント：次のイベントは、引数で指定された次画面を通知するイベント
        /// </summary>
        public event TransViewEventHandler TransNextViewEventHandler;

        /// <summary>
        /// ダイアログ画面イベント：次のイベントは、引数で指定された「ダイアログ画面」を通知するイベント
        /// </summary>
        public event TransViewEventHandler TransNextDialogViewEventHandler;

        /// <summary>
        /// 設定情報画面イベント：次のイベントは、画面上の「設定情報」ボタンを押下された事を通知するイベント
        /// </summary>
        public event EventHandler TransSettingViewEventHandler;

        /// <summary>
        /// バージョン情報画面イベント　次のイベントは、画面上の「バージョン情報」ボタンを押下された事を通知するイベント
        /// </summary>
        public event EventHandler TransVersionInformationViewEventHandler;
        #endregion


        #region <パブリックメソッド>

        /// <summary>
        /// トランザクション：次画面を通知する事
        /// </summary>
        /// <param name="nextViewId">「遷移する画面のID」の名称を指定する</param>
        public void TransView(string nextViewId)
        {
            // <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
            //「遷移する画面のID」の引数に指定された名称で
            //次画面を生成する
            switch (nextViewId)
            {
                #region <画面系>
                // Menu, print, full-screen and normal-screen buttons go through private relays
                // that read the controller's events when the button fires, so subscribers added
                // after this call are still reached.
                case "V3100":
                    V3100_ThumbnailView view_3100 = null;
                    view_3100 = new V3100_ThumbnailView();
                    view_3100.SelectedMenuButton += new EventHandler(TransMenuView);
                    // The print button re-enters TransView with V3410, so the execution dialog is
                    // built only when that button is pressed.
                    view_3100.SelectedExecutePrintActionButton += new EventHandler(this.TransPrintExecutionView);
                    view_3100.SelectedFullScreenButton += new EventHandler(this.TransFullScreen);
                    view_3100.SelectedNormalScreenButton += new EventHandler(this.TransNormalScreen);
                    // Unlike the relays above, wrapping an event in a new delegate copies its
                    // invocation list now. The settings and version buttons therefore call exactly
                    // the handlers subscribed before this TransView call, and those handlers
                    // receive the view, not the controller, as sender.
                    view_3100.SelectedShowSettingViewButton += new EventHandler(TransSettingViewEventHandler);
                    view_3100.SelectedVersionInformationViewButton += new EventHandler(TransVersionInformationViewEventHandler);
                    m_nextView = view_3100;
                    break;                
                #endregion
                #region <ダイアログ系>
                // Finishing a print opens the completion dialog through TransView, while
                // cancelling only asks the subscriber to close the current dialog.
                case "V3410":
                    V3410_PrintExecutionView view_3410 = null;
                    view_3410 = new V3410_PrintExecutionView();
                    view_3410.CompletedPrintExecution += new EventHandler(this.TransPrintCompleteView);
                    view_3410.CancelPrintExecution += new EventHandler(this.TransCloseDialog);
                    // Both fields keep their values between calls, so dialog ids clear m_nextView.
                    // Without this, a V3410 request made after V3100 would pass the first check
                    // below and announce the old thumbnail view again instead of the dialog.
                    m_nextView = null;
                    m_nextDialogView = view_3410;
                    break;
                case "V3420":
                    V3420_PrintCompleteView view_3420 = null;
                    view_3420 = new V3420_PrintCompleteView();
                    view_3420.SelectedPrintCompleteButton += new EventHandler(this.TransCloseDialog);
                    m_nextView = null;
                    m_nextDialogView = view_3420;
                    break;
                case "ProgressDialog":
                    ProgressDialog view_progress = null;
                    view_progress = new ProgressDialog();
                    // Cancelling progress only closes the dialog, and no separate cancel result
                    // reaches the controller's subscribers.
                    view_progress.SelectedProgressCancelButton += new EventHandler(this.TransCloseDialog);
                    m_nextView = null;
                    m_nextDialogView = view_progress;
                    break;
                case "AlertDialog":
                    AlertDialog view_alert = null;
                    view_alert = new AlertDialog();
                    view_alert.ChangeDialogIcon(AlertDialog.ICON_MODE.INFORMATION);
                    // The title resource is cast to a TextBlock and the details resource to a
                    // string. Application.FindResource throws if either key is missing from the
                    // application's resources.
                    view_alert.SetDialogTitle(Application.Current.FindResource("alertDialog_v_DialogTitleLabel_SelectedCancelConfirm_str") as System.Windows.Controls.TextBlock);
                    view_alert.SetDialogDetails(Application.Current.FindResource("alertDialog_v_DialogDetailsLabel_SelectedCancelConfirm_str") as string);
                    // OK and Cancel both lead to the same close event, so subscribers cannot tell
                    // which one the user chose.
                    view_alert.SelectedAlertOKButton += new EventHandler(this.TransCloseDialog);
                    view_alert.SelectedAlertCancelButton += new EventHandler(this.TransCloseDialog);
                    m_nextView = null;
                    m_nextDialogView = view_alert;
                    break;
                #endregion
                // An unrecognised id builds nothing and leaves both fields as the previous call
                // set them.
                default:
                    break;
            }// switch (nextViewId)


            //// <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
            //NULLチェックを行い、画面イベントがNULLでないなら、
            //次画面オブジェクトを引数に画面イベントを発行する                       
            if (TransNextViewEventHandler != null && m_nextView != null)
            {
                // The screen branch is tested before the dialog branch, each needs both a
                // subscriber and a built view, and nothing is raised when neither condition holds.
                TransNextViewEventHandler(this, new TransViewEventArgs(m_nextView));
            }
            else if (TransNextDialogViewEventHandler != null && m_nextDialogView != null)
            {
                //// <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
                //NULLチェックを行い、ダイアログ画面イベントがNULLでないなら、
                //次ダイアログ画面オブジェクトを引数にダイアログ画面イベントを発行する                    
                TransNextDialogViewEventHandler(this, new TransViewEventArgs(m_nextDialogView));

            }// else if (TransNextDialogViewEventHandler != null &&
        }// public void TransView(string nextViewId)


        #endregion


        #region <プライベートメソッド>
        /// <summary>
        /// メニュー画面にイベントを伝播する
        /// </summary>
        private void TransMenuView(object sender, EventArgs e)
        {            
            // With no subscribers the relay does nothing. Otherwise the controller replaces the
            // view as sender and the view's event args pass through unchanged.
            if (this.TransMenuViewEventHandler != null)
            {
                this.TransMenuViewEventHandler(this, e);
            }
        }

        /// <summary>
        /// フルスクリーン設定のイベントを伝播する
        /// </summary>
        private void TransFullScreen(object sender, EventArgs e)
        {            
            // Raised by the thumbnail view's full-screen button through the subscription made in
            // TransView.
            if (this.TransFullScreenEventHandler != null)
            {
                this.TransFullScreenEventHandler(this, e);
            }
        }

        /// <summary>
        /// 通常設定のイベントを伝播する
        /// </summary>
        private void TransNormalScreen(object sender, EventArgs e)
        {            
            // Raised by the thumbnail view's normal-screen button through the subscription made in
            // TransView.
            if (this.TransNormalScreenEventHandler != null)
            {
                this.TransNormalScreenEventHandler(this, e);
            }
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        private void TransCloseDialog(object sender, EventArgs e)
        {
            //DialogViewイベントにイベント処理を伝播する
            if (this.TransCloseDialogEventHandler != null)
            {
                // All four dialog kinds built in TransView route their closing buttons here, so
                // one subscriber handles closing for every dialog.
                this.TransCloseDialogEventHandler(this, e);
            }
        }        

        /// <summary>
        /// 印刷実行中ダイアログを表示する
        /// </summary>
        private void TransPrintExecutionView(object sender, EventArgs e)
        {
            //印刷実行中ダイアログに画面遷移する
            this.TransView("V3410");
        }

        /// <summary>
        /// 印刷実行完了ダイアログを表示する
        /// </summary>
        private void TransPrintCompleteView(object sender, EventArgs e)
        {
            //印刷実行完了ダイアログに画面遷移する
            this.TransView("V3420");
        }

        /// <summary>
        /// プログレスダイアログを表示する
        /// </summary>
        private void TransProgressDialogView(object sender, EventArgs e)
        {
            //プログレスダイアログに画面遷移する
            this.TransView("ProgressDialog");
        }

        /// <summary>
        /// アラートダイアログを表示する
        /// </summary>
        private void TransAlertDialogView(object sender, EventArgs e)
        {
            //アラートダイアログに画面遷移する
            this.TransView("AlertDialog");
        }
        #endregion


    }//class PrintController : IController
}
