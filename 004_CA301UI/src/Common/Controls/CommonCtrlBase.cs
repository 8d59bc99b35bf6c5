/*
 * Defines enums that classify view objects, say whether a view comes from camera or local data,
 * and pick a view layout.
 */
using System.Windows.Controls;
using System.Windows;
using CA301UI.Common.Controls;

namespace CA301UI.Common.Controls
{
    public enum ViewObjType : uint
    {
        Non = 0x00000000,
        Partition = 0x0000FF00,
        Thumbnail = 0x000000FF,
        /// <summary>
        /// The mask keeps the bit inside the partition range, so the value is 0x0000FF00 &amp;
        /// 0x00000100 = 0x100.
        /// </summary>
        CommonPartition = Partition & 0x00000100,
        CommonThumbnail = Thumbnail & 0x00000001,
        CameraToPCThumbnail = Thumbnail & 0x00000002,
        /// <summary>
        /// 0xFF &amp; 0x03 gives 3, a small ordinal within the thumbnail byte.
        /// </summary>
        PrintThumbnail = Thumbnail & 0x00000003,
        BundleThumbnail = Thumbnail & 0x00000004,
        OtherCtrl = 0xFF000000,
    }

    public enum ViewStateType
    {
        CAMERA = 0,
        LOCAL = 1,
        NONE = 2,
    }

    public enum ViewType : ushort
    {
        Normal = 0,
        Partition = 1,
        Non = 2,
    }
}
