/*
 * Kinds of files the application distinguishes, with Unknown as the default zero value.
 */
namespace CA301UI
{
    /// <summary>
    /// ファイルの種類
    /// </summary>
    public enum FileKindType
    {
        Unknown,
        Image,
        JPG,
        RAW,
        JPG_RAW,
        Movie,
        HighSpeedMovie,
        MovieDigest,
        Sound,
        Unused,
    }
}
