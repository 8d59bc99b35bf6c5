namespace CA301UI
{
    /// <summary>
    /// アラートダイアログの結果
    /// </summary>
    public class ErrConfirmResultWK
    {
    }

    /// <summary>
    /// 通常のアラートダイアログの結果(チェックボックスの状態)
    /// </summary>
    public class ErrConfirmResultWK4Normal : ErrConfirmResultWK
    {
        public bool IsChecked;
    }
}
