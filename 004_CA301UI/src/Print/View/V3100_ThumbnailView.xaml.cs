/*
 * Drives a WPF image-browsing control with print steps. It builds a tree of filter folders from
 * the shared CarpManager. The selected folder's images appear in a resizable thumbnail grid, a
 * bundle grid, or a preview strip of micro thumbnails, and the view switches between these modes
 * with storyboards from its resources. Callbacks registered in the constructor supply per-index
 * image data to the thumbnail controllers, while m_previewMode, m_actTreeNode and m_sortKind
 * decide what each refresh shows. Roots and ready children are built on the UI thread; two worker
 * threads then wait on CarpManager and return through Dispatcher.Invoke to finish counts and
 * children, while the buttons that leave the view only raise events for the owner.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Threading;
using CA301UI.Common.Controls;
using C3SUtilNameSpace;
using CommonServiceFramework;
using CA301UI.Print;

namespace CA301UI.Print.View {
    /// <summary>
    /// pg3100_thumbnailView.xaml ‚Ì‘ŠŒÝì—p˜_—‰ºw‚ðs‚¢‚Ü‚·
    /// </summary>
    public partial class V3100_ThumbnailView : UserControl
                                                                        , IView
    {
        /// <summary>
        /// Each member matches one overlay image in the preview; SetPreviewIcon hides all six
        /// images and then shows only the ones named in the list it is given.
        /// </summary>
        public enum PREVIEW_ICON
        {
            /// <summary>
            /// DPOF
            /// </summary>
            DPOF,
            UNTRANSFER,
            /// <summary>
            /// ƒvƒƒeƒNƒg
            /// </summary>
            PROTECT,
            MUSIC,
            RAW,
            REDUCTION
        }
        /// <summary>
        /// ‰ñ“]‚µ‚½‚¢•û
        /// </summary>
        public enum ROTATE
        {
            /// <summary>
            /// GetRotatePreviewAngle turns RIGHT into +90 degrees and LEFT into -90 degrees,
            /// relative to the angle the preview currently has.
            /// </summary>
            RIGHT,
            LEFT,
        }
        /// <summary>
        /// •À‚Ñ‡
        /// </summary>
        public enum VIEW_ORDER
        {
            /// <summary>
            /// The first five members name a sort key and the last two a direction.
            /// ChangeOrderViewButton sets key marks and direction marks independently, so choosing
            /// a key keeps the current direction and the reverse. FILESIZE has no case there and
            /// only triggers a refresh.
            /// </summary>
            PHOTOGRAPHDATE,
            PLAYCAMERA,
            PIXEL,
            FILESIZE,
            IMAGETYPE,
            ASCENDING,
            /// <summary>
            /// ~‡
            /// </summary>
            DESCENDING,
        }

        /// <summary>
        /// Lets the tree-maintenance methods that take a RootNodeType argument re-post themselves,
        /// with that argument, to the UI thread through Dispatcher.Invoke when a worker thread
        /// calls them.
        /// </summary>
        private delegate void voidDispatcher_rootNodeType(IconTreeViewItem.RootNodeType rootNodeType);

        /// <summary>
        /// Navigation events for the hosting code; the handlers below raise each one only when a
        /// subscriber exists, passing this control as sender and the original routed event
        /// arguments.
        /// </summary>
        public event EventHandler SelectedMenuButton;
        public event EventHandler SelectedFullScreenButton;
        public event EventHandler SelectedNormalScreenButton;
        public event EventHandler SelectedExecutePrintActionButton;
        public event EventHandler SelectedShowSettingViewButton;
        public event EventHandler SelectedVersionInformationViewButton;

       #region Privateˆn@

        /// <summary>
        /// Controller of the main thumbnail grid; _updateView fills it with partition groups and it
        /// asks _ThumbDataCB for each image it shows.
        /// </summary>
        private ThumbViewer_Controller m_thmViewer_Ctrl;
        /// <summary>
        /// Controller of the grid that shows a tree node's child nodes as bundles;
        /// _updateViewByBundle makes it visible and hides the main grid.
        /// </summary>
        private BundleThumbViewer_Controller m_bundleThmViewer_Ctrl;
        /// <summary>
        /// Controller of the thumbnail strip used in the preview modes; _updateMicroView sets its
        /// item count and _MicroThumbDataCBR supplies each item.
        /// </summary>
        private MicroThumbViewer_Controller m_microThmViewer_Ctrl;
        private PreviewController m_previewController;
        private Style m_treeViewItemStyle;
        private Slider m_slider;
        private TreeView m_vTreeView;
        /// <summary>
        /// Current display mode. Every refresh, rotation and tree-selection path branches on it. It
        /// changes only in v_ThumbnailListRadioButton_Checked, _ShowPreview, _ShowFullScreen and
        /// the preview/EXIF toggle.
        /// </summary>
        private PreviewMode m_previewMode;
        /// <summary>
        /// Item collection of the tree node shown in the bundle grid; a bundle index coming from
        /// the grid indexes straight into it, so it must stay the collection last given to the
        /// grid.
        /// </summary>
        private ItemCollection m_bundleItemCollection;
        /// <summary>
        /// Tree node selected last. _updateView and _updateMicroView read its filter element
        /// without a null check, so a node must have been selected through _treeItem_ItemSelected
        /// before either runs.
        /// </summary>
        private IconTreeViewItem m_actTreeNode;
        /// <summary>
        /// The all-images root, created first in _NewCreateRootItems_VFolder. It carries no filter
        /// element, so its count is set directly from the total group count.
        /// </summary>
        private IconTreeViewItem m_allImage_treeItem;
        private Storyboard m_showThumbnailStoryboard;
        private Storyboard m_showPreviewStoryboard;
        /// <summary>
        /// Absolute angle in degrees last sent to the preview rotation storyboard; it is not
        /// wrapped here, so four right turns from 0 leave it at 360 rather than 0.
        /// </summary>
        private double m_rotatePreviewAngle;
        private Storyboard m_rotatePreviewStoryboard;

        /// <summary>
        /// Sort order passed to every CarpManager.GetPartitionList call in this class;
        /// _SortKindChanged recomputes it from the menu check marks.
        /// </summary>
        private c3sutilSortKind m_sortKind = c3sutilSortKind.c3sutilSORT_PLAYCAMERA_INCREMENT;

        /// <summary>
        /// Slider range and position kept while the preview is shown: _ShowPreview copies the live
        /// slider into these and v_ThumbnailListRadioButton_Checked copies them back. _Loaded also
        /// sets m_bkSliderValue from the start-size setting, so a later thumbnail-list activation
        /// applies it.
        /// </summary>
        private double m_bkSliderMinimum = 1;
        private double m_bkSliderMaximum = 2;
        private double m_bkSliderValue = 1;

        /// <summary>
        /// True until the show-thumbnail storyboard first completes; that first completion skips
        /// moving keyboard focus to the grid, and every later one focuses it.
        /// </summary>
        private bool m_initializeFlag = true;

        /// <summary>
        /// Passed as the last argument of every GetPartitionList call here, so the grid and the
        /// preview strip request their partition lists with the same option.
        /// </summary>
        private static readonly bool IS_PUSH_SOUND_ONLY = true;


       #endregion


        /// <summary>
        /// Constructor
        /// </summary>
        public V3100_ThumbnailView()
        {
            // InitializeComponent must run first: every v_ field used below is created by it, and
            // subscribing before it would dereference null.
            InitializeComponent();

            v_MenuButton.Click += new RoutedEventHandler(v_MenuButton_Click);

            v_ThumbnailListRadioButton.Checked += new RoutedEventHandler(v_ThumbnailListRadioButton_Checked);
            v_PreviewRadioButton.Checked += new RoutedEventHandler(v_PreviewRadioButton_Checked);
            v_FullScreenRadioButton.Checked += new RoutedEventHandler(v_FullScreenRadioButton_Checked);
            v_CloseFullScreenButton.Click += new RoutedEventHandler(v_CloseFullScreenButton_Click);
            v_NextButton.Click += new RoutedEventHandler(v_NextButton_Click);
            v_PreviewButton.Click += new RoutedEventHandler(v_PreviewButton_Click);

            v_PrinterPropertyButton.Click += new RoutedEventHandler(v_PrinterPropertyButton_Click);

            v_NextStepActionButton.Click += new RoutedEventHandler(v_NextStepActionButton_Click);
            v_PrevStepActionButton.Click += new RoutedEventHandler(v_PrevStepActionButton_Click);
            v_ExecutePrintActionButton.Click += new RoutedEventHandler(v_ExecutePrintActionButton_Click);

            v_ViewButtonMenu_OrderPhotographDate.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderPhotographDate_Click);
            v_ViewButtonMenu_OrderPlayCamera.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderPlayCamera_Click);
            v_ViewButtonMenu_OrderPixel.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderPixel_Click);
            v_ViewButtonMenu_OrderImageType.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderImageType_Click);
            v_ViewButtonMenu_OrderAscending.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderAscending_Click);
            v_ViewButtonMenu_OrderDescending.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderDescending_Click);

            v_RotationLeftButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_RotationLeftButton_IsEnabledChanged);
            v_RotationRightButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_RotationRightButton_IsEnabledChanged);
            v_AllSetToOneActionButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_AllSetToOneActionButton_IsEnabledChanged);
            v_ClearActionButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_ClearActionButton_IsEnabledChanged);

            v_NextStepActionButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_NextStepActionButton_IsEnabledChanged);
            v_PrevStepActionButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_PrevStepActionButton_IsEnabledChanged);
            v_ExecutePrintActionButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_ExecutePrintActionButton_IsEnabledChanged);

            v_PagePreviewButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_PagePreviewButton_IsEnabledChanged);
            v_PageNextButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_PageNextButton_IsEnabledChanged);

            v_PreviewButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_PreviewButton_IsEnabledChanged);
            v_NextButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_NextButton_IsEnabledChanged);
            v_CloseFullScreenButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_CloseFullScreenButton_IsEnabledChanged);

            v_ChangePreviewExifToggleButton.Click += new RoutedEventHandler(v_ChangePreviewExifToggleButton_Click);

            v_ChangeViewToggleButton.Click += new RoutedEventHandler(v_ChangeViewToggleButton_Click);

            this.GotFocus += new RoutedEventHandler(V3100_ThumbnailView_GotFocus);

            v_ViewButtonMenu_ThumbnailIcon.Checked += new RoutedEventHandler(v_ViewButtonMenu_ThumbnailIcon_Check);
            v_ViewButtonMenu_ThumbnailIcon.Unchecked += new RoutedEventHandler(v_ViewButtonMenu_ThumbnailIcon_Check);

            v_ViewButtonMenu_Detail.Checked += new RoutedEventHandler(v_ViewButtonMenu_Detail_Check);
            v_ViewButtonMenu_Detail.Unchecked += new RoutedEventHandler(v_ViewButtonMenu_Detail_Check);

            v_ViewButtonMenu_Partition.Checked += new RoutedEventHandler(v_ViewButtonMenu_Partition_Check);
            v_ViewButtonMenu_Partition.Unchecked += new RoutedEventHandler(v_ViewButtonMenu_Partition_Check);

            v_RotationRightButton.Click += new RoutedEventHandler(v_RotationRightButton_Click);
            v_RotationLeftButton.Click += new RoutedEventHandler(v_RotationLeftButton_Click);

            // The slider and the tree view belong to child controls; they are cached because
            // several handlers use them, and the slider's value drives the grid's thumbnail size.
            m_slider = v_ContentsZoomSlider.v_ZoomSlider;
            m_vTreeView = v_ExplorerPane.v_ExplorerTreeView;
            // ƒXƒ‰ƒCƒ_[‚Ì’l‚ª•Ï‚í‚Á‚½
            m_slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_slider_ValueChanged);
            // ‰æ–Ê‚ª•\Ž¦‚³‚ê‚½
            this.Loaded += new RoutedEventHandler(_Loaded);
            // Shared style given to every tree node built by _GetTreeNode; FindResource throws
            // when the key cannot be found, so this resource must be reachable from the control.
            m_treeViewItemStyle = this.FindResource("IconTreeViewItemStyle") as Style;

            // ƒTƒ€ƒlƒCƒ‹•\¦‚·‚éƒRƒ“ƒgƒ[ƒ‹‚ðŽæ‚èo‚·
            v_ThumbViewer.GetThumbViewer_Controller(
                                                    ViewObjType.PrintThumbnail,
                                                    ViewObjType.CommonPartition,
                                                    out m_thmViewer_Ctrl);
            // Registers the per-index data callback and the interaction handler on the grid
            // controller that GetThumbViewer_Controller returned through its out parameter.
            m_thmViewer_Ctrl.RegisterThumbnailCB(_ThumbDataCB);
            m_thmViewer_Ctrl.ThumbEvent += new ThumbEventHandler(_thmViewer_Ctrl_ThumbEvent);

            // ƒoƒ“ƒhƒ‹•\¦‚·‚éƒRƒ“ƒgƒ[ƒ‹‚ðŽæ‚èo‚·
            v_BundleThumbViewer.GetBundleThumbViewer_Controller(
                                                    out m_bundleThmViewer_Ctrl);
            m_bundleThmViewer_Ctrl.RegisterThumbnailCB(_BundleThumbDataCB);
            m_bundleThmViewer_Ctrl.ThumbEvent += new ThumbEventHandler(_bundleThmViewer_Ctrl_ThumbEvent);

            v_PreviewThumbnailListBox.GetMicroThumbViewer_Controller(
                                                    out m_microThmViewer_Ctrl);
            // Preview-strip thumbnails use the fixed micro size from MainWindow_Controller; the
            // slider only ever resizes the main grid.
            m_microThmViewer_Ctrl.RegisterThumbnailCB(_MicroThumbDataCBR);
            m_microThmViewer_Ctrl.ThumbEvent += new MicroThumbEventHandler(_microThmViewer_Ctrl_ThumbEvent);
            m_microThmViewer_Ctrl.SetThumbSize(MainWindow_Controller.m_defMicroThmSize);
            v_AboutButton.Click += new RoutedEventHandler(v_AboutButton_Click);

            v_VersionInformationMenuItem.Click += new RoutedEventHandler(v_VersionInformationMenuItem_Click);

            // Checking this radio button when it loads raises Checked, which runs the full
            // thumbnail-list activation.
            v_ThumbnailListRadioButton.Loaded += new RoutedEventHandler(v_ThumbnailListRadioButton_Loaded);
        }

        #region ƒTƒ€ƒlƒCƒ‹ƒRƒ“ƒgƒ[ƒ‹’‰ð—p

        /// <summary>
        /// Builds what the grid needs for image index: a file-kind tag tested in the order Movie,
        /// RAW, JPG_RAW (anything else stays Non), a decoded thumbnail, and the name, capture date,
        /// rotation and status flags, all read from CarpManager with the same index.
        /// </summary>
        private ThumbDataWk _ThumbDataCB(int index)
        {
            CarpManager _carp = MainWindow_Controller.m_carpManager;

            ThumbDataWk.ObjectType type = ThumbDataWk.ObjectType.Non;
            if (_carp.GetFileKindType(index) == FileKindType.Movie)
            {
                type = ThumbDataWk.ObjectType.Movie;
            }
            else if (_carp.GetFileKindType(index) == FileKindType.RAW)
            {
                type = ThumbDataWk.ObjectType.Raw;
            }
            else if (_carp.GetFileKindType(index) == FileKindType.JPG_RAW)
            {
                type = ThumbDataWk.ObjectType.RawJpg;
            }

            MemoryStream thumImage = _carp.GetThumbImage(index);
            BitmapImage bt = null;
            if (thumImage != null)
            {
                try
                {
                    // The stream is rewound before EndInit so decoding starts at the first byte
                    // even if it was read before. Freeze makes the bitmap read-only and usable
                    // from threads other than this one.
                    bt = new BitmapImage();
                    bt.BeginInit();
                    bt.StreamSource = thumImage;
                    bt.StreamSource.Position = (long)0;
                    bt.EndInit();
                    bt.Freeze();
                }
                catch
                {
                    bt = null;
                }
            }
            
            // A null stream or any decode exception ends here, so a missing or unreadable
            // thumbnail shows the shared error image instead.
            if (bt == null)
            {
                bt = MainWindow_Controller.m_errThmImage;
            }

            return new ThumbDataWk(bt,
                                            _carp.GetImageName(index),
                                            _carp.GetCaptureDate(index),
                                            _carp.GetRotateAngle(index),
                                            _carp.IsDpof(index),
                                            _carp.IsProtect(index),
                                            _carp.IsSoundMemo(index),
                                            _carp.IsUnTransfer(index),
                                            _carp.IsStitch(index),
                                            type
                                        );
        }

        private BundleThumbDataWk _BundleThumbDataCB(int index)
        {
            return null;
        }

        /// <summary>
        /// Same decode-and-fallback path as _ThumbDataCB, but the strip only needs the bitmap and
        /// the rotation angle for the index.
        /// </summary>
        private MicroThumbDataWk _MicroThumbDataCBR(int index)
        {
            CarpManager CarpManager = MainWindow_Controller.m_carpManager;
            MemoryStream lorgResizeMicroThumbImage = CarpManager.GetThumbImage(index);
            BitmapImage lorgBitmapImage = null;
            if (lorgResizeMicroThumbImage != null)
            {
                try
                {
                    lorgBitmapImage = new BitmapImage();
                    lorgBitmapImage.BeginInit();
                    lorgBitmapImage.StreamSource = lorgResizeMicroThumbImage;
                    lorgBitmapImage.StreamSource.Position = (long)0;
                    lorgBitmapImage.EndInit();
                    lorgBitmapImage.Freeze();
                }
                catch
                {
                    lorgBitmapImage = null;
                }
            }
            if (lorgBitmapImage == null)
            {
                lorgBitmapImage = MainWindow_Controller.m_errThmImage;
            }
            return new MicroThumbDataWk(lorgBitmapImage, CarpManager.GetRotateAngle(index));
        }

        #region ƒ¿½ÐƒJj—p

        /// <summary>
        /// Only the main grid scales. The new size is the default thumbnail size times the slider
        /// value, so a value of 1.5 turns a default W x H into 1.5W x 1.5H. In preview and
        /// full-screen modes slider moves are ignored.
        /// </summary>
        private void _slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            switch (m_previewMode)
            {
                case PreviewMode.ThumbViewer:
                    m_thmViewer_Ctrl.SetThumbSize(new Size(MainWindow_Controller.m_defThmSize.Width * m_slider.Value, MainWindow_Controller.m_defThmSize.Height * m_slider.Value));
                    break;
            }
        }

        // ‰æ–Ê‚ª•\Ž¦‚³‚ê‚½
        private void _Loaded(object sender, RoutedEventArgs e)
        {
            // Order matters: the grid sizes are set before the tree is built, and the tree, with
            // its selected node, must exist before the sort-order calls at the end refresh the
            // grid.
            _UpdateSmallCamInfo();
            m_thmViewer_Ctrl.SetThumbSize(new Size(MainWindow_Controller.m_defThmSize.Width, MainWindow_Controller.m_defThmSize.Height));
            m_bundleThmViewer_Ctrl.SetThumbSize(new Size(MainWindow_Controller.m_defThmSize.Width, MainWindow_Controller.m_defThmSize.Height));
            _NewCreate_VFolder();
            AppSettings settings = MainWindow_Controller.m_appSettings;
            // Maps the startup size setting to a slider multiplier: 80 pixels gives 1.0, 120 gives
            // 1.5 and 160 gives 2.0; any other value keeps the multiplier already stored.
            switch (settings.startThumbnailSize)
            {
                case AppSettings.ThumbnailSize.Pixel_80:
                    m_bkSliderValue = 1.0;
                    break;
                case AppSettings.ThumbnailSize.Pixel_120:
                    m_bkSliderValue = 1.5;
                    break;
                case AppSettings.ThumbnailSize.Pixel_160:
                    m_bkSliderValue = 2.0;
                    break;
            }

            // Turns on partitioned display and sets date order, ascending; each
            // ChangeOrderViewButton call recomputes m_sortKind and refreshes the grid, so the grid
            // is rebuilt twice here.
            v_ViewButtonMenu_Partition.IsChecked = true;
            ChangeOrderViewButton(VIEW_ORDER.PHOTOGRAPHDATE);
            ChangeOrderViewButton(VIEW_ORDER.ASCENDING);
        }

        /// <summary>
        /// Refills the main grid for the selected node. It shows the grid and hides the bundle
        /// grid, drops the old groups, and adds one group per entry from GetPartitionList in the
        /// current sort. On error the grid is left without groups but is still invalidated. For the
        /// all-images node the element is null.
        /// </summary>
        private void _updateView()
        {
            CarpManager CarpManager = MainWindow_Controller.m_carpManager;
            IC3SUtilFilterElement element = m_actTreeNode.m_object as IC3SUtilFilterElement;

            m_thmViewer_Ctrl.CtrlInstance.Visibility = Visibility.Visible;
            m_bundleThmViewer_Ctrl.CtrlInstance.Visibility = Visibility.Hidden;
            m_thmViewer_Ctrl.ClearPartitionGroup();
            List<string> list;
            List<int> group;
            int count;
            // list and group are parallel: entry i gives the label passed for one partition and
            // the number passed with it to AddPartitionGroup.
            UIError error = CarpManager.GetPartitionList(element, m_sortKind, out list, out group, out count, IS_PUSH_SOUND_ONLY);
            if (!error.IsError)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    m_thmViewer_Ctrl.AddPartitionGroup(list[i], group[i]);
                }
            }
            m_thmViewer_Ctrl.InvalidateView();
        }

        /// <summary>
        /// Shows a node's child tree items as one unlabeled group in the bundle grid; the group
        /// size is the child count, so bundle index n refers to the node's n-th child item.
        /// </summary>
        private void _updateViewByBundle(IconTreeViewItem _treeNode)
        {
            m_bundleItemCollection = _treeNode.Items;
            m_thmViewer_Ctrl.CtrlInstance.Visibility = Visibility.Hidden;
            m_bundleThmViewer_Ctrl.CtrlInstance.Visibility = Visibility.Visible;

            m_bundleThmViewer_Ctrl.ClearPartitionGroup();
            m_bundleThmViewer_Ctrl.AddPartitionGroup(String.Empty, m_bundleItemCollection.Count);
            m_bundleThmViewer_Ctrl.InvalidateView();
        }

        /// <summary>
        /// Refreshes the preview strip. The count is zeroed first, so after a partition error the
        /// strip stays empty; otherwise it takes the total count returned with the partition list.
        /// </summary>
        private void _updateMicroView()
        {
            CarpManager CarpManager = MainWindow_Controller.m_carpManager;
            IC3SUtilFilterElement element = m_actTreeNode.m_object as IC3SUtilFilterElement;
            m_microThmViewer_Ctrl.SetThumbCount(0);
            List<string> list;
            List<int> group;
            int count;
            UIError error = CarpManager.GetPartitionList(element, m_sortKind, out list, out group, out count, IS_PUSH_SOUND_ONLY);
            if (error.IsError)
                return;
            m_microThmViewer_Ctrl.SetThumbCount(count);
            m_microThmViewer_Ctrl.InvalidateView();
        }

        /// <summary>
        /// Right-button presses are ignored, and nothing happens without a selection. Double-click
        /// and the preview menu item open the preview, and the rotation items rotate every selected
        /// image. The full-screen item enters full screen, and the remaining menu items take no
        /// action.
        /// </summary>
        void _thmViewer_Ctrl_ThumbEvent(int index, ThumbEventType eventType, object sender, EventArgs e)
        {
            if (eventType == ThumbEventType.MouseRightButtonDown)
                return;

            int focusIndex = m_thmViewer_Ctrl.FocusIndex;
            List<int> selectedIndexList = m_thmViewer_Ctrl.SelectIndexList;
            if (selectedIndexList.Count <= 0)
                return;

            switch (eventType)
            {
                case ThumbEventType.MouseDoubleClick:
                case ThumbEventType.ShowPreview_MenuClick:
                    _ShowPreview();
                    break;
                case ThumbEventType.FullScreen_MenuClick:
                    _ShowFullScreen();
                    break;
                case ThumbEventType.RightRotation_MenuClick:
                    _RotationRightAction(selectedIndexList);
                    break;
                case ThumbEventType.LeftRotation_MenuClick:
                    _RotationLeftAction(selectedIndexList);
                    break;
                case ThumbEventType.Protect_MenuClick:
                case ThumbEventType.Delete_MenuClick:
                case ThumbEventType.GetInfo_MenuClick:
                default:
                    break;
            }
        }

        /// <summary>
        /// Double-clicking a bundle expands the parent node of the matching tree item and selects
        /// that item, so navigation continues through the tree's own selection handling.
        /// </summary>
        void _bundleThmViewer_Ctrl_ThumbEvent(int index, ThumbEventType eventType, object sender, EventArgs e)
        {
            switch (eventType)
            {
                case ThumbEventType.MouseDoubleClick:
                    IconTreeViewItem IconTreeViewItem = this.m_bundleItemCollection[index] as IconTreeViewItem;
                    (IconTreeViewItem.Parent as IconTreeViewItem).IsExpanded = true;
                    IconTreeViewItem.IsSelected = true;
                    break;
            }
        }

        void _microThmViewer_Ctrl_ThumbEvent(int index, MicroThumbEventType eventType, object sender, EventArgs e)
        {
        }
        #endregion

        #endregion

        #region ƒŠ¿½ÐƒJj—p
        /// <summary>
        /// Fills the small camera pane with card type, lock state, capacity and the untransferred
        /// and total group counts. It can be called from any thread: off the UI thread it
        /// re-invokes itself synchronously through the dispatcher and returns.
        /// </summary>
        private void _UpdateSmallCamInfo()
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(_UpdateSmallCamInfo));
                return;
            }

            int megaBytes;
            double emptyAreaCount, totalAreaCount;
            CarpManager CarpManager = MainWindow_Controller.m_carpManager;
            CarpManager.GetCardCapacity(out megaBytes, out emptyAreaCount, out totalAreaCount);
            v_SmallCameraInfoPane.SetMemoryCardState(_GetSmallCamInfoCardType(), _GetSmallCamInfoCardState());
            v_SmallCameraInfoPane.SetMemoryCardCapacity(megaBytes, emptyAreaCount, totalAreaCount);
            v_SmallCameraInfoPane.SetImageCount(CarpManager.GetUntransGroupCount(), CarpManager.GetTotalGroupCount());
        }

        /// <summary>
        /// Unknown card types show as SD, as does any card type without a case.
        /// </summary>
        private SmallCameraInfoPane.CardType _GetSmallCamInfoCardType()
        {
            SmallCameraInfoPane.CardType cardType = SmallCameraInfoPane.CardType.SD;
            CarpManager CarpManager = MainWindow_Controller.m_carpManager;
            switch (CarpManager.CardType)
            {
                case CarpManager.cmCardType.Unknown:
                case CarpManager.cmCardType.Sd:
                    cardType = SmallCameraInfoPane.CardType.SD;
                    break;

                case CarpManager.cmCardType.Cf:
                    cardType = SmallCameraInfoPane.CardType.CF;
                    break;

                case CarpManager.cmCardType.Dv:
                    cardType = SmallCameraInfoPane.CardType.DV;
                    break;

                default:
                    break;
            }
            return cardType;
        }

        /// <summary>
        /// Known CarpManager card states map one to one onto pane states; any other state shows as
        /// Normal.
        /// </summary>
        private SmallCameraInfoPane.CardState _GetSmallCamInfoCardState()
        {
            SmallCameraInfoPane.CardState cardState = SmallCameraInfoPane.CardState.Normal;
            CarpManager CarpManager = MainWindow_Controller.m_carpManager;
            CarpManager.MEMORYCARD_STATE carp_cardState;
            CarpManager.GetCardState(out carp_cardState);
            switch (carp_cardState)
            {
                case CarpManager.MEMORYCARD_STATE.NORMARL_CARD:
                    cardState = SmallCameraInfoPane.CardState.Normal;
                    break;
                case CarpManager.MEMORYCARD_STATE.LOCK_CARD:
                    cardState = SmallCameraInfoPane.CardState.Lock;
                    break;
                case CarpManager.MEMORYCARD_STATE.NON_CARD:
                    cardState = SmallCameraInfoPane.CardState.None;
                    break;
            }
            return cardState;
        }

        // •À‚Ñ‡ƒƒjƒ…[‚Ì•ÏX
        private void _SortKindChanged()
        {
            // Reads the sort from the menu marks and rebuilds the main grid, whichever mode is
            // showing.
            m_sortKind = _GetCarpSortKindByUI();
            _updateView();
        }
        /// <summary>
        /// Combines the checked key item with the direction. The order is ascending unless the
        /// ascending item is explicitly false, so a null IsChecked counts as ascending. Key
        /// precedence is date, then pixel, then image type; with none of these checked it falls
        /// back to play-camera order. For example, pixel checked and ascending unchecked gives
        /// c3sutilSORT_SIZE_DECREMENT.
        /// </summary>
        private c3sutilSortKind _GetCarpSortKindByUI()
        {
            c3sutilSortKind sortKind = c3sutilSortKind.c3sutilSORT_PLAYCAMERA_INCREMENT;
            bool orderCheck = true;
            if (v_ViewButtonMenu_OrderAscending.IsChecked == false)
            {
                orderCheck = false;
            }

            if (v_ViewButtonMenu_OrderPhotographDate.IsChecked == true)
            {
                if (orderCheck == true)
                {
                    sortKind = c3sutilSortKind.c3sutilSORT_CAPTUREDATE_INCREMENT;
                }
                else 
                {
                    sortKind = c3sutilSortKind.c3sutilSORT_CAPTUREDATE_DECREMENT;
                }
            }
            else if (v_ViewButtonMenu_OrderPixel.IsChecked == true)
            {
                if (orderCheck == true)
                {
                    sortKind = c3sutilSortKind.c3sutilSORT_SIZE_INCREMENT;
                }
                else
                {
                    sortKind = c3sutilSortKind.c3sutilSORT_SIZE_DECREMENT;
                }
            }
            else if (v_ViewButtonMenu_OrderImageType.IsChecked == true)
            {
                if (orderCheck == true)
                {
                    sortKind = c3sutilSortKind.c3sutilSORT_OBJECTFORMAT_INCREMENT;
                }
                else
                {
                    sortKind = c3sutilSortKind.c3sutilSORT_OBJECTFORMAT_DECREMENT;
                }
            }
            else
            {
                if (orderCheck == true)
                {
                    sortKind = c3sutilSortKind.c3sutilSORT_PLAYCAMERA_INCREMENT;
                }
                else
                {
                    sortKind = c3sutilSortKind.c3sutilSORT_PLAYCAMERA_DECREMENT;
                }
            }
            return sortKind;
        }

        /// <summary>
        /// Rebuilds the whole folder tree: roots first, then the all-images count, then children.
        /// It marshals itself to the UI thread when called from elsewhere.
        /// </summary>
        private void _NewCreate_VFolder()
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(_NewCreate_VFolder));
                return;
            }
            _NewCreateRootItems_VFolder();

            CarpManager CarpManager = MainWindow_Controller.m_carpManager;
            m_allImage_treeItem.SetCount(CarpManager.GetTotalGroupCount());

            _NewCreateChild_VFolder();
        }

        /// <summary>
        /// Builds, counts and enables what is available now for roots flagged NonWait. It then
        /// starts two threads with a 131072-byte (128 KB) stack that block on CarpManager and later
        /// update the Untrans and WaitFragment roots. The threads start only after the roots exist,
        /// because both workers walk the tree's top-level items.
        /// </summary>
        private void _NewCreateChild_VFolder()
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(_NewCreateChild_VFolder));
                return;
            }

            _CreateChildItems_VFolder(IconTreeViewItem.RootNodeType.NonWait);
            _SetCount_VFolder(IconTreeViewItem.RootNodeType.NonWait);
            _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType.NonWait);

            Thread TransMatchingThread = new Thread(new ThreadStart(_AsyncWait4TransMatching), 131072);
            TransMatchingThread.Start();

            Thread WaitFragmentThread = new Thread(new ThreadStart(_AsyncWait4Fragment), 131072);
            WaitFragmentThread.Start();
        }

        /// <summary>
        /// Clears the tree and adds the all-images root, selected, followed by one root per filter
        /// element CarpManager reports, labeled and flagged by filter type. Filter roots start
        /// disabled; _MaintenanceRootItem_VFolder enables them once children or counts are known.
        /// The method returns the filter-list error, and on failure only the all-images root
        /// remains.
        /// </summary>
        private UIError _NewCreateRootItems_VFolder()
        {
            UIError error = new UIError();
            CarpManager CarpManager = MainWindow_Controller.m_carpManager;
            AppSettings settings = MainWindow_Controller.m_appSettings;

            m_vTreeView.Items.Clear();

            C3SUtilFilterType[] orders = null;
            IconTreeViewItem createItem = null;
            string createName = "すべての画像";
            // The all-images root has no filter element, so partition queries made for it pass a
            // null element and the child-build and count passes skip it.
            m_allImage_treeItem = _GetTreeNode(createName, IconTreeViewItem.ICON_MODE.ALL, IconTreeViewItem.RootNodeType.AllImage | IconTreeViewItem.RootNodeType.Root, null);
            m_vTreeView.Items.Add(m_allImage_treeItem);

            m_allImage_treeItem.IsSelected = true;
            List<IC3SUtilFilterElement> filterList = null;
            error = CarpManager.GetFilterElementList(orders, out filterList);
            if (error.IsError == false)
            {
                for (int i = 0; i < filterList.Count; i++)
                {
                    C3SUtilFilterType filterType = filterList[i].UtilFilterType;
                    createName = null;
                    IconTreeViewItem.RootNodeType rootType = IconTreeViewItem.RootNodeType.Root;
                    IconTreeViewItem.ICON_MODE icon;
                    // Flags are OR-ed onto Root. Untransferred images also get Untrans and
                    // NonMaintenance, which the count and enable passes treat specially; the other
                    // types add NonRoot or NonRootOrder. Category and keyword filters use the
                    // element's own name as their label, and unlisted types are skipped by
                    // continue.
                    switch (filterType)
                    {
                        case C3SUtilFilterType.c3sutilFILTERTYPE_UNTRANS:
                            createName = string.Format("{0}", "未転送画像");
                            rootType |= IconTreeViewItem.RootNodeType.Untrans | IconTreeViewItem.RootNodeType.NonMaintenance;
                            icon = IconTreeViewItem.ICON_MODE.NOTTRANSFER;
                            break;

                        case C3SUtilFilterType.c3sutilFILTERTYPE_ROOTDIR:
                            createName = "フォルダ";
                            rootType |= IconTreeViewItem.RootNodeType.NonRoot;
                            icon = IconTreeViewItem.ICON_MODE.REALFOLDER;
                            break;

                        case C3SUtilFilterType.c3sutilFILTERTYPE_OBJECTFORMAT:
                            createName = "画像種類";
                            rootType |= IconTreeViewItem.RootNodeType.NonRoot;
                            icon = IconTreeViewItem.ICON_MODE.ALL;
                            break;

                        case C3SUtilFilterType.c3sutilFILTERTYPE_OBJECTCOMMON:
                            createName = string.Format("{0}", "DPOF 印刷設定画像");
                            rootType |= IconTreeViewItem.RootNodeType.NonRoot;
                            icon = IconTreeViewItem.ICON_MODE.DPOF;
                            break;

                        case C3SUtilFilterType.c3sutilFILTERTYPE_CAPTUREDATE:
                            createName = "撮影日時";
                            rootType |= IconTreeViewItem.RootNodeType.NonRootOrder;
                            icon = IconTreeViewItem.ICON_MODE.PHOTOGRAPHDATE;
                            break;

                        case C3SUtilFilterType.c3sutilFILTERTYPE_MYCATEGORY:
                            createName = "マイカテゴリー";
                            rootType |= IconTreeViewItem.RootNodeType.NonRootOrder;
                            icon = IconTreeViewItem.ICON_MODE.ALL;
                            break;

                        case C3SUtilFilterType.c3sutilFILTERTYPE_CATEGORY1:
                        case C3SUtilFilterType.c3sutilFILTERTYPE_CATEGORY2:
                        case C3SUtilFilterType.c3sutilFILTERTYPE_CATEGORY3:
                        case C3SUtilFilterType.c3sutilFILTERTYPE_HKEYWORD1:
                        case C3SUtilFilterType.c3sutilFILTERTYPE_HKEYWORD2:
                        case C3SUtilFilterType.c3sutilFILTERTYPE_HKEYWORD3:
                        case C3SUtilFilterType.c3sutilFILTERTYPE_VKEYWORD1:
                        case C3SUtilFilterType.c3sutilFILTERTYPE_VKEYWORD2:
                        case C3SUtilFilterType.c3sutilFILTERTYPE_VKEYWORD3:
                            createName = filterList[i].Name;
                            rootType |= IconTreeViewItem.RootNodeType.NonRootOrder;
                            icon = IconTreeViewItem.ICON_MODE.ALL;
                            break;

                        case C3SUtilFilterType.c3sutilFILTERTYPE_FILETYPE:
                            createName = MainWindow_Controller.m_findStringWk.m_FileType;
                            rootType |= IconTreeViewItem.RootNodeType.NonRoot;
                            icon = IconTreeViewItem.ICON_MODE.FILETYPE;
                            break;

                        default:
                            continue;
                    }
                    createItem = _GetTreeNode(createName, icon, rootType, filterList[i]);
                    m_vTreeView.Items.Add(createItem);
                    createItem.SetEnabled(false);
                }
            }
            return error;
        }

        /// <summary>
        /// Runs on a worker thread and blocks in Wait4TransMatching. On success it recounts and
        /// re-enables roots flagged Untrans, each call marshalling itself to the UI thread; on
        /// error those roots keep their current state.
        /// </summary>
        private void _AsyncWait4TransMatching()
        {
            CarpManager CarpManager = MainWindow_Controller.m_carpManager;
            UIError error = CarpManager.Wait4TransMatching();

            if (error.IsError)
            {
                return;
            }

            _SetCount_VFolder(IconTreeViewItem.RootNodeType.Untrans);
            _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType.Untrans);
        }

        /// <summary>
        /// Worker-thread counterpart for WaitFragment roots: after Wait4Fragment succeeds it builds
        /// their children, then counts them, then enables roots that gained children. On error
        /// nothing is updated.
        /// </summary>
        private void _AsyncWait4Fragment()
        {
            CarpManager CarpManager = MainWindow_Controller.m_carpManager;
            UIError error = CarpManager.Wait4Fragment();

            if (error.IsError)
            {
                return;
            }

            _CreateChildItems_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);
            _SetCount_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);
            _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);
        }

        /// <summary>
        /// Builds child subtrees under each top-level root whose flags share a bit with
        /// rootNodeType; it runs on the UI thread, re-posting itself with the argument when needed.
        /// </summary>
        private void _CreateChildItems_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new voidDispatcher_rootNodeType(_CreateChildItems_VFolder), rootNodeType);
                return;
            }
            for (int i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem _item = m_vTreeView.Items[i] as IconTreeViewItem;

                // Flag test used throughout: any common bit counts as a match, so a root flagged
                // Root | NonRoot matches a request for NonRoot.
                if ((_item.m_rootNodeType & rootNodeType) != IconTreeViewItem.RootNodeType.None)
                {
                    _CreateTreeNode(ref _item);
                }
            }
        }

        /// <summary>
        /// Depth-first build: asks CarpManager for the child filters of this node's element and
        /// adds a node for each nameable child, recursing into it before moving on. A node without
        /// an element, or a failed query, adds nothing. A child whose name resolves to null is
        /// dropped together with its whole subtree.
        /// </summary>
        private void _CreateTreeNode(ref IconTreeViewItem treeItem)
        {
            CarpManager CarpManager = MainWindow_Controller.m_carpManager;

            UIError error;
            List<IC3SUtilFilterElement> child_filterList = null;
            IC3SUtilFilterElement filterElement = treeItem.m_object as IC3SUtilFilterElement;
            if (filterElement != null)
            {
                error = CarpManager.GetChildFilterElementList(filterElement, out child_filterList);
                if (error.IsError == false && child_filterList != null)
                {
                    for (int i = 0; i < child_filterList.Count; i++)
                    {
                        string name = _GetTreeNodeName(child_filterList[i]);
                        if (name != null)
                        {
                            IconTreeViewItem child_treeItem = _GetTreeNode(name, IconTreeViewItem.ICON_MODE.ALL, IconTreeViewItem.RootNodeType.NonRoot, child_filterList[i]);
                            treeItem.Items.Add(child_treeItem);
                            _CreateTreeNode(ref child_treeItem);
                        }
                    }
                }
            }

            // Emptying the local list leaves the new tree nodes intact; each node already holds
            // its own filter element in m_object.
            if (child_filterList != null)
            {
                child_filterList.Clear();
                child_filterList = null;
            }
        }

        /// <summary>
        /// Creates a styled tree node with icon, label, filter element and flags, and hooks its
        /// ItemSelected to _treeItem_ItemSelected, so every node built here drives the view when
        /// selected.
        /// </summary>
        private IconTreeViewItem _GetTreeNode(     string name,
                                                                        IconTreeViewItem.ICON_MODE iconMode,
                                                                        IconTreeViewItem.RootNodeType rootNodeType,
                                                                        IC3SUtilFilterElement filterElement)
        {
            IconTreeViewItem treeItem = new IconTreeViewItem();
            treeItem.Style = m_treeViewItemStyle;
            treeItem.ChangeTreeViewIcon(iconMode);
            treeItem.SetTreeViewHeaderLabel(name);
            treeItem.m_object = filterElement;
            treeItem.m_rootNodeType = rootNodeType;
            treeItem.ItemSelected += new EventHandler(_treeItem_ItemSelected);
            return treeItem;
        }

        /// <summary>
        /// Returns the label for a child filter, or null to hide it. Capture-date nodes show one
        /// date part by level: 1 is the four-digit year, 2 the two-digit month such as 03, and 3
        /// the two-digit day. Other levels are hidden. Folders show their name, with a suffix when
        /// they hold only WAV files. Format and file-type nodes map known codes to fixed or
        /// looked-up labels and hide unknown codes; other filters use the element name.
        /// </summary>
        private string _GetTreeNodeName(IC3SUtilFilterElement filterElement)
        {
            string sNodeName = null;

            if (filterElement.UtilFilterType == C3SUtilFilterType.c3sutilFILTERTYPE_CAPTUREDATE)
            {
                if (filterElement.DateTimeLevel == 1)
                {
                    sNodeName = filterElement.CaptureDate.ToString("yyyy");
                }
                else if (filterElement.DateTimeLevel == 2)
                {
                    sNodeName = filterElement.CaptureDate.ToString("MM");
                }
                else if (filterElement.DateTimeLevel == 3)
                {
                    sNodeName = filterElement.CaptureDate.ToString("dd");
                }
                else
                {
                    sNodeName = null;
                }
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.c3sutilFILTERTYPE_ROOTDIR)
            {
                if (filterElement.IsWavOnly)
                {
                    sNodeName = filterElement.Name + "(仮)独立音声";
                }
                else
                {
                    sNodeName = filterElement.Name;
                }
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.c3sutilFILTERTYPE_OBJECTFORMAT)
            {
                switch (filterElement.ObjectFormatCode)
                {
                    case DeviceAbsorptionLayer.PTPObjectFormat.EXIF_JPEG:
                        sNodeName = "JPG";
                        break;
                    case DeviceAbsorptionLayer.PTPObjectFormat.CR2:
                        sNodeName = "CR2";
                        break;
                    case DeviceAbsorptionLayer.PTPObjectFormat.CRW:
                        sNodeName = "CRW";
                        break;
                    case DeviceAbsorptionLayer.PTPObjectFormat.MOV:
                        sNodeName = "MOV";
                        break;
                    case DeviceAbsorptionLayer.PTPObjectFormat.AVI:
                        sNodeName = "AVI";
                        break;
                    case DeviceAbsorptionLayer.PTPObjectFormat.WAV:
                        sNodeName = "独立音声";
                        break;
                    default:
                        sNodeName = null;
                        break;
                }
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.c3sutilFILTERTYPE_FILETYPE)
            {
                switch (filterElement.FileFormat)
                {
                    case C3SUtilFileFormat.c3sutilFILEFORMAT_JPEG:
                        sNodeName = MainWindow_Controller.m_findStringWk.m_FileType_JPEG;
                        break;
                    case C3SUtilFileFormat.c3sutilFILEFORMAT_RAW:
                        sNodeName = MainWindow_Controller.m_findStringWk.m_FileType_RAW;
                        break;
                    case C3SUtilFileFormat.c3sutilFILEFORMAT_MOVIE:
                        sNodeName = MainWindow_Controller.m_findStringWk.m_FileType_MOVIE;
                        break;
                    case C3SUtilFileFormat.c3sutilFILEFORMAT_SOUND:
                        sNodeName = MainWindow_Controller.m_findStringWk.m_FileType_SOUND;
                        break;
                    default:
                        sNodeName = null;
                        break;
                }

            }
            else
            {
                if (filterElement.Name == null)
                {
                    sNodeName = null;
                }
                else
                {
                    sNodeName = filterElement.Name;
                }
            }
            return sNodeName;
        }

        private void _UpdateSetCount_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new voidDispatcher_rootNodeType(_SetCount_VFolder), rootNodeType);
                return;
            }
            // On the UI thread it recounts the whole subtree of every matching root, the root
            // included.
            for (int i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem _item = m_vTreeView.Items[i] as IconTreeViewItem;
                if ((_item.m_rootNodeType & rootNodeType) != IconTreeViewItem.RootNodeType.None)
                {
                    _UpdateCount2TreeItem(ref _item);
                }
            }
        }

        /// <summary>
        /// Recounts matching roots. A root flagged NonMaintenance gets a count on itself and its
        /// whole subtree; for other roots only the subtree under each child is counted, and the
        /// root's own count is left as it was.
        /// </summary>
        private void _SetCount_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new voidDispatcher_rootNodeType(_SetCount_VFolder), rootNodeType);
                return;
            }
            for (int i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem _item = m_vTreeView.Items[i] as IconTreeViewItem;

                if ((_item.m_rootNodeType & rootNodeType) != IconTreeViewItem.RootNodeType.None)
                {
                    if ((_item.m_rootNodeType & IconTreeViewItem.RootNodeType.NonMaintenance) != IconTreeViewItem.RootNodeType.None)
                    {
                        _UpdateCount2TreeItem(ref _item);
                    }
                    else
                    {
                            for (int j = 0; j < _item.Items.Count; j++)
                            {
                                IconTreeViewItem item2 = _item.Items[j] as IconTreeViewItem;
                                _UpdateCount2TreeItem(ref item2);
                            }
                    }
                }
            }
        }



        /// <summary>
        /// Pre-order walk: sets this node's count, then recurses into each child.
        /// </summary>
        private void _UpdateCount2TreeItem(ref IconTreeViewItem treeItem)
        {
            _SetCount2TreeItem(ref treeItem);

            for (int j = 0; j < treeItem.Items.Count; j++)
            {
                IconTreeViewItem item2 = treeItem.Items[j] as IconTreeViewItem;
                _UpdateCount2TreeItem(ref item2);
            }
        }

        /// <summary>
        /// Asks CarpManager for the group count of this node's filter element. A null node, a node
        /// without an element, or an error leaves the shown count unchanged.
        /// </summary>
        private void _SetCount2TreeItem(ref IconTreeViewItem treeItem)
        {
            int count = 0;
            if (treeItem == null) return;

            CarpManager CarpManager = MainWindow_Controller.m_carpManager;

            IC3SUtilFilterElement filterElement = treeItem.m_object as IC3SUtilFilterElement;
            if (filterElement == null)
            {
                return;
            }

            UIError err = CarpManager.GetGroupCount4FilterElement(filterElement, out count);
            if (err.IsError)
            {
                return;
            }
            treeItem.SetCount(count);
        }

        /// <summary>
        /// Enables or disables matching roots: NonMaintenance roots are enabled only when
        /// BundleCount is non-zero, other roots only when they have child nodes. For example, a
        /// root whose child build added nothing stays disabled.
        /// </summary>
        private void _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new voidDispatcher_rootNodeType(_MaintenanceRootItem_VFolder), rootNodeType);
                return;
            }

            for (int i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem _item = m_vTreeView.Items[i] as IconTreeViewItem;
                if ((_item.m_rootNodeType & rootNodeType) != IconTreeViewItem.RootNodeType.None)
                {
                    if ((_item.m_rootNodeType & IconTreeViewItem.RootNodeType.NonMaintenance) != IconTreeViewItem.RootNodeType.None)
                    {
                        if (_item.BundleCount == 0)
                        {
                            _item.IsEnabled = false;
                        }
                        else
                        {
                            _item.IsEnabled = true;
                        }
                    }
                    else
                    {
                        if (_item.Items.Count == 0)
                        {
                            _item.IsEnabled = false;
                        }
                        else
                        {
                            _item.IsEnabled = true;
                        }
                    }
                }
            }
        }

        #region VƒtƒHƒ‹€nUIzƒCƒxƒ“ƒgj
        /// <summary>
        /// Makes the sender the active node and refreshes according to its flags and the mode. A
        /// node with no Bunbls bits refreshes the grid in thumbnail mode or the strip in the
        /// preview modes. A node with Bunbls bits does the same only if it also has any of Root,
        /// Untrans or NonMaintenance. Otherwise thumbnail mode switches to bundle display of its
        /// children and the preview modes change nothing. Full-screen mode refreshes nothing.
        /// </summary>
        void _treeItem_ItemSelected(object sender, EventArgs e)
        {
            m_actTreeNode = (sender as IconTreeViewItem);

            if ((m_actTreeNode.m_rootNodeType & IconTreeViewItem.RootNodeType.Bunbls) != IconTreeViewItem.RootNodeType.None)
            {
                if (((m_actTreeNode.m_rootNodeType & (IconTreeViewItem.RootNodeType.Root | IconTreeViewItem.RootNodeType.NonMaintenance)) != IconTreeViewItem.RootNodeType.None) ||
                    ((m_actTreeNode.m_rootNodeType & (IconTreeViewItem.RootNodeType.Untrans | IconTreeViewItem.RootNodeType.NonMaintenance)) != IconTreeViewItem.RootNodeType.None))
                {
                    if ((m_previewMode == PreviewMode.Preview) || (m_previewMode == PreviewMode.ExifPreview))
                    {
                        _updateMicroView();
                    }
                    else if (m_previewMode == PreviewMode.ThumbViewer)
                    {
                        _updateView();
                    }
                }
                else
                {
                    if (m_previewMode == PreviewMode.Preview)
                    {
                    }
                    else if (m_previewMode == PreviewMode.ExifPreview)
                    {
                    }
                    else if (m_previewMode == PreviewMode.ThumbViewer)
                    {
                        _updateViewByBundle(m_actTreeNode);
                    }
                }
            }
            else
            {
                if ((m_previewMode == PreviewMode.Preview) || (m_previewMode == PreviewMode.ExifPreview))
                {
                    _updateMicroView();
                }
                else if (m_previewMode == PreviewMode.ThumbViewer)
                {
                    _updateView();
                }
            }
        }

        #endregion

        #endregion

        #region UI5ôWj—p

        private void v_MenuButton_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedMenuButton != null)
            {
                SelectedMenuButton(this, e);
            }
        }

        /// <summary>
        /// Rotates the current selection of whichever list is in use: the main grid in thumbnail
        /// mode, the preview strip in every other mode. Nothing happens without a selection.
        /// </summary>
        private void v_RotationRightButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_previewMode == PreviewMode.ThumbViewer)
            {
                if (m_thmViewer_Ctrl.SelectIndexList.Count > 0)
                {
                    _RotationRightAction(m_thmViewer_Ctrl.SelectIndexList);
                }
            }
            else
            {
                if (m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
                {
                    _RotationRightAction(m_microThmViewer_Ctrl.SelectIndexList);
                }
            }
        }

        /// <summary>
        /// Left counterpart of v_RotationRightButton_Click, choosing the list in the same way.
        /// </summary>
        private void v_RotationLeftButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_previewMode == PreviewMode.ThumbViewer)
            {
                if (m_thmViewer_Ctrl.SelectIndexList.Count > 0)
                {
                    _RotationLeftAction(m_thmViewer_Ctrl.SelectIndexList);
                }
            }
            else
            {
                if (m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
                {
                    _RotationLeftAction(m_microThmViewer_Ctrl.SelectIndexList);
                }
            }
        }

        /// <summary>
        /// Rotates each image in CarpManager first and only then updates the thumbnails of the
        /// visible list. On the first failed rotation it returns at once: images handled before it
        /// stay rotated in CarpManager while no thumbnail is updated. In full-screen mode no list
        /// is updated.
        /// </summary>
        private void _RotationRightAction(List<int> indexList)
        {
            UIError _error = new UIError();
            CarpManager CarpManager = MainWindow_Controller.m_carpManager;

            for (int i = 0; i < indexList.Count; i++)
            {
                _error = CarpManager.RotateRight(indexList[i]);
                if (_error.IsError)
                {
                    return;
                }
            }

            if (m_previewMode == PreviewMode.ThumbViewer)
            {
                m_thmViewer_Ctrl.RightRotateBySelected(indexList);
            }
            else if (m_previewMode == PreviewMode.Preview)
            {
                m_microThmViewer_Ctrl.RightRotateBySelected(indexList);
            }
            else if (m_previewMode == PreviewMode.ExifPreview)
            {
                m_microThmViewer_Ctrl.RightRotateBySelected(indexList);
            }
        }

        /// <summary>
        /// Mirror of _RotationRightAction using RotateLeft and LeftRotateBySelected, with the same
        /// stop-on-first-error behavior.
        /// </summary>
        private void _RotationLeftAction(List<int> indexList)
        {
            UIError _error = new UIError();
            CarpManager CarpManager = MainWindow_Controller.m_carpManager;

            for (int i = 0; i < indexList.Count; i++)
            {
                _error = CarpManager.RotateLeft(indexList[i]);
                if (_error.IsError)
                {
                    return;
                }
            }

            if (m_previewMode == PreviewMode.ThumbViewer)
            {
                m_thmViewer_Ctrl.LeftRotateBySelected(indexList);
            }
            else if (m_previewMode == PreviewMode.Preview)
            {
                m_microThmViewer_Ctrl.LeftRotateBySelected(indexList);
            }
            else if (m_previewMode == PreviewMode.ExifPreview)
            {
                m_microThmViewer_Ctrl.LeftRotateBySelected(indexList);
            }
        }

        /// <summary>
        /// Switches to the thumbnail grid. It refreshes the grid, makes the strip's focused image
        /// the grid selection, restores the slider saved by _ShowPreview and runs the show and hide
        /// storyboards. The mode is set first so the ValueChanged raised by restoring the slider
        /// resizes the grid. Minimum and Maximum are restored before Value so the value is not
        /// clamped to the old range.
        /// </summary>
        private void v_ThumbnailListRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            m_previewMode = PreviewMode.ThumbViewer;
            _updateView();
            m_thmViewer_Ctrl.SetSelectIndex(m_microThmViewer_Ctrl.FocusIndex);

            m_slider.Minimum = m_bkSliderMinimum;
            m_slider.Maximum = m_bkSliderMaximum;
            m_slider.Value = m_bkSliderValue;

            m_showThumbnailStoryboard = this.FindResource("v3100_showThumbnail_Storyboard") as Storyboard;
            Storyboard storyboard = this.FindResource("v3100_hidePreview_Storyboard") as Storyboard;
            if (m_showThumbnailStoryboard != null && storyboard != null)
            {
                // The Completed handler is added on every activation and removes itself when it
                // runs, so each activation reacts once.
                m_showThumbnailStoryboard.Completed += new EventHandler(m_showThumbnailStoryboard_Completed);
                m_showThumbnailStoryboard.Begin(this);
                storyboard.Begin(this);
            }

            v_ThumbnailListRadioButton.IsChecked = true;
        }

        void m_showThumbnailStoryboard_Completed(object sender, EventArgs e)
        {
            m_showThumbnailStoryboard.Completed -= m_showThumbnailStoryboard_Completed;
            if (m_initializeFlag == true)
            {
                m_initializeFlag = false;
            }
            else
            {
                // Later activations put keyboard focus on the grid once its storyboard has
                // finished.
                v_ThumbViewer.Focus();
            }
        }

        private void v_PreviewRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _ShowPreview();
        }

        // ƒvƒŒƒrƒ…[‚ÌÝ’è
        private void _ShowPreview()
        {
            // The live slider settings are saved before the mode changes, so returning to the
            // thumbnail grid restores them.
            m_bkSliderMinimum = m_slider.Minimum;
            m_bkSliderMaximum = m_slider.Maximum;
            m_bkSliderValue = m_slider.Value;

            m_previewMode = PreviewMode.Preview;
            // The strip is refreshed before the grid's focused image becomes its selection, so the
            // index refers to the new item list.
            _updateMicroView();
            m_microThmViewer_Ctrl.SetSelectIndex(m_thmViewer_Ctrl.FocusIndex);

            m_showPreviewStoryboard = this.FindResource("v3100_showPreview_Storyboard") as Storyboard;
            Storyboard storyboard = this.FindResource("v3100_hideThumbnail_Storyboard") as Storyboard;
            if (m_showPreviewStoryboard != null && storyboard != null)
            {
                m_showPreviewStoryboard.Completed += new EventHandler(m_showPreviewStoryboard_Completed);
                m_showPreviewStoryboard.Begin(this);
                storyboard.Begin(this);
            }

            // If the preview radio button was not checked yet, this raises Checked, which calls
            // _ShowPreview once more; that nested run finds the button checked and stops there.
            // Entering from a grid double-click therefore runs the setup twice.
            v_PreviewRadioButton.IsChecked = true;
        }

        void m_showPreviewStoryboard_Completed(object sender, EventArgs e)
        {
            // Moves keyboard focus to the strip once the preview storyboard ends, then
            // unsubscribes so later runs of the shared storyboard do not repeat it.
            m_showPreviewStoryboard.Completed -= m_showPreviewStoryboard_Completed;
            v_PreviewThumbnailListBox.Focus();
        }

        #region v3100²Á
        private void v_FullScreenRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Entry from the grid's menu also reaches this handler, because _ShowFullScreen checks
            // this radio button and so raises Checked; the owner is then told through
            // SelectedFullScreenButton.
            _ShowFullScreen();

            if (SelectedFullScreenButton != null)
            {
                SelectedFullScreenButton(this, e);
            }
        }

        private void _ShowFullScreen()
        {
            // Only the mode and the storyboard change; no list is refreshed, and rotations in this
            // mode update no thumbnails.
            m_previewMode = PreviewMode.WindowMaximum;

            Storyboard storyboard = this.FindResource("v3100_changeFullScreenMode_Storyboard") as Storyboard;
            if (storyboard != null)
            {
                storyboard.Begin(this);
            }

            v_FullScreenRadioButton.IsChecked = true;
        }

        private void v_CloseFullScreenButton_Click(object sender, RoutedEventArgs e)
        {
            // Leaving full screen resets focus to the tree and plays the normal-screen storyboard.
            // It then notifies the owner and checks the thumbnail radio button, which runs the
            // full thumbnail-list activation if it was not already checked.
            InitViewFocus();

            Storyboard storyboard = this.FindResource("v3100_changeNormalScreenMode_Storyboard") as Storyboard;
            if (storyboard != null)
            {
                storyboard.Begin(this);
            }

            if (SelectedNormalScreenButton != null)
            {
                SelectedNormalScreenButton(this, e);
            }

            v_ThumbnailListRadioButton.IsChecked = true;
        }

        #endregion

        #region “`‰¹ƒ¿½
        private void ChangeOrderViewButton(VIEW_ORDER viewOrder)
        {
            // Keeps the four sort-key items mutually exclusive, and the two direction items
            // likewise, by setting every check mark explicitly, then recomputes the sort and
            // refreshes the grid. A value with no case, such as FILESIZE, changes no marks but
            // still refreshes.
            switch(viewOrder)
            {
                case VIEW_ORDER.PHOTOGRAPHDATE:
                    v_ViewButtonMenu_OrderPhotographDate.IsChecked = true;
                    v_ViewButtonMenu_OrderPlayCamera.IsChecked = false;
                    v_ViewButtonMenu_OrderPixel.IsChecked = false;
                    v_ViewButtonMenu_OrderImageType.IsChecked = false;
                    break;

                case VIEW_ORDER.PLAYCAMERA:
                    v_ViewButtonMenu_OrderPhotographDate.IsChecked = false;
                    v_ViewButtonMenu_OrderPlayCamera.IsChecked = true;
                    v_ViewButtonMenu_OrderPixel.IsChecked = false;
                    v_ViewButtonMenu_OrderImageType.IsChecked = false;
                    break;

                case VIEW_ORDER.PIXEL:
                    v_ViewButtonMenu_OrderPhotographDate.IsChecked = false;
                    v_ViewButtonMenu_OrderPlayCamera.IsChecked = false;
                    v_ViewButtonMenu_OrderPixel.IsChecked = true;
                    v_ViewButtonMenu_OrderImageType.IsChecked = false;
                    break;

                case VIEW_ORDER.IMAGETYPE:
                    v_ViewButtonMenu_OrderPhotographDate.IsChecked = false;
                    v_ViewButtonMenu_OrderPlayCamera.IsChecked = false;
                    v_ViewButtonMenu_OrderPixel.IsChecked = false;
                    v_ViewButtonMenu_OrderImageType.IsChecked = true;
                    break;
                case VIEW_ORDER.ASCENDING:
                    v_ViewButtonMenu_OrderAscending.IsChecked = true;
                    v_ViewButtonMenu_OrderDescending.IsChecked = false;
                    break;
                case VIEW_ORDER.DESCENDING:
                    v_ViewButtonMenu_OrderAscending.IsChecked = false;
                    v_ViewButtonMenu_OrderDescending.IsChecked = true;
                    break;
            }
            _SortKindChanged();
        }

        private void v_ViewButtonMenu_OrderPhotographDate_Click(object sender, RoutedEventArgs e)
        {
            // Each sort menu item forwards its VIEW_ORDER value; whatever check state the click
            // leaves, ChangeOrderViewButton then rewrites all the marks.
            ChangeOrderViewButton(VIEW_ORDER.PHOTOGRAPHDATE);
        }

        private void v_ViewButtonMenu_OrderPlayCamera_Click(object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.PLAYCAMERA);
        }

        private void v_ViewButtonMenu_OrderPixel_Click(object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.PIXEL);
        }

        private void v_ViewButtonMenu_OrderImageType_Click(object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.IMAGETYPE);
        }

        private void v_ViewButtonMenu_OrderAscending_Click(object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.ASCENDING);
        }


        private void v_ViewButtonMenu_OrderDescending_Click(object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.DESCENDING);
        }


        private void v_ViewButtonMenu_ThumbnailIcon_Check(object sender, RoutedEventArgs e)
        {
            // Bound to both Checked and Unchecked, so the grid's icon overlay follows the menu
            // item's current state either way.
            bool ischecked = (e.Source as MenuItem).IsChecked;
            m_thmViewer_Ctrl.SetVisibilityThumbIcon(ischecked);
        }

        private void v_ViewButtonMenu_Detail_Check(object sender, RoutedEventArgs e)
        {
            // Same Checked/Unchecked pattern for the grid's per-thumbnail detail text.
            bool ischecked = (e.Source as MenuItem).IsChecked;
            m_thmViewer_Ctrl.SetVisibilityThumbInfo(ischecked);
        }

        private void v_ViewButtonMenu_Partition_Check(object sender, RoutedEventArgs e)
        {
            // Checked groups the grid by partition and unchecked shows one flat list; _Loaded
            // checks it at startup.
            bool ischecked = (e.Source as MenuItem).IsChecked;
            if (ischecked)
            {
                m_thmViewer_Ctrl.SetViewDisplayType(ViewType.Partition);
            }
            else
            {
                m_thmViewer_Ctrl.SetViewDisplayType(ViewType.Normal);
            }
        }
        #endregion
        #region ÏÚ®ÓÝàÏÊÞ±›Y
        private void v_ThumbnailListRadioButton_Loaded(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            // Checking the button here is what first puts the view into thumbnail mode, through
            // v_ThumbnailListRadioButton_Checked.
            radioButton.IsChecked = true;
        }
        #endregion
        #region Íû°²ÉƒRÞÝÄØ
        public void SetPreviewIcon(List<PREVIEW_ICON> showPreviewIconList)
        {
            // All six overlays are reset to Hidden before the requested ones are shown, so the
            // result depends only on the list: an empty list hides all, and duplicates are
            // harmless. Hidden keeps each image's layout space.
            v_ImageDPOF.Visibility = Visibility.Hidden;
            v_ImageUntransfer.Visibility = Visibility.Hidden;
            v_ImageProtect.Visibility = Visibility.Hidden;
            v_ImageMusic.Visibility = Visibility.Hidden;
            v_ImageRaw.Visibility = Visibility.Hidden;
            v_ImageReduction.Visibility = Visibility.Hidden;

            foreach (PREVIEW_ICON icon in showPreviewIconList)
            {
                switch (icon)
                {
                    case PREVIEW_ICON.DPOF:
                        v_ImageDPOF.Visibility = Visibility.Visible;
                        break;

                    case PREVIEW_ICON.UNTRANSFER:
                        v_ImageUntransfer.Visibility = Visibility.Visible;
                        break;

                    case PREVIEW_ICON.PROTECT:
                        v_ImageProtect.Visibility = Visibility.Visible;
                        break;

                    case PREVIEW_ICON.MUSIC:
                        v_ImageMusic.Visibility = Visibility.Visible;
                        break;

                    case PREVIEW_ICON.RAW:
                        v_ImageRaw.Visibility = Visibility.Visible;
                        break;

                    case PREVIEW_ICON.REDUCTION:
                        v_ImageReduction.Visibility = Visibility.Visible;
                        break;
                }
            }
        }
        #endregion

        #region ÐÝËØÞµó‡¿ÙÏÚ
        /// <summary>
        /// Pairs names and values by index into rows for the EXIF list view. elementList needs at
        /// least as many entries as itemNameList, or indexing throws ArgumentOutOfRangeException;
        /// extra values are ignored. A new list replaces the previous rows on each call.
        /// </summary>
        public void SetExifImageInfoList(List<string> itemNameList, List<string> elementList)
        {
            ExifInfoListData exifInfoListData = null;
            List<ExifInfoListData> exifInfoList = new List<ExifInfoListData>();
            for (int i = 0; i < itemNameList.Count; i++)
            {
                exifInfoListData = new ExifInfoListData();
                exifInfoListData.ItemName = itemNameList[i];
                exifInfoListData.Element = elementList[i];
                exifInfoList.Add(exifInfoListData);
            }
            v_ExifImageInfoListView.ItemsSource = exifInfoList;
        }
        #endregion

        #region ÐÝËØÞµó‡¿ô¶¬‹
        public void SetPreviewImageScale(double imageWidth, double imageHeight)
        {
            // Sets the preview image's layout size directly from the caller's already scaled
            // dimensions.
            v_PreviewImage.Width = imageWidth;
            v_PreviewImage.Height = imageHeight;
        }
        #endregion

        #region ƒrƒ…[Ø°ƒÊj
        private void v_NextButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void v_PreviewButton_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region ‹Ì²ÙÚ°á‹K
        private void v_PrinterPropertyButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the standard WPF print dialog modally and returns only after the user closes
            // it.
            PrintDialog dialog = new PrintDialog();
            dialog.ShowDialog();
        }
        #endregion

        #region ‡¼ª’¬â¼é
        private void v_AboutButton_Click(object sender, RoutedEventArgs e)
        {
            // The about button raises the settings-view event; the version-information event comes
            // from the menu item handled below.
            if (SelectedShowSettingViewButton != null)
            {
                SelectedShowSettingViewButton(this, e);
            }
        }
        #endregion

        #region ‘ñŒ•îñTreeViewqðÈ®¹‹
        private void v_VersionInformationMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedVersionInformationViewButton != null)
            {
                SelectedVersionInformationViewButton(this, e);
            }
        }
        #endregion

        #region  V‰æ@óü
        private void v_NextStepActionButton_Click(object sender, RoutedEventArgs e)
        {
            // Next and previous step only animate the print-settings panel in or out; no print
            // state changes here.
            Storyboard storyboard = this.FindResource("v3100_showPrintSetting_Storyboard") as Storyboard;
            if (storyboard != null)
            {
                storyboard.Begin(this);
            }
        }

        #region  ˆóü•ÓÚ”õæPðŽÀ{óÊìÞ
        private void v_PrevStepActionButton_Click(object sender, RoutedEventArgs e)
        {
            Storyboard storyboard = this.FindResource("v3100_hidePrintSetting_Storyboard") as Storyboard;
            if (storyboard != null)
            {
                storyboard.Begin(this);
            }
        }
        #endregion

        #region  ˆóüÊìÞ
        private void v_ExecutePrintActionButton_Click(object sender, RoutedEventArgs e)
        {
            // Printing itself is left to the owner through SelectedExecutePrintActionButton.
            if (SelectedExecutePrintActionButton != null)
            {
                SelectedExecutePrintActionButton(this, e);
            }
        }
        #endregion
        #endregion

        #endregion

        #region ƒrƒ…[‹Šgj—pƒpƒuƒŠƒbƒN
        /// <summary>
        /// ƒrƒ…[‚ÌÝ’è‚ð“K—p‚·‚é
        /// </summary>
        public void Show()
        {
            // The Completed handler is removed before it is added, so repeated Show calls on the
            // shared resource storyboard keep a single subscription. It is hooked only if
            // ShowCompleted has a subscriber when Show is called.
            Storyboard storyboard = this.FindResource("ShowStoryboard") as Storyboard;
            if (storyboard != null)
            {
                if (ShowCompleted != null)
                {
                    storyboard.Completed -= ShowStoryboard_Completed;
                    storyboard.Completed += ShowStoryboard_Completed;
                }
                storyboard.Begin(this);
            }
        }

        public void Hide()
        {
            // Mirrors Show with HideStoryboard and HideCompleted, under the same
            // single-subscription rule.
            Storyboard storyboard = this.FindResource("HideStoryboard") as Storyboard;
            if (storyboard != null)
            {
                if (HideCompleted != null)
                {
                    storyboard.Completed -= HideStoryboard_Completed;
                    storyboard.Completed += HideStoryboard_Completed;
                }
                storyboard.Begin(this);
            }
        }

        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            // Forwards the storyboard's own sender rather than this control.
            if (ShowCompleted != null)
            {
                ShowCompleted(sender, e);
            }
        }

        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (HideCompleted != null)
            {
                HideCompleted(sender, e);
            }
        }
        #endregion

        #region ƒrƒ…[‹Šgj—pƒCƒ“ƒ^ƒtƒFƒCƒXƒCƒxƒ“ƒg
        public void SetController()
        {
        }

        public void SetData()
        {
        }

        public UserControl GetControl()
        {
            // The view is its own hosted control for the IView contract.
            return this;
        }

        /// <summary>
        /// ShowCompleted and HideCompleted fire from the storyboard Completed handlers, and only
        /// when a subscriber existed when Show or Hide was called.
        /// </summary>
        public event EventHandler ShowCompleted;

        public event EventHandler HideCompleted;
        #endregion

        #region ³¶×qÎßÝ®Ý‹*··
        private void v_RotationLeftButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Swaps the button face between its normal and mono bitmaps whenever the enabled state
            // changes. Width and Height are set to the pixel size so the icon shows one
            // device-independent unit per pixel, whatever DPI the bitmap records.
            Image image = null;
            BitmapImage bitmapImage = null;
            if (v_RotationLeftButton.IsEnabled)
            {
                bitmapImage = this.FindResource("Action_RotateLeft") as BitmapImage;
            }
            else
            {
                bitmapImage = this.FindResource("Action_RotateLeft_mono") as BitmapImage;
            }
            image = new Image();

            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            v_RotationLeftButton.Content = image;
        }

        private void v_RotationRightButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same enabled/mono swap for the right-rotation button, using the Action_RotateRight
            // pair.
            Image image = null;
            BitmapImage bitmapImage = null;
            if (v_RotationRightButton.IsEnabled)
            {
                bitmapImage = this.FindResource("Action_RotateRight") as BitmapImage;
            }
            else
            {
                bitmapImage = this.FindResource("Action_RotateRight_mono") as BitmapImage;
            }
            image = new Image();

            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            v_RotationRightButton.Content = image;
        }

        private void v_AllSetToOneActionButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same enabled/mono swap for the set-all button.
            Image image = null;
            BitmapImage bitmapImage = null;
            if (v_AllSetToOneActionButton.IsEnabled)
            {
                bitmapImage = this.FindResource("Action_setAllImageToOne") as BitmapImage;
            }
            else
            {
                bitmapImage = this.FindResource("Action_setAllImageToOne_mono") as BitmapImage;
            }
            image = new Image();

            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            v_AllSetToOneActionButton.Content = image;
        }

        private void v_ClearActionButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same enabled/mono swap for the clear button.
            Image image = null;
            BitmapImage bitmapImage = null;
            if (v_ClearActionButton.IsEnabled)
            {
                bitmapImage = this.FindResource("Action_setAllImageToClear") as BitmapImage;
            }
            else
            {
                bitmapImage = this.FindResource("Action_setAllImageToClear_mono") as BitmapImage;
            }
            image = new Image();

            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            v_ClearActionButton.Content = image;
        }

        private void v_NextStepActionButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same enabled/mono swap for the next-step button, using the Action_NextNav pair.
            Image image = null;
            BitmapImage bitmapImage = null;
            if (v_NextStepActionButton.IsEnabled)
            {
                bitmapImage = this.FindResource("Action_NextNav") as BitmapImage;
            }
            else
            {
                bitmapImage = this.FindResource("Action_NextNav_mono") as BitmapImage;
            }
            image = new Image();

            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            v_NextStepActionButton.Content = image;
        }

        private void v_PrevStepActionButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same enabled/mono swap for the previous-step button, using the Action_PrevNav pair.
            Image image = null;
            BitmapImage bitmapImage = null;
            if (v_PrevStepActionButton.IsEnabled)
            {
                bitmapImage = this.FindResource("Action_PrevNav") as BitmapImage;
            }
            else
            {
                bitmapImage = this.FindResource("Action_PrevNav_mono") as BitmapImage;
            }
            image = new Image();

            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            v_PrevStepActionButton.Content = image;
        }

        private void v_ExecutePrintActionButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same enabled/mono swap for the execute-print button, which uses the
            // Action_NextNav_do pair rather than the plain next icon.
            Image image = null;
            BitmapImage bitmapImage = null;
            if (v_ExecutePrintActionButton.IsEnabled)
            {
                bitmapImage = this.FindResource("Action_NextNav_do") as BitmapImage;
            }
            else
            {
                bitmapImage = this.FindResource("Action_NextNav_do_mono") as BitmapImage;
            }
            image = new Image();

            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            v_ExecutePrintActionButton.Content = image;
        }

        private void v_PagePreviewButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same enabled/mono swap for the previous-page button.
            Image image = null;
            BitmapImage bitmapImage = null;
            if (v_PagePreviewButton.IsEnabled)
            {
                bitmapImage = this.FindResource("Action_PrevPage") as BitmapImage;
            }
            else
            {
                bitmapImage = this.FindResource("Action_PrevPage_mono") as BitmapImage;
            }
            image = new Image();

            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            v_PagePreviewButton.Content = image;
        }

        private void v_PageNextButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same enabled/mono swap for the next-page button.
            Image image = null;
            BitmapImage bitmapImage = null;
            if (v_PageNextButton.IsEnabled)
            {
                bitmapImage = this.FindResource("Action_NextPage") as BitmapImage;
            }
            else
            {
                bitmapImage = this.FindResource("Action_NextPage_mono") as BitmapImage;
            }
            image = new Image();

            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            v_PageNextButton.Content = image;
        }

        private void v_PreviewButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same enabled/mono swap for the previous-image button.
            Image image = null;
            BitmapImage bitmapImage = null;
            if (v_PreviewButton.IsEnabled)
            {
                bitmapImage = this.FindResource("Action_PrevImage") as BitmapImage;
            }
            else
            {
                bitmapImage = this.FindResource("Action_PrevImage_mono") as BitmapImage;
            }
            image = new Image();

            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            v_PreviewButton.Content = image;
        }

        private void v_NextButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same enabled/mono swap for the next-image button.
            Image image = null;
            BitmapImage bitmapImage = null;
            if (v_NextButton.IsEnabled)
            {
                bitmapImage = this.FindResource("Action_NextImage") as BitmapImage;
            }
            else
            {
                bitmapImage = this.FindResource("Action_NextImage_mono") as BitmapImage;
            }
            image = new Image();

            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            v_NextButton.Content = image;
        }

        private void v_CloseFullScreenButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same enabled/mono swap for the close-full-screen button, using the Action_Quit pair.
            Image image = null;
            BitmapImage bitmapImage = null;
            if (v_CloseFullScreenButton.IsEnabled)
            {
                bitmapImage = this.FindResource("Action_Quit") as BitmapImage;
            }
            else
            {
                bitmapImage = this.FindResource("Action_Quit_mono") as BitmapImage;
            }
            image = new Image();

            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            v_CloseFullScreenButton.Content = image;
        }
        #endregion

        #region ƒvƒŒƒrƒ…[/EXIF
        private void v_ChangePreviewExifToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between the preview and EXIF panels: checked enters ExifPreview and plays
            // the move-to-EXIF storyboard, and unchecked returns to Preview. The button label is
            // set to the other panel's text, so it names where the next click leads.
            Storyboard storyboard = null;
            TextBlock textblock = null;
            if (v_ChangePreviewExifToggleButton.IsChecked == true)
            {
                m_previewMode = PreviewMode.ExifPreview;
                storyboard = this.FindResource("v3100_moveToExif_Storyboard") as Storyboard;
                if (storyboard != null)
                {
                    storyboard.Begin(this);
                }

                textblock = this.FindResource("v3100_v_ChangePreviewExifToggleButton_Preview_str") as TextBlock;
                v_ChangePreviewExifToggleButton.Content = textblock;
                return;
            }

            m_previewMode = PreviewMode.Preview;
            storyboard = this.FindResource("v3100_moveToPreview_Storyboard") as Storyboard;
            if (storyboard != null)
            {
                storyboard.Begin(this);
            }

            textblock = this.FindResource("v3100_v_ChangePreviewExifToggleButton_Exif_str") as TextBlock;
            v_ChangePreviewExifToggleButton.Content = textblock;
        }
        #endregion
        #region ‰æ‘œ‚Ì‰ñ“]

        /// <summary>
        /// ‰æ‘œ‚Ì‰ñ“]ˆ—‚ª‚I—¹‚µ‚½
        /// </summary>
        public event EventHandler CompletedRotatePreview;

        public void RotateRightPreview()
        {
            // A right turn adds 90 degrees to the stored angle and animates to it; for example, 90
            // becomes 180.
            double angle = 0;
            angle = GetRotatePreviewAngle(ROTATE.RIGHT);
            RotatePreview(angle, true);
        }

        public void RotateLeftPreview()
        {
            // A left turn subtracts 90 degrees from the stored angle; starting from 0 the target
            // is -90.
            double angle = 0;
            angle = GetRotatePreviewAngle(ROTATE.LEFT);
            RotatePreview(angle, true);
        }

        private double GetRotatePreviewAngle(ROTATE rotate)
        {
            double angle = 0;
            switch (rotate)
            {
                case ROTATE.RIGHT:
                    angle = m_rotatePreviewAngle + 90;
                    break;
                case ROTATE.LEFT:
                    angle = m_rotatePreviewAngle - 90;
                    break;
            }
            return angle;
        }

        public void RotatePreview(double angle, bool animationFlg)
        {
            // animationFlg chooses the animated or the immediate storyboard. The target angle goes
            // into the first key frame of the storyboard's first child, so that child must be a
            // DoubleAnimationUsingKeyFrames with at least one key frame. The angle is stored
            // before the storyboard starts, so the next relative turn builds on it.
            DoubleKeyFrame doubleKeyFrame;
            if (animationFlg)
            {
                m_rotatePreviewStoryboard = this.FindResource("v3100_rotatePreview_Storyboard") as Storyboard;
                doubleKeyFrame = ((m_rotatePreviewStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0]);
            }
            else
            {
                m_rotatePreviewStoryboard = this.FindResource("v3100_rotatePreview_NoAnimation_Storyboard") as Storyboard;
                doubleKeyFrame = ((m_rotatePreviewStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0]);
            }
            if (m_rotatePreviewStoryboard != null)
            {
                m_rotatePreviewAngle = angle;
                doubleKeyFrame.Value = angle;
                // The handler is added per call and removes itself in RotatePreview_Completed, so
                // one rotation raises CompletedRotatePreview once.
                m_rotatePreviewStoryboard.Completed += new EventHandler(RotatePreview_Completed);
                m_rotatePreviewStoryboard.Begin(this);
            }
        }

        void RotatePreview_Completed(object sender, EventArgs e)
        {
            // Raised with this control as sender once the preview has reached its new angle.
            m_rotatePreviewStoryboard.Completed -= RotatePreview_Completed;
            if (CompletedRotatePreview != null)
            {
                CompletedRotatePreview(this, e);
            }
        }
        #endregion
        #region ƒgƒOƒ‹ƒ{ƒ^ƒ“
        private void v_ChangeViewToggleButton_Click(object sender, RoutedEventArgs e)
        {
            bool isChecked = (v_ChangeViewToggleButton.IsChecked == true);
        }
        #endregion

        #region MDPƒRƒ“ƒgƒ[ƒ‹
        public void ChangeMoviePlayButtonImage(bool isPlayButton)
        {
            // Sets the play or pause icon and tooltip on both the normal and full-screen play
            // buttons. Two Image objects are built from one bitmap because a WPF element can have
            // only one parent, so a single Image cannot be the content of both buttons.
            Image image = null;
            Image fullScreenImage = null;
            BitmapImage bitmapImage = null;
            ToolTip toolTip = null;
            if (isPlayButton)
            {
                bitmapImage = this.FindResource("MovieIcon_Play") as BitmapImage;
                toolTip = this.FindResource("v1100_v_PlayButton_tooltip") as ToolTip;
            }
            else
            {
                bitmapImage = this.FindResource("MovieIcon_Pause") as BitmapImage;
                toolTip = this.FindResource("v1100_v_PlayButtonPause_tooltip") as ToolTip;
            }
            image = new Image();
            image.Source = bitmapImage;
            image.Width = bitmapImage.PixelWidth;
            image.Height = bitmapImage.PixelHeight;

            fullScreenImage = new Image();
            fullScreenImage.Source = bitmapImage;
            fullScreenImage.Width = bitmapImage.PixelWidth;
            fullScreenImage.Height = bitmapImage.PixelHeight;

            v_PlayButton.Content = image;
            v_FullScreenPlayButton.Content = fullScreenImage;
            v_PlayButton.ToolTip = toolTip;
            v_FullScreenPlayButton.ToolTip = toolTip;
        }

        #endregion

        private void V3100_ThumbnailView_GotFocus(object sender, RoutedEventArgs e)
        {
            // Runs once: the handler removes itself on the first GotFocus and then sets the
            // initial focus to the tree.
            this.GotFocus -= V3100_ThumbnailView_GotFocus;

            InitViewFocus();
        }

        // ƒtƒHƒJƒX‚Ì‰ŠúÝ’è
        private void InitViewFocus()
        {
            // Makes the folder tree the FocusManager focused element recorded on v_ExplorerPane,
            // so focus starts at the tree both at startup and after leaving full screen.
            FocusManager.SetFocusedElement(v_ExplorerPane, v_ExplorerPane.v_ExplorerTreeView);
        }
    }
}
