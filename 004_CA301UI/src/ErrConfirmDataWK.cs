/*
 * Carries the content of one alert dialog as resource keys; one of three setters fills it, and
 * ErrConfirmManager.SetMessage reads the public fields and picks the layout by m_dialogType.
 */
namespace CA301UI
{
    /// <summary>
    /// アラートダイアログの表示内容(メッセージはリソースキー)
    /// </summary>
    public class ErrConfirmDataWK
    {
        /// <summary>ダイアログの種類</summary>
        public enum DialogType
        {
            Normal,
            SoundEffectInformation,
        }

        /// <summary>
        /// Starts as Normal, so an instance filled by hand without calling a setter shows the
        /// standard alert.
        /// </summary>
        public DialogType m_dialogType = DialogType.Normal;
        public string m_title;
        public string m_message;
        public ErrConfirmManager.IconModeType m_iconType;
        public ErrConfirmManager.ButtonModeType m_buttonType;
        public bool m_isShowCheckBox;
        public bool m_isChecked;
        public string m_checkBoxMessage;
        /// <summary>サウンド情報(ファイル形式, 量子化ビット数, サンプリング周波数, 各音のサイズ4つ)</summary>
        public string[] m_soundInfo;

        /// <summary>
        /// 通常のメッセージを設定する
        /// </summary>
        public void SetNormalDialogMessage(string title, string message,
            ErrConfirmManager.IconModeType iconType, ErrConfirmManager.ButtonModeType buttonType)
        {
            m_dialogType = DialogType.Normal;
            m_title = title;
            m_message = message;
            m_iconType = iconType;
            m_buttonType = buttonType;
            // Turns the check box off, so reusing an instance that earlier had one hides it; the
            // old m_isChecked and m_checkBoxMessage stay, but they are read only when this flag is
            // true.
            m_isShowCheckBox = false;
        }

        /// <summary>
        /// チェックボックス付きのメッセージを設定する
        /// </summary>
        public void SetNormalDialogMessageWithCheckBox(string title, string message,
            ErrConfirmManager.IconModeType iconType, ErrConfirmManager.ButtonModeType buttonType,
            bool isChecked, string checkBoxMessage)
        {
            SetNormalDialogMessage(title, message, iconType, buttonType);
            m_isShowCheckBox = true;
            m_isChecked = isChecked;
            m_checkBoxMessage = checkBoxMessage;
        }

        /// <summary>
        /// サウンド情報のメッセージを設定する
        /// </summary>
        public void SetSoundEffectInformationDialogMessage(string title,
            string fileFormat, string bitsPerSample, string samplesPerSec,
            string startSoundDataSize, string shutterSoundDataSize,
            string operationSoundDataSize, string selfTimerSoundDataSize,
            ErrConfirmManager.IconModeType iconType, ErrConfirmManager.ButtonModeType buttonType)
        {
            // Leaves m_message and the check box fields untouched; SetMessage returns before
            // reading them for this dialog type.
            m_dialogType = DialogType.SoundEffectInformation;
            m_title = title;
            // The order is fixed: SetMessage resolves each entry as a resource key and passes them
            // by position, index 0 to 6, to the sound dialog.
            m_soundInfo = new string[] { fileFormat, bitsPerSample, samplesPerSec,
                startSoundDataSize, shutterSoundDataSize, operationSoundDataSize, selfTimerSoundDataSize };
            m_iconType = iconType;
            m_buttonType = buttonType;
        }
    }
}
