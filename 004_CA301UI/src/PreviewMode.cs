/*
 * Lists five display modes for the preview as a plain enum.
 */
namespace CA301UI
{
    /// <summary>
    /// プレビューの表示モード
    /// </summary>
    public enum PreviewMode
    {
        ThumbViewer,
        Preview,
        ExifPreview,
        WindowMaximum,
        Stretch,
    }
}
