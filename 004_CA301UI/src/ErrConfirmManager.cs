/*
 * Shows a modal alert in a DialogWindow owned by the given window. The expected order is
 * construct, SetMessage once, ShowModal, then GetResult if needed. SetMessage adds either a
 * sound-information dialog or an AlertDialog to the window's grid and resolves every text through
 * application resources. ShowModal blocks until a button handler or CloseModal closes the window;
 * OK and Yes give true, while Cancel, No and any other close give false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CA301UI.Common.Controls;

namespace CA301UI
{
    /// <summary>
    /// モーダルのアラートダイアログ。DialogWindow に AlertDialog
    /// (サウンド情報は SoundEffectInformationDialog) を載せて表示する。
    /// </summary>
    public class ErrConfirmManager
    {
        /// <summary>アイコンの種類</summary>
        public enum IconModeType
        {
            Infomation,
            Warning,
            Error,
        }

        /// <summary>ボタンの種類</summary>
        public enum ButtonModeType
        {
            OK,
            OKCancel,
            YesNo,
        }

        /// <summary>ダイアログのウィンドウ</summary>
        public Window m_dlgWindow;
        /// <summary>
        /// Stays null when the sound-information layout is used; GetResult relies on that to decide
        /// which result type to return.
        /// </summary>
        private AlertDialog m_alertDialog;
        /// <summary>
        /// False until _OK runs, so a window closed without a button press reports false.
        /// </summary>
        private bool m_result;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        public ErrConfirmManager(Window owner)
        {
            m_dlgWindow = new DialogWindow();
            m_dlgWindow.Owner = owner;
            m_dlgWindow.Title = Application.Current.FindResource("Window_v_Title_MessageBox_str") as string;
        }

        /// <summary>
        /// 表示内容を設定する
        /// </summary>
        public void SetMessage(ErrConfirmDataWK data)
        {
            // The cast holds for the DialogWindow the constructor created.
            Grid baseGrid = ((DialogWindow)m_dlgWindow).baseGrid;
            if (data.m_dialogType == ErrConfirmDataWK.DialogType.SoundEffectInformation)
            {
                SoundEffectInformationDialog dialog = new SoundEffectInformationDialog();
                string[] info = new string[data.m_soundInfo.Length];
                for (int i = 0; i < info.Length; i++)
                {
                    // FindResource throws when a key is missing; as string gives null for a
                    // resource that is not a string.
                    info[i] = Application.Current.FindResource(data.m_soundInfo[i]) as string;
                }
                // Needs at least seven entries, which SetSoundEffectInformationDialogMessage
                // always builds.
                dialog.SetDialogDetails(info[0], info[1], info[2], info[3], info[4], info[5], info[6]);
                // Only OK is wired for this layout, and it sets the result to true.
                dialog.SelectedAlertOKButton += this._OK;
                baseGrid.Children.Add(dialog);
                // Returning here keeps m_alertDialog null.
                return;
            }

            m_alertDialog = new AlertDialog();
            // A value with no matching case leaves the icon unchanged.
            switch (data.m_iconType)
            {
                case IconModeType.Infomation:
                    m_alertDialog.ChangeDialogIcon(AlertDialog.ICON_MODE.INFORMATION);
                    break;
                case IconModeType.Warning:
                    m_alertDialog.ChangeDialogIcon(AlertDialog.ICON_MODE.WARNING);
                    break;
                case IconModeType.Error:
                    m_alertDialog.ChangeDialogIcon(AlertDialog.ICON_MODE.ERROR);
                    break;
            }
            switch (data.m_buttonType)
            {
                case ButtonModeType.OK:
                    m_alertDialog.ChangeDialogButton(AlertDialog.BUTTON_MODE.OK);
                    // The default button is OK for the OK and OKCancel layouts and Yes for YesNo.
                    m_alertDialog.SetIsDefaultButton(AlertDialog.BUTTON_TYPE.OK);
                    break;
                case ButtonModeType.OKCancel:
                    m_alertDialog.ChangeDialogButton(AlertDialog.BUTTON_MODE.OK_CANCEL);
                    m_alertDialog.SetIsDefaultButton(AlertDialog.BUTTON_TYPE.OK);
                    break;
                case ButtonModeType.YesNo:
                    m_alertDialog.ChangeDialogButton(AlertDialog.BUTTON_MODE.YES_NO);
                    m_alertDialog.SetIsDefaultButton(AlertDialog.BUTTON_TYPE.YES);
                    break;
            }
            if (data.m_title != null)
            {
                // The title resource is read as a TextBlock, not a string; a null title key skips
                // this step.
                m_alertDialog.SetDialogTitle(Application.Current.FindResource(data.m_title) as TextBlock);
            }
            m_alertDialog.SetDialogDetails(Application.Current.FindResource(data.m_message) as string);
            m_alertDialog.ChangeShowDialogAgainCheckBox(data.m_isShowCheckBox);
            if (data.m_isShowCheckBox)
            {
                m_alertDialog.SetDialogCheckBoxText(Application.Current.FindResource(data.m_checkBoxMessage) as string);
                m_alertDialog.IsShowAgainChecked = data.m_isChecked;
            }
            // OK and Yes both map to true, Cancel and No both to false.
            m_alertDialog.SelectedAlertOKButton += this._OK;
            m_alertDialog.SelectedAlertYesButton += this._OK;
            m_alertDialog.SelectedAlertCancelButton += this._Cancel;
            m_alertDialog.SelectedAlertNoButton += this._Cancel;
            baseGrid.Children.Add(m_alertDialog);
        }

        /// <summary>
        /// モーダル表示する(閉じるまで戻らない)
        /// </summary>
        /// <returns>OK/Yes:true、Cancel/No/外部から閉じられた:false</returns>
        public bool ShowModal()
        {
            // ShowDialog does not return until the window closes, so m_result is final by then.
            m_dlgWindow.ShowDialog();
            return m_result;
        }

        /// <summary>
        /// 表示中のダイアログを閉じる
        /// </summary>
        public void CloseModal()
        {
            if (!m_dlgWindow.CheckAccess())
            {
                // From another thread, this re-runs the method synchronously on the window's
                // dispatcher, where CheckAccess passes and Close runs; m_result is not touched, so
                // ShowModal returns false unless a button set it first.
                m_dlgWindow.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(CloseModal));
                return;
            }
            m_dlgWindow.Close();
        }

        /// <summary>
        /// 結果を取得する
        /// </summary>
        public void GetResult(out ErrConfirmResultWK result)
        {
            if (m_alertDialog != null)
            {
                // Only the AlertDialog layout reports the check box state; the sound layout gets a
                // bare ErrConfirmResultWK.
                ErrConfirmResultWK4Normal normal = new ErrConfirmResultWK4Normal();
                normal.IsChecked = m_alertDialog.IsShowAgainChecked;
                result = normal;
            }
            else
            {
                result = new ErrConfirmResultWK();
            }
        }

        private void _OK(object sender, EventArgs e)
        {
            // Set before Close so ShowModal, on returning from ShowDialog, reads the new value.
            m_result = true;
            m_dlgWindow.Close();
        }

        private void _Cancel(object sender, EventArgs e)
        {
            m_result = false;
            m_dlgWindow.Close();
        }
    }
}
