/*
 * Holds the screen ID string for the camera settings view and for each of its three panes, as
 * public constants on separate classes, one of them partial.
 */
namespace CA301UI.CameraSetting.View
{
    /// <summary>
    /// カメラの設定画面のID
    /// </summary>
    public partial class V4900_CameraSettingView
    {
        public const string ID = "V4900";
    }

    /// <summary>
    /// スタートイメージ設定ペインのID
    /// </summary>
    public static class V4910_StartImageView
    {
        public const string ID = "V4910";
    }

    /// <summary>
    /// サウンドエフェクト設定ペインのID
    /// </summary>
    public static class V4920_SoundEffectView
    {
        public const string ID = "V4920";
    }

    /// <summary>
    /// マイカメラ設定(テーマ)ペインのID
    /// </summary>
    public static class V4930_CameraSetView
    {
        public const string ID = "V4930";
    }
}
