/*
 * Header content for a tree view item that shows a small icon next to a text label.
 * SetHeaderIconImage picks one of the bitmap resources by ICON_MODE and sizes the image element to
 * it, and SetHeaderLabel sets the text. Both methods write to elements that InitializeComponent
 * creates, so they can be used once the constructor has run.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// IconTreeViewItemHeader.xaml の相互作用ロジック
    /// </summary>
    public partial class IconTreeViewItemHeader : UserControl
    {
        /// <summary>
        /// アイコンの種類
        /// </summary>
        public enum ICON_MODE
        {
            /// <summary>
            /// Each member selects one bitmap resource key in SetHeaderIconImage, and the explicit
            /// values keep each member's integer fixed regardless of declaration order.
            /// </summary>
            ALL = 0,
            NOTTRANSFER = 1,
            DPOF = 2,
            PHOTOGRAPHDATE = 3,
            YEAR = 4,
            MONTH = 5,
            DAY = 6,
            REALFOLDER = 7,
            SELECTABLEFOLDER = 8,
            REALMUSICFOLDER = 9,
            FILETYPE = 10,
            IMAGE = 11,
            MOVIE = 12,
            MUSIC = 13,
            REALFOLDERS = 14,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IconTreeViewItemHeader() 
        {
            // Loads the XAML and assigns the named elements v_TreeViewIconImage and
            // v_TreeViewHeaderLabel, which are null before this call.
            this.InitializeComponent();
        }

        /// <summary>
        /// ヘッダのアイコン情報を変更する
        /// </summary>
        /// <param name="iconMode"></param>
        public void SetHeaderIconImage(ICON_MODE iconMode)
        {
            // Each case looks its key up with FindResource, which searches this control's
            // resources, then its ancestors and the application's, and throws if the key is found
            // nowhere. The as cast yields null when the resource found is not a BitmapImage.
            BitmapImage buff = null;
            switch (iconMode)
            {
                case ICON_MODE.ALL:
                    buff = this.FindResource("TreeViewIcon_ExplorerAll") as BitmapImage;
                    break;
                case ICON_MODE.NOTTRANSFER:
                    buff = this.FindResource("TreeViewIcon_ExplorerNotTransfer") as BitmapImage;
                    break;
                case ICON_MODE.DPOF:
                    buff = this.FindResource("TreeViewIcon_ExplorerDpof") as BitmapImage;
                    break;
                case ICON_MODE.PHOTOGRAPHDATE:
                    buff = this.FindResource("TreeViewIcon_ExplorerPhotographDate") as BitmapImage;
                    break;
                case ICON_MODE.YEAR:
                    buff = this.FindResource("TreeViewIcon_ExplorerYear") as BitmapImage;
                    break;
                case ICON_MODE.MONTH:
                    buff = this.FindResource("TreeViewIcon_ExplorerMonth") as BitmapImage;
                    break;
                case ICON_MODE.DAY:
                    buff = this.FindResource("TreeViewIcon_ExplorerDay") as BitmapImage;
                    break;
                case ICON_MODE.REALFOLDER:
                    buff = this.FindResource("TreeViewIcon_ExplorerRealFolder") as BitmapImage;
                    break;
                case ICON_MODE.SELECTABLEFOLDER:
                    buff = this.FindResource("TreeViewIcon_ExplorerSelectableFolder") as BitmapImage;
                    break;
                case ICON_MODE.REALMUSICFOLDER:
                    buff = this.FindResource("TreeViewIcon_ExplorerMusicFolder") as BitmapImage;
                    break;
                case ICON_MODE.FILETYPE:
                    buff = this.FindResource("TreeViewIcon_FileType") as BitmapImage;
                    break;
                case ICON_MODE.IMAGE:
                    buff = this.FindResource("TreeViewIcon_FileTypeImage") as BitmapImage;
                    break;
                case ICON_MODE.MOVIE:
                    buff = this.FindResource("TreeViewIcon_FileTypeMovie") as BitmapImage;
                    break;
                case ICON_MODE.MUSIC:
                    buff = this.FindResource("TreeViewIcon_FileTypeMusic") as BitmapImage;
                    break;
                case ICON_MODE.REALFOLDERS:
                    buff = this.FindResource("TreeViewIcon_ExplorerRealFolderS") as BitmapImage;
                    break;
                default:
                    break;
            }

            // The size comes from pixel counts, not from the bitmap's DPI-based size. A 16 by 16
            // pixel icon recorded at 72 DPI is therefore laid out at 16 by 16 units, where its
            // natural size would be about 21 by 21 (16 × 96 / 72).
            v_TreeViewIconImage.Source = buff;
            v_TreeViewIconImage.Width = buff.PixelWidth;
            v_TreeViewIconImage.Height = buff.PixelHeight;
        }

        /// <summary>
        /// ラベルを変更する
        /// </summary>
        /// <param name="label"></param>
        public void SetHeaderLabel(string label)
        {
            // Replaces only the text, and the icon stays as it was.
            v_TreeViewHeaderLabel.Text = label;
        }
    }
}
