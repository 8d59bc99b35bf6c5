namespace CA301UI
{
    /// <summary>
    /// Dispatcher経由で呼び出すメソッド(引数なし)
    /// </summary>
    public delegate void dispatcherCtrl();

    /// <summary>
    /// Dispatcher経由で呼び出すメソッド(引数あり)
    /// </summary>
    public delegate void dispatcherObj(object obj);

    /// <summary>
    /// Dispatcher経由で呼び出すメソッド(戻り値あり)
    /// </summary>
    public delegate object objDispatcher();
}
