using System;
using System.Windows;
using System.Windows.Controls;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// A node of the views' explorer tree: an IconTreeViewItemHeader (icon and label) as header,
    /// the filter element it stands for and the kind of root it belongs to.
    /// </summary>
    public class IconTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// Icon of the node; the header's icons, with SOUND for its MUSIC.
        /// </summary>
        public enum ICON_MODE
        {
            ALL = IconTreeViewItemHeader.ICON_MODE.ALL,
            NOTTRANSFER = IconTreeViewItemHeader.ICON_MODE.NOTTRANSFER,
            DPOF = IconTreeViewItemHeader.ICON_MODE.DPOF,
            PHOTOGRAPHDATE = IconTreeViewItemHeader.ICON_MODE.PHOTOGRAPHDATE,
            YEAR = IconTreeViewItemHeader.ICON_MODE.YEAR,
            MONTH = IconTreeViewItemHeader.ICON_MODE.MONTH,
            DAY = IconTreeViewItemHeader.ICON_MODE.DAY,
            REALFOLDER = IconTreeViewItemHeader.ICON_MODE.REALFOLDER,
            SELECTABLEFOLDER = IconTreeViewItemHeader.ICON_MODE.SELECTABLEFOLDER,
            REALMUSICFOLDER = IconTreeViewItemHeader.ICON_MODE.REALMUSICFOLDER,
            FILETYPE = IconTreeViewItemHeader.ICON_MODE.FILETYPE,
            IMAGE = IconTreeViewItemHeader.ICON_MODE.IMAGE,
            MOVIE = IconTreeViewItemHeader.ICON_MODE.MOVIE,
            SOUND = IconTreeViewItemHeader.ICON_MODE.MUSIC,
            REALFOLDERS = IconTreeViewItemHeader.ICON_MODE.REALFOLDERS,
        }

        /// <summary>
        /// Which root a node belongs to and what its count waits for; flags.
        /// </summary>
        [Flags]
        public enum RootNodeType : ushort
        {
            None = 0,
            Root = 0x0001,
            NonRoot = 0x0002,
            AllImage = 0x0004,
            Untrans = 0x0008,
            Transfered = 0x0010,
            NonWait = 0x0020,
            WaitFragment = 0x0040,
            WaitTransMatching = 0x0080,
            Wait4CaptureDate = 0x0100,
            UseFolderViewList = 0x0200,
            UseCaptureDateViewList = 0x0400,
            NonMaintenance = 0x0800,
            NonRootOrder = 0x1000,
            Bunbls = 0x2000,
        }

        /// <summary>The filter element of the node (IC3SUtilFilterElement), null for all images.</summary>
        public object m_object;
        public RootNodeType m_rootNodeType;
        /// <summary>True on the node whose contents are shown.</summary>
        public bool m_activeNodeFlag;

        /// <summary>Raised when the node becomes selected.</summary>
        public event EventHandler ItemSelected;

        private IconTreeViewItemHeader m_header;
        private string m_nodeName = string.Empty;
        private int m_bundleCount;

        public IconTreeViewItem()
        {
            m_header = new IconTreeViewItemHeader();
            Header = m_header;
        }

        public string NodeName
        {
            get { return m_nodeName; }
        }

        public int BundleCount
        {
            get { return m_bundleCount; }
        }

        public void ChangeTreeViewIcon(ICON_MODE iconMode)
        {
            m_header.SetHeaderIconImage((IconTreeViewItemHeader.ICON_MODE)iconMode);
        }

        public void SetTreeViewHeaderLabel(string label)
        {
            m_nodeName = label;
            m_header.SetHeaderLabel(label);
        }

        /// <summary>
        /// Keeps the number of groups under the node and shows it after the name.
        /// </summary>
        public void SetCount(int count)
        {
            m_bundleCount = count;
            m_header.SetHeaderLabel(string.Format("{0} ({1})", m_nodeName, count));
        }

        public void SetEnabled(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            if (ItemSelected != null)
            {
                ItemSelected(this, EventArgs.Empty);
            }
        }
    }
}
