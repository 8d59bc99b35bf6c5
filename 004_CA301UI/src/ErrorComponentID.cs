/*
 * Byte-sized codes naming the module an error came from.
 */
namespace CA301UI
{
    /// <summary>
    /// エラー発生モジュール
    /// </summary>
    public enum ErrorComponentID : byte
    {
        NONE = 0,
        UI = 1,
        SYSTEM = 2,
        CARP = 3,
        MDP = 4,
    }
}
