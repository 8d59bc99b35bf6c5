using System;
using System.IO;
using System.Windows;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// What happened on a thumbnail of ThumbViewer_Controller or BundleThumbViewer_Controller.
    /// </summary>
    public enum ThumbEventType
    {
        MouseLeftButtonDown,
        MouseRightButtonDown,
        MouseDoubleClick,
        ShowPreview_MenuClick,
        FullScreen_MenuClick,
        RightRotation_MenuClick,
        LeftRotation_MenuClick,
        Protect_MenuClick,
        Delete_MenuClick,
        GetInfo_MenuClick,
    }

    /// <summary>
    /// What happened on the strip of MicroThumbViewer_Controller.
    /// </summary>
    public enum MicroThumbEventType
    {
        MouseLeftButtonDown,
        SetFocus,
        FocusChanged,
    }

    public delegate void MicroThumbEventHandler(int index, MicroThumbEventType eventType, object sender, EventArgs e);

    /// <summary>Data and size of the item at a global index, asked by the list controllers.</summary>
    public delegate ThumbDataWk ThumbDataCBR(int index);
    public delegate Size ThumbSizeCBR(int index);
    public delegate BundleThumbDataWk BundleThumbDataCBR(int index);
    public delegate Size BundleThumbSizeCBR(int index);
    public delegate MicroThumbDataWk MicroThumbDataCBR(int index);
    public delegate Size MicroThumbSizeCBR(int index);

    /// <summary>Asks the camera-settings controller to play a sound file.</summary>
    public delegate void PlaySoundEventHandler(ViewStateType viewStateType, FileStream fileStream);

    /// <summary>
    /// Raised by the list controllers when a control does not have the shape they need.
    /// </summary>
    public static class ThrowException
    {
        public static void Throw(string message)
        {
            throw new InvalidOperationException(message);
        }
    }
}
