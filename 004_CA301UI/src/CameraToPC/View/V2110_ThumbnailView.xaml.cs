/*
 * Drives the screen that browses a memory card's media: it builds a tree of folder, date, type and
 * transfer-state nodes, and shows the chosen node's items in a large thumbnail list, a grid of
 * bundle tiles for child nodes, or a small strip beside a preview or full-screen view. The three
 * thumbnail controllers pull images and sizes through callbacks that read CarpManager by index,
 * and the zoom slider scales the list and bundle sizes. Preview images come from one worker thread
 * fed by an index queue; it keeps at most ten decoded entries, posts results to the UI thread
 * through the dispatcher, and then loads the neighbouring entries. Rotation and import are raised
 * through ActionEvent and finish in completion callbacks that refresh thumbnails, tree counts and
 * card info. Stopping the worker is always handed to a short-lived helper thread, because the
 * worker may itself be waiting on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using C3SUtilNameSpace;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using CA301UI.Common;
using CA301UI.Common.Controls;
using CA301UI.CameraToPC.Controller;

namespace CA301UI.CameraToPC.View
{
    /// <summary>
    /// V2110_ThumbnailView.xaml の相互作用ロジック
    /// </summary>
    public partial class V2110_ThumbnailView : UserControl, IViewEx, IDisposable
    {
        /// <summary>メディアリスト全体での一括取込件数最大値</summary>
        private static readonly int MAX_ACTIN_COUNT = 100;
        /// <summary>サキヨミ最大値</summary>
        private static readonly int MAX_STOCK_PREVIEDATA = 10;

        /// <summary>サウンドメモのみを表示フラグ</summary>
        private static readonly bool IS_PUSH_SOUND_ONLY = true;

        /// <summary>RotateAngle_Right/Leftイベント用dispatcher引数設定クラス</summary>
        private class UIEventDataWk
        {
            /// <summary>イベントの送信者</summary>
            public Object m_sender;
            /// <summary>対象オブジェクト</summary>
            public RoutedEventArgs m_e;

            /// <summary>
            /// Packs a handler's sender and arguments into the single object that
            /// ParameterizedThreadStart can pass to the helper threads started by the list-mode and
            /// menu handlers, so the UI-side completion can still raise host events with the
            /// original arguments.
            /// </summary>
            public UIEventDataWk(Object sender, RoutedEventArgs e)
            {
                m_sender = sender;
                m_e = e;
            }
        }

        /// <summary>
        /// サキヨミデータ
        /// </summary>
        private class PreviewDataWk
        {
            /// <summary>
            /// Holds one decoded preview bitmap and its display size for a media index;
            /// _AddStockPrevDataWk keeps up to MAX_STOCK_PREVIEDATA of these in use order and the
            /// preview worker reads them. m_isDispose lets Dispose run its body only once, however
            /// often it is called.
            /// </summary>
            private bool m_isDispose = false;

            /// <summary>
            /// m_prevDtListからWPF表示用のデータを作るさわりの部分を移動(Handlerではない)
            /// </summary>
            /// <param name="index"></param>
            /// <returns></returns>
            public PreviewDataWk(MemoryStream memStream,
                                 Size imgSize,
                                 FileKindType type,
                                 int index)
            {
                // Runs on the preview worker, since only _AddStockPrevDataWk creates entries. The
                // index is stored first so the entry can be found again by index even when
                // decoding fails and the bitmap stays null.
                m_index = index;

                BitmapImage bmpImg = null;

                // newImgSize keeps the caller's size unless the sound placeholder replaces the
                // bitmap, in which case the placeholder's own size travels with it.
                Size newImgSize = imgSize;
                if (null != memStream)
                {
                    // DecodeByIEL is asked to decode and scale the stream to the primary screen's
                    // pixel bounds; a null result means WPF decodes the original stream instead.
                    // Any exception from either path leaves bmpImg null rather than escaping into
                    // the worker loop.
                    try
                    {
                        //170819 IELを使用してデコードと拡大縮小を実施させる。
                        MemoryStream memStreamForBmp = DecodeByIEL.GetDecodeStream(
                                                        memStream,
                                                        imgSize,
                                                        new Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height));

                        if (memStreamForBmp == null)
                        {
                            memStreamForBmp = memStream;
                        }

                        bmpImg = new BitmapImage();
                        bmpImg.BeginInit();
                        bmpImg.StreamSource = memStreamForBmp;
                        bmpImg.EndInit();
                        // Freezing makes the bitmap immutable, which is what allows the UI thread
                        // to draw a bitmap that was built on the preview worker thread.
                        bmpImg.Freeze();
                    }
                    catch
                    {
                        bmpImg = null;
                    }
                }

                // With no bitmap, sound files get the shared sound display image and its size;
                // every other kind keeps a null bitmap, which _PrevEventThread later replaces with
                // the error image and error size.
                if (null == bmpImg)
                {
                    if (FileKindType.Sound == type)
                    {
                        bmpImg = MainWindow_Controller.m_onlySoundDispImage;
                        newImgSize = MainWindow_Controller.m_onlySoundDispImageSize;
                    }
                    else
                    {
                        bmpImg = null;
                    }
                }

                m_bmpImage = bmpImg;
                m_imgSize = newImgSize;
                return;
            }

            /// <summary>
            /// Drops the bitmap reference and forces a collection so the pixel data of an evicted
            /// or cleared entry can be reclaimed at once instead of whenever the collector next
            /// runs; repeated calls return immediately because of the flag.
            /// </summary>
            public void Dispose()
            {
                if (m_isDispose)
                {
                    return;
                }

                m_isDispose = true;

                m_bmpImage = null;

                GC.Collect();
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// m_index starts at int.MinValue, the value this view uses elsewhere to mean no index,
            /// until the constructor assigns the real one.
            /// </summary>
            public BitmapImage m_bmpImage = null;
            public Size m_imgSize = new Size();
            public int m_index = int.MinValue;
        }

        // 20130222 GUI.074 start
        public enum MYCATEGORY_TYPE
        {
            PERSON = 0, SCENE, EVENT, WORK, CATEGORY1, CATEGORY2, CATEGORY3, DELETE
        }
        // 20130222 GUI.074 end

        public event EventHandler SelectedMenuButton;
        /// <summary>
        /// These host events are raised synchronously from the matching handlers further down, each
        /// after a null check, so an event without subscribers simply does nothing.
        /// </summary>
        public event EventHandler SelectedFullScreenButton;
        public event EventHandler SelectedNormalScreenButton;
        public event EventHandler SelectedCameraToPCActionButton;
        public event EventHandler SelectedShowSettingViewButton;
        public event EventHandler SelectedVersionInformationViewButton;
        public event EventHandler SelectedHelpViewButton;

        /// <summary>
        /// ViewからControllerへ通知するﾃﾞﾘｹﾞｰﾄイベント
        /// </summary>
        public event ParentActionEvent ActionEvent;

        /// <summary>
        /// IViewExent.Show用のストーリーボード
        /// </summary>
        public event System.EventHandler ShowCompleted;

        /// <summary>
        /// IViewExent.Hide用のストーリーボード
        /// </summary>
        public event System.EventHandler HideCompleted;

        /// <summary>
        /// 表示順序
        /// </summary>
        public enum VIEW_ORDER
        {
            /// <summary>
            /// The first five values choose the sort key and the last two the direction;
            /// ChangeOrderViewButton handles the two groups separately, and FILESIZE has no case
            /// there, so passing it only re-sorts with the menu state unchanged.
            /// </summary>
            PHOTOGRAPHDATE,		//撮影日
            PLAYCAMERA,			//再生/カメラ
            PIXEL,				//ピクセル数
            FILESIZE,			//ファイルサイズ
            IMAGETYPE,			//画像種別
            ASCENDING,			//昇順
            DESCENDING,			//降順
        };

        /// <summary>
        /// 回転方向
        /// </summary>
        public enum ROTATE
        {
            /// <summary>
            /// GetRotatePreviewAngle turns RIGHT into plus 90 degrees and LEFT into minus 90 on top
            /// of the preview's current angle.
            /// </summary>
            RIGHT,
            LEFT,
        };

        /// <summary>
        /// view側で現在のソートキーを保持しておく(C3SUtilのenumを使うと依存してしまうので)
        /// 本来はコントローラ(PresenterやUICtrl等)で保持させるといいんでしょう。
        /// </summary>
        private C3SUtilNameSpace.c3sutilSortKind m_sortKind = C3SUtilNameSpace.c3sutilSortKind.c3sutil_SORT_PLAY_CARMERA_ASCENDING;

        /// <summary>
        /// Signature UpdatePreview uses to re-invoke itself on the UI thread with all three of its
        /// arguments when called from the worker.
        /// </summary>
        private delegate void voidDispatcher_UpdatePreview(int index, PreviewData previewData, PreviewDataInfo previewInfo);

        /// <summary>
        /// Guards m_isDispose so Dispose and _PreviewDataCB cannot interleave; the worker is only
        /// ever started under this lock while the view is not yet disposed.
        /// </summary>
        private readonly object m_asyncObj_Dispose = new object();

        /// <summary>
        /// Controllers for the large list, the bundle grid and the preview strip; each is obtained
        /// from its control in the constructor and pulls data through the callbacks registered
        /// there.
        /// </summary>
        private ThumbViewer_Controller m_thmViewer_Ctrl = null;
        private BundleThumbViewer_Controller m_bundleThmViewer_Ctrl = null;
        private MicroThumbViewer_Controller m_microThmViewer_Ctrl = null;
        /// <summary>
        /// Created in _Loaded, not in the constructor, so code that may run earlier, such as
        /// _StopPreviewCtrl, must check it for null.
        /// </summary>
        private PreviewController m_previewController = null;
        private Style m_treeViewItemStyle = null;

        /// <summary>
        /// Slider value saved when leaving list mode and restored on return; the constructor seeds
        /// it from the start-up thumbnail size setting.
        /// </summary>
        private double m_bkSliderValue;

        /// <summary>
        /// Saved slider range, restored together with m_bkSliderValue when the list mode comes
        /// back.
        /// </summary>
        private double m_bkSliderMinimum = 0.5;
        private double m_bkSliderMaximum = 1.0;

        private Slider m_slider = null;
        private TreeView m_vTreeView = null;

        /// <summary>
        /// Current display mode; most handlers branch on it, and SelectIndexList, TotalThumbCount
        /// and FocusIndex read the list controller in ThumbViewer mode and the strip controller
        /// otherwise.
        /// </summary>
        private PreviewMode m_previewMode = PreviewMode.ThumbViewer;

        /// <summary>
        /// Mode before the last switch to preview or full screen; _ShowPreview and _ShowFullScreen
        /// save the slider and rebuild the strip only when it was ThumbViewer, and
        /// Complete_UnMaxWindow returns to it.
        /// </summary>
        private PreviewMode m_oldPreviewMode = PreviewMode.ThumbViewer;

        /// <summary>
        /// Stock of decoded previews, oldest first and newest last, capped at MAX_STOCK_PREVIEDATA
        /// by _AddStockPrevDataWk; every access is guarded by m_asyncObj_StockList.
        /// </summary>
        private List<PreviewDataWk> m_preDtWkList = new List<PreviewDataWk>(MAX_STOCK_PREVIEDATA);
        private readonly object m_asyncObj_IndexQueue = new object();
        /// <summary>
        /// Indices requested by _PreviewDataCB on the UI thread; the worker uses only the last one
        /// and discards the rest. Guarded by m_asyncObj_IndexQueue.
        /// </summary>
        private List<int> m_prevIndexQueue = new List<int>();

        /// <summary>
        /// Child items of the tree node shown as bundle tiles; the bundle callbacks treat their
        /// index as a position in this collection, so it must be set before the bundle grid draws.
        /// </summary>
        private ItemCollection m_bundleItemCollection = null;
        /// <summary>
        /// Tree node whose contents are shown; only _treeItem_ItemSelected assigns it, and the list
        /// builders and the header label dereference it.
        /// </summary>
        private IconTreeViewItem m_actTreeNode = null;
        private IconTreeViewItem m_allImage_treeItem = null;

        /// <summary>
        /// m_asyncObj_Sakiyomi serialises starting and stopping the worker thread;
        /// m_asyncObj_StockList guards the stock list against the worker and the clearing code.
        /// </summary>
        private readonly object m_asyncObj_Sakiyomi = new object();
        private readonly object m_asyncObj_StockList = new object();

        /// <summary>
        /// Worker thread and its events: m_wait4EventLoop wakes it, m_cancel4EventLoop tells it a
        /// newer index arrived, m_endThread4Prev asks it to exit, and m_wait4ThreadStart lets the
        /// starter block until the loop runs. _Start_Sakiyomi_Thread creates all of them and
        /// _End_Sakiyomi_Thread closes them.
        /// </summary>
        private Thread m_prevEventThread = null;
        private ManualResetEvent m_wait4ThreadStart = null;
        private ManualResetEvent m_wait4EventLoop = null;
        private ManualResetEvent m_cancel4EventLoop = null;
        private ManualResetEvent m_endThread4Prev = null;

        /// <summary>
        /// True until the first list-mode switch finishes its show storyboard; while true, that
        /// switch skips re-selecting the tree node and the completion skips refocusing the list.
        /// </summary>
        private bool m_initializeFlag = true;

        private bool m_isBundleView = false;		//合成画像表示フラグ
        /// <summary>
        /// m_isBeforeBundle makes UpdateHeaderControlStatus save the slider only on the first pass
        /// into bundle view; double.MinValue in m_bkSliderValueByBundle means no saved value is
        /// waiting to be restored.
        /// </summary>
        private bool m_isBeforeBundle = false;		//合成画像表示フラグ直前の状態
        private double m_bkSliderValueByBundle = double.MinValue;	//サムネイルの大きさを保持

        /// <summary>
        /// Index to focus after the next list or strip rebuild, or int.MinValue for none; the
        /// builders clamp it to the list and reset it to int.MinValue once used.
        /// </summary>
        private int m_resetFocus = int.MinValue;

        /// <summary>
        /// When true, selecting a grouped root node in a preview mode empties the strip and
        /// refreshes the buttons instead of leaving the strip as it is.
        /// </summary>
        private bool m_deleteFlag = false;

        /// <summary>
        /// Kept in fields so their Completed handlers can unsubscribe themselves after one run.
        /// </summary>
        Storyboard m_showThumbnailStoryboard = null;
        Storyboard m_showPreviewStoryboard = null;

        /// <summary>
        /// Serialises the worker's neighbour loading with _updateMicroView's stock clearing and
        /// list query, so the stock is never rebuilt for an old order while a new one is being
        /// fetched.
        /// </summary>
        private readonly object m_asyncObj_IndexChange = new object();
        /// <summary>
        /// Set while a still image is not what the preview shows or a new preview is pending;
        /// SetActionButtonStatus and the preview switch leave the action buttons disabled while it
        /// is true.
        /// </summary>
        private bool m_isPrevEx = false;	// プレビューが表示できない状態になっているかのフラグ

        /// <summary>
        /// Lets a UI handler wait until its helper thread has started before it closes and clears
        /// this event.
        /// </summary>
        private ManualResetEvent m_wait4UIEventAsyncStart = null;

        /// <summary>
        /// While true, UpdatePreview drops incoming results; the settings and version handlers set
        /// it around their host events.
        /// </summary>
        private bool m_isLockPrev = false;

        /// <summary>
        /// Last helper thread started by the list-mode or menu handler; while it is alive, those
        /// handlers ignore new clicks.
        /// </summary>
        private Thread m_actionThread = null;

        private bool m_isInitSlider = false; //スライダーの最大値をはじめて変更した時にCS側でリミットをかける仕様を初回だけ、スルーさせる

        /// <summary>
        /// 回転用ストーリーボード
        /// </summary>
        Storyboard m_rotatePreviewStoryboard = null;

        /// <summary>
        /// IViewExent.Show
        /// </summary>
        public void Show()
        {
            // Each call attaches ShowStoryboard_Completed once to the storyboard's Completed event
            // before starting it; if the resource is missing, nothing runs and ShowCompleted is
            // never raised.
            Storyboard storyboard = FindResource("ShowStoryboard") as Storyboard;
            if (null != storyboard)
            {
                if (null != ShowCompleted)
                {
                    storyboard.Completed -= new EventHandler(ShowStoryboard_Completed);
                    storyboard.Completed += new EventHandler(ShowStoryboard_Completed);
                }
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// IViewExent.Hide
        /// </summary>
        public void Hide()
        {
            // Same pattern as Show, with the hide storyboard and HideCompleted.
            Storyboard storyboard = FindResource("HideStoryboard") as Storyboard;
            if (null != storyboard)
            {
                if (null != HideCompleted)
                {
                    storyboard.Completed -= new EventHandler(HideStoryboard_Completed);
                    storyboard.Completed += new EventHandler(HideStoryboard_Completed);
                }
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// IViewExent.ShowWithoutAnimation
        /// </summary>
        public void ShowNoAnimation()
        {
            // Same pattern as Show, using the storyboard without animation; ShowCompleted still
            // comes from its Completed event.
            Storyboard storyboard = FindResource("Show_NoAnimation_Storyboard") as Storyboard;
            if (null != storyboard)
            {
                if (null != ShowCompleted)
                {
                    storyboard.Completed -= new EventHandler(ShowStoryboard_Completed);
                    storyboard.Completed += new EventHandler(ShowStoryboard_Completed);
                }

                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// IViewExent.HideWithoutAnimation
        /// </summary>
        public void HideNoAnimation()
        {
            // Same pattern as Hide, using the storyboard without animation.
            Storyboard storyboard = FindResource("Hide_NoAnimation_Storyboard") as Storyboard;
            if (null != storyboard)
            {
                if (null != HideCompleted)
                {
                    storyboard.Completed -= new EventHandler(HideStoryboard_Completed);
                    storyboard.Completed += new EventHandler(HideStoryboard_Completed);
                }

                storyboard.Begin(this);
            }
        }

        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (null != ShowCompleted)
            {
                ShowCompleted(sender, e);
            }
        }

        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (null != HideCompleted)
            {
                HideCompleted(sender, e);
            }
        }

        #region IViewExentインターフエース PublicAPI

        /// <summary>
        /// IViewEx.SetController
        /// </summary>
        public void SetController()
        {
        }

        /// <summary>
        /// IViewEx.SetData
        /// </summary>
        public void SetData()
        {
        }

        /// <summary>
        /// UserControlの取得
        /// </summary>
        /// <returns></returns>
        public UserControl GetControl()
        {
            return (this);
        }

        #endregion

        /// <summary>
        /// Wires every handler, obtains the three thumbnail controllers with their data and size
        /// callbacks, and seeds the zoom slider; the preview controller is created later in
        /// _Loaded.
        /// </summary>
        public V2110_ThumbnailView()
        {
            InitializeComponent();

            // イベントハンドラ紐づけ

            v_MenuButton.Click += new System.Windows.RoutedEventHandler(v_MenuButton_Click);

            // サムネイル一覧表示
            v_ThumbnailListRadioButton.Checked += new System.Windows.RoutedEventHandler(v_ThumbnailListRadioButton_Checked);

            // プレビュー表示
            v_PreviewRadioButton.Checked += new System.Windows.RoutedEventHandler(v_PreviewRadioButton_Checked);

            // フルスクリーン表示
            v_FullScreenRadioButton.Checked += new System.Windows.RoutedEventHandler(v_FullScreenRadioButton_Checked);
            v_CloseFullScreenButton.Click += new System.Windows.RoutedEventHandler(v_CloseFullScreenButton_Click);
            v_NextButton.Click += new System.Windows.RoutedEventHandler(v_NextButton_Click);
            v_PreviewButton.Click += new System.Windows.RoutedEventHandler(v_PreviewButton_Click);

            v_ViewButtonMenu_OrderPhotographDate.Click += new System.Windows.RoutedEventHandler(v_ViewButtonMenu_OrderPhotographDate_Click);
            v_ViewButtonMenu_OrderPlayCamera.Click += new System.Windows.RoutedEventHandler(v_ViewButtonMenu_OrderPlayCamera_Click);
            v_ViewButtonMenu_OrderPixel.Click += new System.Windows.RoutedEventHandler(v_ViewButtonMenu_OrderPixel_Click);
            v_ViewButtonMenu_OrderImageType.Click += new System.Windows.RoutedEventHandler(v_ViewButtonMenu_OrderImageType_Click);
            v_ViewButtonMenu_OrderAscending.Click += new System.Windows.RoutedEventHandler(v_ViewButtonMenu_OrderAscending_Click);
            v_ViewButtonMenu_OrderDescending.Click += new System.Windows.RoutedEventHandler(v_ViewButtonMenu_OrderDescending_Click);

            v_AboutButton.Click += new System.Windows.RoutedEventHandler(v_AboutButton_Click);
            v_VersionInformationMenuItem.Click += new System.Windows.RoutedEventHandler(v_VersionInformationMenuItem_Click);
            v_HelpMenuItem.Click += new System.Windows.RoutedEventHandler(v_HelpMenuItem_Click);

            v_RotationLeftButton.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(v_RotationLeftButton_IsEnabledChanged);
            v_RotationRightButton.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(v_RotationRightButton_IsEnabledChanged);
            v_AllSelectActionButton.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(v_AllSelectActionButton_IsEnabledChanged);
            v_ClearActionButton.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(v_ClearActionButton_IsEnabledChanged);
            v_NextStepActionButton.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(v_NextStepActionButton_IsEnabledChanged);
            v_PreviewButton.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(v_PreviewButton_IsEnabledChanged);
            v_NextButton.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(v_NextButton_IsEnabledChanged);
            v_CloseFullScreenButton.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(v_CloseFullScreenButton_IsEnabledChanged);

            v_ChangePreviewExifToggleButton.Click += new System.Windows.RoutedEventHandler(v_ChangePreviewExifToggleButton_Click);
            v_ChangeViewToggleButton.Click += new System.Windows.RoutedEventHandler(v_ChangeViewToggleButton_Click);

            // V2100_FrameWorkView.xaml.csで v_LoginButton.Focus() する都合で View() でフォーカス制御したい。
            this.GotFocus += new RoutedEventHandler(V2110_ThumbnailView_GotFocus);

            v_ThumbnailListRadioButton.Loaded += new RoutedEventHandler(v_ThumbnailListRadioButton_Loaded);

            v_ViewButtonMenu_ThumbnailIcon.Checked += new RoutedEventHandler(v_ViewButtonMenu_ThumbnailIcon_Check);
            v_ViewButtonMenu_ThumbnailIcon.Unchecked += new RoutedEventHandler(v_ViewButtonMenu_ThumbnailIcon_Check);
            v_ViewButtonMenu_Detail.Checked += new RoutedEventHandler(v_ViewButtonMenu_Detail_Check);
            v_ViewButtonMenu_Detail.Unchecked += new RoutedEventHandler(v_ViewButtonMenu_Detail_Check);
            v_ViewButtonMenu_Partition.Checked += new RoutedEventHandler(v_ViewButtonMenu_Partition_Check);
            v_ViewButtonMenu_Partition.Unchecked += new RoutedEventHandler(v_ViewButtonMenu_Partition_Check);

            v_RotationRightButton.Click += new System.Windows.RoutedEventHandler(v_RotationRightButton_Click);
            v_RotationLeftButton.Click += new System.Windows.RoutedEventHandler(v_RotationLeftButton_Click);
            v_AllSelectActionButton.Click += new System.Windows.RoutedEventHandler(v_AllSelectActionButton_Click);
            v_ClearActionButton.Click += new System.Windows.RoutedEventHandler(v_ClearActionButton_Click);
            v_NextStepActionButton.Click += new System.Windows.RoutedEventHandler(v_NextStepActionButton_Click);

            // スライダー値変更ハンドラ
            m_slider = v_ContentsZoomSlider.v_ZoomSlider;

            // フォルダビューツリー取得
            m_vTreeView = v_ExplorerPane.v_ExplorerTreeView;

            // スライダーのサイズ変更の初期化
            m_slider.Value = 0;
            // The value is reset before ValueChanged is hooked, so that write resizes nothing; the
            // range and start value written further down do raise _slider_ValueChanged and size
            // both list controllers.
            m_slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_slider_ValueChanged);

            // ロード完了ハンドラ
            this.Loaded += new System.Windows.RoutedEventHandler(_Loaded);

            // スタイル取得
            m_treeViewItemStyle = this.FindResource("IconTreeViewItemStyle") as Style;

            // The list controller is created for the thumbnail and partition view types; its data
            // and size callbacks read CarpManager by media index, and its event, mouse and key
            // hooks keep the action buttons in step with the selection.
            v_ThumbViewer.GetThumbViewer_Controller(	ViewObjType.CameraToPCThumbnail,
                                                        ViewObjType.CommonPartition,
                                                        out m_thmViewer_Ctrl);
            m_thmViewer_Ctrl.RegisterThumbnailCB(new ThumbDataCBR(_ThumbDataCB));
            m_thmViewer_Ctrl.RegisterThumbSizeCB(new ThumbSizeCBR(_ThumbSizeCB));
            m_thmViewer_Ctrl.ThumbEvent += new ThumbEventHandler(_thmViewer_Ctrl_ThumbEvent);
            m_thmViewer_Ctrl.CtrlInstance.MouseLeftButtonUp += new MouseButtonEventHandler(_thmViewer_MouseLeftButtonUp);
            m_thmViewer_Ctrl.CtrlInstance.KeyUp += new KeyEventHandler(_CtrlInstance_KeyUp);

            // The bundle callbacks index into m_bundleItemCollection, so they only produce tiles
            // after _updateViewByBundle has set that collection.
            v_BundleThumbViewer.GetBundleThumbViewer_Controller(out m_bundleThmViewer_Ctrl);
            m_bundleThmViewer_Ctrl.RegisterThumbnailCB(new BundleThumbDataCBR(_BundleThumbDataCB));
            m_bundleThmViewer_Ctrl.RegisterThumbSizeCB(new BundleThumbSizeCBR(_BundleThumbSizeCB));
            m_bundleThmViewer_Ctrl.ThumbEvent += new ThumbEventHandler(_bundleThmViewer_Ctrl_ThumbEvent);

            // The strip controller reports focus changes through _microThmViewer_Ctrl_ThumbEvent,
            // which is where preview requests start.
            v_PreviewThumbnailListBox.GetMicroThumbViewer_Controller(out m_microThmViewer_Ctrl);
            m_microThmViewer_Ctrl.RegisterThumbnailCB(new MicroThumbDataCBR(_MicroThumbDataCBR));
            m_microThmViewer_Ctrl.RegisterThumbSizeCB(new MicroThumbSizeCBR(_MicroThumbSizeCBR));
            m_microThmViewer_Ctrl.ThumbEvent += new MicroThumbEventHandler(_microThmViewer_Ctrl_ThumbEvent);

            // The strip uses a fixed thumbnail size that the slider never changes;
            // _MicroThumbSizeCBR scales every strip item relative to it.
            m_microThmViewer_Ctrl.SetThumbSize(MainWindow_Controller.m_defMicroThmSize);

            // The three start-up settings map to slider values 0.5, 0.75 and 1.0, which span the
            // slider's whole range; a setting outside these cases leaves m_bkSliderValue at 0,
            // which the slider coerces to its minimum.
            AppSettings appSetting = MainWindow_Controller.m_appSettings;
            //起動時のサムネイルサイズを適応させる
            switch (appSetting.startThumbnailSize)
            {
                case AppSettings.ThumbnailSize.Pixel_80:
                    this.m_bkSliderValue = 0.5;
                    break;
                case AppSettings.ThumbnailSize.Pixel_120:
                    this.m_bkSliderValue = 0.75;
                    break;
                case AppSettings.ThumbnailSize.Pixel_160:
                    this.m_bkSliderValue = 1;
                    break;
            }
            m_slider.Minimum = m_bkSliderMinimum;
            m_slider.Maximum = m_bkSliderMaximum;
            m_slider.Value = m_bkSliderValue;

            // The view menu starts hidden and the toggle button takes its place for switching
            // thumbnail info on and off.
            v_ViewButtonMenu.Visibility = System.Windows.Visibility.Hidden;
            v_ChangeViewToggleButton.Visibility = System.Windows.Visibility.Visible;

            // These double-click hooks are how the user leaves preview mode by double-clicking the
            // image, the player or the player's progress dialog.
            this.MouseDoubleClick += new MouseButtonEventHandler(_MouseDoubleClick);
            this.MDPPlayer.LButtonDoubleClick += new EventHandler(MDPPlayer_LButtonDoubleClick);
            v_ProgressDialogMDP.MouseDoubleClick += new MouseButtonEventHandler(v_ProgressDialogMDP_MouseDoubleClick);
        }

        /// <summary>
        /// The flag is tested and set under the lock so only the first caller proceeds. The worker
        /// is stopped before the stock is cleared so it cannot add entries afterwards, and the
        /// preview display is cancelled last on the UI thread. Callers in this view run it on a
        /// helper thread, because joining the worker from the UI thread would block while the
        /// worker waits in Dispatcher.Invoke.
        /// </summary>
        public void Dispose()
        {
            // 二重Dispose防御
            lock (m_asyncObj_Dispose)
            {
                if (m_isDispose)
                {
                    return;
                }

                m_isDispose = true;
            }

            _End_Sakiyomi_Thread();
            _ClearStockPrevDataWk();
            _StopPreviewCtrl();

            return;
        }

        private bool m_isDispose = false;

        /// <summary>
        /// Returns a copy of the active controller's selection, the list in ThumbViewer mode and
        /// the strip otherwise, so callers can sort or keep it without changing the controller's
        /// own list.
        /// </summary>
        public List<int> SelectIndexList
        {
            get
            {
                List<int> list = null;
                if (PreviewMode.ThumbViewer == m_previewMode)
                {
                    list = new List<int>(m_thmViewer_Ctrl.SelectIndexList);
                }
                else
                {
                    list = new List<int>(m_microThmViewer_Ctrl.SelectIndexList);
                }

                return (list);
            }
        }

        /// <summary>
        /// Item count of the list in ThumbViewer mode and of the strip otherwise;
        /// _CheckFullScreenTrans uses it to refuse full screen for an empty view.
        /// </summary>
        public int TotalThumbCount
        {
            get
            {
                int thumbnum = 0;

                if (PreviewMode.ThumbViewer == m_previewMode)
                {
                    thumbnum = m_thmViewer_Ctrl.TotalThumbCount;
                }
                else
                {
                    thumbnum = m_microThmViewer_Ctrl.TotalThumbCount;
                }

                return (thumbnum);
            }
        }

        /// <summary>
        /// Focused item of the list in ThumbViewer mode and of the strip otherwise; the settings
        /// and version handlers re-request the preview with it.
        /// </summary>
        public int FocusIndex
        {
            get
            {
                int index;

                if (PreviewMode.ThumbViewer == m_previewMode)
                {
                    index = m_thmViewer_Ctrl.FocusIndex;
                }
                else
                {
                    index = m_microThmViewer_Ctrl.FocusIndex;
                }

                return (index);
            }
        }

        /// <summary>
        /// Builds one list thumbnail for a media index. Kinds outside the five mapped cases, such
        /// as still images and sound files, get ObjectType.Non. A decode failure is treated like a
        /// missing stream. Without an image, sound items show the shared sound thumbnail with their
        /// rotation, and anything else shows the error thumbnail unrotated and is marked with
        /// SetNoUseIndex, which _ThumbSizeCB, GetPreviewData and the preview worker then check.
        /// </summary>
        private ThumbDataWk _ThumbDataCB(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            ThumbDataWk.ObjectType type = ThumbDataWk.ObjectType.Non;
            switch (carpManager.GetFileKindType(index))
            {
                case FileKindType.Movie:
                    type = ThumbDataWk.ObjectType.Movie;
                    break;
                case FileKindType.RAW:
                    type = ThumbDataWk.ObjectType.Raw;
                    break;
                case FileKindType.JPG_RAW:
                    type = ThumbDataWk.ObjectType.RawJpg;
                    break;
                case FileKindType.HighSpeedMovie:
                    type = ThumbDataWk.ObjectType.HighSpeedMovie;
                    break;
                case FileKindType.MovieDigest:
                    type = ThumbDataWk.ObjectType.MovieDigest;
                    break;
            }
            MemoryStream ms = carpManager.GetThumbImage(index);

            BitmapImage img = null;
            if (null != ms)
            {
                try
                {
                    img = new BitmapImage();
                    img.BeginInit();
                    img.StreamSource = ms;
                    // Rewinds the stream so decoding starts at its first byte whatever position
                    // CarpManager left it at.
                    img.StreamSource.Position = 0;
                    img.EndInit();
                    img.Freeze();
                }
                catch
                {
                    img = null;
                }
            }

            double angle = carpManager.GetRotateAngle(index);

            if (null == img)
            {
                //ここには、下記の要因があります。
                //１．サウンドメモのみのフォルダだった
                //２．それ以外のエラー（メディア無し、など）
                //１なら、登録したいデフォルトサムネイル（おんぷ）に置き換える。
                //２なら、本当にエラー表示を行う。
                FileKindType fileKindType = carpManager.GetDispType(index);
                if (FileKindType.Sound == fileKindType)
                {
                    img = MainWindow_Controller.m_onlySoundThmImage;
                }
                else
                {
                    img = MainWindow_Controller.m_errThmImage;
                    carpManager.SetNoUseIndex(index);
                    angle = 0;
                }
            }

            ThumbDataWk thumbDataWk = new ThumbDataWk(img,
                                                        carpManager.GetImageName(index),
                                                        carpManager.GetCaptureDate(index),
                                                        angle,
                                                        carpManager.IsDpof(index),
                                                        carpManager.IsProtect(index),
                                                        carpManager.IsSoundMemo(index),
                                                        carpManager.IsUnTransfer(index),
                                                        carpManager.IsStitch(index),
                                                        type);
            return (thumbDataWk);
        }

        /// <summary>
        /// Builds a bundle tile for position index in m_bundleItemCollection: the node's filter
        /// element, the current sort kind and the sound-only flag choose a representative thumbnail
        /// and its rotation from CarpManager. A node whose BundleCount is zero gets no stream and
        /// goes straight to the fallback.
        /// </summary>
        private BundleThumbDataWk _BundleThumbDataCB(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            IconTreeViewItem treeNode = m_bundleItemCollection[index] as IconTreeViewItem;
            C3SUtilNameSpace.IC3SUtilFilterElement filterElement = treeNode.m_object as C3SUtilNameSpace.IC3SUtilFilterElement;

            string nodeName = treeNode.NodeName;

            int groupCount = treeNode.BundleCount;

            MemoryStream ms = null;
            double angle = 0;
            if (0 < groupCount)
            {
                ms = carpManager.GetThumbImage_Bundle(filterElement,
                                                            m_sortKind,
                                                            out angle,
                                                            IS_PUSH_SOUND_ONLY);
            }

            BitmapImage img = null;
            if (null != ms)
            {
                try
                {
                    img = new BitmapImage();
                    img.BeginInit();
                    img.StreamSource = ms;
                    img.StreamSource.Position = 0;
                    img.EndInit();
                    img.Freeze();
                }
                catch
                {
                    img = null;
                }
            }

            // The fallback mirrors _ThumbDataCB but asks GetDispType_Bundle for the node; the
            // no-use mark is stored under the tile's position, which _updateViewByBundle clears
            // before each bundle view.
            if (null == img)
            {
                //ここには、下記の要因があります。
                //１．サウンドメモのみのフォルダだった
                //２．それ以外のエラー（メディア無し、など）
                //１なら、登録したいデフォルトサムネイル（おんぷ）に置き換える。
                //２なら、本当にエラー表示を行う。
                FileKindType fileKindType = carpManager.GetDispType_Bundle(filterElement,
                                                                            m_sortKind,
                                                                            IS_PUSH_SOUND_ONLY);
                if (FileKindType.Sound == fileKindType)
                {
                    img = MainWindow_Controller.m_onlySoundThmImage;
                }
                else
                {
                    img = MainWindow_Controller.m_errThmImage;
                    carpManager.SetNoUseIndex(index);
                    angle = 0;
                }
            }

            BundleThumbDataWk bundleThumbDataWk = new BundleThumbDataWk(img,
                                                                            nodeName,
                                                                            groupCount,
                                                                            angle);

            return (bundleThumbDataWk);
        }

        /// <summary>
        /// Same decode and fallback as _ThumbDataCB, but a strip item carries only the image and
        /// its angle; the error case also marks the index unusable so the preview shows the error
        /// image.
        /// </summary>
        private MicroThumbDataWk _MicroThumbDataCBR(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            MemoryStream ms = carpManager.GetThumbImage(index);

            BitmapImage img = null;
            if (null != ms)
            {
                try
                {
                    img = new BitmapImage();
                    img.BeginInit();
                    img.StreamSource = ms;
                    img.StreamSource.Position = 0;
                    img.EndInit();
                    img.Freeze();
                }
                catch
                {
                    img = null;
                }
            }

            double angle = carpManager.GetRotateAngle(index);

            if (null == img)
            {
                //ここには、下記の要因があります。
                //１．サウンドメモのみのフォルダだった
                //２．それ以外のエラー（メディア無し、など）
                //１なら、登録したいデフォルトサムネイル（おんぷ）に置き換える。
                //２なら、本当にエラー表示を行う。
                FileKindType fileKindType = carpManager.GetDispType(index);
                if (FileKindType.Sound == fileKindType)
                {
                    img = MainWindow_Controller.m_onlySoundThmImage;
                }
                else
                {
                    img = MainWindow_Controller.m_errThmImage;
                    carpManager.SetNoUseIndex(index);
                    angle = 0;
                }
            }

            MicroThumbDataWk microThumbDataWk = new MicroThumbDataWk(img, angle);

            return (microThumbDataWk);
        }

        /// <summary>
        /// Items showing the error or sound placeholder use the default thumbnail size because
        /// their stored size describes other content; every size is then scaled by the slider.
        /// Example: a 160×120 size at slider 0.75 becomes 120×90.
        /// </summary>
        private Size _ThumbSizeCB(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            Size size;
            if (carpManager.CheckNoUseIndex(index))
            {
                //サイズ情報が通常と違うので、サムネと同じサイズに指定する。
                size = MainWindow_Controller.m_defThmSize;
            }
            else if (FileKindType.Sound == carpManager.GetDispType(index))
            {
                //サイズ情報が通常と違うので、サムネと同じサイズに指定する。
                size = MainWindow_Controller.m_defThmSize;
            }
            else
            {
                size = carpManager.GetThumbSize(index);
            }

            Size thumbSize = new Size(size.Width * m_slider.Value, size.Height * m_slider.Value);

            return (thumbSize);
        }

        /// <summary>
        /// Same size rules as _ThumbSizeCB, but the sound test and the stored size come from the
        /// tile's filter element, the sort kind and the sound-only flag; the no-use mark is read by
        /// tile position.
        /// </summary>
        private Size _BundleThumbSizeCB(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            IconTreeViewItem treeNode = m_bundleItemCollection[index] as IconTreeViewItem;
            C3SUtilNameSpace.IC3SUtilFilterElement filterElement = treeNode.m_object as C3SUtilNameSpace.IC3SUtilFilterElement;

            Size size;
            if (carpManager.CheckNoUseIndex(index))
            {
                //サイズ情報が通常と違うので、サムネと同じサイズに指定する。
                size = MainWindow_Controller.m_defThmSize;
            }
            else if (FileKindType.Sound == carpManager.GetDispType_Bundle(filterElement,
                                                                            m_sortKind,
                                                                            IS_PUSH_SOUND_ONLY))
            {
                //サイズ情報が通常と違うので、サムネと同じサイズに指定する。
                size = MainWindow_Controller.m_defThmSize;
            }
            else
            {
                size = carpManager.GetThumbSize_Bundle(filterElement,
                                                            m_sortKind,
                                                            IS_PUSH_SOUND_ONLY);
            }

            Size thumbSize = new Size(size.Width * m_slider.Value, size.Height * m_slider.Value);
            return (thumbSize);
        }

        /// <summary>
        /// The scale is the ratio of the strip's default width to the list's default width, fixed
        /// and independent of the slider. Example: widths of 40 and 160 give 0.25, so a 160×120
        /// item becomes 40×30.
        /// </summary>
        private Size _MicroThumbSizeCBR(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            double resizeValue;
            Size defMaxThmSize = MainWindow_Controller.m_defMicroThmSize;
            resizeValue = defMaxThmSize.Width / MainWindow_Controller.m_defThmSize.Width;

            Size size;
            if (carpManager.CheckNoUseIndex(index))
            {
                //サイズ情報が通常と違うので、サムネと同じサイズに指定する。
                size = MainWindow_Controller.m_defThmSize;
            }
            else if (FileKindType.Sound == carpManager.GetDispType(index))
            {
                //サイズ情報が通常と違うので、サムネと同じサイズに指定する。
                size = MainWindow_Controller.m_defThmSize;
            }
            else
            {
                size = carpManager.GetThumbSize(index);
            }

            Size microThumbSize = new Size(size.Width * resizeValue, size.Height * resizeValue);

            return (microThumbSize);
        }

        /// <summary>
        /// Registered with the preview controller in _Loaded. It returns at once with a placeholder
        /// still-image PreviewData, or null for int.MinValue, which marks no selection, and hands
        /// the index to the worker, whose result arrives later through UpdatePreview. After Dispose
        /// it returns the placeholder without queuing, so a disposed view never restarts the
        /// worker.
        /// </summary>
        private PreviewData _PreviewDataCB(int index)
        {
            PreviewData previewData = null;

            if (int.MinValue != index)
            {
                previewData = new PreviewData(FileKindType.Image);
            }

            lock (m_asyncObj_Dispose)
            {
                if (m_isDispose)
                {
                    return (previewData);
                }

                // Starting under the dispose lock keeps Dispose from stopping the worker between
                // the disposed check and the start.
                _Start_Sakiyomi_Thread();
            }

            // An action thread may stop the worker and drop its events meanwhile; the request is
            // then dropped too.
            lock (m_asyncObj_Sakiyomi)
            {
                if (null == m_prevEventThread)
                {
                    return (previewData);
                }
                lock (m_asyncObj_IndexQueue)
                {
                    // Setting the cancel event makes a worker busy with an older index abandon its
                    // remaining steps; setting the wake event rouses an idle worker.
                    m_prevIndexQueue.Add(index);
                    m_cancel4EventLoop.Set();
                    m_wait4EventLoop.Set();
                }
            }

            return (previewData);
        }

        /// <summary>
        /// Worker loop: sleep until an index is queued, take only the newest, show it, then load
        /// playback data and the neighbouring entries, checking for a newer request between steps.
        /// Its start and exit are coordinated by _Start_Sakiyomi_Thread and _End_Sakiyomi_Thread.
        /// </summary>
        private void _PrevEventThread()
        {
            m_endThread4Prev.Reset();

            // Lets _Start_Sakiyomi_Thread return once this thread is running and about to enter
            // the loop.
            m_wait4ThreadStart.Set();

            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            while (true)
            {
                // The wake event is reset only under the queue lock and only when the queue is
                // empty, so an index added by _PreviewDataCB between this check and the wait still
                // finds the event set.
                lock (m_asyncObj_IndexQueue)
                {
                    if (0 == m_prevIndexQueue.Count)
                    {
                        m_wait4EventLoop.Reset();
                    }
                }

                // The end event is tested both before and after waiting because
                // _End_Sakiyomi_Thread also sets the wake event, so the wait returns for either
                // reason.
                if (m_endThread4Prev.WaitOne(0, false))
                {
                    return;
                }

                m_wait4EventLoop.WaitOne();

                if (m_endThread4Prev.WaitOne(0, false))
                {
                    return;
                }

                int index;
                // キューの末尾を使えば古いのは不要なので最初の一要素で完了にしちゃう。
                lock (m_asyncObj_IndexQueue)
                {
                    // Example: a queue of 3, 4 and 5 from fast scrolling yields 5 and drops 3 and
                    // 4. The cancel event is cleared here, under the same lock that producers use,
                    // so later checks react only to requests that arrive after this pick.
                    index = m_prevIndexQueue[m_prevIndexQueue.Count - 1];
                    m_prevIndexQueue.Clear();
                    m_cancel4EventLoop.Reset();
                }

                // Takes the entry from the stock or decodes it now; either way it becomes the
                // newest entry in the stock.
                bool isReplaceErrProc = false;
                BitmapImage bmpImg;
                Size imgSize;
                lock (m_asyncObj_StockList)
                {
                    PreviewDataWk prevDataWk = _AddStockPrevDataWk(index);

                    // Items marked unusable by a thumbnail callback, and items that failed to decode,
                    // show the error image at its size; isReplaceErrProc then skips player loading
                    // unless the item has a sound memo.
                    if ((carpManager.CheckNoUseIndex(index))
                     || (null == prevDataWk.m_bmpImage))
                    {
                        bmpImg = MainWindow_Controller.m_errDispImage;
                        imgSize = MainWindow_Controller.m_errDispImageSize;

                        isReplaceErrProc = true;
                    }
                    else
                    {
                        bmpImg = prevDataWk.m_bmpImage;
                        // A zero width or height in the stored size falls back to the bitmap's own
                        // size.
                        if ((0 == prevDataWk.m_imgSize.Width)
                            || (0 == prevDataWk.m_imgSize.Height))
                        {
                            imgSize = new Size(bmpImg.Width, bmpImg.Height);
                        }
                        else
                        {
                            imgSize = prevDataWk.m_imgSize;
                        }
                    }
                }

                PreviewData previewData = GetPreviewData(index, bmpImg, imgSize);
                PreviewDataInfo previewInfo = GetPreviewInfo(index);

                // 「前」を読みに行く前に表示側にデータを投げ込む。そうすることで次が
                // スタート出来るからレスポンスが良くなる。
                UpdatePreview(index, previewData, previewInfo);

                // Each cancel check restarts the loop, which returns to the wait and then picks
                // the newest queued index; the remaining steps for the superseded item are
                // skipped.
                if (m_cancel4EventLoop.WaitOne(0, false))
                {
                    continue;
                }

                // Movies, sound files and sound memos need a playable path; _GetFilePathByMDP
                // returns null for other kinds and when the disk is full, and then nothing is sent
                // to the player.
                if ((!isReplaceErrProc)
                 || (carpManager.IsSoundMemo(index)))
                {
                    string path = _GetFilePathByMDP(index, m_cancel4EventLoop);
                    if (null != path)
                    {
                        PreviewMDPData prevMdpData = GetPreviewMDPData(index, path);
                        m_previewController.SetPreviewMDPData(prevMdpData);
                    }
                }

                if (m_cancel4EventLoop.WaitOne(0, false))
                {
                    continue;
                }

                // Clears the pending flag and re-enables the action buttons through the dispatcher
                // once the item is shown and any player data is set.
                m_isPrevEx = false;
                SetActionButtonStatus(true);

                if (m_cancel4EventLoop.WaitOne(0, false))
                {
                    continue;
                }

                // The previous and then the next entry are decoded into the stock under
                // m_asyncObj_IndexChange, so _updateMicroView cannot clear the stock or change the
                // order mid-load. Example: after showing 7, entries 6 and 8 are prepared; at index
                // 0 only 1 is.
                lock (m_asyncObj_IndexChange)
                {
                    _Mae_Sakiyomi(index);
                }

                if (m_cancel4EventLoop.WaitOne(0, false))
                {
                    continue;
                }

                lock (m_asyncObj_IndexChange)
                {
                    _Usiro_Sakiyomi(index);
                }
            }
        }

        /// <summary>
        /// Creates the worker once; a second call while it exists returns. The events are made
        /// before the thread starts because the loop uses them immediately, and the caller blocks
        /// until the loop signals, after which the start event is closed and cleared.
        /// </summary>
        private void _Start_Sakiyomi_Thread()
        {
            lock (m_asyncObj_Sakiyomi)
            {
                if (null != m_prevEventThread)
                {
                    return;
                }

                m_wait4EventLoop = new ManualResetEvent(false);
                m_cancel4EventLoop = new ManualResetEvent(false);
                m_endThread4Prev = new ManualResetEvent(false);
                m_wait4ThreadStart = new ManualResetEvent(false);

                const int STACK_SIZE = 0x20000;
                m_prevEventThread = new Thread(new ThreadStart(_PrevEventThread), STACK_SIZE);
                m_prevEventThread.Start();

                m_wait4ThreadStart.WaitOne();

                m_wait4ThreadStart.Close();
                m_wait4ThreadStart = null;
            }
        }

        /// <summary>
        /// Sets all three events so the worker leaves whether it is waiting, between steps or
        /// inside a cancellable path lookup, then joins it before closing the events it uses.
        /// Returns at once when no worker exists.
        /// </summary>
        private void _End_Sakiyomi_Thread()
        {
            lock (m_asyncObj_Sakiyomi)
            {
                if (null == m_prevEventThread)
                {
                    return;
                }

                m_endThread4Prev.Set();
                m_cancel4EventLoop.Set();
                m_wait4EventLoop.Set();
                m_prevEventThread.Join();
                m_prevEventThread = null;
                m_wait4EventLoop.Close();
                m_wait4EventLoop = null;
                m_cancel4EventLoop.Close();
                m_cancel4EventLoop = null;
                m_endThread4Prev.Close();
                m_endThread4Prev = null;
            }
        }

        /// <summary>
        /// Keeps the stock in use order: a hit is removed and re-appended at the newest end; a miss
        /// decodes the item and, when ten entries are held, disposes the oldest at the front before
        /// appending. Example: with ten entries and a miss for index 42, the front entry is dropped
        /// and 42 becomes last, leaving ten. Decoding happens inside the stock lock, so other stock
        /// users wait for it.
        /// </summary>
        private PreviewDataWk _AddStockPrevDataWk(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            PreviewDataWk prevDataWk = null;
            lock (m_asyncObj_StockList)
            {
                int i;
                for (i = 0; i < m_preDtWkList.Count; i++)
                {
                    if (m_preDtWkList[i].m_index == index)
                    {
                        prevDataWk = m_preDtWkList[i];
                        m_preDtWkList.RemoveAt(i);
                        break;
                    }
                }

                if (null == prevDataWk)
                {
                    /* 本来はこの先でやってたのだが取った */
                    prevDataWk = new PreviewDataWk(carpManager.GetDispImage(index),
                                                   carpManager.GetDispSize(index),
                                                   carpManager.GetDispType(index),
                                                   index);

                    // サキヨミ最大数を超えてるかチェクして超えてたら古い方から破棄する
                    if ((m_preDtWkList.Count >= MAX_STOCK_PREVIEDATA)
                     && (0 < m_preDtWkList.Count))
                    {
                        PreviewDataWk delData = m_preDtWkList[0];
                        m_preDtWkList.RemoveAt(0);
                        delData.Dispose();
                        delData = null;
                    }
                    /* おわり */
                }

                m_preDtWkList.Add(prevDataWk);
            }

            return (prevDataWk);
        }

        /// <summary>
        /// Loads the entry before index into the stock; index 0 has none.
        /// </summary>
        private void _Mae_Sakiyomi(int index)
        {
            int maeIndex = index - 1;
            if (maeIndex < 0)
            {
                return;
            }

            _AddStockPrevDataWk(maeIndex);
            return;
        }

        /// <summary>
        /// Loads the entry after index into the stock, stopping at the last index below
        /// GetActiveGroupCount. Example: with 20 items, index 19 loads nothing.
        /// </summary>
        private void _Usiro_Sakiyomi(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            int usiroIndex = index + 1;
            if (usiroIndex >= carpManager.GetActiveGroupCount())
            {
                return;
            }

            _AddStockPrevDataWk(usiroIndex);
            return;
        }

        /// <summary>
        /// Only movies, sound files and sound memos ask CarpManager for a playback path, reporting
        /// progress through _progressCbByMDP and passing cancelEvent so a newer request can end the
        /// wait. On a full disk the path is dropped and the alert is shown from a separate thread
        /// that marshals to the UI, so the worker does not wait for the dialog.
        /// </summary>
        private string _GetFilePathByMDP(int index, ManualResetEvent cancelEvent)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            string path = null;

            FileKindType type;
            bool isSoundMemo;

            bool isNeedMdp = false;

            type = carpManager.GetDispType(index);
            isSoundMemo = carpManager.IsSoundMemo(index);
            if ((type == FileKindType.Movie) || (type == FileKindType.Sound) || (isSoundMemo))
            {
                isNeedMdp = true;
            }

            if (isNeedMdp)
            {
                CarpManager.ProgressCBR progCbr = new CarpManager.ProgressCBR(_progressCbByMDP);
                UIError err = carpManager.GetFilePath4MDP(index, progCbr, cancelEvent, out path);
                if (err.ErrorID == UIErrorID.ERROR_TRANSFER_NO_SPACE)
                {
                    // ディスク容量が無い場合
                    path = null;
                    Thread thread = new Thread(new ThreadStart(_showDlg_ERROR_TRANSFER_NO_SPACE), 0x20000);
                    thread.Start();
                }
            }

            return (path);
        }

        /// <summary>
        /// Forwards each progress report of the path request to the preview controller unchanged.
        /// </summary>
        private void _progressCbByMDP(
            CarpManager.ProgressKind kind,
            UInt64 transedSize,
            UInt64 totalTransSize,
            int transedCount,
            int totalTransCount,
            object sender)
        {
            m_previewController.SetProgressData(kind,
                                                 transedSize,
                                                 totalTransSize,
                                                 transedCount,
                                                 totalTransCount,
                                                 sender);
        }

        /// <summary>
        /// The loop increments and then decrements i each pass, so i stays 0 and the loop runs
        /// while the list has entries, disposing them front first; Clear then leaves the list
        /// empty.
        /// </summary>
        private void _ClearStockPrevDataWk()
        {
            lock (m_asyncObj_StockList)
            {
                int i;
                for (i = 0; i < m_preDtWkList.Count; i++, i--)
                {
                    PreviewDataWk prevDataWk = m_preDtWkList[0];
                    m_preDtWkList.RemoveAt(0);
                    prevDataWk.Dispose();
                    prevDataWk = null;
                }
                m_preDtWkList.Clear();
            }
        }

        /// <summary>
        /// ERROR_TRANSFER_NO_SPACEダイアログ表示スレッド起動
        /// </summary>
        private void _showDlg_ERROR_TRANSFER_NO_SPACE()
        {
            // The alert must run on the UI thread; a call from another thread re-invokes this
            // method through the dispatcher and waits until the dialog returns.
            if (false == this.CheckAccess())
            {
                dispatcherCtrl cb = new dispatcherCtrl(_showDlg_ERROR_TRANSFER_NO_SPACE);

                this.Dispatcher.Invoke(DispatcherPriority.Normal, cb);
                return;
            }

            UIError error = new UIError(ErrorComponentID.UI, UIErrorID.ERROR_DISP_NO_SPACE);
            MainWindow_Controller.ShowAlertDlg4UIError(error);
        }

        /// <summary>
        /// Collects the name, capture date and icon flags for the preview info bar; GetPreviewInfo
        /// builds the same data for the worker.
        /// </summary>
        private PreviewDataInfo _PreviewDataInfoCB(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            PreviewDataInfo prevDataInfo = new PreviewDataInfo();

            PreviewIconInfo prevIcnInfo = new PreviewIconInfo(carpManager.GetFileKindType(index));
            prevIcnInfo.isDPOF = carpManager.IsDpof(index);
            prevIcnInfo.isMusic = carpManager.IsSoundMemo(index);
            prevIcnInfo.isProtect = carpManager.IsProtect(index);
            prevIcnInfo.isUntransfer = carpManager.IsUnTransfer(index);
            prevIcnInfo.isStitch = carpManager.IsStitch(index);

            prevDataInfo.Name = carpManager.GetImageName(index);
            prevDataInfo.CaptureDate = carpManager.GetCaptureDate(index);
            prevDataInfo.IconInfo = prevIcnInfo;

            return (prevDataInfo);
        }

        /// <summary>
        /// Combines the preview info with the EXIF title and value lists, the thumbnail stream and
        /// the rotation angle for one index.
        /// </summary>
        private PreviewExifInfo _PreviewExifInfoCB(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            PreviewExifInfo prevExifInfo;
            PreviewDataInfo prevDateInfo = _PreviewDataInfoCB(index);

            List<string> titleList;
            List<string> valueList;
            carpManager.GetExifInfoList(index, out titleList, out valueList);

            prevExifInfo = new PreviewExifInfo(carpManager.GetThumbImage(index));

            prevExifInfo.TitleList = titleList;
            prevExifInfo.ValueList = valueList;

            prevExifInfo.DataInfo = prevDateInfo;
            prevExifInfo.RotateAngle = carpManager.GetRotateAngle(index);

            return (prevExifInfo);
        }

        /// <summary>
        /// Only list mode reacts: both the list and the bundle grid take the default thumbnail size
        /// times the slider value, so bundle tiles follow the slider too. In the preview modes the
        /// slider is ignored.
        /// </summary>
        private void _slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            switch (m_previewMode)
            {
                default:
                    return;
                case PreviewMode.ThumbViewer:
                    {
                        //合成画像表示中でも動作するように変更
                        m_thmViewer_Ctrl.SetThumbSize(new Size(MainWindow_Controller.m_defThmSize.Width * m_slider.Value,
                                                            MainWindow_Controller.m_defThmSize.Height * m_slider.Value));
                        m_bundleThmViewer_Ctrl.SetThumbSize(new Size(MainWindow_Controller.m_defThmSize.Width * m_slider.Value,
                                                            MainWindow_Controller.m_defThmSize.Height * m_slider.Value));
                        break;
                    }
            }
        }

        /// <summary>
        /// ロード完了ハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Loaded(object sender, RoutedEventArgs e)
        {
            // The preview controller is created here and given the icon and player controls for
            // the preview pane and for full screen, plus the callbacks that feed the worker and
            // fill the info bar.
            InitViewFocus();


            m_previewController = new PreviewController(this.v_PreviewPane);

            IconControls iControls = new IconControls();
            iControls.ImageDPOF = this.v_ImageDPOF;
            iControls.ImageMusic = this.v_ImageMusic;
            iControls.ImageProtect = this.v_ImageProtect;
            iControls.ImageRaw = this.v_ImageRaw;
            iControls.ImageMovie = this.v_ImageMovie;
            iControls.ImageHighSpeedMovie = this.v_ImageHighSpeed;
            iControls.ImageMovieDigest = this.v_ImageMovieDigest;
            iControls.ImageRawJpg = this.v_ImageRAWJPG;
            iControls.ImageReduction = this.v_ImageReduction;
            iControls.ImageUntransfer = this.v_ImageUntransfer;
            iControls.ImageStitch = this.v_ImageStitch;

            MDPControls mdpControls = new MDPControls();
            mdpControls.PlayButton = this.v_PlayButton;
            mdpControls.StartButton = this.v_StartButton;
            mdpControls.PrevButton = this.v_PrevButton;
            mdpControls.FFButton = this.v_FFButton;
            mdpControls.CurrentTimeLabel = this.v_CurrentTimeLabel;
            mdpControls.TotalTimeLabel = this.v_TotalTimeLabel;
            mdpControls.MoviePositionSlider = this.v_MoviePositionSlider;
            mdpControls.MuteVolumeButton = this.v_VolumeMuteToggleButton;
            mdpControls.VolumeSlider = this.v_VolumeSlider;
            mdpControls.HighSpeedMovie = this.v_HighSpeedMovieControl;

            m_previewController.SetControls_Preview(this.v_PreviewContentPane, this.v_PreviewMaterialPane,
                        this.v_PreviewImage, this.MDPPlayer, this.v_ProgressDialogMDP,
                        this.v_ContentsZoomSlider, this.v_InfoPane, this.v_ControlPane,
                        this.v_MaterialDateLabel, this.v_MaterialNameLabel,
                        iControls, mdpControls);

            m_previewController.RegisterPreviewDataCB(new PreviewController.PreviewDataCBR(_PreviewDataCB));
            m_previewController.RegisterPreviewDataInfoCB(new PreviewController.PreviewDataInfoCBR(_PreviewDataInfoCB));
            m_previewController.PlayButtonStatusChanged += new PreviewController.FlagChanged(m_previewController_PlayButtonStatusChanged);

            MDPControls mdpControls4FullScreen = new MDPControls();
            mdpControls4FullScreen.PlayButton = this.v_FullScreenPlayButton;
            mdpControls4FullScreen.StartButton = this.v_FullScreenStartButton;
            mdpControls4FullScreen.PrevButton = this.v_FullScreenPrevButton;
            mdpControls4FullScreen.FFButton = this.v_FullScreenFFButton;
            mdpControls4FullScreen.CurrentTimeLabel = this.v_FullScreenCurrentTimeLabel;
            mdpControls4FullScreen.TotalTimeLabel = this.v_FullScreenTotalTimeLabel;
            mdpControls4FullScreen.MoviePositionSlider = this.v_FullScreenMoviePositionSlider;
            mdpControls4FullScreen.MuteVolumeButton = this.v_FullScreenVolumeMuteToggleButton;
            mdpControls4FullScreen.VolumeSlider = this.v_FullScreenVolumeSlider;
            mdpControls4FullScreen.HighSpeedMovie = this.v_FullScreenHighSpeedMovieControl;

            m_previewController.SetControls_FullScreen(	this.v_MaterialDateFullScreenLabel,
                                                        this.v_MaterialNameFullScreenLabel,
                                                        mdpControls4FullScreen);

            // Card info and the folder tree come before the sort: _updateView dereferences
            // m_actTreeNode, which only _treeItem_ItemSelected assigns, so a tree node must
            // already be selected. Each ChangeOrderViewButton call below rebuilds the list.
            _UpdateSmallCamInfo();

            _NewCreate_VFolder();

            v_ViewButtonMenu_Partition.IsChecked = false;
            ChangeOrderViewButton(VIEW_ORDER.PLAYCAMERA);
            ChangeOrderViewButton(VIEW_ORDER.ASCENDING);

            // Hides the controls that the current application mode does not offer.
            LimitFunction();
        }

        /// <summary>
        /// Active only in full screen: left and right step through the strip, and Escape leaves
        /// full screen and notifies the host. Handled is set for every key, listed or not, so no
        /// key reaches other handlers while in full screen.
        /// </summary>
        private void _KeyDown(object sender, KeyEventArgs e)
        {
            if (m_previewMode != PreviewMode.WindowMaximum)
            {
                return;
            }

            e.Handled = true;
            switch (e.Key)
            {
                case Key.Left:
                    {
                        _PrevFullScreen();
                        break;
                    }
                case Key.Right:
                    {
                        _NextFullScreen();
                        break;
                    }
                case Key.Up:
                    break;
                case Key.Escape:
                    {
                        _CloseFullScreen();

                        if (null != SelectedNormalScreenButton)
                        {
                            SelectedNormalScreenButton(this, e);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// A left double-click on the preview image while in preview mode cancels the display and
        /// checks the list radio button, which starts the switch back to the list.
        /// </summary>
        private void _MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (MouseButtonState.Pressed != e.LeftButton)
            {
                return;
            }

            if ((null != element)
             && (element.Name == this.v_PreviewImage.Name))
            {
                if (PreviewMode.Preview == m_previewMode)
                {
                    m_previewController.CancelDispImage();
                    this.v_ThumbnailListRadioButton.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the large list for the active node: partitions come from CarpManager for its
        /// filter element, the current sort kind and the sound-only flag. An error returns with the
        /// list cleared and the buttons and header unchanged.
        /// </summary>
        private void _updateView()
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            C3SUtilNameSpace.IC3SUtilFilterElement filterElement = m_actTreeNode.m_object as C3SUtilNameSpace.IC3SUtilFilterElement;

            m_thmViewer_Ctrl.CtrlInstance.Visibility = System.Windows.Visibility.Visible;
            m_bundleThmViewer_Ctrl.CtrlInstance.Visibility = System.Windows.Visibility.Collapsed;

            m_thmViewer_Ctrl.ClearPartitionGroup();

            List<string> orgNameList = null;
            List<int> countList = null;
            int thmCount;
            {
                UIError error = carpManager.GetPartitionList(	filterElement,
                                                                m_sortKind,
                                                                out orgNameList,
                                                                out countList,
                                                                out thmCount,
                                                                IS_PUSH_SOUND_ONLY);
                if (error.IsError)
                {
                    return;
                }
            }

            int i;
            for (i = 0; i < orgNameList.Count; i++)
            {
                m_thmViewer_Ctrl.AddPartitionGroup(orgNameList[i], countList[i]);
            }
            m_thmViewer_Ctrl.IsAnimation = false;
            m_thmViewer_Ctrl.InvalidateView();
            // Without a pending focus the first item is selected and the selection cleared again.
            // A pending focus beyond the end is clamped to the last item of the first partition,
            // since IS_PUSH_SOUND_ONLY is true. Example: m_resetFocus 12 with a first partition of
            // 10 becomes 9. The pending focus is then consumed.
            if (int.MinValue == m_resetFocus)
            {
                m_thmViewer_Ctrl.SetSelectIndex(0);
                m_thmViewer_Ctrl.ClearSelectIndex();
            }
            else
            {
                if (m_resetFocus >= m_thmViewer_Ctrl.TotalThumbCount)
                {
                    if (IS_PUSH_SOUND_ONLY)
                    {
                        m_resetFocus = countList[0] - 1;
                    }
                    else
                    {
                        m_resetFocus = m_thmViewer_Ctrl.TotalThumbCount - 1;
                    }
                }

                m_thmViewer_Ctrl.SetSelectIndex(m_resetFocus);
                m_thmViewer_Ctrl.ClearSelectIndex();
                m_resetFocus = int.MinValue;
            }
            m_thmViewer_Ctrl.IsAnimation = true;

            m_previewController.CancelDispImage();
            m_isBundleView = false;

            UpdateActionButtonStatus();

            UpdateHeaderControlStatus();

            m_thmViewer_Ctrl.InvalidateView();
        }

        /// <summary>
        /// Shows the node's children as bundle tiles in one unnamed partition. The no-use marks are
        /// cleared first because the bundle callbacks store them by tile position, which would
        /// otherwise mix with marks set by media index.
        /// </summary>
        private void _updateViewByBundle(IconTreeViewItem _treeNode)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            carpManager.ClearNoUseIndexList();

            m_bundleItemCollection = _treeNode.Items;

            m_bundleThmViewer_Ctrl.ClearPartitionGroup();
            m_bundleThmViewer_Ctrl.AddPartitionGroup(string.Empty, m_bundleItemCollection.Count);

            m_previewController.CancelDispImage();

            m_isBundleView = true;

            UpdateActionButtonStatus();

            UpdateHeaderControlStatus();

            m_thmViewer_Ctrl.CtrlInstance.Visibility = System.Windows.Visibility.Collapsed;
            m_bundleThmViewer_Ctrl.CtrlInstance.Visibility = System.Windows.Visibility.Visible;

            m_bundleThmViewer_Ctrl.InvalidateView();
        }

        /// <summary>
        /// Rebuilds the strip for the active node. The strip is emptied before the lock and stays
        /// empty if the query fails; with isClearStock the decoded stock is dropped under the lock
        /// the worker holds while loading neighbours, so no entry for the old order survives.
        /// </summary>
        private void _updateMicroView(bool isClearStock)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            C3SUtilNameSpace.IC3SUtilFilterElement filterElement = m_actTreeNode.m_object as C3SUtilNameSpace.IC3SUtilFilterElement;
            m_microThmViewer_Ctrl.SetThumbCount(0);

            List<string> orgNameList = null;
            List<int> countList = null;
            int thmCount;
            lock (m_asyncObj_IndexChange)
            {
                if (isClearStock)
                {
                    _ClearStockPrevDataWk();
                }
                UIError error = carpManager.GetPartitionList(	filterElement,
                                                                m_sortKind,
                                                                out orgNameList,
                                                                out countList,
                                                                out thmCount,
                                                                IS_PUSH_SOUND_ONLY);
                if (error.IsError)
                {
                    return;
                }
            }

            m_microThmViewer_Ctrl.SetThumbCount(thmCount);
            m_microThmViewer_Ctrl.IsAnimation = false;
            m_microThmViewer_Ctrl.InvalidateView();
            // Pending focus works as in _updateView, except that the strip keeps the selection it
            // sets; an out-of-range focus is clamped to the first partition's last item.
            if (int.MinValue == m_resetFocus)
            {
                m_microThmViewer_Ctrl.SetSelectIndex(0);
            }
            else
            {
                if (m_resetFocus >= m_microThmViewer_Ctrl.TotalThumbCount)
                {
                    if (IS_PUSH_SOUND_ONLY)
                    {
                        m_resetFocus = countList[0] - 1;
                    }
                    else
                    {
                        m_resetFocus = m_microThmViewer_Ctrl.TotalThumbCount - 1;
                    }
                }

                m_microThmViewer_Ctrl.SetSelectIndex(m_resetFocus);
                m_resetFocus = int.MinValue;
            }
            m_microThmViewer_Ctrl.IsAnimation = true;

            m_previewController.CancelDispImage();
            m_isBundleView = false;

            // マイクロサムネイル用のコントローラのイベントを送ると親子リレーするコンポーネントの都合
            // m_previewController.CancelDispImage(); 内でプレビューを切り替えている時などに
            // アクションボタンを有効にしちゃうからそこでは false なら有効にしないようにする。
            if (false == m_isPrevEx)
            {
                UpdateActionButtonStatus();
            }

            UpdateHeaderControlStatus();
        }

        /// <summary>
        /// Right-button presses and events with an empty selection do nothing. Preview and full
        /// screen open only while v_ChangeSettingView is visible, which LimitFunction hides in
        /// Mode_A, and only when the transition checks allow it; rotation menu items act on the
        /// whole selection.
        /// </summary>
        private void _thmViewer_Ctrl_ThumbEvent(int index,
                                                ThumbEventType eventType,
                                                object sender,
                                                EventArgs e)
        {
            if (ThumbEventType.MouseRightButtonDown == eventType)
            {
                return;
            }

            List<int> actIndexList = m_thmViewer_Ctrl.SelectIndexList;
            if (0 >= actIndexList.Count)
            {
                return;
            }

            switch (eventType)
            {
                case ThumbEventType.MouseDoubleClick:
                case ThumbEventType.ShowPreview_MenuClick:
                    // Expression Blend非対応

                    // プレビューモード判定
                    if ((Visibility.Visible == v_ChangeSettingView.Visibility)
                     && _CheckPreviewTrans())
                    {
                        v_PreviewRadioButton.IsChecked = true;
                    }

                    break;
                case ThumbEventType.FullScreen_MenuClick:
                    // Expression Blend非対応

                    // フルスクリーンモード判定
                    if ((Visibility.Visible == v_ChangeSettingView.Visibility)
                     && _CheckFullScreenTrans())
                    {
                        v_FullScreenRadioButton.IsChecked = true;
                    }

                    break;
                case ThumbEventType.LeftRotation_MenuClick:
                    _RotationLeftAction(actIndexList);
                    break;
                case ThumbEventType.RightRotation_MenuClick:
                    _RotationRightAction(actIndexList);
                    break;
                case ThumbEventType.GetInfo_MenuClick:
                    {
                        // Expression Blend非対応
                        break;
                    }
                case ThumbEventType.Protect_MenuClick:
                    {
                        // Expression Blend非対応
                        break;
                    }
                case ThumbEventType.Delete_MenuClick:
                    {
                        // Expression Blend非対応

                        // Do Nothing

                        break;
                    }
            }
        }

        /// <summary>
        /// 合成画像表示中のイベント
        /// </summary>
        /// <param name="index"></param>
        /// <param name="eventType"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _bundleThmViewer_Ctrl_ThumbEvent(
            int index,
            ThumbEventType eventType,
            object sender,
            EventArgs e)
        {
            // A double-click on a tile expands its parent node and selects the tile's tree node,
            // so the tree's selection handling opens it; focus then returns to the list.
            switch (eventType)
            {
                case ThumbEventType.MouseDoubleClick:
                    {
                        IconTreeViewItem _treeNode = m_bundleItemCollection[index] as IconTreeViewItem;
                        IconTreeViewItem parentNode = _treeNode.Parent as IconTreeViewItem;
                        parentNode.IsExpanded = true;
                        _treeNode.IsSelected = true;
                        v_ThumbViewer.Focus();
                        break;
                    }
            }
        }

        /// <summary>
        /// A focus change cancels the current display. In preview and full screen the new index is
        /// passed to the preview controller, and the action buttons stay disabled with m_isPrevEx
        /// set until the worker or UpdatePreview clears it. In EXIF preview only the EXIF and info
        /// panels update; other modes return.
        /// </summary>
        private void _microThmViewer_Ctrl_ThumbEvent(int index,
                                                     MicroThumbEventType eventType,
                                                     object sender,
                                                     EventArgs e)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            switch (eventType)
            {
                case MicroThumbEventType.FocusChanged:
                case MicroThumbEventType.SetFocus:
                    {
                        m_previewController.CancelDispImage();

                        switch (m_previewMode)
                        {
                            default:
                                return;
                            case PreviewMode.Preview:
                            case PreviewMode.WindowMaximum:
                                {
                                    m_previewController.ChangeDispImage(index);
                                    DisableActionButton();
                                    m_isPrevEx = true;
                                    break;
                                }
                            case PreviewMode.ExifPreview:
                                {
                                    m_previewController.SetExifInfo(index);
                                    m_previewController.UpdatePreviewInfo(index);
                                    break;
                                }
                        }
                        break;
                    }
            }
        }

        #region UIスレッドでOperationSettingView制御
        private delegate void voidDispatcher_SetActionButtonStatus(bool isEnable);
        /// <summary>
        /// Runs on the UI thread, re-invoking itself through the dispatcher when the worker calls
        /// it. While m_isPrevEx is set the buttons are left as they are.
        /// </summary>
        private void SetActionButtonStatus(bool isEnable)
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new voidDispatcher_SetActionButtonStatus(SetActionButtonStatus),
                    isEnable);
                return;
            }

            if (true == m_isPrevEx)
            {
                // 他の画像をクリックしたわけではないので。
                return;
            }

            if (isEnable)
            {
                UpdateActionButtonStatus();
            }
            else
            {
                DisableActionButton();
            }
            return;
        }

        /// <summary>
        /// Disables all five action buttons; their IsEnabledChanged handlers swap in the grey
        /// icons.
        /// </summary>
        private void DisableActionButton()
        {
            v_RotationLeftButton.IsEnabled = false;
            v_RotationRightButton.IsEnabled = false;
            v_AllSelectActionButton.IsEnabled = false;
            v_ClearActionButton.IsEnabled = false;
            v_NextStepActionButton.IsEnabled = false;
        }
        #endregion

        /// <summary>
        /// A click or key release in list mode may change the selection, so both button groups are
        /// recomputed; other modes ignore these events.
        /// </summary>
        private void _thmViewer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PreviewMode.ThumbViewer != m_previewMode)
            {
                return;
            }

            UpdateActionButtonStatus();
            UpdateHeaderControlStatus();
        }

        private void _CtrlInstance_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (PreviewMode.ThumbViewer != m_previewMode)
            {
                return;
            }

            UpdateActionButtonStatus();
            UpdateHeaderControlStatus();
        }

        #region UIスレッドでMemoryCardInfo制御
        /// <summary>
        /// Refreshes the card pane with card type, lock state, capacity and the untransferred and
        /// total counts; off the UI thread it re-invokes itself and waits.
        /// </summary>
        private void _UpdateSmallCamInfo()
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(_UpdateSmallCamInfo));

                return;
            }

            int capMB;
            double capGB;
            double freeGB;
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            carpManager.GetCardCapacity(out capMB,
                                        out capGB,
                                        out freeGB);

            this.v_SmallCameraInfoPane.SetMemoryCardState(
                _GetSmallCamInfoCardType(),
                _GetSmallCamInfoCardState());

            this.v_SmallCameraInfoPane.SetMemoryCardCapacity(
                capMB,
                capGB,
                freeGB);

            this.v_SmallCameraInfoPane.SetImageCount(
                carpManager.GetUntransGroupCount(),
                carpManager.GetTotalGroupCount());

            return;
        }

        /// <summary>
        /// Unknown card types are shown as SD, which is also the starting value.
        /// </summary>
        private SmallCameraInfoPane.CardType _GetSmallCamInfoCardType()
        {
            SmallCameraInfoPane.CardType type = SmallCameraInfoPane.CardType.SD;

            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            CarpManager.cmCardType cardType = carpManager.CardType;
            switch (cardType)
            {
                case CarpManager.cmCardType.Unknown:
                case CarpManager.cmCardType.Sd:
                    {
                        type = SmallCameraInfoPane.CardType.SD;
                        break;
                    }

                case CarpManager.cmCardType.Cf:
                    {
                        type = SmallCameraInfoPane.CardType.CF;
                        break;
                    }

                case CarpManager.cmCardType.Dv:
                    {
                        type = SmallCameraInfoPane.CardType.DV;
                        break;
                    }
            }

            return (type);
        }

        /// <summary>
        /// States outside the three mapped ones show Normal.
        /// </summary>
        private SmallCameraInfoPane.CardState _GetSmallCamInfoCardState()
        {
            SmallCameraInfoPane.CardState state = SmallCameraInfoPane.CardState.Normal;

            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            CarpManager.MEMORYCARD_STATE carpState;
            carpManager.GetCardState(out carpState);
            switch (carpState)
            {
                case CarpManager.MEMORYCARD_STATE.NORMARL_CARD:
                    {
                        state = SmallCameraInfoPane.CardState.Normal;
                        break;
                    }
                case CarpManager.MEMORYCARD_STATE.LOCK_CARD:
                    {
                        state = SmallCameraInfoPane.CardState.Lock;
                        break;
                    }
                case CarpManager.MEMORYCARD_STATE.NON_CARD:
                    {
                        state = SmallCameraInfoPane.CardState.None;
                        break;
                    }
            }

            return (state);
        }
        #endregion

        /// <summary>
        /// Reads the sort kind from the menu check states and rebuilds the list; the strip keeps
        /// its order until it is rebuilt.
        /// </summary>
        private void _SortKindChanged()
        {
            m_sortKind = _GetCarpSortKindByUI();
            _updateView();

            return;
        }

        /// <summary>
        /// The first checked key wins in the order date, pixel count, file format; when none is
        /// checked the play camera order is used. Example: date checked and ascending unchecked
        /// gives FILE_DATE_DESCENDING.
        /// </summary>
        private C3SUtilNameSpace.c3sutilSortKind _GetCarpSortKindByUI()
        {
            C3SUtilNameSpace.c3sutilSortKind sortKind = c3sutilSortKind.c3sutil_SORT_PLAY_CARMERA_ASCENDING;

            bool isAscending = true;
            if (false == v_ViewButtonMenu_OrderAscending.IsChecked)
            {
                isAscending = false;
            }

            if (true == v_ViewButtonMenu_OrderPhotographDate.IsChecked)
            {
                if (isAscending)
                {
                    sortKind = c3sutilSortKind.c3sutil_SORT_FILE_DATE_ASCENDING;
                }
                else
                {
                    sortKind = c3sutilSortKind.c3sutil_SORT_FILE_DATE_DESCENDING;
                }
            }
            else if (true == v_ViewButtonMenu_OrderPixel.IsChecked)
            {
                if (isAscending)
                {
                    sortKind = c3sutilSortKind.c3sutil_SORT_PIXEL_NUM_ASCENDING;
                }
                else
                {
                    sortKind = c3sutilSortKind.c3sutil_SORT_PIXEL_NUM_DESCENDING;
                }
            }
            else if (true == v_ViewButtonMenu_OrderImageType.IsChecked)
            {
                if (isAscending)
                {
                    sortKind = c3sutilSortKind.c3sutil_SORT_FILE_FORMAT_ASCENDING;
                }
                else
                {
                    sortKind = c3sutilSortKind.c3sutil_SORT_FILE_FORMAT_DESCENDING;
                }
            }
            else
            {
                if (isAscending)
                {
                    sortKind = c3sutilSortKind.c3sutil_SORT_PLAY_CARMERA_ASCENDING;
                }
                else
                {
                    sortKind = c3sutilSortKind.c3sutil_SORT_PLAY_CARMERA_DESCENDING;
                }
            }

            return (sortKind);
        }

        #region UIスレッドでFolderViewer制御
        /// <summary>
        /// Rebuilds the whole tree: roots first, then the all-images count, then child nodes and
        /// the threads that complete roots whose data is still being prepared.
        /// </summary>
        private void _NewCreate_VFolder()
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(_NewCreate_VFolder));

                return;
            }

            _NewCreateRootItems_VFolder();
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            m_allImage_treeItem.SetCount(carpManager.GetTotalGroupCount());
            _NewCreateChild_VFolder();	//撮影月日、ファイルタイプのツリー作成
            return;
        }

        /// <summary>
        /// Children are made now only for roots flagged NonWait. Two helper threads then wait on
        /// CarpManager for transfer matching and for fragment data and fill in the Untrans and
        /// WaitFragment roots; every tree step they call marshals itself to the UI thread.
        /// </summary>
        private void _NewCreateChild_VFolder()
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(_NewCreateChild_VFolder));

                return;
            }

            _CreateChildItems_VFolder(IconTreeViewItem.RootNodeType.NonWait);

            _SetCount_VFolder(IconTreeViewItem.RootNodeType.NonWait);
            _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType.NonWait);

            Thread uttrans_thread = new Thread(new ThreadStart(_AsyncWait4TransMatching), 0x20000);
            uttrans_thread.Start();

            Thread waitFragment_thread = new Thread(new ThreadStart(_AsyncWait4Fragment), 0x20000);
            waitFragment_thread.Start();
        }

        /// <summary>
        /// The all-images root is added and selected first; then one root per filter element from
        /// the settings, skipping play-camera, file-type and unknown filters. The added roots start
        /// disabled until _MaintenanceRootItem_VFolder enables those with children. An error from
        /// GetFilterElementList leaves only the all-images root and is returned.
        /// </summary>
        private UIError _NewCreateRootItems_VFolder()
        {
            UIError error;
            error = new UIError();

            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            AppSettings appSettings = MainWindow_Controller.m_appSettings;

            m_vTreeView.Items.Clear();

            C3SUtilFilterType[] filterType;
            filterType = appSettings.GetVirtualFolderViewList(VFInfo.FuncType.OrganizeImage);

            IconTreeViewItem rootTreeItem = null;

            m_allImage_treeItem = _GetTreeNode(MainWindow_Controller.m_findStringWk.m_AllImages,
                                               IconTreeViewItem.ICON_MODE.ALL,
                                               IconTreeViewItem.RootNodeType.AllImage | IconTreeViewItem.RootNodeType.Root,
                                               null);
            m_vTreeView.Items.Add(m_allImage_treeItem);
            m_allImage_treeItem.IsSelected = true;

            List<IC3SUtilFilterElement> filterElementList = null;
            error = carpManager.GetFilterElementList(filterType, out filterElementList);
            if (false == error.IsError)
            {
                for (int i = 0; i < filterElementList.Count; i++)
                {
                    C3SUtilFilterType wkType = filterElementList[i].UtilFilterType;


                    string text = null;
                    IconTreeViewItem.RootNodeType rootWk = IconTreeViewItem.RootNodeType.Root;
                    IconTreeViewItem.ICON_MODE icosel = IconTreeViewItem.ICON_MODE.ALL;


                    switch (wkType)
                    {
                        case C3SUtilFilterType.c3sutil_FILTER_BY_PLAY_CAMERA:
                            {
                                continue;
                            }
                        case C3SUtilFilterType.c3sutil_FILTER_BY_FILE_TYPE:
                            {
                                continue;
                            }

                        // The transfer-state root carries both Untrans and Transfered, the pair
                        // _TransActionComplete tests to recognise it.
                        case C3SUtilFilterType.c3sutil_FILTER_BY_TRANSFER_STATE:
                            {
                                text = string.Format("{0}", MainWindow_Controller.m_findStringWk.m_Unimported);
                                rootWk |= IconTreeViewItem.RootNodeType.Untrans | IconTreeViewItem.RootNodeType.Transfered;
                                icosel = IconTreeViewItem.ICON_MODE.NOTTRANSFER;
                                break;
                            }

                        case C3SUtilFilterType.c3sutil_FILTER_BY_FOLDER:
                            {
                                text = MainWindow_Controller.m_findStringWk.m_Folder;
                                rootWk |= IconTreeViewItem.RootNodeType.UseFolderViewList;
                                icosel = IconTreeViewItem.ICON_MODE.REALFOLDERS;
                                break;

                            }

                        case C3SUtilFilterType.c3sutil_FILTER_BY_CAPTURE_DATE:
                            {
                                text = MainWindow_Controller.m_findStringWk.m_CaptureDate;
                                rootWk |= IconTreeViewItem.RootNodeType.UseCaptureDateViewList;
                                icosel = IconTreeViewItem.ICON_MODE.PHOTOGRAPHDATE;
                                break;
                            }
                        case C3SUtilFilterType.c3sutil_FILTER_BY_FILE_FORMAT_TYPE:
                            {
                                text = MainWindow_Controller.m_findStringWk.m_FileType;
                                rootWk |= IconTreeViewItem.RootNodeType.UseFolderViewList;
                                icosel = IconTreeViewItem.ICON_MODE.FILETYPE;
                                break;
                            }

                        default:
                            {
                                continue;
                            }
                    }

                    rootTreeItem = _GetTreeNode(text, icosel, rootWk, filterElementList[i]);
                    m_vTreeView.Items.Add(rootTreeItem);
                    rootTreeItem.SetEnabled(false);

                }
            }

            return (error);
        }

        /// <summary>
        /// Runs on its own thread and blocks in Wait4TransMatching; on error the Untrans roots keep
        /// their counts and their disabled state.
        /// </summary>
        private void _AsyncWait4TransMatching()
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            UIError error = carpManager.Wait4TransMatching();
            if (error.IsError)
            {
                return;
            }

            _SetCount_VFolder(IconTreeViewItem.RootNodeType.Untrans);
            _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType.Untrans);

            return;
        }

        /// <summary>
        /// Runs on its own thread and blocks in Wait4Fragment; on success child nodes are built for
        /// the WaitFragment roots before their counts and enabled state, since both depend on the
        /// children.
        /// </summary>
        private void _AsyncWait4Fragment()
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            UIError error = carpManager.Wait4Fragment();
            if (error.IsError)
            {
                return;
            }

            _CreateChildItems_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);
            _SetCount_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);
            _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);

            return;
        }

        private delegate void voidDispatcher_rootNodeType(IconTreeViewItem.RootNodeType rootNodeType);
        /// <summary>
        /// Builds children for every root whose flags share a bit with rootNodeType; off the UI
        /// thread it re-invokes itself.
        /// </summary>
        private void _CreateChildItems_VFolder(IconTreeViewItem.RootNodeType rootNodeType)//008
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new voidDispatcher_rootNodeType(_CreateChildItems_VFolder),
                    rootNodeType);

                return;
            }

            int i;
            for (i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem treeItem = m_vTreeView.Items[i] as IconTreeViewItem;

                if (0 != ((ushort)treeItem.m_rootNodeType & (ushort)rootNodeType))
                {
                    _CreateTreeNode(ref treeItem);
                }
            }

            return;
        }

        /// <summary>
        /// Adds each child filter element as a non-root node and recurses into it depth first.
        /// Elements whose name resolves to null are skipped together with their whole subtree. The
        /// temporary list is cleared afterwards; the nodes keep their own references to the
        /// elements.
        /// </summary>
        private void _CreateTreeNode(ref IconTreeViewItem treeItem)
        {
            UIError error;
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            List<IC3SUtilFilterElement> child_filterElement = null;
            IC3SUtilFilterElement filter_element = treeItem.m_object as IC3SUtilFilterElement;
            if (null != filter_element)
            {
                error = carpManager.GetChildFilterElementList(filter_element, out child_filterElement);
                if ((false == error.IsError) && (null != child_filterElement))
                {
                    int count = child_filterElement.Count;
                    for (int i = 0; i < count; i++)
                    {
                        string text = _GetTreeNodeName(child_filterElement[i]);
                        if (null != text)
                        {
                            IconTreeViewItem.ICON_MODE mode = _GetTreeNodeIcon(child_filterElement[i]);
                            IconTreeViewItem newItem = _GetTreeNode(text,
                                                            mode,
                                                            IconTreeViewItem.RootNodeType.NonRoot,
                                                            child_filterElement[i]);

                            treeItem.Items.Add(newItem);
                            _CreateTreeNode(ref newItem);
                        }
                    }
                }
            }

            if (null != child_filterElement)
            {
                child_filterElement.Clear();
                child_filterElement = null;
            }

            return;
        }

        /// <summary>
        /// Every node shares the same style and selection handler, and m_object carries the filter
        /// element that counts and list queries use; the all-images root is built with none.
        /// </summary>
        private IconTreeViewItem _GetTreeNode(string name,
                                      IconTreeViewItem.ICON_MODE iconMode,
                                      IconTreeViewItem.RootNodeType rootNodeType,
                                      IC3SUtilFilterElement filterElement)
        {
            IconTreeViewItem treeNode = null;
            treeNode = new IconTreeViewItem();
            treeNode.Style = m_treeViewItemStyle;

            treeNode.ChangeTreeViewIcon(iconMode);
            treeNode.SetTreeViewHeaderLabel(name);
            treeNode.m_object = filterElement;
            treeNode.m_rootNodeType = rootNodeType;
            treeNode.ItemSelected += new EventHandler(_treeItem_ItemSelected);

            return (treeNode);
        }

        /// <summary>
        /// Capture-date nodes show one part of the date by level: 1 the four-digit year, 2 the
        /// two-digit month, 3 the two-digit day. Folders show their name, format nodes a string
        /// from m_findStringWk, and any null result makes _CreateTreeNode skip the node.
        /// </summary>
        private string _GetTreeNodeName(IC3SUtilFilterElement filterElement)//Text
        {
            string text = null; //008 name

            if (filterElement.UtilFilterType == C3SUtilNameSpace.C3SUtilFilterType.c3sutil_FILTER_BY_CAPTURE_DATE)
            {
                if (filterElement.DateTimeLevel == 1)
                {
                    DateTime dayFilterDate = filterElement.CaptureDate;
                    text = dayFilterDate.ToString("yyyy");
                }
                else if (filterElement.DateTimeLevel == 2)
                {
                    DateTime dayFilterDate = filterElement.CaptureDate;
                    text = dayFilterDate.ToString("MM");
                }
                else if (filterElement.DateTimeLevel == 3)
                {
                    text = filterElement.CaptureDate.ToString("dd");
                }
                else
                {
                    // ありえない……はず
                    text = null; //008 name
                }
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.c3sutil_FILTER_BY_FOLDER)
            {
                text = filterElement.Name;
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.c3sutil_FILTER_BY_PLAY_CAMERA)
            {
                // これはありえない……はず。
                text = null; //008 name
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.c3sutil_FILTER_BY_FILE_FORMAT_TYPE)
            {
                switch (filterElement.FileFormat)
                {
                    case C3SUtilFileFormat.c3sutil_IMAGE_JPEG:
                        {
                            text = MainWindow_Controller.m_findStringWk.m_FileType_JPEG;
                            break;
                        }
                    case C3SUtilFileFormat.c3sutil_IMAGE_RAW:
                        {
                            text = MainWindow_Controller.m_findStringWk.m_FileType_RAW;
                            break;
                        }
                    case C3SUtilFileFormat.c3sutil_MOVIE:
                        {
                            text = MainWindow_Controller.m_findStringWk.m_FileType_MOVIE;
                            break;
                        }
                    case C3SUtilFileFormat.c3sutil_SOUND:
                        {
                            text = MainWindow_Controller.m_findStringWk.m_FileType_SOUND;
                            break;
                        }
                    default:
                        {
                            //ありえない
                            text = null;
                            break;
                        }
                }
            }
            else if (null == filterElement.Name)
            {
                text = null; //008 name
            }
            else
            {
                text = filterElement.Name;
            }

            return (text);
        }

        /// <summary>
        /// Icons follow the same cases as the names; folders holding only WAV files get the
        /// music-folder icon, and anything unmatched keeps ALL.
        /// </summary>
        private IconTreeViewItem.ICON_MODE _GetTreeNodeIcon(IC3SUtilFilterElement filterElement)
        {
            IconTreeViewItem.ICON_MODE mode = IconTreeViewItem.ICON_MODE.ALL;

            if (filterElement.UtilFilterType == C3SUtilNameSpace.C3SUtilFilterType.c3sutil_FILTER_BY_CAPTURE_DATE)
            {
                if (filterElement.DateTimeLevel == 1)
                {
                    mode = IconTreeViewItem.ICON_MODE.YEAR;
                }
                else if (filterElement.DateTimeLevel == 2)
                {
                    mode = IconTreeViewItem.ICON_MODE.MONTH;
                }
                else if (filterElement.DateTimeLevel == 3)
                {
                    mode = IconTreeViewItem.ICON_MODE.DAY;
                }
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.c3sutil_FILTER_BY_FOLDER)
            {
                if (filterElement.IsWavOnly)
                {
                    mode = IconTreeViewItem.ICON_MODE.REALMUSICFOLDER;
                }
                else
                {
                    mode = IconTreeViewItem.ICON_MODE.REALFOLDER;
                }
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.c3sutil_FILTER_BY_PLAY_CAMERA)
            {
                // これはありえない……はず。
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.c3sutil_FILTER_BY_FILE_FORMAT_TYPE)
            {
                switch (filterElement.FileFormat)
                {
                    case C3SUtilFileFormat.c3sutil_IMAGE_JPEG:
                        {
                            mode = IconTreeViewItem.ICON_MODE.IMAGE;
                            break;
                        }
                    case C3SUtilFileFormat.c3sutil_IMAGE_RAW:
                        {
                            mode = IconTreeViewItem.ICON_MODE.IMAGE;
                            break;
                        }
                    case C3SUtilFileFormat.c3sutil_MOVIE:
                        {
                            mode = IconTreeViewItem.ICON_MODE.MOVIE;
                            break;
                        }
                    case C3SUtilFileFormat.c3sutil_SOUND:
                        {
                            mode = IconTreeViewItem.ICON_MODE.SOUND;
                            break;
                        }
                    default:
                        {
                            //ありえない
                            break;
                        }
                }
            }

            return (mode);
        }

        /// <summary>
        /// Recounts every matching root together with all its descendants, the root included.
        /// </summary>
        private void _UpdateSetCount_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new voidDispatcher_rootNodeType(_UpdateSetCount_VFolder), rootNodeType);

                return;
            }

            int i;
            for (i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem treeItem = m_vTreeView.Items[i] as IconTreeViewItem;

                if (0 != ((ushort)treeItem.m_rootNodeType & (ushort)rootNodeType))
                {
                    _UpdateCount2TreeItem(ref treeItem);
                }
            }

            return;
        }

        /// <summary>
        /// For matching roots, the all-images root is recounted with its subtree, while other roots
        /// have only their descendants recounted and keep no count of their own.
        /// </summary>
        private void _SetCount_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new voidDispatcher_rootNodeType(_SetCount_VFolder), rootNodeType);

                return;
            }

            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            for (int i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem treeItem = m_vTreeView.Items[i] as IconTreeViewItem;

                if (0 != ((ushort)treeItem.m_rootNodeType & (ushort)rootNodeType))
                {
                    if (0 != ((ushort)treeItem.m_rootNodeType & (ushort)IconTreeViewItem.RootNodeType.AllImage))
                    {
                        // 全撮影枚数のツリーの場合は、常に更新
                        _UpdateCount2TreeItem(ref treeItem);
                    }
                    else
                    {
                        for (int j = 0; j < treeItem.Items.Count; j++)
                        {
                            IconTreeViewItem subTreeItem = treeItem.Items[j] as IconTreeViewItem;
                            _UpdateCount2TreeItem(ref subTreeItem);
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Sets this node's count, then recurses into every child.
        /// </summary>
        private void _UpdateCount2TreeItem(ref IconTreeViewItem treeItem)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            _SetCount2TreeItem(ref treeItem);

            for (int i = 0; i < treeItem.Items.Count; i++)
            {
                IconTreeViewItem subTreeItem = treeItem.Items[i] as IconTreeViewItem;
                _UpdateCount2TreeItem(ref subTreeItem);
            }

            return;
        }

        /// <summary>
        /// Nodes without a filter element, such as the all-images root, and failed queries keep
        /// their previous count.
        /// </summary>
        private void _SetCount2TreeItem(ref IconTreeViewItem treeItem)
        {
            int count = 0;
            if (null == treeItem)
            {
                return;
            }

            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            C3SUtilNameSpace.IC3SUtilFilterElement filterElement = treeItem.m_object as C3SUtilNameSpace.IC3SUtilFilterElement;
            if (null == filterElement)
            {
                return;
            }

            UIError error = carpManager.GetGroupCount4FilterElement(filterElement, out count);
            if (error.IsError)
            {
                return;
            }

            treeItem.SetCount(count);

            return;
        }

        /// <summary>
        /// The all-images root always stays enabled; other matching roots are enabled only when
        /// they have children.
        /// </summary>
        private void _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new voidDispatcher_rootNodeType(_MaintenanceRootItem_VFolder), rootNodeType);

                return;
            }

            int i;
            for (i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem treeItem = m_vTreeView.Items[i] as IconTreeViewItem;

                if (0 != ((ushort)treeItem.m_rootNodeType & (ushort)rootNodeType))
                {

                    if (0 != ((ushort)treeItem.m_rootNodeType & (ushort)IconTreeViewItem.RootNodeType.AllImage))
                    {
                        // 全撮影枚数のツリーの場合は、常に押せるようにする。
                        treeItem.IsEnabled = true;
                    }
                    else if (0 == treeItem.Items.Count)
                    {
                        treeItem.IsEnabled = false;
                    }
                    else
                    {
                        treeItem.IsEnabled = true;
                    }
                }
            }
            return;
        }
        #endregion

        /// <summary>
        /// Used after rotation and import: refreshes the all-images total and the counts of every
        /// root group.
        /// </summary>
        private void _MaintenanceSetCount_VFolder()
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            m_allImage_treeItem.SetCount(carpManager.GetTotalGroupCount());
            _SetCount_VFolder(IconTreeViewItem.RootNodeType.NonWait);
            _SetCount_VFolder(IconTreeViewItem.RootNodeType.Untrans);
            _SetCount_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);

            return;
        }

        /// <summary>
        /// Moves the active flag to the selected node and rebuilds the view for it. Roots for all
        /// images or transfer state list their media like ordinary nodes; other roots show their
        /// children as bundles in list mode and, in preview modes, empty the strip only when
        /// m_deleteFlag is set. In full screen nothing is rebuilt.
        /// </summary>
        private void _treeItem_ItemSelected(object sender, EventArgs e)
        {
            if (null != m_actTreeNode)
            {
                m_actTreeNode.m_activeNodeFlag = false;
            }

            m_actTreeNode = sender as IconTreeViewItem;
            m_actTreeNode.m_activeNodeFlag = true;

            C3SUtilNameSpace.IC3SUtilFilterElement filterElement = m_actTreeNode.m_object as C3SUtilNameSpace.IC3SUtilFilterElement;

            if (0 != ((ushort)m_actTreeNode.m_rootNodeType & (ushort)IconTreeViewItem.RootNodeType.Root))
            {
                if ((0 != ((ushort)m_actTreeNode.m_rootNodeType &
                        (ushort)(IconTreeViewItem.RootNodeType.AllImage | IconTreeViewItem.RootNodeType.NonWait)))
                 || (0 != ((ushort)m_actTreeNode.m_rootNodeType &
                        (ushort)(IconTreeViewItem.RootNodeType.Untrans | IconTreeViewItem.RootNodeType.Transfered))))
                {
                    if (PreviewMode.Preview == m_previewMode
                     || PreviewMode.ExifPreview == m_previewMode)
                    {
                        _updateMicroView(true);
                        return;
                    }

                    if (PreviewMode.ThumbViewer == m_previewMode)
                    {
                        _updateView();
                        return;
                    }
                }
                else if (PreviewMode.Preview == m_previewMode
                      || PreviewMode.ExifPreview == m_previewMode)
                {
                    if (m_deleteFlag)
                    {
                        m_microThmViewer_Ctrl.SetThumbCount(0);
                        m_microThmViewer_Ctrl.InvalidateView();
                        UpdateActionButtonStatus();
                        UpdateHeaderControlStatus();
                        return;
                    }
                }
                else if (PreviewMode.ThumbViewer == m_previewMode)
                {
                    _updateViewByBundle(m_actTreeNode);
                    return;
                }
            }
            else
            {
                if (PreviewMode.Preview == m_previewMode
                 || PreviewMode.ExifPreview == m_previewMode)
                {
                    _updateMicroView(true);
                    return;
                }
                else
                {
                    if (PreviewMode.ThumbViewer == m_previewMode)
                    {
                        _updateView();
                    }
                }
            }

            return;
        }

        // 追加機能 [x] [x] 回転ボタンクリック
        // Expression Blend非対応
        private void v_RotationRightButton_Click(Object sender, RoutedEventArgs e)
        {
            // Ignored with an empty selection; playback is stopped before rotating.
            // SelectIndexList supplies the list or strip selection according to the mode.
            if (0 >= SelectIndexList.Count)
            {
                return;
            }

            m_previewController.StopMDPPlayer();

            _RotationRightAction(SelectIndexList);

            return;
        }

        /// <summary>
        /// Refuses more than MAX_ACTIN_COUNT items with an error dialog; with any protected item it
        /// asks for confirmation, worded for one item or several, and stops on No. The rotation
        /// itself is requested through ActionEvent, whose handler receives the completion callback;
        /// with no subscriber nothing happens.
        /// </summary>
        private void _RotationRightAction(List<int> indexList)
        {
            if (indexList.Count > MAX_ACTIN_COUNT)
            {
                MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_RotateMaxImages_str",
                                        ErrConfirmManager.IconModeType.Error,
                                        ErrConfirmManager.ButtonModeType.OK);
                return;
            }

            bool isProtectIndex = _CheckProtectIndexList(indexList);
            if (isProtectIndex)
            {
                bool ret = false;

                if (indexList.Count == 1)
                {
                    ret = MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_RotateProtectOne_str",
                                            ErrConfirmManager.IconModeType.Warning,
                                            ErrConfirmManager.ButtonModeType.YesNo);
                }
                else
                {
                    ret = MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_RotateProtectSomeImages_str",
                                            ErrConfirmManager.IconModeType.Warning,
                                            ErrConfirmManager.ButtonModeType.YesNo);
                }

                if (!ret)
                {
                    return;
                }
            }

            ActionComplete action_Complete = new ActionComplete(_RotateAngle_Right_Complete);
            if (null != ActionEvent)
            {
                ActionEvent(this, ActionType.RotateAngle_Right, action_Complete);
            }

            return;
        }

        /// <summary>
        /// Runs on the UI thread; obj is expected to be the list of rotated indices, and a null or
        /// empty list ends here. List mode redraws, then rotates the chosen thumbnails; preview
        /// rotates strip items and, for exactly one item, the preview image as well before
        /// refreshing its info. Tree counts and card info update last, but a multi-item preview
        /// rotation returns before them.
        /// </summary>
        private void _RotateAngle_Right_Complete(object obj)
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherObj(_RotateAngle_Right_Complete),
                    obj);

                return;
            }

            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            List<int> indexList = obj as List<int>;
            if (null == indexList)
            {
                return;
            }
            if (0 == indexList.Count)
            {
                return;
            }

            if (PreviewMode.ThumbViewer == m_previewMode)
            {
                this.m_thmViewer_Ctrl.UpdateViewWithoutRotate();
                this.m_thmViewer_Ctrl.RightRotateBySelected(indexList);
            }
            else if (PreviewMode.Preview == m_previewMode)
            {
                this.m_microThmViewer_Ctrl.RightRotateBySelected(indexList);

                if (1 != indexList.Count)
                {
                    return;
                }
                int index = indexList[0];
                FileKindType type = carpManager.GetDispType(index);
                if (FileKindType.Movie == type)
                {
                    // The player gets its angle before RotateRightPreview stores the new one, so
                    // both start from the same current angle; in the other order the player would
                    // be turned 90 degrees too far.
                    m_previewController.RotateMDPPlayer(GetRotatePreviewAngle(ROTATE.RIGHT));
                }
                RotateRightPreview();
                m_previewController.UpdatePreviewInfo(index);
            }

            _MaintenanceSetCount_VFolder();
            _UpdateSmallCamInfo();

            return;
        }

        // Expression Blend非対応
        private void v_RotationLeftButton_Click(Object sender, RoutedEventArgs e)
        {
            // Same flow as the right-rotation button, with the left-rotation request.
            if (0 >= SelectIndexList.Count)
            {
                return;
            }

            m_previewController.StopMDPPlayer();

            _RotationLeftAction(SelectIndexList);

            return;
        }

        /// <summary>
        /// Same limits and protection prompt as _RotationRightAction, requesting RotateAngle_Left.
        /// </summary>
        private void _RotationLeftAction(List<int> indexList)
        {
            // 20130201 GUI.085 start
            if (indexList.Count > MAX_ACTIN_COUNT)
            {
                MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_RotateMaxImages_str",
                                        ErrConfirmManager.IconModeType.Error,
                                        ErrConfirmManager.ButtonModeType.OK);
                return;
            }
            // 20130201 GUI.085 end

            bool isProtectIndex = _CheckProtectIndexList(indexList);
            if (isProtectIndex)
            {
                bool ret = false;

                if (indexList.Count == 1)
                {
                    ret = MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_RotateProtectOne_str",
                                        ErrConfirmManager.IconModeType.Warning,
                                        ErrConfirmManager.ButtonModeType.YesNo);
                }
                else
                {
                    ret = MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_RotateProtectSomeImages_str",
                                        ErrConfirmManager.IconModeType.Warning,
                                        ErrConfirmManager.ButtonModeType.YesNo);
                }

                if (!ret)
                {
                    return;
                }
            }

            ActionComplete action_Complete = new ActionComplete(_RotateAngle_Left_Complete);
            if (null != ActionEvent)
            {
                ActionEvent(this, ActionType.RotateAngle_Left, action_Complete);
            }

            return;
        }

        /// <summary>
        /// Same flow as _RotateAngle_Right_Complete, rotating left.
        /// </summary>
        private void _RotateAngle_Left_Complete(object obj)
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherObj(_RotateAngle_Left_Complete),
                    obj);

                return;
            }

            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            List<int> indexList = obj as List<int>;
            if (null == indexList)
            {
                return;
            }
            if (0 == indexList.Count)
            {
                return;
            }

            if (PreviewMode.ThumbViewer == m_previewMode)
            {
                this.m_thmViewer_Ctrl.UpdateViewWithoutRotate();
                this.m_thmViewer_Ctrl.LeftRotateBySelected(indexList);
            }
            else if (PreviewMode.Preview == m_previewMode)
            {
                this.m_microThmViewer_Ctrl.LeftRotateBySelected(indexList);

                if (1 != indexList.Count)
                {
                    return;
                }
                int index = indexList[0];
                FileKindType type = carpManager.GetDispType(index);
                if (FileKindType.Movie == type)
                {
                    m_previewController.RotateMDPPlayer(GetRotatePreviewAngle(ROTATE.LEFT));
                }
                RotateLeftPreview();
                m_previewController.UpdatePreviewInfo(index);
            }

            _MaintenanceSetCount_VFolder();
            _UpdateSmallCamInfo();

            return;
        }

        // 追加機能 [x] [x] 取込ボタンクリック
        // Expression Blend非対応
        private void v_NextStepActionButton_Click(Object sender, RoutedEventArgs e)
        {
            // Stops playback and asks the host, through ActionEvent, to import the selection, with
            // _TransActionComplete as the completion.
            m_previewController.StopMDPPlayer();

            if (null != ActionEvent)
            {
                ActionComplete action_Complete = new ActionComplete(_TransActionComplete);
                ActionEvent(this, ActionType.SelectTrans, action_Complete);
            }

            return;
        }

        // 再取得処理追加
        private void _TransActionComplete(object obj)
        {
            // Refreshes card info and tree counts, then the view for the current selection. In the
            // untransferred root the list is rebuilt so imported items leave it, with focus moved
            // to the item after the old focus; elsewhere the list redraws, or in preview modes the
            // info of a single selected item is updated.
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherObj(_TransActionComplete), obj);

                return;
            }

            _UpdateSmallCamInfo();
            _MaintenanceSetCount_VFolder();

            List<int> indexList = SelectIndexList;
            if (null == indexList)
            {
                return;
            }
            if (0 == indexList.Count)
            {
                return;
            }

            indexList.Sort();

            const ushort UNTRANS_ROOT =
                (ushort)(IconTreeViewItem.RootNodeType.Untrans | IconTreeViewItem.RootNodeType.Transfered);

            if ((null != m_actTreeNode)
             && (UNTRANS_ROOT == ((ushort)m_actTreeNode.m_rootNodeType & UNTRANS_ROOT)))
            {
                CarpManager carpManager = MainWindow_Controller.m_carpManager;
                // Counts selected items at or before the focus that are now transferred. Example:
                // focus 5 and selection 2, 5, 8 all imported gives 2, so m_resetFocus is 4, which
                // after items 2 and 5 leave the list is the old item 6.
                int focusIndex = FocusIndex;
                int preTransedCount = 0;
                int i;
                for (i = 0; i < indexList.Count; i++)
                {
                    if (focusIndex < indexList[i])
                    {
                        break;
                    }

                    if (false == carpManager.IsUnTransfer(indexList[i]))
                    {
                        preTransedCount++;
                    }
                }

                m_resetFocus = focusIndex + 1 - preTransedCount;
                _treeItem_ItemSelected(m_actTreeNode, null);
            }
            else if (PreviewMode.ThumbViewer == m_previewMode)
            {
                this.m_thmViewer_Ctrl.UpdateView();
            }
            else if (PreviewMode.Preview == m_previewMode)
            {
                if (1 != indexList.Count)
                {
                    return;
                }
                int index = indexList[0];
                m_previewController.UpdatePreviewInfo(index);
            }
            else if (PreviewMode.ExifPreview == m_previewMode)
            {
                if (1 != indexList.Count)
                {
                    return;
                }
                int index = indexList[0];
                m_previewController.UpdatePreviewInfo(index);
            }
        }

        // Expression Blend非対応
        private void v_ClearActionButton_Click(Object sender, RoutedEventArgs e)
        {
            // Acts on the list controller only, then recomputes both button groups.
            m_thmViewer_Ctrl.ClearSelectIndex();
            UpdateActionButtonStatus();
            UpdateHeaderControlStatus();
        }

        // Expression Blend非対応
        private void v_AllSelectActionButton_Click(Object sender, RoutedEventArgs e)
        {
            // Selects every list item, then recomputes both button groups.
            m_thmViewer_Ctrl.SetAllSelectIndex();
            UpdateActionButtonStatus();
            UpdateHeaderControlStatus();
        }

        /// <summary>
        /// Returns true as soon as one index is protected and false for an empty list.
        /// </summary>
        private bool _CheckProtectIndexList(List<int> indexList)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            bool ret = false;

            int i;
            for (i = 0; i < indexList.Count; i++)
            {
                if (carpManager.IsProtect(indexList[i]))
                {
                    ret = true;
                    return ret;
                }
            }

            return ret;
        }

        #region UIスレッドでPreviewController制御
        /// <summary>
        /// Cancels the preview on the UI thread; before _Loaded there is no controller and nothing
        /// to cancel.
        /// </summary>
        private void _StopPreviewCtrl()
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherCtrl(_StopPreviewCtrl));

                return;
            }

            if (null != m_previewController)
            {
                m_previewController.CancelDispImage();
            }
            return;
        }
        #endregion

        #region UIスレッドでWindowNormal制御
        /// <summary>
        /// Ignored while an earlier helper is still alive. The main window is disabled and a helper
        /// stops the preview worker and clears the stock, then finishes on the UI thread. The UI
        /// thread waits only until the helper has started, so the start event is not closed before
        /// the helper sets it, and it never waits for the worker, which may need the UI thread.
        /// </summary>
        private void v_ThumbnailListRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if ((null != m_actionThread) && (true == m_actionThread.IsAlive))
            {
                return;
            }

            m_previewMode = PreviewMode.ThumbViewer;

            UIEventDataWk uiEventData = new UIEventDataWk(sender, e);
            MainWindow_Controller.SetEnabledMainWindow(false);

            m_wait4UIEventAsyncStart = new ManualResetEvent(false);

            const int STACK_SIZE = 0x20000;
            m_actionThread = new Thread(new ParameterizedThreadStart(_async_v_ThumbnailListRadioButton_Checked), STACK_SIZE);
            m_actionThread.Start(uiEventData);

            m_wait4UIEventAsyncStart.WaitOne();
            m_wait4UIEventAsyncStart.Close();
            m_wait4UIEventAsyncStart = null;
        }

        /// <summary>
        /// _uiSync_v_ThumbnailListRadioButton_Checked
        /// </summary>
        /// <param name="obj"></param>
        private void _async_v_ThumbnailListRadioButton_Checked(object obj)
        {
            // Signals first because the UI thread closes this event right after the signal;
            // stopping the worker and clearing the stock then happen off the UI thread.
            m_wait4UIEventAsyncStart.Set();
            _End_Sakiyomi_Thread();

            _ClearStockPrevDataWk();

            _uiSync_v_ThumbnailListRadioButton_Checked(obj);
        }

        /// <summary>
        /// _uiSync_v_ThumbnailListRadioButton_Checked
        /// </summary>
        /// <param name="obj"></param>
        private void _uiSync_v_ThumbnailListRadioButton_Checked(object obj)
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherObj(_uiSync_v_ThumbnailListRadioButton_Checked),
                    obj);

                return;
            }

            // The first pass only rewrites the slider value; later passes also restore the range
            // saved when preview or full screen was entered. After start-up the active tree node
            // is reselected to rebuild the list, and the strip's first selected item becomes the
            // list selection.
            m_previewController.ChangePreviewMode(m_previewMode);
            // スライダーの設定を編集
            if (false == m_isInitSlider)
            {
                m_slider.Value = 0;
                m_slider.Value = m_bkSliderValue;
                m_isInitSlider = true;
            }
            else
            {
                m_slider.Minimum = m_bkSliderMinimum;
                m_slider.Maximum = m_bkSliderMaximum;
                m_slider.Value = m_bkSliderValue;
            }

            if (false == m_initializeFlag)
            {
                _treeItem_ItemSelected(m_actTreeNode, null);

                // プレビューで選択されていたアイテムにフォーカスを当てる
                if (0 < m_microThmViewer_Ctrl.SelectIndexList.Count)
                {
                    m_thmViewer_Ctrl.IsAnimation = false;
                    m_thmViewer_Ctrl.SetSelectIndex(m_microThmViewer_Ctrl.SelectIndexList[0]);
                    m_thmViewer_Ctrl.IsAnimation = true;
                }
            }

            this.m_showThumbnailStoryboard = this.FindResource("v2110_showThumbnail_Storyboard") as Storyboard;
            Storyboard hidePreview_Storyboard = this.FindResource("v2110_hidePreview_Storyboard") as Storyboard;
            // The show storyboard's completion clears m_initializeFlag on the first run and
            // refocuses the list on later runs.
            if ((null != m_showThumbnailStoryboard) && (null != hidePreview_Storyboard))
            {
                this.m_showThumbnailStoryboard.Completed += new EventHandler(m_showThumbnailStoryboard_Completed);
                this.m_showThumbnailStoryboard.Begin(this);
                hidePreview_Storyboard.Begin((FrameworkElement)this);
            }
            this.v_ThumbnailListRadioButton.IsChecked = true;

            m_previewController.CancelDispImage();

            UpdateActionButtonStatus();

            UpdateHeaderControlStatus();
            // Re-enables the window that v_ThumbnailListRadioButton_Checked disabled.
            MainWindow_Controller.SetEnabledMainWindow(true);

            return;
        }

        /// <summary>
        /// Unsubscribes itself so each start of the shared storyboard fires this only once.
        /// </summary>
        private void m_showThumbnailStoryboard_Completed(object sender, EventArgs e)
        {
            this.m_showThumbnailStoryboard.Completed -= m_showThumbnailStoryboard_Completed;

            if (m_initializeFlag)
            {
                m_initializeFlag = false;
            }
            else
            {
                v_ThumbViewer.Focus();
            }

            return;
        }

        private void v_PreviewRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Keeps the previous mode so _ShowPreview knows whether it is coming from the list.
            m_oldPreviewMode = m_previewMode;

            m_previewMode = PreviewMode.Preview;

            _ShowPreview();

            return;
        }

        private void _ShowPreview()
        {
            // From list mode the slider state is saved, the strip is rebuilt with a cleared stock
            // and the list's first selected item is selected there; from full screen the existing
            // strip is kept.
            if (PreviewMode.ThumbViewer == m_oldPreviewMode)
            {
                m_bkSliderMinimum = m_slider.Minimum;
                m_bkSliderMaximum = m_slider.Maximum;
                m_bkSliderValue = m_slider.Value;

                _updateMicroView(true);
                if (0 < m_thmViewer_Ctrl.SelectIndexList.Count)
                {
                    m_microThmViewer_Ctrl.SetSelectIndex(m_thmViewer_Ctrl.SelectIndexList[0]);
                }
            }
            m_previewController.ChangePreviewMode(m_previewMode);

            v_ExifPane.Visibility = System.Windows.Visibility.Hidden;
            this.m_showPreviewStoryboard = this.FindResource("v2110_showPreview_Storyboard") as Storyboard;
            Storyboard hideThumbnail_Storyboard = this.FindResource("v2110_hideThumbnail_Storyboard") as Storyboard;
            if ((null != m_showPreviewStoryboard) && (null != hideThumbnail_Storyboard))
            {
                this.m_showPreviewStoryboard.Completed += new EventHandler(m_showPreviewStoryboard_Completed);
                this.m_showPreviewStoryboard.Begin(this);
                hideThumbnail_Storyboard.Begin((FrameworkElement)this);
            }
            this.v_PreviewRadioButton.IsChecked = true;

            // Buttons stay disabled while m_isPrevEx marks a pending preview.
            if (false == m_isPrevEx)
            {
                UpdateActionButtonStatus();
            }

            UpdateHeaderControlStatus();

            return;
        }

        void m_showPreviewStoryboard_Completed(object sender, EventArgs e)
        {
            this.m_showPreviewStoryboard.Completed -= m_showPreviewStoryboard_Completed;

            // Unsubscribes itself and moves focus to the strip so arrow keys step through items.
            this.v_PreviewThumbnailListBox.Focus();
        }

        private void v_MenuButton_Click(Object sender, RoutedEventArgs e)
        {
            // Same helper-thread pattern as the list-mode switch, but the helper disposes the
            // whole view before the host is notified.
            if ((null != m_actionThread) && (true == m_actionThread.IsAlive))
            {
                return;
            }

            UIEventDataWk uiEventData = new UIEventDataWk(sender, e);
            MainWindow_Controller.SetEnabledMainWindow(false);

            m_wait4UIEventAsyncStart = new ManualResetEvent(false);

            const int STACK_SIZE = 0x20000;
            m_actionThread = new Thread(new ParameterizedThreadStart(_async_v_MenuButton_Click), STACK_SIZE);
            m_actionThread.Start(uiEventData);

            m_wait4UIEventAsyncStart.WaitOne();
            m_wait4UIEventAsyncStart.Close();
            m_wait4UIEventAsyncStart = null;
        }

        private void _async_v_MenuButton_Click(object obj)
        {
            // Signals first for the same reason as the list-mode helper; Dispose stops the worker
            // off the UI thread.
            m_wait4UIEventAsyncStart.Set();
            Dispose();
            _uiSync_v_MenuButton_Click(obj);
        }

        private void _uiSync_v_MenuButton_Click(object obj)
        {
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new dispatcherObj(_uiSync_v_MenuButton_Click), obj);
                return;
            }

            // Raises SelectedMenuButton with the original event arguments and re-enables the main
            // window.
            UIEventDataWk uiEventData = obj as UIEventDataWk;

            if (null != SelectedMenuButton)
            {
                SelectedMenuButton(this, uiEventData.m_e);
            }

            MainWindow_Controller.SetEnabledMainWindow(true);

            return;
        }

        #endregion

        #region UIスレッドでWindowMaximize制御
        private void v_FullScreenRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Keeps the previous mode for _ShowFullScreen and Complete_UnMaxWindow, then notifies
            // the host after the full-screen layout starts.
            m_oldPreviewMode = m_previewMode;

            m_previewMode = PreviewMode.WindowMaximum;

            _ShowFullScreen();

            if (null != SelectedFullScreenButton)
            {
                SelectedFullScreenButton(this, e);
            }
        }

        /// <summary>
        /// Like _ShowPreview, it rebuilds the strip only when coming from the list. With index
        /// int.MinValue, meaning nothing selected, ChangeFullScreenButtonStatus disables previous
        /// and enables next whenever there are at least two items. _KeyDown is attached and
        /// keyboard focus taken so arrow keys and Escape reach this view.
        /// </summary>
        private void _ShowFullScreen()
        {
            if (PreviewMode.ThumbViewer == m_oldPreviewMode)
            {
                m_bkSliderMinimum = m_slider.Minimum;
                m_bkSliderMaximum = m_slider.Maximum;
                m_bkSliderValue = m_slider.Value;

                _updateMicroView(true);

                if (0 < m_thmViewer_Ctrl.SelectIndexList.Count)
                {
                    m_microThmViewer_Ctrl.SetSelectIndex(m_thmViewer_Ctrl.SelectIndexList[0]);
                }
            }

            m_previewController.ChangePreviewMode(m_previewMode);

            int index = int.MinValue;
            if (0 < m_microThmViewer_Ctrl.SelectIndexList.Count)
            {
                index = m_microThmViewer_Ctrl.SelectIndexList[0];
            }

            ChangeFullScreenButtonStatus(index, m_microThmViewer_Ctrl.TotalThumbCount);

            Storyboard storyboard
                = this.FindResource("v2110_changeFullScreenMode_Storyboard") as Storyboard;
            if (null != storyboard)
            {
                storyboard.Begin(this);
            }

            // ラジオボタン付け替え
            this.v_FullScreenRadioButton.IsChecked = true;

            if (0 < m_microThmViewer_Ctrl.SelectIndexList.Count)
            {
                BeginPreviewStoryboard(index);
            }

            this.Focusable = true;
            this.KeyDown += new KeyEventHandler(_KeyDown);
            Keyboard.Focus(this);
        }

        private void v_CloseFullScreenButton_Click(object sender, RoutedEventArgs e)
        {
            // Leaves full screen and then tells the host to restore the normal window.
            _CloseFullScreen();

            if (null != SelectedNormalScreenButton)
            {
                SelectedNormalScreenButton(this, e);
            }
        }

        /// <summary>
        /// Removing with a new delegate works because delegates for the same method and target
        /// compare equal, so repeated full-screen entries do not stack _KeyDown handlers.
        /// </summary>
        private void _CloseFullScreen()
        {
            InitViewFocus();

            Storyboard storyboard
                = this.FindResource("v2110_changeNormalScreenMode_Storyboard") as Storyboard;
            if (null != storyboard)
            {
                storyboard.Begin(this);
            }

            this.Focusable = false;
            this.KeyDown -= new KeyEventHandler(_KeyDown);
        }

        /// <summary>
        /// Returns to the mode active before full screen by checking its radio button; from preview
        /// the picture or movie layout restarts for the selected item. Any other earlier mode does
        /// nothing.
        /// </summary>
        public void Complete_UnMaxWindow()
        {
            switch (m_oldPreviewMode)
            {
                default:
                    {
                        return;
                    }
                case PreviewMode.ThumbViewer:
                    {
                        v_ThumbnailListRadioButton.IsChecked = true;
                        break;
                    }
                case PreviewMode.Preview:
                    {
                        v_PreviewRadioButton.IsChecked = true;
                        if (0 < m_microThmViewer_Ctrl.SelectIndexList.Count)
                        {
                            BeginPreviewStoryboard(m_microThmViewer_Ctrl.SelectIndexList[0]);
                        }
                        break;
                    }
            }
        }
        #endregion

        #region ビュー表示順切替え
        /// <summary>
        /// Checks exactly one item in the key group or in the direction group, leaving the other
        /// group untouched, then re-sorts and rebuilds the list.
        /// </summary>
        private void ChangeOrderViewButton(VIEW_ORDER viewOrder)
        {
            switch (viewOrder)
            {
                case VIEW_ORDER.PHOTOGRAPHDATE:

                    this.v_ViewButtonMenu_OrderPhotographDate.IsChecked = true;
                    this.v_ViewButtonMenu_OrderPlayCamera.IsChecked = false;
                    this.v_ViewButtonMenu_OrderPixel.IsChecked = false;
                    this.v_ViewButtonMenu_OrderImageType.IsChecked = false;

                    break;

                case VIEW_ORDER.PLAYCAMERA:

                    this.v_ViewButtonMenu_OrderPhotographDate.IsChecked = false;
                    this.v_ViewButtonMenu_OrderPlayCamera.IsChecked = true;
                    this.v_ViewButtonMenu_OrderPixel.IsChecked = false;
                    this.v_ViewButtonMenu_OrderImageType.IsChecked = false;

                    break;

                case VIEW_ORDER.PIXEL:

                    this.v_ViewButtonMenu_OrderPhotographDate.IsChecked = false;
                    this.v_ViewButtonMenu_OrderPlayCamera.IsChecked = false;
                    this.v_ViewButtonMenu_OrderPixel.IsChecked = true;
                    this.v_ViewButtonMenu_OrderImageType.IsChecked = false;

                    break;

                case VIEW_ORDER.IMAGETYPE:

                    this.v_ViewButtonMenu_OrderPhotographDate.IsChecked = false;
                    this.v_ViewButtonMenu_OrderPlayCamera.IsChecked = false;
                    this.v_ViewButtonMenu_OrderPixel.IsChecked = false;
                    this.v_ViewButtonMenu_OrderImageType.IsChecked = true;

                    break;

                case VIEW_ORDER.ASCENDING:

                    this.v_ViewButtonMenu_OrderAscending.IsChecked = true;
                    this.v_ViewButtonMenu_OrderDescending.IsChecked = false;

                    break;

                case VIEW_ORDER.DESCENDING:

                    this.v_ViewButtonMenu_OrderAscending.IsChecked = false;
                    this.v_ViewButtonMenu_OrderDescending.IsChecked = true;

                    break;
            }

            _SortKindChanged();

            return;
        }

        // Expression Blend非対応
        private void v_ViewButtonMenu_ThumbnailIcon_Check(object sender, RoutedEventArgs e)
        {
            // The event source is read as a MenuItem, as wired in the constructor, and its check
            // state toggles the list's thumbnail icons.
            bool check = (e.Source as MenuItem).IsChecked;
            m_thmViewer_Ctrl.SetVisibilityThumbIcon(check);

            return;
        }

        // Expression Blend非対応
        private void v_ViewButtonMenu_Detail_Check(object sender, RoutedEventArgs e)
        {
            // Same pattern, toggling the list's thumbnail info.
            bool check = (e.Source as MenuItem).IsChecked;
            m_thmViewer_Ctrl.SetVisibilityThumbInfo(check);

            return;
        }

        // Expression Blend非対応
        private void v_ViewButtonMenu_Partition_Check(object sender, RoutedEventArgs e)
        {
            // Checked shows the list by partition, unchecked as one plain list.
            bool check = (e.Source as MenuItem).IsChecked;
            if (check)
            {
                m_thmViewer_Ctrl.SetViewDisplayType(ViewType.Partition);
            }
            else
            {
                m_thmViewer_Ctrl.SetViewDisplayType(ViewType.Normal);
            }
            return;
        }
        #endregion

        #region 前後、ページング
        private void v_NextButton_Click(object sender, RoutedEventArgs e)
        {
            _NextFullScreen();

            return;
        }

        /// <summary>
        /// Moves the strip selection one step forward, doing nothing with no selection or at the
        /// last item. Example: item 4 of 5 selected gives index 5, which equals the count, so
        /// nothing changes.
        /// </summary>
        private void _NextFullScreen()
        {
            int index = int.MinValue;

            if (0 < m_microThmViewer_Ctrl.SelectIndexList.Count)
            {
                index = m_microThmViewer_Ctrl.SelectIndexList[0] + 1;
            }

            // 次へボタンを無効にしてないので。
            if ((int.MinValue == index)
             || (m_microThmViewer_Ctrl.TotalThumbCount <= index))
            {
                return;
            }

            m_microThmViewer_Ctrl.SetSelectIndex(index);
            ChangeFullScreenButtonStatus(index, m_microThmViewer_Ctrl.TotalThumbCount);

            return;
        }

        private void v_PreviewButton_Click(object sender, RoutedEventArgs e)
        {
            _PrevFullScreen();

            return;
        }

        /// <summary>
        /// Moves one step back; from item 0 the index becomes minus one and the step is skipped.
        /// </summary>
        private void _PrevFullScreen()
        {
            int index = int.MinValue;

            if (0 < m_microThmViewer_Ctrl.SelectIndexList.Count)
            {
                index = m_microThmViewer_Ctrl.SelectIndexList[0] - 1;
            }

            // 前へボタンを無効にしてないので。
            if ((int.MinValue == index)
             || (0 > index))
            {
                return;
            }

            m_microThmViewer_Ctrl.SetSelectIndex(index);
            ChangeFullScreenButtonStatus(index, m_microThmViewer_Ctrl.TotalThumbCount);

            return;
        }
        #endregion

        /// <summary>
        /// Example with 5 items: index 0 disables previous and enables next, index 4 enables
        /// previous and disables next, index 2 enables both. With fewer than two items both are
        /// disabled.
        /// </summary>
        private void ChangeFullScreenButtonStatus(int index, int count)
        {
            if (1 >= count)
            {
                this.v_PreviewButton.IsEnabled = false;
                this.v_NextButton.IsEnabled = false;

                return;
            }

            if (0 >= index)
            {
                this.v_PreviewButton.IsEnabled = false;
            }
            else
            {
                this.v_PreviewButton.IsEnabled = true;
            }

            if (index >= (count - 1))
            {
                this.v_NextButton.IsEnabled = false;
            }
            else
            {
                this.v_NextButton.IsEnabled = true;
            }

            return;
        }

        /// <summary>
        /// List mode disables everything for bundle view or an empty list, rotation on a locked
        /// card, and rotation and import with no selection. Preview mode never enables select all
        /// or clear, and disables rotation and import while zoomed or with nothing selected. EXIF
        /// preview disables everything; other modes enable all.
        /// </summary>
        private void UpdateActionButtonStatus()
        {
            bool isRotation = true;
            bool isSelectTrans = true;
            bool isSelectAll = true;
            bool isSelectClear = true;
            bool isTrans = true;		//取込ボタンの状態

            // インデックス情報取り出し
            switch (m_previewMode)
            {
                default:
                    {
                        break;
                    }
                case PreviewMode.ThumbViewer:
                    {
                        if (m_isBundleView)
                        {
                            isRotation = false;
                            isSelectTrans = false;
                            isSelectAll = false;
                            isSelectClear = false;
                            isTrans = false;
                        }
                        else if (0 >= m_thmViewer_Ctrl.TotalThumbCount)
                        {
                            isRotation = false;
                            isSelectTrans = false;
                            isSelectAll = false;
                            isSelectClear = false;
                            isTrans = false;
                        }
                        else
                        {
                            if (this.v_SmallCameraInfoPane.MemoryCardState == SmallCameraInfoPane.CardState.Lock)
                            {
                                isRotation = false;
                                isSelectTrans = false;
                            }

                            if (0 >= m_thmViewer_Ctrl.SelectIndexList.Count)
                            {
                                isRotation = false;
                                isSelectTrans = false;
                                isTrans = false;
                            }
                        }
                        break;
                    }
                case PreviewMode.Preview:
                    {
                        isSelectAll = false;
                        isSelectClear = false;

                        if (m_previewController.isZoom)
                        {
                            isRotation = false;
                            isSelectTrans = false;
                            isTrans = false;
                        }

                        if (this.v_SmallCameraInfoPane.MemoryCardState == SmallCameraInfoPane.CardState.Lock)
                        {
                            isRotation = false;
                            isSelectTrans = false;
                        }

                        if ((0 >= m_microThmViewer_Ctrl.TotalThumbCount)
                         || (0 >= m_microThmViewer_Ctrl.SelectIndexList.Count))
                        {
                            isRotation = false;
                            isSelectTrans = false;
                            isTrans = false;
                        }
                        break;
                    }
                case PreviewMode.ExifPreview:
                    {
                        isRotation = false;
                        isSelectTrans = false;
                        isSelectAll = false;
                        isSelectClear = false;
                        isTrans = false;
                        break;
                    }
            }

            // ボタン切替
            v_RotationLeftButton.IsEnabled = isRotation;
            // The right rotation button takes isSelectTrans and the left takes isRotation; every
            // branch clears both together, so the two buttons stay in step.
            v_RotationRightButton.IsEnabled = isSelectTrans;
            v_AllSelectActionButton.IsEnabled = isSelectAll;
            v_ClearActionButton.IsEnabled = isSelectClear;
            v_NextStepActionButton.IsEnabled = isTrans;		//取込
        }

        /// <summary>
        /// In list mode, the first pass into bundle view saves the slider and fixes it at 0.75, and
        /// leaving bundle view restores the saved value and clears the sentinel. Preview hides the
        /// zoom controls, EXIF preview only disables them. The mode radio buttons follow the
        /// transition checks.
        /// </summary>
        private void UpdateHeaderControlStatus()
        {
            bool isSizeControl = true;
            bool isViewControl = true;

            switch (m_previewMode)
            {
                default:
                    {
                        break;
                    }
                case PreviewMode.ThumbViewer:
                    {
                        if (m_isBundleView)
                        {
                            if (false == m_isBeforeBundle)
                            {
                                //007 初回のみ
                                m_isBeforeBundle = true;
                                //今のサムネイルの大きさを保存
                                this.m_bkSliderValueByBundle = this.v_ContentsZoomSlider.v_ZoomSlider.Value;
                                //合成画像はサムネイルの中間の大きさで固定
                                this.v_ContentsZoomSlider.v_ZoomSlider.Value = 0.75;
                            }

                            isSizeControl = false;
                            isViewControl = false;
                        }
                        else
                        {
                            if (double.MinValue != this.m_bkSliderValueByBundle)
                            {
                                //合成画像前のサムネイルの大きさを復活
                                this.v_ContentsZoomSlider.v_ZoomSlider.Value = this.m_bkSliderValueByBundle;
                                this.m_bkSliderValueByBundle = double.MinValue;
                            }

                            m_isBeforeBundle = false;
                        }
                        this.v_ContentsZoomSlider.Visibility = System.Windows.Visibility.Visible;
                        this.v_PreviewZoomSliderDownImage.Visibility = System.Windows.Visibility.Visible;
                        this.v_PreviewZoomSliderUpImage.Visibility = System.Windows.Visibility.Visible;
                        this.v_ChangeViewToggleButton.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                case PreviewMode.Preview:
                    {
                        this.v_ContentsZoomSlider.Visibility = System.Windows.Visibility.Hidden;
                        this.v_PreviewZoomSliderDownImage.Visibility = System.Windows.Visibility.Hidden;
                        this.v_PreviewZoomSliderUpImage.Visibility = System.Windows.Visibility.Hidden;
                        this.v_ChangeViewToggleButton.Visibility = System.Windows.Visibility.Hidden;
                        isViewControl = false;
                        break;
                    }
                case PreviewMode.ExifPreview:
                    {
                        isSizeControl = false;
                        isViewControl = false;
                        break;
                    }
            }

            // ボタン切替
            this.v_ContentsZoomSlider.IsEnabled = isSizeControl;
            this.v_ThumbnailListRadioButton.IsEnabled = _CheckThumbViewTrans();
            this.v_PreviewRadioButton.IsEnabled = _CheckPreviewTrans();
            this.v_FullScreenRadioButton.IsEnabled = _CheckFullScreenTrans();
            this.v_ViewButtonMenu.IsEnabled = isViewControl;
            this.v_ChangeViewToggleButton.IsEnabled = isViewControl;

            // Bundle view shows just the node name; otherwise the active item count follows it.
            // Example: a node named Folder with 25 active items shows Folder (25).
            if (m_isBundleView)
            {
                this.v_ImageListHeaderLabel.Content = m_actTreeNode.NodeName;
            }
            else
            {
                CarpManager carpManager = MainWindow_Controller.m_carpManager;
                this.v_ImageListHeaderLabel.Content = string.Format("{0} ({1})",
                                                            m_actTreeNode.NodeName,
                                                            carpManager.GetActiveGroupCount().ToString());
            }

            return;
        }

        /// <summary>
        /// The list mode is allowed unless bundles are shown or more than one item is selected.
        /// </summary>
        private bool _CheckThumbViewTrans()
        {
            if (m_isBundleView)
            {
                return (false);
            }

            if (1 < SelectIndexList.Count)
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Preview follows the same rule: no bundle view and at most one selected item.
        /// </summary>
        private bool _CheckPreviewTrans()
        {
            if (m_isBundleView)
            {
                return (false);
            }

            if (1 < SelectIndexList.Count)
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Full screen also needs at least one item in the active controller.
        /// </summary>
        private bool _CheckFullScreenTrans()
        {
            if (m_isBundleView)
            {
                return (false);
            }

            if (0 >= TotalThumbCount)
            {
                return (false);
            }

            if (1 < SelectIndexList.Count)
            {
                return (false);
            }

            return (true);
        }

        #region アニメーション
        /// <summary>
        /// Picks the picture or movie layout from the item's display type and sound-memo flag.
        /// </summary>
        private void BeginPreviewStoryboard(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            FileKindType type = carpManager.GetDispType(index);
            bool isMusic = carpManager.IsSoundMemo(index);
            BeginPreviewStoryboard(type, isMusic);
        }

        /// <summary>
        /// Still images without a sound memo use the picture layout; movies, sounds and stills with
        /// a memo use the movie layout, in the preview or full-screen variant by mode. List mode
        /// starts nothing.
        /// </summary>
        private void BeginPreviewStoryboard(FileKindType type, bool isSoundMemo)
        {
            Storyboard preview = null;

            switch (m_previewMode)
            {
                case PreviewMode.Preview:
                case PreviewMode.ExifPreview:
                    {
                        if ((type == FileKindType.Image) && (!isSoundMemo))
                        {
                            preview = this.FindResource("v2110_changePictureMode_Storyboard") as Storyboard;
                        }
                        else
                        {
                            preview = this.FindResource("v2110_changeMovieMode_Storyboard") as Storyboard;
                        }
                        break;
                    }
                case PreviewMode.WindowMaximum:
                    {
                        if ((type == FileKindType.Image) && (!isSoundMemo))
                        {
                            preview = this.FindResource("v1310_showFullScreenPictureMode_Storyboard") as Storyboard;
                        }
                        else
                        {
                            preview = this.FindResource("v1320_showFullScreenMovieMode_Storyboard") as Storyboard;
                        }
                        break;
                    }
            }

            if (null != preview)
            {
                preview.Begin(this);
            }
        }
        #endregion

        /// <summary>
        /// Mode_A hides rotation and the setting view, which also blocks preview and full screen
        /// from the list's double-click and menu; Mode_B hides only rotation. Other modes change
        /// nothing.
        /// </summary>
        private void LimitFunction()
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            switch (carpManager.AppliMode)
            {
                default:
                    {
                        break;
                    }
                case CarpManager.AppMode.Mode_A:
                    {
                        v_RotationLeftGrid.Visibility = System.Windows.Visibility.Hidden;
                        v_RotationRightGrid.Visibility = System.Windows.Visibility.Hidden;
                        v_ChangeSettingView.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    }
                case CarpManager.AppMode.Mode_B:
                    {
                        v_RotationLeftGrid.Visibility = System.Windows.Visibility.Hidden;
                        v_RotationRightGrid.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    }
            }
        }

        /// <summary>
        /// Unusable items are shown at 0 degrees, matching the unrotated error thumbnail.
        /// </summary>
        private PreviewData GetPreviewData(int index, BitmapImage bmpImg, Size imgSize)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            FileKindType type = carpManager.GetDispType(index);

            double angle = carpManager.CheckNoUseIndex(index) ? 0 : carpManager.GetRotateAngle(index);

            PreviewData previewData = new PreviewData(type);
            previewData.DispRotate = angle;
            previewData.DispData = bmpImg;
            previewData.DispSize = imgSize;

            return (previewData);
        }

        /// <summary>
        /// GetPreviewInfo
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private PreviewDataInfo GetPreviewInfo(int index)
        {
            // Same content as _PreviewDataInfoCB; this is the copy the worker passes to
            // UpdatePreview.
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            PreviewDataInfo previewInfo = new PreviewDataInfo();

            PreviewIconInfo iconInfo = new PreviewIconInfo(carpManager.GetFileKindType(index));
            iconInfo.isDPOF = carpManager.IsDpof(index);
            iconInfo.isMusic = carpManager.IsSoundMemo(index);
            iconInfo.isProtect = carpManager.IsProtect(index);
            iconInfo.isUntransfer = carpManager.IsUnTransfer(index);
            iconInfo.isStitch = carpManager.IsStitch(index);

            previewInfo.Name = carpManager.GetImageName(index);
            previewInfo.CaptureDate = carpManager.GetCaptureDate(index);
            previewInfo.IconInfo = iconInfo;

            return (previewInfo);
        }

        /// <summary>
        /// isMusic covers sound memos and sound files. High-speed movies get the ratio of capture
        /// rate to play rate, for example 240 over 30 gives 8; other items keep 0.
        /// </summary>
        private PreviewMDPData GetPreviewMDPData(int index, string path)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            bool isMovie = false;
            bool isMusic = false;
            double highSpeedRate = 0;

            isMovie = carpManager.IsHighSpeedMovie(index);

            if ((carpManager.IsSoundMemo(index)) || (FileKindType.Sound == carpManager.GetDispType(index)))
            {
                isMusic = true;
            }

            if (isMovie)
            {
                highSpeedRate = carpManager.GetCaptureRate(index) / carpManager.GetPlayRate(index);
            }

            PreviewMDPData mdpData = new PreviewMDPData(path,
                                                         isMusic,
                                                         isMovie,
                                                         highSpeedRate);

            return (mdpData);
        }

        // Expression Blend非対応
        private void UpdatePreview(int index, PreviewData previewData, PreviewDataInfo previewInfo)
        {
            // Runs on the UI thread; from the worker it is invoked through the dispatcher while
            // the worker waits. Results are dropped while m_isLockPrev is set. int.MinValue clears
            // the image at 0 degrees with the picture layout. The action buttons are enabled only
            // for still images without a sound memo; otherwise m_isPrevEx keeps them off until the
            // worker re-enables them.
            if (false == this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new voidDispatcher_UpdatePreview(UpdatePreview)
                , index, new object[] { previewData, previewInfo });

                return;
            }

            if (true == m_isLockPrev)
            {
                return;
            }

            if (int.MinValue == index)
            {
                RotatePreview(0, false);
                BeginPreviewStoryboard(FileKindType.Image, false);
                m_previewController.SetPreviewImage(null, new Size(0, 0));
            }
            else
            {
                m_previewController.UpdatePreviewInfo(previewInfo);
                m_previewController.UpdatePreviewData(previewData);
                RotatePreview(previewData.DispRotate, false);
                BeginPreviewStoryboard(previewData.DispType, previewInfo.IconInfo.isMusic);
                m_previewController.SetPreviewImage(previewData.DispData, previewData.DispSize);
            }

            if ((FileKindType.Image == previewData.DispType) && (!previewInfo.IconInfo.isMusic))
            {
                UpdateActionButtonStatus();
                m_isPrevEx = false;
            }
            else
            {
                DisableActionButton();
                m_isPrevEx = true;
            }

            return;
        }

        /// <summary>
        /// Mirrors the controller's play state on both play buttons.
        /// </summary>
        private void m_previewController_PlayButtonStatusChanged(bool flag)
        {
            ChangeMoviePlayButtonImage(flag);
        }

        /// <summary>
        /// A double-click on the player in preview mode returns to the list, like a double-click on
        /// the preview image.
        /// </summary>
        private void MDPPlayer_LButtonDoubleClick(object sender, EventArgs e)
        {
            if (PreviewMode.Preview == m_previewMode)
            {
                m_previewController.CancelDispImage();
                this.v_ThumbnailListRadioButton.IsChecked = true;
            }
        }


        private void v_ProgressDialogMDP_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click with the left button pressed counts; in preview mode it returns
            // to the list.
            if (MouseButtonState.Pressed != e.LeftButton)
            {
                return;
            }

            if (PreviewMode.Preview == m_previewMode)
            {
                m_previewController.CancelDispImage();
                this.v_ThumbnailListRadioButton.IsChecked = true;
            }
        }

        /// <summary>
        /// Checking the button on load raises Checked, which runs the first list-mode switch while
        /// m_initializeFlag is still true.
        /// </summary>
        private void v_ThumbnailListRadioButton_Loaded(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            radioButton.IsChecked = true;
        }

        /// <summary>
        /// exif情報一覧を登録する
        /// </summary>
        /// <param name="itemNameList">項目名</param>
        /// <param name="elementList">値</param>
        public void SetExifImageInfoList(List<string> itemNameList, List<string> elementList)
        {
            // Pairs names and values by position; elementList needs at least as many entries as
            // itemNameList.
            ExifInfoListData Wk = null;
            List<ExifInfoListData> WkList = new List<ExifInfoListData>();

            for (int n = 0; n < itemNameList.Count; n++)
            {
                Wk = new ExifInfoListData();
                Wk.ItemName = itemNameList[n];
                Wk.Element = elementList[n];
                WkList.Add(Wk);
            }
            this.v_ExifImageInfoListView.ItemsSource = WkList;
        }

        /// <summary>
        /// 大きな画像の幅、高さを変える
        /// </summary>
        /// <param name="imageWidth">幅</param>
        /// <param name="imageHeight">高さ</param>
        public void SetPreviewImageScale(double imageWidth, double imageHeight)
        {
            // Sets the preview image element's size directly, without changing the preview
            // controller's own size data.
            this.v_PreviewImage.Width = imageWidth;
            this.v_PreviewImage.Height = imageHeight;

            return;
        }

        /// <summary>
        /// While the host handles the settings event, the preview is locked and the strip focus
        /// handler runs with int.MinValue; afterwards the lock is lifted and the handler re-runs
        /// with the current focus index, so the preview is requested again.
        /// </summary>
        private void v_AboutButton_Click(object sender, RoutedEventArgs e)
        {
            m_previewController.CancelDispImage();

            if (null != SelectedShowSettingViewButton)
            {
                m_isLockPrev = true;
                _microThmViewer_Ctrl_ThumbEvent(int.MinValue, MicroThumbEventType.FocusChanged, null, null);
                SelectedShowSettingViewButton(this, e);
                m_isLockPrev = false;
                _microThmViewer_Ctrl_ThumbEvent(this.FocusIndex, MicroThumbEventType.FocusChanged, null, null);
            }
        }

        private void v_VersionInformationMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Same lock and re-request sequence as v_AboutButton_Click, around the version
            // information event.
            m_previewController.CancelDispImage();

            if (null != SelectedVersionInformationViewButton)
            {
                m_isLockPrev = true;
                _microThmViewer_Ctrl_ThumbEvent(int.MinValue, MicroThumbEventType.FocusChanged, null, null);
                SelectedVersionInformationViewButton(this, e);
                m_isLockPrev = false;
                _microThmViewer_Ctrl_ThumbEvent(this.FocusIndex, MicroThumbEventType.FocusChanged, null, null);
            }
        }

        private void v_HelpMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Help only notifies the host; the preview is left running.
            if (null != SelectedHelpViewButton)
            {
                SelectedHelpViewButton(this, e);
            }
        }

        private void v_ViewButtonMenu_OrderPhotographDate_Click(Object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.PHOTOGRAPHDATE);

            return;
        }

        private void v_ViewButtonMenu_OrderPlayCamera_Click(Object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.PLAYCAMERA);

            return;
        }

        private void v_ViewButtonMenu_OrderPixel_Click(Object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.PIXEL);

            return;
        }

        private void v_ViewButtonMenu_OrderImageType_Click(Object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.IMAGETYPE);

            return;
        }

        private void v_ViewButtonMenu_OrderAscending_Click(Object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.ASCENDING);

            return;
        }

        private void v_ViewButtonMenu_OrderDescending_Click(Object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.DESCENDING);

            return;
        }

        /// <summary>
        /// Each IsEnabledChanged handler swaps in the normal or the _mono icon and sizes the Image
        /// to the bitmap's pixel dimensions.
        /// </summary>
        private void v_RotationLeftButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image img = null;
            BitmapImage bmpImg = null;
            if (v_RotationLeftButton.IsEnabled)
            {
                bmpImg = this.FindResource("Action_RotateLeft") as BitmapImage;
            }
            else
            {
                bmpImg = this.FindResource("Action_RotateLeft_mono") as BitmapImage;
            }

            img = new Image();
            img.Source = bmpImg;
            img.Width = bmpImg.PixelWidth;
            img.Height = bmpImg.PixelHeight;

            v_RotationLeftButton.Content = img;
        }

        private void v_RotationRightButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same icon swap for the right rotation button.
            Image img = null;
            BitmapImage bmpImg = null;
            if (v_RotationRightButton.IsEnabled)
            {
                bmpImg = this.FindResource("Action_RotateRight") as BitmapImage;
            }
            else
            {
                bmpImg = this.FindResource("Action_RotateRight_mono") as BitmapImage;
            }

            img = new Image();
            img.Source = bmpImg;
            img.Width = bmpImg.PixelWidth;
            img.Height = bmpImg.PixelHeight;

            v_RotationRightButton.Content = img;
        }

        /// <summary>
        /// 戻るボタンの運搬
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_PreviewButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same icon swap for the previous button in full screen.
            Image img = null;
            BitmapImage bmpImg = null;
            if (v_PreviewButton.IsEnabled)
            {
                bmpImg = this.FindResource("Action_PrevImage") as BitmapImage;
            }
            else
            {
                bmpImg = this.FindResource("Action_PrevImage_mono") as BitmapImage;
            }

            img = new Image();
            img.Source = bmpImg;
            img.Width = bmpImg.PixelWidth;
            img.Height = bmpImg.PixelHeight;

            v_PreviewButton.Content = img;
        }

        /// <summary>
        /// 進むボタンの運搬
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_NextButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same icon swap for the next button in full screen.
            Image img = null;
            BitmapImage bmpImg = null;
            if (v_NextButton.IsEnabled)
            {
                bmpImg = this.FindResource("Action_NextImage") as BitmapImage;
            }
            else
            {
                bmpImg = this.FindResource("Action_NextImage_mono") as BitmapImage;
            }

            img = new Image();
            img.Source = bmpImg;
            img.Width = bmpImg.PixelWidth;
            img.Height = bmpImg.PixelHeight;

            v_NextButton.Content = img;
        }

        private void v_CloseFullScreenButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same icon swap for the full-screen close button.
            Image img = null;
            BitmapImage bmpImg = null;
            if (v_CloseFullScreenButton.IsEnabled)
            {
                bmpImg = this.FindResource("Action_Quit") as BitmapImage;
            }
            else
            {
                bmpImg = this.FindResource("Action_Quit_mono") as BitmapImage;
            }

            img = new Image();
            img.Source = bmpImg;
            img.Width = bmpImg.PixelWidth;
            img.Height = bmpImg.PixelHeight;

            v_CloseFullScreenButton.Content = img;
        }

        private void v_ChangePreviewExifToggleButton_Click(object sender, RoutedEventArgs e)
        {
        }

        #region Rotate
        /// <summary>
        /// 画像回転時の完了通知ハンドラ
        /// </summary>
        public event EventHandler CompletedRotatePreview;

        /// <summary>
        /// 選択画像を右回転する
        /// </summary>
        public void RotateRightPreview()
        {
            // The target angle is the current preview angle plus 90, animated.
            double angle = 0;

            angle = GetRotatePreviewAngle(ROTATE.RIGHT);

            RotatePreview(angle, true);
            return;
        }

        /// <summary>
        /// 選択画像を左回転する
        /// </summary>
        public void RotateLeftPreview()
        {
            // The target angle is the current preview angle minus 90, animated.
            double angle = 0;

            angle = GetRotatePreviewAngle(ROTATE.LEFT);

            RotatePreview(angle, true);
            return;
        }

        /// <summary>
        /// プレビューの回転角度を取得する
        /// </summary>
        /// <param name="rotate">回転方向</param>
        private double GetRotatePreviewAngle(ROTATE rotate)
        {
            // Adds or subtracts 90 without wrapping. Example: 270 turned right gives 360, and 0
            // turned left gives minus 90.
            double angle = 0;

            switch (rotate)
            {
                case ROTATE.RIGHT:
                    {
                        angle = m_previewController.previewRotateAngle + 90;
                        break;
                    }
                case ROTATE.LEFT:
                    {
                        angle = m_previewController.previewRotateAngle - 90;
                        break;
                    }
            }

            return angle;
        }

        /// <summary>
        /// プレビューの回転を行う
        /// </summary>
        /// <param name="angle">プレビューの回転角度</param>
        /// <param name="animationFlg">アニメーションを行うかのフラグ</param>
        public void RotatePreview(double angle, bool animationFlg)
        {
            // Picks the animated or instant storyboard, writes the target angle into its first key
            // frame and records it as the controller's current angle, which the next
            // GetRotatePreviewAngle builds on. Completed is subscribed for each run and removed
            // again in RotatePreview_Completed.
            DoubleKeyFrame doubleKey = null;
            if (animationFlg)
            {
                this.m_rotatePreviewStoryboard = this.FindResource("v2110_rotatePreview_Storyboard") as Storyboard;
                doubleKey = (this.m_rotatePreviewStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as DoubleKeyFrame;
            }
            else
            {
                this.m_rotatePreviewStoryboard = this.FindResource("v2110_rotatePreview_NoAnimation_Storyboard") as Storyboard;
                doubleKey = (this.m_rotatePreviewStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as DoubleKeyFrame;
            }

            if (null != m_rotatePreviewStoryboard)
            {
                m_previewController.previewRotateAngle = angle;
                doubleKey.Value = angle;
                m_rotatePreviewStoryboard.Completed += new EventHandler(RotatePreview_Completed);
                m_rotatePreviewStoryboard.Begin(this);
            }

            return;
        }

        /// <summary>
        /// 回転終了時のハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RotatePreview_Completed(object sender, EventArgs e)
        {
            // Unsubscribes from the storyboard that was last started, then notifies listeners that
            // the rotation finished.
            this.m_rotatePreviewStoryboard.Completed -= RotatePreview_Completed;
            if (null != CompletedRotatePreview)
            {
                CompletedRotatePreview(this, e);
            }

            return;
        }

        #endregion

        private void v_ChangeViewToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Null and false both hide the thumbnail info; only true shows it.
            bool? isChecked = v_ChangeViewToggleButton.IsChecked;
            if (isChecked == true && isChecked != null)
            {
                m_thmViewer_Ctrl.SetVisibilityThumbInfo(true);
            }
            else
            {
                m_thmViewer_Ctrl.SetVisibilityThumbInfo(false);
            }
        }

        /// <summary>
        /// ムービー再生ボタンの画像を切換え
        /// </summary>
        /// <param name="isPlayButton">再生ボタンを表示するか</param>
        public void ChangeMoviePlayButtonImage(bool isPlayButton)
        {
            // Two Image elements are built because a WPF element can have only one visual parent,
            // and the normal and full-screen play buttons each need one.
            Image img = null;
            Image img2 = null;
            BitmapImage bmpImg = null;
            ToolTip toolTip = null;
            if (isPlayButton)
            {
                bmpImg = this.FindResource("MovieIcon_Play") as BitmapImage;
                toolTip = this.FindResource("v1100_v_PlayButton_tooltip") as ToolTip;
            }
            else
            {
                bmpImg = this.FindResource("MovieIcon_Pause") as BitmapImage;
                toolTip = this.FindResource("v1100_v_PlayButtonPause_tooltip") as ToolTip;
            }

            img = new Image();
            img.Source = bmpImg;
            img.Width = bmpImg.PixelWidth;
            img.Height = bmpImg.PixelHeight;

            img2 = new Image();
            img2.Source = bmpImg;
            img2.Width = bmpImg.PixelWidth;
            img2.Height = bmpImg.PixelHeight;

            v_PlayButton.Content = img;
            v_FullScreenPlayButton.Content = img2;

            v_PlayButton.ToolTip = toolTip;
            v_FullScreenPlayButton.ToolTip = toolTip;
        }

        /// <summary>
        /// Unsubscribes itself so the initial focus is placed on the first focus only.
        /// </summary>
        private void V2110_ThumbnailView_GotFocus(object sender, RoutedEventArgs e)
        {
            this.GotFocus -= new RoutedEventHandler(V2110_ThumbnailView_GotFocus);
            InitViewFocus();
        }

        private void InitViewFocus()
        {
            // Makes the folder tree the focused element within the explorer pane.
            FocusManager.SetFocusedElement(this.v_ExplorerPane, this.v_ExplorerPane.v_ExplorerTreeView);
        }

        // Expression Blend非対応
        private void v_AllSelectActionButton_IsEnabledChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same icon swap for the select-all button.
            Image img = null;
            BitmapImage bmpImg = null;
            if (v_AllSelectActionButton.IsEnabled)
            {
                bmpImg = this.FindResource("Action_selectAllImage") as BitmapImage;
            }
            else
            {
                bmpImg = this.FindResource("Action_selectAllImage_mono") as BitmapImage;
            }

            img = new Image();
            img.Source = bmpImg;
            img.Width = bmpImg.PixelWidth;
            img.Height = bmpImg.PixelHeight;

            v_AllSelectActionButton.Content = img;
        }

        // Expression Blend非対応
        private void v_ClearActionButton_IsEnabledChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same icon swap for the clear button.
            Image img = null;
            BitmapImage bmpImg = null;
            if (v_ClearActionButton.IsEnabled)
            {
                bmpImg = this.FindResource("Action_setAllImageToClear") as BitmapImage;
            }
            else
            {
                bmpImg = this.FindResource("Action_setAllImageToClear_mono") as BitmapImage;
            }

            img = new Image();
            img.Source = bmpImg;
            img.Width = bmpImg.PixelWidth;
            img.Height = bmpImg.PixelHeight;

            v_ClearActionButton.Content = img;
        }

        // Expression Blend非対応
        private void v_NextStepActionButton_IsEnabledChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same icon swap for the import button.
            Image img = null;
            BitmapImage bmpImg = null;
            if (v_NextStepActionButton.IsEnabled)
            {
                bmpImg = this.FindResource("Action_NextNav_import") as BitmapImage;
            }
            else
            {
                bmpImg = this.FindResource("Action_NextNav_import_mono") as BitmapImage;
            }

            img = new Image();
            img.Source = bmpImg;
            img.Width = bmpImg.PixelWidth;
            img.Height = bmpImg.PixelHeight;

            v_NextStepActionButton.Content = img;
        }
    }
}
