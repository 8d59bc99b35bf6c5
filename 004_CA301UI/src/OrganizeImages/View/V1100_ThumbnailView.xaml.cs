/*
 * Runs a WPF control that browses the images held by MainWindow_Controller.m_carpManager in a
 * zoomable thumbnail grid, a bundle grid of group tiles, a preview pane with a strip of small
 * thumbnails, and a full-screen view. A tree of virtual folders built from filter elements decides
 * which items are shown, and each viewer pulls its tiles through index-based callbacks. Preview
 * requests go to one background thread. That thread keeps only the newest index, decodes display
 * bitmaps into a ten-entry cache, pushes results to the UI through Dispatcher.Invoke and then
 * stocks the neighbouring indices. Rotate, protect, delete and PC-to-camera requests go to the
 * parent through ActionEvent with a completion callback that refreshes counts and views. Handlers
 * that must stop the background thread first do so on a short-lived worker thread, so the UI
 * thread is free to serve the Dispatcher.Invoke calls while the join waits.
 */
using CA301UI.Common.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading;
using C3SUtilNameSpace;
using Marshal = System.Runtime.InteropServices.Marshal;

namespace CA301UI.OrganizeImages.View
{
    /// <summary>
    /// V1100_ThumbnailView.xaml の相互作用ロジック
    /// </summary>
    public partial class V1100_ThumbnailView : UserControl, IDisposable, IViewEx
    {
        #region ===== メニュー ボタン（v_MenuButton）====================

        /// <summary>
        /// 「View Setting（v_MenuButton）」ボタン選択時に発生するイベント
        /// </summary>
        public event EventHandler SelectedMenuButton;

        /// <summary>
        /// フルスクリーン表示に切り替えた時に発生するイベント
        /// </summary>
        public event EventHandler SelectedFullScreenButton;

        /// <summary>
        /// 通常画面に戻した時に発生するイベント
        /// </summary>
        public event EventHandler SelectedNormalScreenButton;

        #endregion


        #region ===== PCカメラ転送、保護、削除ボタン（v_xxxActionButton）=====

        /// <summary>
        /// 「PC→カメラ転送」ボタン選択時に発生するイベント
        /// </summary>
        public event EventHandler SelectedPCToCameraActionButton;


        /// <summary>
        /// 「Change Seeting」ボタン選択時に発生するイベント
        /// </summary>
        public event EventHandler SelectedShowSettingViewButton;

        /// <summary>
        /// 「バージョン情報」ボタン選択時に発生するイベント
        /// </summary>
        public event EventHandler SelectedVersionInformationViewButton;

        /// <summary>
        /// 「ヘルプ」ボタン選択時に発生するイベント
        /// </summary>
        public event EventHandler SelectedHelpViewButton;

        #endregion

        #region 親が実行するイベント

        /// <summary>
        /// Raised for rotate, protect or unprotect, delete and PC-to-camera, with an ActionType and
        /// an ActionComplete callback. The rotate and protect callbacks cast their argument to
        /// List&lt;int&gt; and return early when it is null or empty; the delete callback copies it
        /// and sorts it. All of them marshal to the UI thread before touching controls.
        /// </summary>
        public event ParentActionEvent ActionEvent;

        #endregion

        #region ===== スレッド用メンバ ==============================
        /// <summary>
        /// The single preview worker that runs _PrevEventThread. It is null when no worker is
        /// running. It is created in _Start_Sakiyomi_Thread and cleared in _End_Sakiyomi_Thread,
        /// and both of those run under m_asyncObj_Sakiyomi.
        /// </summary>
        private Thread m_prevEventThread;
        /// <summary>
        /// Start handshake. The worker sets it after clearing m_endThread4Prev, and the starter
        /// blocks on it and then closes it, so _Start_Sakiyomi_Thread returns only once the loop is
        /// running.
        /// </summary>
        private ManualResetEvent m_wait4ThreadStart;
        /// <summary>
        /// Wake signal for the worker. Each queued request sets it and so does shutdown. The worker
        /// resets it only while the queue is empty and then blocks on it.
        /// </summary>
        private ManualResetEvent m_wait4EventLoop;
        /// <summary>
        /// Set by every new request and by shutdown, and reset when the worker takes a request. The
        /// worker checks it between stages and also passes it to GetFilePath4MDP, so a newer index
        /// abandons the rest of the work for an older one.
        /// </summary>
        private ManualResetEvent m_cancel4EventLoop;
        /// <summary>
        /// Shutdown signal. The worker polls it with WaitOne(0) both before and after the blocking
        /// wait and leaves its loop when it is set.
        /// </summary>
        private ManualResetEvent m_endThread4Prev;
        #endregion



        #region --- Member # View制御用 --------

        /// <summary>
        /// 固定系データ
        /// </summary>
        private static readonly int MAX_ACTIN_COUNT = 100;
        /// <summary>
        /// Capacity of m_preDtWkList: once ten entries are held, _AddStockPrevDataWk disposes the
        /// oldest before appending. MAX_ACTIN_COUNT above caps rotate and protect requests, so
        /// selecting 101 items shows an error dialog and nothing is sent to the parent.
        /// </summary>
        private static readonly int MAX_STOCK_PREVIEDATA = 10;

        /// <summary>
        /// ViewObjCtrlにオブジェクト追加オプション用
        /// </summary>
        private static readonly bool IS_PUSH_SOUND_ONLY = true;

        /// <summary>
        /// ソートの種類
        /// </summary>
        private c3sutilSortKind m_sortKind = c3sutilSortKind.FILENAME_ASCEND;

        /// <summary>
        /// スライダーをIndexだけで評価するように格納する下限
        /// </summary>
        private double m_bkSliderMinimum = 0.5;
        /// <summary>
        /// スライダーをIndexだけで評価するように格納する上限
        /// </summary>
        private double m_bkSliderMaximum = 1.0;

        /// <summary>
        /// Styleを持つTreeViewItem
        /// </summary>
        private Style m_treeViewItemStyle;

        /// <summary>
        /// ThumbnailRenderDelegateクラス
        /// </summary>
        private ThumbViewer_Controller m_thmViewer_Ctrl;
        /// <summary>
        /// The bundle controller shows one tile per child tree node and the micro controller drives
        /// the small strip used in the preview and full-screen modes. Each controller is bound in
        /// the constructor to its own data and size callbacks.
        /// </summary>
        private BundleThumbViewer_Controller m_bundleThmViewer_Ctrl;
        private MicroThumbViewer_Controller m_microThmViewer_Ctrl;

        /// <summary>
        /// Sliderから数値を取ってくるためのやつ。
        /// </summary>
        private double m_bkSliderValue;

        /// <summary>
        /// "ContentsZoomSlider.xaml"の"Slider"
        /// </summary>
        private Slider m_slider;

        /// <summary>
        /// "ExplorerPane.xaml"の"ExplorerPane.xaml"
        /// </summary>
        private TreeView m_vTreeView;
        /// <summary>
        /// プレビューコントロール
        /// </summary>
        private PreviewController m_previewController = null;
        #endregion

        #region --- Member リアルタイム系データ --------
        /// <summary>
        /// 現在の動作モード
        /// </summary>
        private PreviewMode m_previewMode;

        /// <summary>
        /// 動作モードを切り替える前の前回の動作モード
        /// </summary>
        private PreviewMode m_oldPreviewMode;

        /// <summary>
        /// Bundle表示の中身のコレクション
        /// </summary>
        private ItemCollection m_bundleItemCollection;

        /// <summary>
        /// 選択しているツリービューのアイテム
        /// </summary>
        private IconTreeViewItem m_actTreeNode = null;
        /// <summary>
        /// 「すべての画像」なツリービューのアイテム
        /// </summary>
        private IconTreeViewItem m_allImage_treeItem = null;
        #endregion



        /// <summary>
        /// 初期化終了しているかどうか
        /// </summary>
        private bool m_initializeFlag = true;

        /// <summary>
        /// Index to select on the next _updateView or _updateMicroView call. int.MinValue means
        /// nothing is pending, and both methods restore it after use. _Delete_Complete stores the
        /// shifted focus here, while _PCToCameraActionComplete stores int.MaxValue, which always
        /// lies past the end and gets clamped.
        /// </summary>
        private int m_resetFocus = int.MinValue;

        /// <summary>
        /// Bundle表示中かどうか
        /// </summary>
        private bool m_isBundleView = false;

        /// <summary>
        /// Bundle直前の倍率
        /// </summary>
        private bool m_isBeforeBundle = false;
        /// <summary>
        /// Zoom value saved when UpdateHeaderControlStatus enters bundle view and forces the slider
        /// to 0.75. double.MinValue means nothing is saved. The m_isBeforeBundle flag above makes
        /// the save happen only once per stay in bundle view, so the forced 0.75 never overwrites
        /// the saved value.
        /// </summary>
        private double m_bkSliderValueByBundle = double.MinValue;

        /// <summary>
        /// PC→カメラ転送中かどうか
        /// </summary>
        private bool m_PcToCameraAction = false;

        /// <summary>
        /// Delete中かどうか
        /// </summary>
        private bool m_deleteAction = false;

        /// <summary>
        /// Delete中のスクロールバーのバリューを退避
        /// </summary>
        private double m_scroll_val = 0;
        /// <summary>
        /// 削除操作中かフラグ
        /// </summary>
        private bool m_deleteFlag = false;

        /// <summary>
        /// Guards m_prevIndexQueue between _PreviewDataCB on the caller's thread and the worker.
        /// </summary>
        private readonly object m_asyncObj_IndexQueue = new object();
        /// <summary>
        /// The worker reads only the last entry and then clears the list. For example, if requests
        /// 3, 4 and 5 arrive during one pass, only 5 is shown next.
        /// </summary>
        private List<int> m_prevIndexQueue = new List<int>();

        /// <summary>
        /// Serializes starting and stopping the worker with the queueing of requests, so a request
        /// is never queued against events that _End_Sakiyomi_Thread is closing.
        /// </summary>
        private readonly object m_asyncObj_Sakiyomi = new object();

        private readonly object m_asyncObj_StockList = new object();
        /// <summary>
        /// Preview cache ordered by use: the oldest entry sits at position 0 and the most recently
        /// requested one at the end.
        /// </summary>
        private List<PreviewDataWk> m_preDtWkList = new List<PreviewDataWk>(MAX_STOCK_PREVIEDATA);

        /// <summary>
        /// Handshake for the action workers. The UI thread blocks until the worker sets it and then
        /// closes it. Every starter first returns if m_actionThread is alive, so only one such
        /// worker exists at a time.
        /// </summary>
        private ManualResetEvent m_wait4UIEventAsyncStart;

        #region ===== 遷移効果用メンバ ==============================
        /// <summary>
        /// These storyboards are looked up from resources on each mode change. A Completed handler
        /// is added just before Begin and removed inside the handler, so each run notifies once.
        /// </summary>
        private Storyboard m_showThumbnailStoryboard = null;
        private Storyboard m_showPreviewStoryboard = null;
        private Storyboard m_rotatePreviewStoryboard = null;

        /// <summary>
        /// True while the preview shows a non-image item or a display change is still being
        /// processed. While it is set, SetActionButtonStatus, _updateMicroView and _ShowPreview
        /// leave the action buttons disabled.
        /// </summary>
        private bool m_isPrevEx = false;
        /// <summary>
        /// Set around the settings and version-information events. While it is true, UpdatePreview
        /// returns without touching the preview pane.
        /// </summary>
        private bool m_isLockPrev = false;

        /// <summary>
        /// The most recent action worker. The handlers that start one return at once while it is
        /// still alive, so a second click during a running action is ignored.
        /// </summary>
        private Thread m_actionThread = null;

        #endregion

        /// <summary>
        /// False until the thumbnail list is entered for the first time; the first entry restores
        /// the slider differently from later ones.
        /// </summary>
        private bool m_isInitSlider = false;

        /// <summary>
        /// Set once by Dispose under m_asyncObj_Dispose. _PreviewDataCB checks it under the same
        /// lock before starting a worker, so no worker is started after Dispose.
        /// </summary>
        private bool m_isDispose = false;

        private readonly object m_asyncObj_Dispose = new object();
        /// <summary>
        /// Held by the worker while it stocks neighbours and by _updateMicroView while it clears
        /// the cache and fetches partitions. As a result, the cache is not emptied in the middle of
        /// a neighbour stock.
        /// </summary>
        private readonly object m_asyncObj_IndexChange = new object();
        public V1100_ThumbnailView()
        {
            InitializeComponent();

            // ==== ViewSettings =======================================
            // イベント
            v_PCToCameraActionButton.Click += new RoutedEventHandler(v_PCToCameraActionButton_Click);
            // Button wiring only. The preview controller and the folder tree are built later, in
            // _Loaded.
            v_MyCategoryActionButton.Click += new RoutedEventHandler(v_MyCategoryActionButton_Click);
            v_CloseMyCategoryButton.Click += new RoutedEventHandler(v_CloseMyCategoryButton_Click);
            v_MenuButton.Click += new RoutedEventHandler(v_MenuButton_Click);
            v_ThumbnailListRadioButton.Checked += new RoutedEventHandler(v_ThumbnailListRadioButton_Checked);
            v_PreviewRadioButton.Checked += new RoutedEventHandler(v_PreviewRadioButton_Checked);
            v_FullScreenRadioButton.Checked += new RoutedEventHandler(v_FullScreenRadioButton_Checked);
            v_CloseFullScreenButton.Click += new RoutedEventHandler(v_CloseFullScreenButton_Click);
            v_NextButton.Click += new RoutedEventHandler(v_NextButton_Click);
            v_PreviewButton.Click += new RoutedEventHandler(v_PreviewButton_Click);

            v_MyCategoryPersonButton.Click += new RoutedEventHandler(v_MyCategoryPersonButton_Click);
            v_MyCategorySceneButton.Click += new RoutedEventHandler(v_MyCategorySceneButton_Click);
            v_MyCategoryEventButton.Click += new RoutedEventHandler(v_MyCategoryEventButton_Click);
            v_MyCategoryCategory1Button.Click += new RoutedEventHandler(v_MyCategoryCategory1Button_Click);
            v_MyCategoryCategory2Button.Click += new RoutedEventHandler(v_MyCategoryCategory2Button_Click);
            v_MyCategoryCategory3Button.Click += new RoutedEventHandler(v_MyCategoryCategory3Button_Click);
            v_MyCategoryWorkButton.Click += new RoutedEventHandler(v_MyCategoryWorkButton_Click);
            v_MyCategoryDeleteButton.Click += new RoutedEventHandler(v_MyCategoryDeleteButton_Click);

            v_ViewButtonMenu_OrderPhotographDate.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderPhotographDate_Click);
            v_ViewButtonMenu_OrderPlayCamera.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderPlayCamera_Click);
            v_ViewButtonMenu_OrderPixel.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderPixel_Click);
            v_ViewButtonMenu_OrderImageType.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderImageType_Click);
            v_ViewButtonMenu_OrderAscending.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderAscending_Click);
            v_ViewButtonMenu_OrderDescending.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderDescending_Click);
            v_AboutButton.Click += new RoutedEventHandler(v_AboutButton_Click);
            v_VersionInformationMenuItem.Click += new RoutedEventHandler(v_VersionInformationMenuItem_Click);
            v_HelpMenuItem.Click += new RoutedEventHandler(v_HelpMenuItem_Click);

            //ボタンのIsEnabled制御のイベント
            v_RotationLeftButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_RotationLeftButton_IsEnabledChanged);
            // Each IsEnabledChanged handler swaps the button content between the normal image
            // resource and its _mono counterpart.
            v_RotationRightButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_RotationRightButton_IsEnabledChanged);
            v_PCToCameraActionButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_PCToCameraActionButton_IsEnabledChanged);
            v_ProtectActionButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_ProtectActionButton_IsEnabledChanged);
            v_DeleteActionButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_DeleteActionButton_IsEnabledChanged);
            v_PreviewButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_PreviewButton_IsEnabledChanged);
            v_NextButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_NextButton_IsEnabledChanged);
            v_CloseFullScreenButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_CloseFullScreenButton_IsEnabledChanged);

            // EXIFボタン

            v_ChangePreviewExifToggleButton.Click += new RoutedEventHandler(v_ChangePreviewExifToggleButton_Click);
            v_ChangeViewToggleButton.Click += new RoutedEventHandler(v_ChangeViewToggleButton_Click);

            this.GotFocus += new RoutedEventHandler(V1100_ThumbnailView_GotFocus);
            // Checking the radio button on load fires v_ThumbnailListRadioButton_Checked, which
            // performs the first entry into thumbnail mode.
            v_ThumbnailListRadioButton.Loaded += new RoutedEventHandler(v_ThumbnailListRadioButton_Loaded);
            // The same handler serves both Checked and Unchecked and reads IsChecked from the menu
            // item, so a single method covers both directions.
            v_ViewButtonMenu_ThumbnailIcon.Checked += new RoutedEventHandler(v_ViewButtonMenu_ThumbnailIcon_Check);
            v_ViewButtonMenu_ThumbnailIcon.Unchecked += new RoutedEventHandler(v_ViewButtonMenu_ThumbnailIcon_Check);
            v_ViewButtonMenu_Detail.Checked += new RoutedEventHandler(v_ViewButtonMenu_Detail_Check);
            v_ViewButtonMenu_Detail.Unchecked += new RoutedEventHandler(v_ViewButtonMenu_Detail_Check);
            v_ViewButtonMenu_Partition.Checked += new RoutedEventHandler(v_ViewButtonMenu_Partition_Check);
            v_ViewButtonMenu_Partition.Unchecked += new RoutedEventHandler(v_ViewButtonMenu_Partition_Check);


            // ==== イベント ==============================================
            //「回転（右）」ボタン　クリック時
            v_RotationRightButton.Click += new RoutedEventHandler(v_RotationRightButton_Click);
            //「回転（左）」ボタン　クリック時
            v_RotationLeftButton.Click += new RoutedEventHandler(v_RotationLeftButton_Click);
            //「保護」ボタン　クリック時
            v_ProtectActionButton.Click += new RoutedEventHandler(v_ProtectActionButton_Click);
            //「削除」ボタン　クリック時
            v_DeleteActionButton.Click += new RoutedEventHandler(v_DeleteActionButton_Click);

            // ==== ＵＩローカル ==============================================
            // 倍率スライダー系
            m_slider = v_ContentsZoomSlider.v_ZoomSlider;

            // Treeviewを格納
            m_vTreeView = v_ExplorerPane.v_ExplorerTreeView;


            // The value is zeroed before the handler is attached, so this write raises nothing.
            m_slider.Value = 0.0;
            m_slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_slider_ValueChanged);

            this.Loaded += new RoutedEventHandler(_Loaded);

            // Style applied to every tree node created by _GetTreeNode.
            m_treeViewItemStyle = this.FindResource("IconTreeViewItemStyle") as Style;


            // ==== 描画デリゲート関数登録 ==============================================
            v_ThumbViewer.GetThumbViewer_Controller(ViewObjType.CommonThumbnail, ViewObjType.CommonPartition, out m_thmViewer_Ctrl);
            // The grid calls these two callbacks per index. Both read from m_carpManager, so grid
            // indices use the same index space as the manager's per-index queries.
            m_thmViewer_Ctrl.RegisterThumbnailCB(_ThumbDataCB);
            m_thmViewer_Ctrl.RegisterThumbSizeCB(_ThumbSizeCB);
            m_thmViewer_Ctrl.ThumbEvent += new ThumbEventHandler(_thmViewer_Ctrl_ThumbEvent);
            m_thmViewer_Ctrl.CtrlInstance.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(_thmViewer_MouseLeftButtonUp);
            m_thmViewer_Ctrl.CtrlInstance.KeyUp += new System.Windows.Input.KeyEventHandler(_CtrlInstance_KeyUp);

            v_BundleThumbViewer.GetBundleThumbViewer_Controller(out m_bundleThmViewer_Ctrl);
            m_bundleThmViewer_Ctrl.RegisterThumbnailCB(_BundleThumbDataCB);
            m_bundleThmViewer_Ctrl.RegisterThumbSizeCB(_BundleThumbSizeCB);
            m_bundleThmViewer_Ctrl.ThumbEvent += new ThumbEventHandler(_bundleThmViewer_Ctrl_ThumbEvent);

            v_PreviewThumbnailListBox.GetMicroThumbViewer_Controller(out m_microThmViewer_Ctrl);
            m_microThmViewer_Ctrl.RegisterThumbnailCB(_MicroThumbDataCBR);
            m_microThmViewer_Ctrl.RegisterThumbSizeCB(_MicroThumbSizeCBR);
            m_microThmViewer_Ctrl.ThumbEvent += new MicroThumbEventHandler(_microThmViewer_Ctrl_ThumbEvent);
            // The strip's cell size is fixed at the default micro size. _MicroThumbSizeCBR scales
            // each item by a fixed ratio and ignores the zoom slider.
            m_microThmViewer_Ctrl.SetThumbSize(MainWindow_Controller.m_defMicroThmSize);

            // ==== 開始ボリューム設定 ==============================================
            AppSettings appSettings = MainWindow_Controller.m_appSettings;
            // The start setting maps to a scale factor: Pixel_80, Pixel_120 and Pixel_160 become
            // 0.5, 0.75 and 1.0. _ThumbSizeCB and _slider_ValueChanged multiply sizes by this
            // factor.
            switch (appSettings.startThumbnailSize)
            {
                case AppSettings.ThumbnailSize.Pixel_80:
                    m_bkSliderValue = 0.5;
                    break;

                case AppSettings.ThumbnailSize.Pixel_120:
                    m_bkSliderValue = 0.75;
                    break;

                case AppSettings.ThumbnailSize.Pixel_160:
                    m_bkSliderValue = 1.0;
                    break;
            }

            // The range 0.5 to 1.0 is written before the value. The same fields are saved and
            // restored when leaving and re-entering the thumbnail list.
            m_slider.Minimum = m_bkSliderMinimum;
            m_slider.Maximum = m_bkSliderMaximum;
            m_slider.Value = m_bkSliderValue;

            // The view-settings menu starts hidden, and the toggle button that switches thumbnail
            // detail stays visible.
            v_ViewButtonMenu.Visibility = Visibility.Hidden;

            v_ChangeViewToggleButton.Visibility = Visibility.Visible;

            // ==== ダブルクリック ==============================================
            this.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(_MouseDoubleClick);

            // In preview mode, a double click on the media player or on its progress dialog
            // cancels the display and returns to the thumbnail list.
            this.MDPPlayer.LButtonDoubleClick += new System.EventHandler(MDPPlayer_LButtonDoubleClick);
            v_ProgressDialogMDP.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(v_ProgressDialogMDP_MouseDoubleClick);
        }

        #region ==== デストラクタ =================================
        /// <summary>
        /// Only the first call tears down, because the flag flips under m_asyncObj_Dispose. It then
        /// stops and joins the worker, empties the cache and cancels the preview display.
        /// _async_v_MenuButton_Click calls it from a worker thread, which is why _StopPreviewCtrl
        /// marshals to the dispatcher.
        /// </summary>
        public void Dispose()
        {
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
        }
        #endregion



        #region --- 画面制御 ( コールバック ) ---

        /// <summary>
        /// Returns a copy of the selection from the active viewer: the grid in ThumbViewer mode and
        /// the small strip in every other mode. Callers may keep the copy while the live selection
        /// changes.
        /// </summary>
        public List<int> SelectIndexList
        {
            get
            {
                List<int> indexList = null;

                if (m_previewMode == PreviewMode.ThumbViewer)
                {
                    indexList = new List<int>(m_thmViewer_Ctrl.SelectIndexList);
                }
                else
                {
                    indexList = new List<int>(m_microThmViewer_Ctrl.SelectIndexList);
                }
                return indexList;
            }
        }

        /// <summary>
        /// Item count of the same viewer that SelectIndexList uses. _CheckFullScreenTrans refuses
        /// full screen when the count is zero.
        /// </summary>
        public int TotalThumbCount
        {
            get
            {
                int totalCount = 0;

                if (m_previewMode == PreviewMode.ThumbViewer)
                {
                    totalCount = m_thmViewer_Ctrl.TotalThumbCount;
                }
                else
                {
                    totalCount = m_microThmViewer_Ctrl.TotalThumbCount;
                }
                return totalCount;
            }
        }

        /// <summary>
        /// Focused index of the active viewer. The About and version handlers use it to restore the
        /// preview after their event.
        /// </summary>
        public int FocusIndex
        {
            get
            {
                int focusIndex;

                if (m_previewMode == PreviewMode.ThumbViewer)
                {
                    focusIndex = m_thmViewer_Ctrl.FocusIndex;
                }
                else
                {
                    focusIndex = m_microThmViewer_Ctrl.FocusIndex;
                }

                return focusIndex;
            }
        }


        /// <summary>
        /// Builds the grid tile for one index. File kinds without a case here, such as plain
        /// images, keep ObjectType.Non. A thumbnail that is missing or fails to decode becomes the
        /// sound placeholder when the display type is Sound. Otherwise it becomes the error image,
        /// the index is marked no-use so that the size and preview paths fall back to defaults, and
        /// the rotation is forced to 0.
        /// </summary>
        private ThumbDataWk _ThumbDataCB(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            ThumbDataWk.ObjectType objType = ThumbDataWk.ObjectType.Non;

            FileKindType fileType = carpManager.GetFileKindType(index);
            switch (fileType)
            {
                case FileKindType.Movie:
                    objType = ThumbDataWk.ObjectType.Movie;
                    break;

                case FileKindType.RAW:
                    objType = ThumbDataWk.ObjectType.Raw;
                    break;

                case FileKindType.JPG_RAW:
                    objType = ThumbDataWk.ObjectType.RawJpg;
                    break;

                case FileKindType.HighSpeedMovie:
                    objType = ThumbDataWk.ObjectType.HighSpeedMovie;
                    break;

                case FileKindType.MovieDigest:
                    objType = ThumbDataWk.ObjectType.MovieDigest;
                    break;
            }

            MemoryStream memstream = carpManager.GetThumbImage(index);
            BitmapImage bmpImage = null;
            if (memstream != null)
            {
                try
                {
                    bmpImage = new BitmapImage();
                    bmpImage.BeginInit();
                    bmpImage.StreamSource = memstream;
                    // The position is rewound after attaching the stream, so decoding starts at
                    // byte 0 even if the stream was left at its end.
                    bmpImage.StreamSource.Position = 0;
                    bmpImage.EndInit();
                    // Freezing makes the bitmap read-only and usable from threads other than the
                    // one that created it.
                    bmpImage.Freeze();
                }
                catch
                {
                    // Any decode exception just leaves the bitmap null, so the fallback below
                    // applies.
                    bmpImage = null;
                }
            }

            double angle = carpManager.GetRotateAngle(index);

            if (bmpImage == null)
            {
                if (carpManager.GetDispType(index) == FileKindType.Sound)
                {
                    bmpImage = MainWindow_Controller.m_onlySoundThmImage;
                }
                else
                {
                    bmpImage = MainWindow_Controller.m_errThmImage;
                    // Once an index is marked no-use, _ThumbSizeCB, _MicroThumbSizeCBR,
                    // GetPreviewData and the worker treat it as having default size, zero rotation
                    // and the error image.
                    carpManager.SetNoUseIndex(index);
                    angle = 0;
                }
            }

            ThumbDataWk thumbData = new ThumbDataWk(
                bmpImage,
                carpManager.GetImageName(index),
                carpManager.GetCaptureDate(index),
                angle,
                carpManager.IsDpof(index),
                carpManager.IsProtect(index),
                carpManager.IsSoundMemo(index),
                carpManager.IsUnTransfer(index),
                carpManager.IsStitch(index),
                objType);

            return thumbData;
        }

        /// <summary>
        /// Tile for the child tree node at this position in m_bundleItemCollection. It shows the
        /// node name, its item count and a representative thumbnail chosen by the manager for the
        /// node's filter element under the current sort. A node with a count of 0 skips the
        /// thumbnail fetch and goes straight to the fallback.
        /// </summary>
        private BundleThumbDataWk _BundleThumbDataCB(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            IconTreeViewItem treeNodeTemp = m_bundleItemCollection[index] as IconTreeViewItem;
            IC3SUtilFilterElement filterElem = treeNodeTemp.m_object as IC3SUtilFilterElement;
            string bundleName = treeNodeTemp.NodeName;
            int count = treeNodeTemp.BundleCount;
            double rotateAngle = 0;
            MemoryStream memstream = null;
            if (count > 0)
            {
                // The manager returns the representative item's rotation through rotateAngle,
                // which the tile then uses.
                memstream = carpManager.GetThumbImage_Bundle(filterElem, m_sortKind, out rotateAngle, IS_PUSH_SOUND_ONLY);
            }
            BitmapImage bmpImg = null;
            if (memstream != null)
            {
                try
                {
                    bmpImg = new BitmapImage();
                    bmpImg.BeginInit();
                    bmpImg.StreamSource = memstream;
                    bmpImg.StreamSource.Position = 0;
                    bmpImg.EndInit();
                    bmpImg.Freeze();
                }
                catch
                {
                    bmpImg = null;
                }
            }
            if (bmpImg == null)
            {
                // The fallback asks for the display type of the same representative item, using
                // the same sort and sound option, so the placeholder matches what would have been
                // drawn.
                if (carpManager.GetDispType_Bundle(filterElem, m_sortKind, IS_PUSH_SOUND_ONLY) == FileKindType.Sound)
                {
                    bmpImg = MainWindow_Controller.m_onlySoundThmImage;
                }
                else
                {
                    bmpImg = MainWindow_Controller.m_errThmImage;
                    carpManager.SetNoUseIndex(index);
                    rotateAngle = 0;
                }
            }

            BundleThumbDataWk bundleData = new BundleThumbDataWk(bmpImg, bundleName, count, rotateAngle);
            return bundleData;
        }

        /// <summary>
        /// Strip version of _ThumbDataCB. It carries only the bitmap and the angle, and it applies
        /// the same placeholder rules, including marking the index no-use on a decode failure.
        /// </summary>
        private MicroThumbDataWk _MicroThumbDataCBR(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            MemoryStream memStream = carpManager.GetThumbImage(index);
            BitmapImage thumbImage = null;
            if (memStream != null)
            {
                try
                {
                    thumbImage = new BitmapImage();
                    thumbImage.BeginInit();
                    thumbImage.StreamSource = memStream;
                    thumbImage.StreamSource.Position = 0;
                    thumbImage.EndInit();
                    thumbImage.Freeze();
                }
                catch
                {
                    thumbImage = null;
                }
            }

            double angle = carpManager.GetRotateAngle(index);

            if (thumbImage == null)
            {
                if (carpManager.GetDispType(index) == FileKindType.Sound)
                {
                    thumbImage = MainWindow_Controller.m_onlySoundThmImage;
                }
                else
                {
                    thumbImage = MainWindow_Controller.m_errThmImage;
                    carpManager.SetNoUseIndex(index);
                    angle = 0;
                }
            }

            MicroThumbDataWk thumbData = new MicroThumbDataWk(thumbImage, angle);

            return thumbData;
        }

        /// <summary>
        /// Grid cell size is the item's own thumbnail size times the slider scale. No-use and sound
        /// items use the default thumbnail size instead. For example, a 160 by 120 thumbnail at
        /// scale 0.75 becomes 120 by 90.
        /// </summary>
        private Size _ThumbSizeCB(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            Size imageSize;

            if (carpManager.CheckNoUseIndex(index))
            {
                imageSize = MainWindow_Controller.m_defThmSize;
            }
            else
            {
                if (carpManager.GetDispType(index) == FileKindType.Sound)
                {
                    imageSize = MainWindow_Controller.m_defThmSize; //80x80のみに飛ばす
                }
                else
                {
                    imageSize = carpManager.GetThumbSize(index);
                }
            }

            Size size = new Size(
                imageSize.Width * m_slider.Value,
                imageSize.Height * m_slider.Value);
            return size;
        }

        /// <summary>
        /// Bundle tile size follows the same rules as _ThumbSizeCB, but the real size comes from
        /// the node's representative item under the current sort.
        /// </summary>
        private Size _BundleThumbSizeCB(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            IconTreeViewItem treeNodeTemp = m_bundleItemCollection[index] as IconTreeViewItem;
            IC3SUtilFilterElement filterElem = treeNodeTemp.m_object as IC3SUtilFilterElement;
            Size imageSize;
            if (carpManager.CheckNoUseIndex(index))
            {
                imageSize = MainWindow_Controller.m_defThmSize;
            }
            else if (carpManager.GetDispType_Bundle(filterElem, m_sortKind, IS_PUSH_SOUND_ONLY) == FileKindType.Sound)
            {
                imageSize = MainWindow_Controller.m_defThmSize;
            }
            else
            {
                imageSize = carpManager.GetThumbSize_Bundle(filterElem, m_sortKind, IS_PUSH_SOUND_ONLY);
            }

            Size size = new Size(
                imageSize.Width * m_slider.Value,
                imageSize.Height * m_slider.Value);
            return size;
        }

        /// <summary>
        /// Strip cell size scales each item by the ratio of the default micro width to the default
        /// thumbnail width, independent of the slider. For example, with widths 40 and 80 the ratio
        /// is 0.5, so a 160 by 120 thumbnail becomes 80 by 60.
        /// </summary>
        private Size _MicroThumbSizeCBR(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            Size microThmSize = MainWindow_Controller.m_defMicroThmSize;
            double ratio = microThmSize.Width / MainWindow_Controller.m_defThmSize.Width;

            Size imageSize;
            if (carpManager.CheckNoUseIndex(index))
            {
                imageSize = MainWindow_Controller.m_defThmSize;
            }
            else
            {
                if (carpManager.GetDispType(index) == FileKindType.Sound)
                {
                    imageSize = MainWindow_Controller.m_defThmSize; //80x80のみに飛ばす
                }
                else
                {
                    imageSize = carpManager.GetThumbSize(index);
                }
            }

            Size size = new Size(
                imageSize.Width * ratio,
                imageSize.Height * ratio);
            return size;
        }

        /// <summary>
        /// Returns immediately with a placeholder (null for int.MinValue) and hands the real work
        /// to the worker. The first call after load starts the worker, unless Dispose has run. The
        /// index is queued and both the cancel and wake events are set, so a worker busy with an
        /// older index drops it at its next cancel check.
        /// </summary>
        private PreviewData _PreviewDataCB(int index)
        {
            PreviewData prevData = null;
            if (index != int.MinValue)
            {
                prevData = new PreviewData(FileKindType.Image);
            }

            lock (m_asyncObj_Dispose)
            {
                if (m_isDispose)
                {
                    return prevData;
                }
                _Start_Sakiyomi_Thread();
            }

            lock (m_asyncObj_Sakiyomi)
            {
                // _End_Sakiyomi_Thread may run between the two locks and leave no worker; in that
                // case the request is dropped.
                if (m_prevEventThread == null)
                {
                    return prevData;
                }
                lock (m_asyncObj_IndexQueue)
                {// キューに追加
                    m_prevIndexQueue.Add(index);
                    m_cancel4EventLoop.Set();
                    m_wait4EventLoop.Set();

                }
            }

            return prevData;
        }

        /// <summary>
        /// Loop of the preview worker. Each pass waits for a request, takes the newest index,
        /// builds display data from the cache and pushes the image and info to the UI. It then
        /// fetches a playable file path for movies and sound, re-enables the action buttons, and
        /// finally stocks index-1 and index+1. Between stages it restarts on m_cancel4EventLoop and
        /// leaves on m_endThread4Prev.
        /// </summary>
        private void _PrevEventThread()
        {
            // The end signal is cleared before start is signalled, so the starter returns only
            // after the thread can no longer see a stale stop.
            m_endThread4Prev.Reset();
            m_wait4ThreadStart.Set();

            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            do
            {
                lock (m_asyncObj_IndexQueue)
                {
                    // The wake event is reset only while the queue is empty and under the queue
                    // lock. A request added later sets it again, so no request is missed between
                    // this check and the wait.
                    if (m_prevIndexQueue.Count == 0)
                    {
                        m_wait4EventLoop.Reset();
                    }
                }
                //スレッド終了確認
                if (m_endThread4Prev.WaitOne(0, false))
                {
                    break;
                }

                //次の要求が来るまで待つ
                m_wait4EventLoop.WaitOne();
                // Checked again after waking, because shutdown also sets the wake event to release
                // this wait.
                if (m_endThread4Prev.WaitOne(0, false))
                {
                    break;
                }

                int prevWkIndex;
                lock (m_asyncObj_IndexQueue)
                {
                    // The newest request wins. The cancel event is reset under the same lock, so
                    // only requests queued after this point cancel the current pass.
                    prevWkIndex = m_prevIndexQueue[m_prevIndexQueue.Count - 1];
                    m_prevIndexQueue.Clear();

                    m_cancel4EventLoop.Reset();
                }

                bool isErr = false;
                BitmapImage bmpImage;
                Size imgSize;
                PreviewDataWk dataWk;
                // _updateMicroView may clear the stock meanwhile; the bitmap is read under its lock
                lock (m_asyncObj_StockList)
                {
                    dataWk = _AddStockPrevDataWk(prevWkIndex);
                    bmpImage = dataWk.m_bmpImage;
                }
                // No-use indices and entries that decoded to null show the shared error display
                // image at its own size and are flagged as errors.
                if (carpManager.CheckNoUseIndex(prevWkIndex) || bmpImage == null)
                {
                    bmpImage = MainWindow_Controller.m_errDispImage;
                    imgSize = MainWindow_Controller.m_errDispImageSize;
                    isErr = true;
                }
                else
                {
                    // A zero width or height means the cache entry has no usable size, so the
                    // bitmap's own size is used instead.
                    if (dataWk.m_imgSize.Width == 0.0 || dataWk.m_imgSize.Height == 0.0)
                    {
                        imgSize = new Size(bmpImage.Width, bmpImage.Height);
                    }
                    else
                    {
                        imgSize = dataWk.m_imgSize;
                    }
                }

                PreviewData prevData = GetPreviewData(prevWkIndex, bmpImage, imgSize);

                PreviewDataInfo prevInfo = GetPreviewInfo(prevWkIndex);

                // UpdatePreview marshals with Dispatcher.Invoke, which waits until the UI thread
                // has applied the image. Only then does this thread move on to the media path.
                UpdatePreview(prevWkIndex, prevData, prevInfo);

                if (m_cancel4EventLoop.WaitOne(0, false))
                {//キャンセルコマンドされてたら抜ける
                    continue;
                }
                // The file path is fetched for successful items and also for error items that
                // carry a sound memo. _GetFilePathByMDP itself decides whether the item needs a
                // path at all.
                if (!isErr || carpManager.IsSoundMemo(prevWkIndex))
                {
                    string filePath = _GetFilePathByMDP(prevWkIndex, m_cancel4EventLoop);
                    if (filePath != null)
                    {
                        m_previewController.SetPreviewMDPData(GetPreviewMDPData(prevWkIndex, filePath));
                    }
                }
                if (m_cancel4EventLoop.WaitOne(0, false))
                {
                    continue;
                }

                // The flag is cleared on this thread before SetActionButtonStatus marshals. This
                // keeps the re-enable from being skipped, including after UpdatePreview set the
                // flag for a movie.
                m_isPrevEx = false;
                SetActionButtonStatus(true);

                if (m_cancel4EventLoop.WaitOne(0, false))
                {
                    continue;
                }
                // Neighbours are stocked under m_asyncObj_IndexChange, so _updateMicroView cannot
                // empty the cache in the middle of a stock.
                lock (m_asyncObj_IndexChange)
                {
                    _Mae_Sakiyomi(prevWkIndex);
                }
                if (m_cancel4EventLoop.WaitOne(0, false))
                {
                    continue;
                }
                lock (m_asyncObj_IndexChange)
                {
                    _Usiro_Sakiyomi(prevWkIndex);
                }

            } while (true);
        }

        /// <summary>
        /// Does nothing if a worker exists. Otherwise it creates fresh events and a worker with a
        /// 131072-byte stack, blocks until the worker signals that it is running, and then closes
        /// the handshake event. It holds m_asyncObj_Sakiyomi throughout, so concurrent callers
        /// start at most one worker.
        /// </summary>
        private void _Start_Sakiyomi_Thread()
        {
            lock (m_asyncObj_Sakiyomi)
            {
                if (m_prevEventThread == null)
                {
                    m_wait4EventLoop = new ManualResetEvent(false);
                    m_cancel4EventLoop = new ManualResetEvent(false);
                    m_endThread4Prev = new ManualResetEvent(false);
                    m_wait4ThreadStart = new ManualResetEvent(false);

                    m_prevEventThread = new Thread(_PrevEventThread, 131072);
                    m_prevEventThread.Start();
                    m_wait4ThreadStart.WaitOne();
                    m_wait4ThreadStart.Close();
                    m_wait4ThreadStart = null;
                }
            }
        }

        /// <summary>
        /// Sets the end, cancel and wake events so the worker leaves whichever wait or check it has
        /// reached, then joins it and closes the events. The worker marshals through
        /// Dispatcher.Invoke, so the action handlers call this from worker threads and keep the UI
        /// thread free while Join waits.
        /// </summary>
        private void _End_Sakiyomi_Thread()
        {
            lock (m_asyncObj_Sakiyomi)
            {
                if (m_prevEventThread == null)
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
        /// Looks the index up in the cache. A hit is moved to the tail. A miss decodes a new entry
        /// and, when ten are already held, first disposes the head. For example, with ten entries
        /// and a new index, the oldest entry is dropped and the count stays at ten.
        /// </summary>
        private PreviewDataWk _AddStockPrevDataWk(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            PreviewDataWk dataWk = null;

            lock (m_asyncObj_StockList)
            {
                int i;
                for (i = 0; i < m_preDtWkList.Count; i++)
                {
                    if (m_preDtWkList[i].m_index == index)
                    {
                        dataWk = m_preDtWkList[i];
                        m_preDtWkList.RemoveAt(i);
                        break;
                    }
                }

                if (dataWk == null)
                {
                    // The display image is decoded on the calling thread, which is normally the
                    // preview worker.
                    dataWk = new PreviewDataWk(
                        carpManager.GetDispImage(index),
                        carpManager.GetDispSize(index),
                        carpManager.GetDispType(index),
                        index);
                    // １個追い出し
                    if (m_preDtWkList.Count >= MAX_STOCK_PREVIEDATA
                        && m_preDtWkList.Count > 0)
                    {
                        PreviewDataWk dtWkTemp = m_preDtWkList[0];
                        m_preDtWkList.RemoveAt(0);
                        dtWkTemp.Dispose();
                        dtWkTemp = null;
                    }
                }
                // Whether it was a hit or a miss, the entry ends up at the tail as the most
                // recently used one.
                m_preDtWkList.Add(dataWk);
            }
            return dataWk;
        }

        /// <summary>
        /// Stocks the previous index. Index 0 has no predecessor, so nothing is loaded for it.
        /// </summary>
        private void _Mae_Sakiyomi(int index)
        {
            int maeIndex = index - 1;
            if (maeIndex < 0)
            {
                return;
            }
            _AddStockPrevDataWk(maeIndex);
        }

        /// <summary>
        /// Stocks the next index within the manager's active group count. For example, with 10
        /// items, index 9 stocks nothing.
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
        }

        /// <summary>
        /// Only movies, sound files and items with a sound memo need a path for the player; every
        /// other type returns null. When there is no space for the transfer, the path is dropped
        /// and an error dialog is raised.
        /// </summary>
        private string _GetFilePathByMDP(int index, ManualResetEvent cancelEvent)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            string filePath = null;

            bool isMDP = false;
            FileKindType type = carpManager.GetDispType(index);

            bool isSound = carpManager.IsSoundMemo(index);
            if (type == FileKindType.Movie
                || type == FileKindType.Sound
                || isSound)
            {
                isMDP = true;
            }

            if (isMDP)
            {
                CarpManager.ProgressCBR cbProg = _progressCbByMDP;

                UIError result = carpManager.GetFilePath4MDP(index, cbProg, cancelEvent, out filePath);
                if (result.ErrorID == UIErrorID.ERROR_TRANSFER_NO_SPACE)
                {
                    filePath = null;
                    // Dispatcher.Invoke waits for its delegate to finish, so raising the dialog
                    // from a separate thread keeps this worker from waiting on it.
                    Thread dispDlgThread = new Thread(_showDlg_ERROR_TRANSFER_NO_SPACE, 131072);
                    dispDlgThread.Start();
                }
            }

            return filePath;
        }

        /// <summary>
        /// Forwards transfer progress for the media file to the preview controller, which drives
        /// the progress dialog.
        /// </summary>
        private void _progressCbByMDP(CarpManager.ProgressKind kind, ulong transedSize, ulong totalTransSize, int transedCount, int totalTransCount, object sender)
        {
            m_previewController.SetProgressData(kind, transedSize, totalTransSize, transedCount, totalTransCount, sender);
        }

        /// <summary>
        /// Disposes every cache entry under the cache lock.
        /// </summary>
        private void _ClearStockPrevDataWk()
        {
            lock (m_asyncObj_StockList)
            {
                // The paired decrement and increment leave i at 0, so the loop keeps removing and
                // disposing the head until the list is empty.
                for (int i = 0; i < m_preDtWkList.Count; i--, i++)
                {
                    PreviewDataWk dataWk = m_preDtWkList[0];
                    m_preDtWkList.RemoveAt(0);
                    dataWk.Dispose();
                    dataWk = null;
                }
                m_preDtWkList.Clear();
            }
        }

        /// <summary>
        /// Marshals itself to the UI thread and shows the no-space alert as a UI error.
        /// </summary>
        private void _showDlg_ERROR_TRANSFER_NO_SPACE()
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherCtrl(_showDlg_ERROR_TRANSFER_NO_SPACE));
                return;
            }

            UIError uiErr = new UIError(
                ErrorComponentID.UI,
                UIErrorID.ERROR_DISP_NO_SPACE);

            MainWindow_Controller.ShowAlertDlg4UIError(uiErr);
        }

        /// <summary>
        /// Name, capture date and status icons for the preview header. It is registered with the
        /// preview controller in _Loaded.
        /// </summary>
        private PreviewDataInfo _PreviewDataInfoCB(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            PreviewIconInfo iconInfo = new PreviewIconInfo(carpManager.GetFileKindType(index));
            iconInfo.isDPOF = carpManager.IsDpof(index);
            iconInfo.isMusic = carpManager.IsSoundMemo(index);
            iconInfo.isProtect = carpManager.IsProtect(index);
            iconInfo.isUntransfer = carpManager.IsUnTransfer(index);
            iconInfo.isStitch = carpManager.IsStitch(index);

            PreviewDataInfo info = new PreviewDataInfo();
            info.Name = carpManager.GetImageName(index);
            info.CaptureDate = carpManager.GetCaptureDate(index);
            info.IconInfo = iconInfo;
            return info;
        }

        /// <summary>
        /// Combines the header info with the EXIF title and value lists, the thumbnail stream and
        /// the rotation for one index.
        /// </summary>
        private PreviewExifInfo _PreviewExifInfoCB(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            PreviewExifInfo prevExifInfo;

            PreviewDataInfo info = _PreviewDataInfoCB(index);

            List<String> titleList;
            List<String> valueList;

            carpManager.GetExifInfoList(index, out titleList, out valueList);

            prevExifInfo = new PreviewExifInfo(carpManager.GetThumbImage(index));
            prevExifInfo.TitleList = titleList;
            prevExifInfo.ValueList = valueList;
            prevExifInfo.DataInfo = info;
            prevExifInfo.RotateAngle = carpManager.GetRotateAngle(index);

            return prevExifInfo;
        }
        #endregion

        #region --- イベント ( Sliderイベントに合わせて倍率を変更 ) ---

        /// <summary>
        /// Only the grids react to the slider. In the preview modes the slider is hidden, and its
        /// last grid value is kept in m_bkSliderValue. Both grids get the default size times the
        /// scale, so a 160 by 120 default at 0.75 gives 120 by 90 cells.
        /// </summary>
        private void _slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            PreviewMode mode = m_previewMode;

            if (mode != PreviewMode.ThumbViewer) return;

            // ファイルリスト画面サムネイルのサイズリセット    
            m_thmViewer_Ctrl.SetThumbSize(new Size(MainWindow_Controller.m_defThmSize.Width * m_slider.Value, MainWindow_Controller.m_defThmSize.Height * m_slider.Value));
            m_bundleThmViewer_Ctrl.SetThumbSize(new Size(MainWindow_Controller.m_defThmSize.Width * m_slider.Value, MainWindow_Controller.m_defThmSize.Height * m_slider.Value));
        }
        #endregion

        #region --- イベント ( 初期化関連 ) ---

        /// <summary>
        /// Builds the PreviewController around the preview pane and gives it the normal and
        /// full-screen controls plus the data and info callbacks. It then refreshes card info,
        /// rebuilds the tree, turns partition off, sets the sort to camera order ascending and
        /// hides functions by app mode. The sort calls refresh the grid through _updateView, which
        /// reads m_actTreeNode, so they come after the tree rebuild.
        /// </summary>
        private void _Loaded(object sender, RoutedEventArgs e)
        {
            InitViewFocus();

            m_previewController = new PreviewController(v_PreviewPane);
            
            IconControls iconControls = new IconControls();

            iconControls.ImageDPOF = v_ImageDPOF;
            iconControls.ImageMusic = v_ImageMusic;
            iconControls.ImageProtect = v_ImageProtect;
            iconControls.ImageRaw = v_ImageRaw;
            iconControls.ImageMovie = v_ImageMovie;
            iconControls.ImageHighSpeedMovie = v_ImageHighSpeed;
            iconControls.ImageMovieDigest = v_ImageMovieDigest;
            iconControls.ImageRawJpg = v_ImageRAWJPG;
            iconControls.ImageReduction = v_ImageReduction;
            iconControls.ImageUntransfer = v_ImageUntransfer;
            iconControls.ImageStitch = v_ImageStitch;

            MDPControls mdpControls = new MDPControls();

            mdpControls.PlayButton = v_PlayButton;
            mdpControls.StartButton = v_StartButton;
            mdpControls.PrevButton = v_PrevButton;
            mdpControls.FFButton = v_FFButton;
            mdpControls.CurrentTimeLabel = v_CurrentTimeLabel;
            mdpControls.TotalTimeLabel = v_TotalTimeLabel;
            mdpControls.MoviePositionSlider = v_MoviePositionSlider;
            mdpControls.MuteVolumeButton = v_VolumeMuteToggleButton;
            mdpControls.VolumeSlider = v_VolumeSlider;
            mdpControls.HighSpeedMovie = v_HighSpeedMovieControl;

            // PreviewControllerのプレビューコントロール
            m_previewController.SetControls_Preview(
                v_PreviewContentPane,
                v_PreviewMaterialPane,
                v_PreviewImage,
                this.MDPPlayer,
                v_ProgressDialogMDP,
                v_ContentsZoomSlider,
                v_InfoPane,
                v_ControlPane,
                v_MaterialDateLabel,
                v_MaterialNameLabel,
                iconControls,
                mdpControls);

            // _PreviewDataCB is registered only here, so no preview worker can start before the
            // control has loaded.
            m_previewController.RegisterPreviewDataCB(_PreviewDataCB);
            m_previewController.RegisterPreviewDataInfoCB(_PreviewDataInfoCB);
            m_previewController.PlayButtonStatusChanged += m_previewController_PlayButtonStatusChanged;

            MDPControls mdpControlsFs = new MDPControls();
            mdpControlsFs.PlayButton = v_FullScreenPlayButton;
            mdpControlsFs.StartButton = v_FullScreenStartButton;
            mdpControlsFs.PrevButton = v_FullScreenPrevButton;
            mdpControlsFs.FFButton = v_FullScreenFFButton;
            mdpControlsFs.CurrentTimeLabel = v_FullScreenCurrentTimeLabel;
            mdpControlsFs.TotalTimeLabel = v_FullScreenTotalTimeLabel;
            mdpControlsFs.MoviePositionSlider = v_FullScreenMoviePositionSlider;
            mdpControlsFs.MuteVolumeButton = v_FullScreenVolumeMuteToggleButton;
            mdpControlsFs.VolumeSlider = v_FullScreenVolumeSlider;
            mdpControlsFs.HighSpeedMovie = v_FullScreenHighSpeedMovieControl;


            // PreviewControllerのフルスクリーンコントロール
            m_previewController.SetControls_FullScreen(
                v_MaterialDateFullScreenLabel,
                v_MaterialNameFullScreenLabel,
                mdpControlsFs);

            _UpdateSmallCamInfo();

            _NewCreate_VFolder();
            v_ViewButtonMenu_Partition.IsChecked = false;
            ChangeOrderViewButton(VIEW_ORDER.PLAYCAMERA);
            ChangeOrderViewButton(VIEW_ORDER.ASCENDING);
            LimitFunction();
        }

        /// <summary>
        /// なにかキーが押されたイベント.
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void _KeyDown(object sender, KeyEventArgs e)
        {
            // Attached only while in full screen. Every key is marked handled there, including
            // keys that do nothing.
            if (m_previewMode == PreviewMode.WindowMaximum)
            {
                e.Handled = true;
                switch (e.Key)
                {
                    case Key.Up:
                        break;

                    case Key.Escape:
                        // Escape leaves full screen and raises SelectedNormalScreenButton, as the
                        // close button does.
                        _CloseFullScreen();
                        if (SelectedNormalScreenButton != null)
                        {
                            SelectedNormalScreenButton(this, e);
                        }
                        break;

                    case Key.Left:
                        _PrevFullScreen();
                        break;

                    case Key.Right:
                        _NextFullScreen();
                        break;


                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Leaves preview for the thumbnail list; setting IsChecked runs
        /// v_ThumbnailListRadioButton_Checked.
        /// </summary>
        void MDPPlayer_LButtonDoubleClick(object sender, EventArgs e)
        {
            if (m_previewMode != PreviewMode.Preview)
            {
                return;
            }
            m_previewController.CancelDispImage();
            v_ThumbnailListRadioButton.IsChecked = true;
        }

        private void v_ProgressDialogMDP_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            if (m_previewMode != PreviewMode.Preview)
            {
                return;
            }
            m_previewController.CancelDispImage();
            v_ThumbnailListRadioButton.IsChecked = true;
        }

        /// <summary>
        /// The sender is the thumbnail radio button itself, so this checks it once it has loaded.
        /// </summary>
        private void v_ThumbnailListRadioButton_Loaded(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            radioButton.IsChecked = true;
        }

        private void _MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FrameworkElement fe = e.OriginalSource as FrameworkElement;

            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            // Matches by element name, so only a double click on the preview image itself leaves
            // preview mode.
            if (fe != null && fe.Name == v_PreviewImage.Name)
            {
                if (m_previewMode != PreviewMode.Preview)
                {
                    return;
                }
                m_previewController.CancelDispImage();
                v_ThumbnailListRadioButton.IsChecked = true;
            }

        }
        #endregion

        #region --- メソッド ( 一般表示＆選択系処理 ) ---

        /// <summary>
        /// ViewObjCtrlの再表示処理
        /// </summary>
        private void _updateView()
        {
            // Rebuilds the grid for the selected tree node. It shows the grid and hides the bundle
            // grid, then reloads partitions under the current sort and applies any pending focus.
            // It stops early while PC-to-camera runs, and during a delete it restores the saved
            // scroll position.
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            IC3SUtilFilterElement filterElem = m_actTreeNode.m_object as IC3SUtilFilterElement;

            m_thmViewer_Ctrl.CtrlInstance.Visibility = Visibility.Visible;
            m_bundleThmViewer_Ctrl.CtrlInstance.Visibility = Visibility.Hidden;

            // Partitions are rebuilt from the manager's list. For example, keys with counts 3 and
            // 5 make two groups totalling 8 items. On error the grid keeps the cleared partitions
            // and the method returns.
            m_thmViewer_Ctrl.ClearPartitionGroup();

            List<string> keyStrList = null;
            List<int> itemNumList = null;
            int totalCnt;

            UIError result = carpManager.GetPartitionList(filterElem, m_sortKind, out keyStrList, out itemNumList, out totalCnt, IS_PUSH_SOUND_ONLY);
            if (result.IsError)
            {
                return;
            }

            for (int i = 0; i < keyStrList.Count; i++)
            {
                m_thmViewer_Ctrl.AddPartitionGroup(keyStrList[i], itemNumList[i]);
            }

            // Animation is switched off while the view is invalidated and the focus is reset, and
            // switched back on afterwards.
            m_thmViewer_Ctrl.IsAnimation = false;
            m_thmViewer_Ctrl.InvalidateView();

            if (m_resetFocus == int.MinValue)
            {
                m_thmViewer_Ctrl.SetSelectIndex(0);
                m_thmViewer_Ctrl.ClearSelectIndex();
            }
            else
            {
                // A pending focus past the end is clamped. IS_PUSH_SOUND_ONLY is true, so the
                // focus becomes the last item of the first partition group: with counts 3 and 5,
                // it becomes index 2.
                if (m_resetFocus >= m_thmViewer_Ctrl.TotalThumbCount)
                {
                    if (IS_PUSH_SOUND_ONLY)
                    {
                        m_resetFocus = itemNumList[0] - 1;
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
            // During PC-to-camera the method returns before the final InvalidateView.
            if (m_PcToCameraAction)
            {
                return;
            }
            if (m_deleteAction)
            {
                m_thmViewer_Ctrl.IsAnimation = false;
                // The scroll value saved by _Delete_Complete is restored with animation off, and
                // then cleared.
                m_thmViewer_Ctrl.Scroll_Value = m_scroll_val;
                m_scroll_val = 0;
                m_thmViewer_Ctrl.IsAnimation = true;
                return;
            }
            m_thmViewer_Ctrl.InvalidateView();
        }

        /// <summary>
        /// Shows one tile per child of the node. The no-use list is reset and the node's Items
        /// become the source that the bundle callbacks index into. A single unnamed partition holds
        /// all tiles.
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


            m_thmViewer_Ctrl.CtrlInstance.Visibility = Visibility.Hidden;
            m_bundleThmViewer_Ctrl.CtrlInstance.Visibility = Visibility.Visible;

            m_bundleThmViewer_Ctrl.InvalidateView();

        }

        /// <summary>
        /// Strip counterpart of _updateView. The count is zeroed first so the strip shows nothing
        /// while the list is rebuilt. With isClearStock, the preview cache is emptied under
        /// m_asyncObj_IndexChange, the lock the worker holds while stocking neighbours. An error
        /// return leaves the count at 0.
        /// </summary>
        private void _updateMicroView(bool isClearStock)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            IC3SUtilFilterElement filterElem = m_actTreeNode.m_object as IC3SUtilFilterElement;

            m_microThmViewer_Ctrl.SetThumbCount(0);

            List<string> keyStrList = null;
            List<int> itemNumList = null;
            int totalCnt;

            UIError result;
            lock (m_asyncObj_IndexChange)
            {
                if (isClearStock)
                {
                    _ClearStockPrevDataWk();
                }
                result = carpManager.GetPartitionList(filterElem, m_sortKind, out keyStrList, out itemNumList, out totalCnt, IS_PUSH_SOUND_ONLY);
                if (result.IsError)
                {
                    return;
                }

            }
            m_microThmViewer_Ctrl.SetThumbCount(totalCnt);

            m_microThmViewer_Ctrl.IsAnimation = false;
            m_microThmViewer_Ctrl.InvalidateView();

            if (m_resetFocus == int.MinValue)
            {
                m_microThmViewer_Ctrl.SetSelectIndex(0);
            }
            else
            {
                // Same clamp as in _updateView: with IS_PUSH_SOUND_ONLY true, a pending focus past
                // the end becomes the last index of the first partition group.
                if (m_resetFocus >= m_microThmViewer_Ctrl.TotalThumbCount)
                {
                    if (IS_PUSH_SOUND_ONLY)
                    {
                        m_resetFocus = itemNumList[0] - 1;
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

            // Button refresh is skipped while m_isPrevEx is set, so buttons disabled for a pending
            // or non-image preview stay disabled.
            if (!m_isPrevEx)
            {
                UpdateActionButtonStatus();
            }
            UpdateHeaderControlStatus();
        }
        #endregion


        #region --- イベント ( 選択＆変更通知系イベント ) ---

        /// <summary>
        /// ViewObjCtrlの何かしらのイベント(動画再生ダブルクリック等)
        /// </summary>
        /// <param name="index"></param>
        /// <param name="eventType"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _thmViewer_Ctrl_ThumbEvent(int index, ThumbEventType eventType, object sender, EventArgs e)
        {

            // Right-button-down is ignored here. Every other event needs at least one selected
            // item.
            if (eventType == ThumbEventType.MouseRightButtonDown)
            {
                return;
            }

            List<int> selectList = m_thmViewer_Ctrl.SelectIndexList;
            if (selectList.Count <= 0)
            {
                return;
            }

            switch (eventType)
            {
                case ThumbEventType.MouseDoubleClick:
                case ThumbEventType.ShowPreview_MenuClick:
                    // v_ChangeSettingView is hidden in Mode_A by LimitFunction, so in that mode
                    // double clicks and the menu do not open preview or full screen.
                    if ((v_ChangeSettingView.Visibility != Visibility.Visible) || !_CheckPreviewTrans())
                    {
                        return;
                    }
                    v_PreviewRadioButton.IsChecked = true;
                    break;
                case ThumbEventType.FullScreen_MenuClick:
                    if ((v_ChangeSettingView.Visibility != Visibility.Visible) || !_CheckFullScreenTrans())
                    {
                        return;
                    }
                    v_FullScreenRadioButton.IsChecked = true;
                    break;
                case ThumbEventType.Delete_MenuClick:
                    _DeleteAction(selectList);
                    break;
                case ThumbEventType.Protect_MenuClick:
                    _ProtectAction(selectList);
                    break;
                case ThumbEventType.RightRotation_MenuClick:
                    _RotationRightAction(selectList);
                    break;
                case ThumbEventType.LeftRotation_MenuClick:
                    _RotationLeftAction(selectList);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Bundle表示のViewObjCtrlのイベント(ダブルクリック等)
        /// </summary>
        /// <param name="index"></param>
        /// <param name="eventType"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _bundleThmViewer_Ctrl_ThumbEvent(int index, ThumbEventType eventType, object sender, EventArgs e)
        {
            switch (eventType)
            {
                case ThumbEventType.MouseDoubleClick:
                    // Double clicking a bundle tile expands the parent tree node, selects the
                    // child node and moves focus back to the grid.
                    IconTreeViewItem _treeNode = m_bundleItemCollection[index] as IconTreeViewItem;
                    IconTreeViewItem _parentNode = _treeNode.Parent as IconTreeViewItem;
                    _parentNode.IsExpanded = true;
                    _treeNode.IsSelected = true;
                    v_ThumbViewer.Focus();

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// In the strip, a focus change cancels the current display. In Preview and WindowMaximum
        /// it requests the new image and disables actions; in ExifPreview it refreshes the EXIF and
        /// header info for the index.
        /// </summary>
        private void _microThmViewer_Ctrl_ThumbEvent(int index, MicroThumbEventType eventType, object sender, EventArgs e)
        {
            CarpManager carpManager = CA301UI.MainWindow_Controller.m_carpManager;

            switch (eventType)
            {
                case MicroThumbEventType.FocusChanged:
                case MicroThumbEventType.SetFocus:
                    m_previewController.CancelDispImage();
                    switch (m_previewMode)
                    {
                        case PreviewMode.Preview:
                        case PreviewMode.WindowMaximum:
                            m_previewController.ChangeDispImage(index);
                            // Buttons stay disabled until the worker finishes this index, and
                            // m_isPrevEx keeps the other paths from enabling them sooner.
                            DisableActionButton();
                            m_isPrevEx = true;

                            break;

                        case PreviewMode.ExifPreview:
                            m_previewController.SetExifInfo(index);
                            m_previewController.UpdatePreviewInfo(index);
                            break;

                        default:
                            break;
                    }
                    break;
            }
        }
        #endregion


        #region --- メソッド ( アクションボタンのイネーブル系　）

        /// <summary>
        /// Callable from any thread: it re-enters itself on the UI thread with the same flag. It is
        /// ignored while m_isPrevEx is set.
        /// </summary>
        private void SetActionButtonStatus(bool isEnable)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new
                    voidDispatcher_SetActionButtonStatus(this.SetActionButtonStatus), isEnable);
                return;
            }
            if (m_isPrevEx)
            {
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

        }

        /// <summary>
        /// Disables the five action buttons; their IsEnabledChanged handlers switch the icons to
        /// the _mono images.
        /// </summary>
        private void DisableActionButton()
        {
            v_RotationLeftButton.IsEnabled = false;
            v_RotationRightButton.IsEnabled = false;
            v_PCToCameraActionButton.IsEnabled = false;
            v_ProtectActionButton.IsEnabled = false;
            v_DeleteActionButton.IsEnabled = false;
        }

        /// <summary>
        /// After clicks and key releases in the grid, buttons and header are re-evaluated, because
        /// either can change the selection.
        /// </summary>
        private void _thmViewer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_previewMode != PreviewMode.ThumbViewer)
            {
                return;
            }
            UpdateActionButtonStatus();
            UpdateHeaderControlStatus();
        }

        private void _CtrlInstance_KeyUp(object sender, KeyEventArgs e)
        {
            if (m_previewMode != PreviewMode.ThumbViewer)
            {
                return;
            }
            UpdateActionButtonStatus();
            UpdateHeaderControlStatus();
        }
        #endregion

        #region --- ( スモールカメラ関連処理 ) ---

        /// <summary>
        /// Marshals itself to the UI thread, then pushes card type, lock state, capacities and
        /// image counts to the small camera pane. UpdateActionButtonStatus reads the lock state
        /// back from that pane.
        /// </summary>
        private void _UpdateSmallCamInfo()
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherCtrl(_UpdateSmallCamInfo));

                return;
            }

            int totalCardCapacity;
            double downloadedImageCapacity;
            double freeSpaceCapacity;

            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            // 各パラメータの取得
            carpManager.GetCardCapacity(out totalCardCapacity, out downloadedImageCapacity, out freeSpaceCapacity);

            // スモールカメラ情報に設定
            v_SmallCameraInfoPane.SetMemoryCardState(_GetSmallCamInfoCardType(), _GetSmallCamInfoCardState());
            v_SmallCameraInfoPane.SetMemoryCardCapacity(totalCardCapacity, downloadedImageCapacity, freeSpaceCapacity);
            // SetImageCountはSetMemoryCapacity より後だと動きがおかしかった
            v_SmallCameraInfoPane.SetImageCount(carpManager.GetUntransGroupCount(), carpManager.GetTotalGroupCount());
        }

        /// <summary>
        /// Unknown and Sd both map to SD. Any value without a case keeps SD.
        /// </summary>
        private SmallCameraInfoPane.CardType _GetSmallCamInfoCardType()
        {
            SmallCameraInfoPane.CardType cardType = SmallCameraInfoPane.CardType.SD;

            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            switch (carpManager.CardType)
            {
                // SD_JPEGカード
                // メディアが装着されていない場合も当てはまる
                case CarpManager.cmCardType.Unknown:
                case CarpManager.cmCardType.Sd:
                    cardType = SmallCameraInfoPane.CardType.SD;
                    break;
                // CFカード
                case CarpManager.cmCardType.Cf:
                    cardType = SmallCameraInfoPane.CardType.CF;
                    break;
                // DEモード
                case CarpManager.cmCardType.Dv:
                    cardType = SmallCameraInfoPane.CardType.DV;
                    break;
            }

            return cardType;
        }

        /// <summary>
        /// Maps the manager's card state to the pane state. Values without a case keep Normal.
        /// </summary>
        private SmallCameraInfoPane.CardState _GetSmallCamInfoCardState()
        {
            SmallCameraInfoPane.CardState cardState = SmallCameraInfoPane.CardState.Normal;

            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            CarpManager.MEMORYCARD_STATE state;
            carpManager.GetCardState(out state);

            switch (state)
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
        #endregion

        #region --- 外部アクション ( ボタン選択時に発生 ) ---


        /// <summary>
        /// ソート種別の変更発生時にソートによる表示データ再構築＆表示リフレッシュする
        /// </summary>
        private void _SortKindChanged()
        {
            // Reads the sort from the menu checks and rebuilds the grid with it.
            m_sortKind = _GetCarpSortKindByUI();
            _updateView();
            return;
        }

        /// <summary>
        /// UIからソート取得
        /// </summary>
        /// <returns></returns>
        private c3sutilSortKind _GetCarpSortKindByUI()
        {
            // The checked key menu item picks the field and the Ascending check picks the
            // direction. With nothing else checked, including camera order, it falls back to file
            // name. For example, Pixel checked with Ascending unchecked gives PIXEL_SIZE_DESCEND.
            c3sutilSortKind sortKind = c3sutilSortKind.FILENAME_ASCEND;

            bool isAsc = true;
            if (!v_ViewButtonMenu_OrderAscending.IsChecked)
            {
                isAsc = false;
            }

            if (v_ViewButtonMenu_OrderPhotographDate.IsChecked)
            {
                if (isAsc)
                {
                    sortKind = c3sutilSortKind.CAPTURE_DATE_ASCEND;
                }
                else
                {
                    sortKind = c3sutilSortKind.CAPTURE_DATE_DESCEND;
                }
            }
            else if (v_ViewButtonMenu_OrderPixel.IsChecked)
            {
                if (isAsc)
                {
                    sortKind = c3sutilSortKind.PIXEL_SIZE_ASCEND;
                }
                else
                {
                    sortKind = c3sutilSortKind.PIXEL_SIZE_DESCEND;
                }
            }
            else if (v_ViewButtonMenu_OrderImageType.IsChecked)
            {
                if (isAsc)
                {
                    sortKind = c3sutilSortKind.FILE_FORMAT_ASCEND;
                }
                else
                {
                    sortKind = c3sutilSortKind.FILE_FORMAT_DESCEND;
                }
            }
            else
            {
                if (isAsc)
                {
                    sortKind = c3sutilSortKind.FILENAME_ASCEND;
                }
                else
                {
                    sortKind = c3sutilSortKind.FILENAME_DESCEND;
                }
            }
            return sortKind;
        }

        /// <summary>
        /// ロード時に呼び出しのメソッド
        /// １回目はノードを入れるのみ
        /// 2回目以降は最初からノードができているのでCountが更新するのみ
        /// </summary>
        private void _NewCreate_VFolder()
        {
            // Marshals itself to the UI thread, then rebuilds the roots, sets the all-images count
            // and starts the child pass. It is called on load, after PC-to-camera, and when a
            // delete leaves no items.
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherCtrl(_NewCreate_VFolder));

                return;
            }

            _NewCreateRootItems_VFolder();

            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            m_allImage_treeItem.SetCount(carpManager.GetTotalGroupCount());

            _NewCreateChild_VFolder();
        }

        /// <summary>
        /// 最初のロード内部で呼び出し非同期的なアイテム作成を始める
        /// </summary>
        private void _NewCreateChild_VFolder()
        {
            // Roots flagged NonWait get children, counts and enabled state now. Roots that depend
            // on transfer matching or fragment processing are finished by the two threads started
            // below.
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherCtrl(_NewCreateChild_VFolder));
                return;
            }

            _CreateChildItems_VFolder(IconTreeViewItem.RootNodeType.NonWait);
            _SetCount_VFolder(IconTreeViewItem.RootNodeType.NonWait);
            _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType.NonWait);

            // Both threads block on manager waits away from the UI thread. The tree methods they
            // call marshal back through the dispatcher.
            Thread _waitTransMatchingTh = new Thread(_AsyncWait4TransMatching, 131072);
            _waitTransMatchingTh.Start();

            Thread _waitFragmentTh = new Thread(_AsyncWait4Fragment, 131072);
            _waitFragmentTh.Start();
        }

        /// <summary>
        /// Treeviewのルートノードを追加
        /// </summary>
        private UIError _NewCreateRootItems_VFolder()
        {
            // Clears the tree and adds the all-images root, selected. It then adds one disabled
            // root per filter element of type TRANS, REAL_FOLD, DATE_EX or FILE_FORMAT, skipping
            // every other type. The RootNodeType flags decide which later pass fills and enables
            // each root.
            UIError uiErr;

            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            AppSettings appSettings = MainWindow_Controller.m_appSettings;

            // ノードのクリア
            m_vTreeView.Items.Clear();

            C3SUtilFilterType[] viewList = appSettings.GetVirtualFolderViewList(VFInfo.FuncType.OrganizeImage);
            IconTreeViewItem _treeViewItem = null;

            // 「すべての画像」はRootNodeだが必ず表示するためにこっちで生成
            string nodeName = MainWindow_Controller.m_findStringWk.m_AllImages;
            // The all-images root has no filter element, so _CreateTreeNode gives it no children
            // and _SetCount2TreeItem skips it. Its count is set directly from GetTotalGroupCount.
            m_allImage_treeItem = _GetTreeNode(nodeName, IconTreeViewItem.ICON_MODE.ALL,
                IconTreeViewItem.RootNodeType.AllImage | IconTreeViewItem.RootNodeType.Root, null);
            m_vTreeView.Items.Add(m_allImage_treeItem);
            m_allImage_treeItem.IsSelected = true;

            List<IC3SUtilFilterElement> filterList = null;
            uiErr = carpManager.GetFilterElementList(viewList, out filterList);
            if (!uiErr.IsError)
            {
                // 渡したタイプ分のtreeviewを生成する
                for (int i = 0; i < filterList.Count; i++)
                {
                    C3SUtilFilterType type = filterList[i].UtilFilterType;
                    nodeName = null;
                    IconTreeViewItem.RootNodeType rootNodeType = IconTreeViewItem.RootNodeType.Root;
                    IconTreeViewItem.ICON_MODE iconMode = IconTreeViewItem.ICON_MODE.ALL;
                    switch (type)
                    {
                        case C3SUtilFilterType.AR_FOLD:
                            continue;
                        case C3SUtilFilterType.CARD:
                            continue;
                        case C3SUtilFilterType.TRANS:
                            // The TRANS root lacks NonWait and WaitFragment, so
                            // _CreateChildItems_VFolder builds no children for it. Its count and
                            // enabled state come from _AsyncWait4TransMatching through the Untrans
                            // flag.
                            nodeName = string.Format("{0}", MainWindow_Controller.m_findStringWk.m_Unimported);
                            rootNodeType |= IconTreeViewItem.RootNodeType.Untrans | IconTreeViewItem.RootNodeType.WaitTransMatching;
                            iconMode = IconTreeViewItem.ICON_MODE.NOTTRANSFER;
                            break;
                        case C3SUtilFilterType.REAL_FOLD:
                            nodeName = MainWindow_Controller.m_findStringWk.m_Folder;
                            rootNodeType |= IconTreeViewItem.RootNodeType.WaitFragment;
                            iconMode = IconTreeViewItem.ICON_MODE.REALFOLDERS;
                            break;
                        case C3SUtilFilterType.DATE_EX:
                            nodeName = MainWindow_Controller.m_findStringWk.m_CaptureDate;
                            rootNodeType |= IconTreeViewItem.RootNodeType.NonWait;
                            iconMode = IconTreeViewItem.ICON_MODE.PHOTOGRAPHDATE;
                            break;
                        case C3SUtilFilterType.FILE_FORMAT:
                            nodeName = MainWindow_Controller.m_findStringWk.m_FileType;
                            rootNodeType |= IconTreeViewItem.RootNodeType.WaitFragment;
                            iconMode = IconTreeViewItem.ICON_MODE.FILETYPE;
                            break;
                        default:
                            continue;

                    }
                    _treeViewItem = _GetTreeNode(nodeName, iconMode, rootNodeType, filterList[i]);
                    m_vTreeView.Items.Add(_treeViewItem);
                    //子ノード作ってないから作るまでは使用不可にしておく
                    _treeViewItem.SetEnabled(false);
                }
            }
            return uiErr;
        }

        /// <summary>
        ///　転送一致を待つ(非同期)
        /// </summary>
        private void _AsyncWait4TransMatching()
        {
            // Runs on its own thread. Once matching completes without error it refreshes the count
            // and enabled state of Untrans roots; on error it leaves them as built.
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            UIError uiErr = carpManager.Wait4TransMatching();
            if (uiErr.IsError)
            {
                return;
            }
            //転送RootのInvoke用
            _SetCount_VFolder(IconTreeViewItem.RootNodeType.Untrans);
            _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType.Untrans);
        }

        /// <summary>
        /// フラグメント処理終了を待つ(非同期)
        /// </summary>
        private void _AsyncWait4Fragment()
        {
            // Runs on its own thread. Once fragment processing completes without error it builds,
            // counts and enables the roots flagged WaitFragment.
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            UIError uiErr = carpManager.Wait4Fragment();
            if (uiErr.IsError)
            {
                return;
            }
            //Invoke必要
            _CreateChildItems_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);
            _SetCount_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);
            _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);
        }

        /// <summary>
        /// 子Nodeの生成
        /// </summary>
        private void _CreateChildItems_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
        {
            // Marshals with the flag. It then builds children for every root whose RootNodeType
            // shares a bit with rootNodeType.
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new voidDispatcher_rootNodeType(_CreateChildItems_VFolder), rootNodeType);
                return;
            }

            for (int i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem treeViewItem = m_vTreeView.Items[i] as IconTreeViewItem;
                if ((treeViewItem.m_rootNodeType & rootNodeType) != 0)
                {
                    _CreateTreeNode(ref treeViewItem);
                }
            }
        }

        /// <summary>
        /// 再帰的に子ノードを作る
        /// </summary>
        /// <param name="treeItem"></param>
        private void _CreateTreeNode(ref IconTreeViewItem treeItem)
        {
            // Depth-first build: each child filter element becomes a NonRoot node and is expanded
            // in turn. Elements whose name resolves to null are skipped together with their
            // subtree, as are nodes without a filter element.
            UIError uiErr;

            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            List<IC3SUtilFilterElement> filterElementList = null;
            IC3SUtilFilterElement filterElementParent = treeItem.m_object as IC3SUtilFilterElement;
            if (filterElementParent != null) // ＲＯＯＴでないNode
            {
                uiErr = carpManager.GetChildFilterElementList(filterElementParent, out filterElementList);
                if (!uiErr.IsError && filterElementList != null)
                {
                    for (int i = 0; i < filterElementList.Count; i++)
                    {
                        string nodeName = _GetTreeNodeName(filterElementList[i]);
                        if (nodeName == null)
                        {
                            continue;
                        }

                        IconTreeViewItem.ICON_MODE iconMode = _GetTreeNodeIcon(filterElementList[i]);

                        IconTreeViewItem _subTreeItem = _GetTreeNode(nodeName, iconMode,
                            IconTreeViewItem.RootNodeType.NonRoot, filterElementList[i]);

                        treeItem.Items.Add(_subTreeItem);
                        _CreateTreeNode(ref _subTreeItem);
                    }
                }
            }
            if (filterElementList != null)
            {
                filterElementList.Clear();
                filterElementList = null;
            }

        }

        /// <summary>
        /// TreeViewItemを作る
        /// </summary>
        /// <param name="name"></param>
        /// <param name="iconMode"></param>
        /// <param name="rootNodeType"></param>
        /// <param name="filterElement"></param>
        /// <returns></returns>
        private IconTreeViewItem _GetTreeNode(string name, IconTreeViewItem.ICON_MODE iconMode, IconTreeViewItem.RootNodeType rootNodeType, IC3SUtilFilterElement filterElement)
        {

            // Every node gets the shared style, its icon and label, the filter element and flags,
            // and _treeItem_ItemSelected as its selection handler.
            IconTreeViewItem iconTreeViewItem = new IconTreeViewItem();
            iconTreeViewItem.Style = m_treeViewItemStyle;
            iconTreeViewItem.ChangeTreeViewIcon(iconMode);
            iconTreeViewItem.SetTreeViewHeaderLabel(name);
            iconTreeViewItem.m_object = filterElement;
            iconTreeViewItem.m_rootNodeType = rootNodeType;
            iconTreeViewItem.ItemSelected += new EventHandler(_treeItem_ItemSelected);
            return iconTreeViewItem;
        }

        /// <summary>
        /// IC3SUtilFilterElementから名前を割り出す
        /// </summary>
        /// <param name="filterElement"></param>
        /// <returns></returns>
        private string _GetTreeNodeName(IC3SUtilFilterElement filterElement)
        {
            // Date nodes are labelled by level: 1 gives the four-digit year, 2 the two-digit month
            // and 3 the two-digit day; any other level gives null. Folders use their name, file
            // formats use fixed strings, and AR_FOLD and unlisted formats give null, which hides
            // the node.
            string nodeName = null;
            if (filterElement.UtilFilterType == C3SUtilFilterType.DATE_EX)
            {
                if (filterElement.DateTimeLevel == 1)
                {
                    nodeName = filterElement.CaptureDate.ToString("yyyy");
                }
                else if (filterElement.DateTimeLevel == 2)
                {
                    nodeName = filterElement.CaptureDate.ToString("MM");
                }
                else if (filterElement.DateTimeLevel == 3)
                {
                    nodeName = filterElement.CaptureDate.ToString("dd");
                }
                else
                {
                    nodeName = null;
                }
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.REAL_FOLD)
            {
                nodeName = filterElement.Name;
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.AR_FOLD)
            {
                //発行しない
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.FILE_FORMAT)
            {
                switch (filterElement.FileFormat)
                {
                    case C3SUtilFileFormat.JPEG:
                        nodeName = MainWindow_Controller.m_findStringWk.m_FileType_JPEG;
                        break;
                    case C3SUtilFileFormat.RAW:
                        nodeName = MainWindow_Controller.m_findStringWk.m_FileType_RAW;
                        break;
                    case C3SUtilFileFormat.MOV:
                        nodeName = MainWindow_Controller.m_findStringWk.m_FileType_MOVIE;
                        break;
                    case C3SUtilFileFormat.WAV:
                        nodeName = MainWindow_Controller.m_findStringWk.m_FileType_SOUND;
                        break;
                    default:
                        nodeName = null;
                        break;
                }
            }
            else
            {
                nodeName = filterElement.Name == null ? null : filterElement.Name;
            }

            return nodeName;
        }

        /// <summary>
        /// IC3SUtilFilterElementからアイコンを割り出す
        /// </summary>
        /// <param name="filterElement"></param>
        /// <returns></returns>
        private IconTreeViewItem.ICON_MODE _GetTreeNodeIcon(IC3SUtilFilterElement filterElement)
        {
            // Icon choice mirrors _GetTreeNodeName. Real folders holding only WAV files get the
            // music-folder icon. Anything unmatched keeps ICON_MODE.ALL.
            IconTreeViewItem.ICON_MODE iconMode = IconTreeViewItem.ICON_MODE.ALL;
            if (filterElement.UtilFilterType == C3SUtilFilterType.DATE_EX)
            {
                if (filterElement.DateTimeLevel == 1)
                {
                    iconMode = IconTreeViewItem.ICON_MODE.YEAR;
                }
                else if (filterElement.DateTimeLevel == 2)
                {
                    iconMode = IconTreeViewItem.ICON_MODE.MONTH;
                }
                else if (filterElement.DateTimeLevel == 3)
                {
                    iconMode = IconTreeViewItem.ICON_MODE.DAY;
                }
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.REAL_FOLD)
            {
                if (filterElement.IsWavOnly)
                {
                    iconMode = IconTreeViewItem.ICON_MODE.REALMUSICFOLDER;
                }
                else
                {
                    iconMode = IconTreeViewItem.ICON_MODE.REALFOLDER;
                }
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.AR_FOLD)
            {
                //発行しない
            }
            else if (filterElement.UtilFilterType == C3SUtilFilterType.FILE_FORMAT)
            {
                switch (filterElement.FileFormat)
                {
                    case C3SUtilFileFormat.JPEG:
                        iconMode = IconTreeViewItem.ICON_MODE.IMAGE;
                        break;
                    case C3SUtilFileFormat.RAW:
                        iconMode = IconTreeViewItem.ICON_MODE.IMAGE;
                        break;
                    case C3SUtilFileFormat.MOV:
                        iconMode = IconTreeViewItem.ICON_MODE.MOVIE;
                        break;
                    case C3SUtilFileFormat.WAV:
                        iconMode = IconTreeViewItem.ICON_MODE.SOUND;
                        break;

                }
            }
            return iconMode;
        }

        /// <summary>
        /// カウント更新し未品数を描画することを意図したメソッド
        /// </summary>
        private void _UpdateSetCount_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
        {
            // Marshals with the flag, then refreshes counts over the whole subtree of each
            // matching root, including the root itself.
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new voidDispatcher_rootNodeType(_UpdateSetCount_VFolder), rootNodeType);
                return;
            }

            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            for (int i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem treeViewItem = m_vTreeView.Items[i] as IconTreeViewItem;
                if ((treeViewItem.m_rootNodeType & rootNodeType) != 0)
                {
                    _UpdateCount2TreeItem(ref treeViewItem);
                }
            }

        }
        /// <summary>
        /// カウント更新
        /// </summary>
        private void _SetCount_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
        {
            // For matching roots, all-images and Untrans roots update their own subtree. Other
            // roots update only each child's subtree, which leaves the root label unchanged.
            if (!CheckAccess())
            {

                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new voidDispatcher_rootNodeType(_SetCount_VFolder), rootNodeType);

                return;
            }

            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            for (int i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem treeViewItem = m_vTreeView.Items[i] as IconTreeViewItem;
                if ((treeViewItem.m_rootNodeType & rootNodeType) != 0)
                {
                    if ((treeViewItem.m_rootNodeType & (IconTreeViewItem.RootNodeType.AllImage | IconTreeViewItem.RootNodeType.Untrans)) != 0)
                    {
                        _UpdateCount2TreeItem(ref treeViewItem);
                    }
                    else
                    {
                        for (int j = 0; j < treeViewItem.Items.Count; j++)
                        {
                            IconTreeViewItem subTreeItem = treeViewItem.Items[j] as IconTreeViewItem;
                            _UpdateCount2TreeItem(ref subTreeItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// あるTreeItemにカウントをセットする
        /// </summary>
        /// <param name="treeItem"></param>
        private void _UpdateCount2TreeItem(ref IconTreeViewItem treeItem)
        {
            // Sets this node's count and then recurses into its children, so the whole subtree is
            // refreshed.
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            _SetCount2TreeItem(ref treeItem);
            for (int i = 0; i < treeItem.Items.Count; i++)
            {
                IconTreeViewItem subItem = treeItem.Items[i] as IconTreeViewItem;
                _UpdateCount2TreeItem(ref subItem);
            }
        }

        /// <summary>
        /// Skips null nodes, nodes without a filter element such as the all-images root, and
        /// lookups that fail; in those cases the previous count remains.
        /// </summary>
        private void _SetCount2TreeItem(ref IconTreeViewItem treeItem)
        {
            int nodeCnt = 0;
            if (treeItem == null)
            {
                return;
            }

            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            IC3SUtilFilterElement filterElement = treeItem.m_object as IC3SUtilFilterElement;
            if (filterElement == null)
            {
                return;
            }
            UIError uiErr = carpManager.GetGroupCount4FilterElement(filterElement, out nodeCnt);
            if (uiErr.IsError)
            {
                return;
            }
            treeItem.SetCount(nodeCnt);
        }

        /// <summary>
        /// 1つも画像を持たないノード削除
        /// </summary>
        private void _DeleteVFolderItem_ZeroCount()
        {
            // Marshals, then prunes empty nodes below every root. The roots themselves are never
            // removed here.
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherCtrl(_DeleteVFolderItem_ZeroCount));
                return;
            }

            for (int i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem treeViewItem = m_vTreeView.Items[i] as IconTreeViewItem;
                _DeleteTreeItem_ZeroCount(ref treeViewItem);
            }
        }

        /// <summary>
        /// Prunes children first, then removes direct children whose count is 0 or less. If the
        /// active node is removed, its parent becomes active. For example, with children counted 4,
        /// 0 and 2, the middle one is removed; i is stepped back so the node that shifts into its
        /// slot is still checked.
        /// </summary>
        private void _DeleteTreeItem_ZeroCount(ref IconTreeViewItem treeItem)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            for (int i = 0; i < treeItem.Items.Count; i++)
            {
                IconTreeViewItem subItem = treeItem.Items[i] as IconTreeViewItem;
                _DeleteTreeItem_ZeroCount(ref subItem);
            }
            for (int i = 0; i < treeItem.Items.Count; i++)
            {
                IconTreeViewItem subItem = treeItem.Items[i] as IconTreeViewItem;
                if (subItem.BundleCount <= 0)
                {
                    if (subItem.m_activeNodeFlag)
                    {
                        subItem.m_activeNodeFlag = false;
                        IconTreeViewItem parentItem = subItem.Parent as IconTreeViewItem;
                        parentItem.m_activeNodeFlag = true;
                        m_actTreeNode = parentItem;
                    }
                    treeItem.Items.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// ルートアイテムのメンテナンス
        /// </summary>
        private void _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
        {
            // Marshals with the flag. All-images and Untrans roots stay enabled. Other matching
            // roots are enabled only when they have at least one child.
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new voidDispatcher_rootNodeType(_MaintenanceRootItem_VFolder), rootNodeType);
                return;
            }

            for (int i = 0; i < m_vTreeView.Items.Count; i++)
            {
                IconTreeViewItem treeViewItem = m_vTreeView.Items[i] as IconTreeViewItem;
                if ((treeViewItem.m_rootNodeType & rootNodeType) != 0)
                {
                    if ((treeViewItem.m_rootNodeType & (IconTreeViewItem.RootNodeType.AllImage | IconTreeViewItem.RootNodeType.Untrans)) != 0)
                    {
                        //使用不可にならない
                        treeViewItem.IsEnabled = true;
                    }
                    else
                    {
                        if (treeViewItem.Items.Count == 0)
                        {
                            treeViewItem.IsEnabled = false;
                        }
                        else
                        {
                            treeViewItem.IsEnabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Donutsメンテナンス系のやーつ
        /// </summary>
        private void _MaintenanceSetCount_VFolder()
        {
            // Refreshes every count after a rotate or delete: the all-images total, then each
            // group of roots by flag.
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            m_allImage_treeItem.SetCount(carpManager.GetTotalGroupCount());
            _SetCount_VFolder(IconTreeViewItem.RootNodeType.NonWait);
            _SetCount_VFolder(IconTreeViewItem.RootNodeType.Untrans);
            _SetCount_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);

        }

        /// <summary>
        /// treeviewで別要素を選択したときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _treeItem_ItemSelected(object sender, EventArgs e)
        {
            // Moves the active flag to the selected node. Non-root nodes, all-images and Untrans
            // show their items, refreshing the grid or the strip by mode. Other roots show their
            // children as bundle tiles in the grid. In the preview modes they change nothing
            // unless a delete is in progress, in which case the strip is emptied.
            if (m_actTreeNode != null)
            {
                m_actTreeNode.m_activeNodeFlag = false;
            }
            m_actTreeNode = sender as IconTreeViewItem;
            m_actTreeNode.m_activeNodeFlag = true;
            IC3SUtilFilterElement filterElem = m_actTreeNode.m_object as IC3SUtilFilterElement;
            if ((m_actTreeNode.m_rootNodeType & IconTreeViewItem.RootNodeType.Root) == 0
                || (m_actTreeNode.m_rootNodeType & IconTreeViewItem.RootNodeType.AllImage) != 0
                || (m_actTreeNode.m_rootNodeType & IconTreeViewItem.RootNodeType.Untrans) != 0)
            {

                switch (m_previewMode)
                {
                    case PreviewMode.Preview:
                    case PreviewMode.ExifPreview:
                        _updateMicroView(true);
                        break;

                    case PreviewMode.ThumbViewer:
                        _updateView();
                        break;
                }
            }
            else
            {
                switch (m_previewMode)
                {
                    case PreviewMode.Preview:
                    case PreviewMode.ExifPreview:
                        if (m_deleteFlag)
                        {
                            m_microThmViewer_Ctrl.SetThumbCount(0);
                            m_microThmViewer_Ctrl.InvalidateView();
                            UpdateActionButtonStatus();
                            UpdateHeaderControlStatus();
                            return;
                        }
                        break;

                    case PreviewMode.ThumbViewer:
                        _updateViewByBundle(m_actTreeNode);
                        break;
                }
            }
        }

        /// <summary>
        /// ボタン「回転（右）」イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_RotationRightButton_Click(object sender, RoutedEventArgs e)
        {
            // Stops media playback before rotating, so the player is not left playing an item
            // whose orientation is about to change.
            if (SelectIndexList.Count <= 0)
            {
                return;
            }
            m_previewController.StopMDPPlayer();
            _RotationRightAction(SelectIndexList);
        }

        /// <summary>
        /// 「回転（右）」操作
        /// </summary>
        private void _RotationRightAction(List<int> indexList)
        {
            // Refuses more than 100 items. If any selected item is protected, the user must
            // confirm, with a one-item or several-item message. Then the request goes to the
            // parent with _RotateAngle_Right_Complete as the callback.
            if (indexList.Count > MAX_ACTIN_COUNT)
            {
                MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_RotateMaxImages_str", ErrConfirmManager.IconModeType.Error, ErrConfirmManager.ButtonModeType.OK);
                return;
            }
            bool isDisp = _CheckProtectIndexList(indexList);
            if (isDisp)
            {
                bool isOk = false;

                if (indexList.Count == 1)
                {
                    isOk = MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_RotateProtectOne_str", ErrConfirmManager.IconModeType.Warning, ErrConfirmManager.ButtonModeType.YesNo);
                }
                else
                {
                    isOk = MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_RotateProtectSomeImages_str", ErrConfirmManager.IconModeType.Warning, ErrConfirmManager.ButtonModeType.YesNo);
                }
                if (!isOk)
                {
                    return;
                }
            }

            ActionComplete cb = new ActionComplete(_RotateAngle_Right_Complete);
            // EventHandler で親に依頼
            if (ActionEvent != null)
            {
                ActionEvent(this, ActionType.RotateAngle_Right, cb);
            }
        }

        /// <summary>
        /// Marshals to the UI thread. In the grid it refreshes without rotation and then rotates
        /// the returned items. In preview it rotates the strip and, for a single item, the preview
        /// too, sending the relative angle to the player for movies. It finishes with tree counts
        /// and card info.
        /// </summary>
        private void _RotateAngle_Right_Complete(object obj)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherObj(_RotateAngle_Right_Complete), obj);
                return;
            }

            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            List<int> indexList = obj as List<int>;
            if (indexList == null)
            {
                return;
            }
            if (indexList.Count == 0)
            {
                return;
            }

            if (m_previewMode == PreviewMode.ThumbViewer)
            {
                m_thmViewer_Ctrl.UpdateViewWithoutRotate();
                m_thmViewer_Ctrl.RightRotateBySelected(indexList);
            }
            else
            {
                if (m_previewMode == PreviewMode.Preview)
                {
                    m_microThmViewer_Ctrl.RightRotateBySelected(indexList);
                    if (indexList.Count != 1)
                    {
                        return;
                    }

                    int index = indexList[0];

                    // MDPライブラリの場合は、MDPライブラリの回転機能を使用する
                    FileKindType type = carpManager.GetDispType(index);
                    if (type == FileKindType.Movie)
                    {
                        // The player receives the current preview angle plus 90, the same value
                        // that RotateRightPreview then animates to.
                        m_previewController.RotateMDPPlayer(GetRotatePreviewAngle(ROTATE.RIGHT));
                    }

                    RotateRightPreview();
                    m_previewController.UpdatePreviewInfo(index);
                }
            }
            _MaintenanceSetCount_VFolder();
            _UpdateSmallCamInfo();
        }

        /// <summary>
        /// ボタン「回転（左）」イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_RotationLeftButton_Click(object sender, RoutedEventArgs e)
        {
            if (SelectIndexList.Count <= 0)
            {
                return;
            }
            m_previewController.StopMDPPlayer();
            _RotationLeftAction(SelectIndexList);
        }

        /// <summary>
        /// 「回転（左）」操作
        /// </summary>
        private void _RotationLeftAction(List<int> indexList)
        {
            // Same checks and flow as the right rotation, with _RotateAngle_Left_Complete as the
            // callback.
            if (indexList.Count > MAX_ACTIN_COUNT)
            {
                MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_RotateMaxImages_str", ErrConfirmManager.IconModeType.Error, ErrConfirmManager.ButtonModeType.OK);
                return;
            }
            bool isDisp = _CheckProtectIndexList(indexList);
            if (isDisp)
            {
                bool isOk = false;

                if (indexList.Count == 1)
                {
                    isOk = MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_RotateProtectOne_str", ErrConfirmManager.IconModeType.Warning, ErrConfirmManager.ButtonModeType.YesNo);
                }
                else
                {
                    isOk = MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_RotateProtectSomeImages_str", ErrConfirmManager.IconModeType.Warning, ErrConfirmManager.ButtonModeType.YesNo);
                }
                if (!isOk)
                {
                    return;
                }
            }

            ActionComplete cb = new ActionComplete(_RotateAngle_Left_Complete);
            // EventHandler で親に依頼
            if (ActionEvent != null)
            {
                ActionEvent(this, ActionType.RotateAngle_Left, cb);
            }
        }

        /// <summary>
        /// Mirror of _RotateAngle_Right_Complete: left rotation in both viewers, and the current
        /// angle minus 90 for the player and the preview.
        /// </summary>
        private void _RotateAngle_Left_Complete(object obj)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherObj(_RotateAngle_Left_Complete), obj);
                return;
            }

            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            List<int> indexList = obj as List<int>;
            if (indexList == null)
            {
                return;
            }
            if (indexList.Count == 0)
            {
                return;
            }

            if (m_previewMode == PreviewMode.ThumbViewer)
            {
                m_thmViewer_Ctrl.UpdateViewWithoutRotate();
                m_thmViewer_Ctrl.LeftRotateBySelected(indexList);
            }
            else
            {
                if (m_previewMode == PreviewMode.Preview)
                {

                    m_microThmViewer_Ctrl.LeftRotateBySelected(indexList);
                    if (indexList.Count != 1)
                    {
                        return;
                    }

                    int index = indexList[0];

                    // MDPライブラリの場合は、MDPライブラリの回転機能を使用する
                    FileKindType type = carpManager.GetDispType(index);
                    if (type == FileKindType.Movie)
                    {
                        m_previewController.RotateMDPPlayer(GetRotatePreviewAngle(ROTATE.LEFT));
                    }

                    RotateLeftPreview();
                    m_previewController.UpdatePreviewInfo(index);
                }
            }
            _MaintenanceSetCount_VFolder();
            _UpdateSmallCamInfo();
        }

        /// <summary>
        /// ボタン「PCライト」イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_PCToCameraActionButton_Click(object sender, RoutedEventArgs e)
        {
            // Ignored while another action worker runs. It disables the main window, then starts a
            // worker and waits for it to signal before closing the handshake. The worker stops the
            // preview thread and then hands control back to the UI.
            if (m_actionThread != null && m_actionThread.IsAlive)
            {
                return;
            }

            UIEventDataWk dataWk = new UIEventDataWk(sender, e);

            MainWindow_Controller.SetEnabledMainWindow(false);

            m_wait4UIEventAsyncStart = new ManualResetEvent(false);

            m_actionThread = new Thread(_async_v_PCToCameraActionButton_Click, 131072);
            m_actionThread.Start(dataWk);

            m_wait4UIEventAsyncStart.WaitOne();
            m_wait4UIEventAsyncStart.Close();
            m_wait4UIEventAsyncStart = null;
        }

        private void _async_v_PCToCameraActionButton_Click(object obj)
        {

            // Signals the UI thread first, so the handshake event is not closed while this worker
            // still needs it.
            m_wait4UIEventAsyncStart.Set();

            // 再生スレッド停止
            _End_Sakiyomi_Thread();

            _uiSync_v_PCToCameraActionButton_Click(obj);
        }

        /// <summary>
        /// Runs on the UI thread after the preview worker has stopped. It stops the player, asks
        /// the parent to write back, and re-enables the main window without waiting for the
        /// callback.
        /// </summary>
        private void _uiSync_v_PCToCameraActionButton_Click(object obj)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherObj(_uiSync_v_PCToCameraActionButton_Click), obj);

                return;
            }

            m_previewController.StopMDPPlayer();

            ActionComplete cb = new ActionComplete(_PCToCameraActionComplete);
            // EventHandler で親に依頼
            if (ActionEvent != null)
            {
                ActionEvent(this, ActionType.PC2Camera, cb);
            }


            MainWindow_Controller.SetEnabledMainWindow(true);
        }

        /// <summary>
        /// After write-back, it refreshes card info and rebuilds the tree with int.MaxValue as the
        /// pending focus, so the focus is clamped. The m_PcToCameraAction flag makes _updateView
        /// return before its final InvalidateView while the rebuild runs.
        /// </summary>
        private void _PCToCameraActionComplete(object obj)
        {
            _UpdateSmallCamInfo();

            m_resetFocus = int.MaxValue;
            m_PcToCameraAction = true;
            _NewCreate_VFolder();
            m_PcToCameraAction = false;
        }

        /// <summary>
        /// ボタン「削除」イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_DeleteActionButton_Click(object sender, RoutedEventArgs e)
        {
            // Deletes whatever the active viewer has selected. With no selection the click does
            // nothing.
            if (SelectIndexList.Count <= 0)
            {
                return;
            }

            _DeleteAction(SelectIndexList);
        }

        /// <summary>
        /// 「削除」操作
        /// </summary>
        private void _DeleteAction(List<int> indexList)
        {
            // Same worker handshake as PC-to-camera: the preview thread is stopped on a worker
            // before any confirmation dialog is shown on the UI thread.
            if (m_actionThread != null && m_actionThread.IsAlive)
            {
                return;
            }

            MainWindow_Controller.SetEnabledMainWindow(false);

            m_wait4UIEventAsyncStart = new ManualResetEvent(false);

            m_actionThread = new Thread(_async_DeleteAction, 131072);
            m_actionThread.Start(indexList);

            m_wait4UIEventAsyncStart.WaitOne();
            m_wait4UIEventAsyncStart.Close();
            m_wait4UIEventAsyncStart = null;
        }

        private void _async_DeleteAction(object obj)
        {
            m_wait4UIEventAsyncStart.Set();

            // 再生スレッド停止
            _End_Sakiyomi_Thread();

            _uiSync_DeleteAction(obj);
        }

        /// <summary>
        /// Stops the player and asks for confirmation. If any item is protected, outside Mode_A a
        /// second confirmation follows. Only after both does the parent receive the delete request.
        /// The main window is re-enabled on every path.
        /// </summary>
        private void _uiSync_DeleteAction(object obj)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherObj(_uiSync_DeleteAction), obj);

                return;
            }

            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            List<int> indexList = obj as List<int>;

            m_previewController.StopMDPPlayer();

            bool isOk = MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_DeleteConfirm_str", ErrConfirmManager.IconModeType.Warning, ErrConfirmManager.ButtonModeType.OKCancel);
            if (isOk)
            {
                bool isDisp = _CheckProtectIndexList(indexList);
                // In Mode_A, protected items trigger no second prompt and go to the parent with
                // the rest.
                if (isDisp && carpManager.AppliMode != CarpManager.AppMode.Mode_A)
                {
                    isOk = false;

                    if (indexList.Count == 1)
                    {
                        isOk = MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_DeleteProtectOne_str", ErrConfirmManager.IconModeType.Warning, ErrConfirmManager.ButtonModeType.YesNo);
                    }
                    else
                    {
                        isOk = MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_DeleteProtectSomeImages_str", ErrConfirmManager.IconModeType.Warning, ErrConfirmManager.ButtonModeType.YesNo);
                    }
                }

                if (isOk)
                {
                    ActionComplete cb = new ActionComplete(_Delete_Complete);
                    // EventHandler で親に依頼
                    if (ActionEvent != null)
                    {
                        ActionEvent(this, ActionType.Delete, cb);
                    }
                }
            }

            MainWindow_Controller.SetEnabledMainWindow(true);
        }

        /// <summary>
        /// Computes the new focus from the sorted deleted indices. num counts the deleted indices
        /// at or before the focus, and the new focus is focus+1-num. For example, with focus 5 and
        /// deletions 2, 5 and 8, num is 2 and the focus becomes 4, where the item formerly at 6 now
        /// sits.
        /// </summary>
        private void _Delete_Complete(object obj)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherObj(_Delete_Complete), obj);
                return;
            }

            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            List<int> indexList = new List<int>(obj as List<int>);
            indexList.Sort();

            int focus = FocusIndex;
            int num = 0;
            for (int i = 0; i < indexList.Count; i++)
            {
                if (indexList[i] > focus)
                {
                    break;
                }
                num++;
            }

            m_resetFocus = focus + 1 - num;

            _UpdateSmallCamInfo();

            // With no items left, the tree is rebuilt from scratch and no view is refreshed here.
            if (carpManager.GetTotalGroupCount() == 0)
            {
                _NewCreate_VFolder();
                return;
            }
            _MaintenanceSetCount_VFolder();

            // m_deleteAction makes _updateView restore the saved scroll value. m_deleteFlag makes
            // a bundle root in preview empty the strip. Both flags are raised only for the
            // re-selection of the active node below.
            m_deleteAction = true;

            _DeleteVFolderItem_ZeroCount();

            m_scroll_val = m_thmViewer_Ctrl.Scroll_Value;

            m_deleteFlag = true;
            _treeItem_ItemSelected(m_actTreeNode, null);
            m_deleteFlag = false;
            m_deleteAction = false;
        }

        /// <summary>
        /// ボタン「保護」イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ProtectActionButton_Click(object sender, RoutedEventArgs e)
        {
            // Stops playback and then toggles protection for the active viewer's selection.
            if (SelectIndexList.Count <= 0)
            {
                return;
            }
            m_previewController.StopMDPPlayer();
            _ProtectAction(SelectIndexList);

        }

        /// <summary>
        /// 「保護」操作
        /// </summary>
        private void _ProtectAction(List<int> indexList)
        {
            // Refuses more than 100 items. If any item is unprotected, the whole selection is
            // protected; only when all are protected is it unprotected. For example, one protected
            // and one unprotected item give Protect.
            if (indexList.Count > MAX_ACTIN_COUNT)
            {
                MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_ProtectMaxImages_str", ErrConfirmManager.IconModeType.Error, ErrConfirmManager.ButtonModeType.OK);
                return;
            }

            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            bool isNowProect = false;
            for (int i = 0; i < indexList.Count; i++)
            {
                if (!carpManager.IsProtect(indexList[i]))
                {
                    isNowProect = true;
                    break;
                }
            }

            ActionType actType;
            if (isNowProect)
            {
                actType = ActionType.Protect;
            }
            else
            {
                actType = ActionType.Unprotect;
            }

            ActionComplete cb = new ActionComplete(_Protect_Complete);
            // EventHandler で親に依頼
            if (ActionEvent != null)
            {
                ActionEvent(this, actType, cb);
            }
        }

        /// <summary>
        /// Marshals to the UI thread. It redraws the grid, or for a single item in Preview or
        /// ExifPreview, refreshes the header icons.
        /// </summary>
        private void _Protect_Complete(object obj)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherObj(_Protect_Complete), obj);
                return;
            }

            List<int> indexList = obj as List<int>;

            if (indexList == null)
            {
                return;
            }
            if (indexList.Count == 0)
            {
                return;
            }

            if (m_previewMode == PreviewMode.ThumbViewer)
            {
                m_thmViewer_Ctrl.UpdateView();
            }
            else if (m_previewMode == PreviewMode.Preview)
            {
                if (indexList.Count != 1)
                {
                    return;
                }

                int index = indexList[0];
                m_previewController.UpdatePreviewInfo(index);
            }
            else if (m_previewMode == PreviewMode.ExifPreview)
            {
                if (indexList.Count != 1)
                {
                    return;
                }

                int index = indexList[0];
                m_previewController.UpdatePreviewInfo(index);
            }
        }

        /// <summary>
        /// Protect中か見る
        /// </summary>
        /// <param name="indexList"></param>
        /// <returns></returns>
        private bool _CheckProtectIndexList(List<int> indexList)
        {
            // True as soon as one item is protected; an empty list gives false.
            bool isDisp = false;
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            for (int i = 0; i < indexList.Count; i++)
            {
                if (carpManager.IsProtect(indexList[i]))
                {
                    isDisp = true;
                    return isDisp;
                }
            }
            return isDisp;
        }

        /// <summary>
        /// Marshals to the UI thread and cancels the current preview display if the controller
        /// exists. Before _Loaded there is no controller and nothing happens.
        /// </summary>
        private void _StopPreviewCtrl()
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherCtrl(_StopPreviewCtrl));
                return;
            }

            if (m_previewController != null)
            {
                m_previewController.CancelDispImage();
            }
        }
        #endregion



        #region --- イベント ( モード切り抜け時に変更通知系イベント ) ---

        /// <summary>
        /// [サムネイルリスト] ラジオボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ThumbnailListRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Ignored while an action worker runs. The mode is set before the worker starts, so
            // when the slider value is restored on the UI thread, _slider_ValueChanged already
            // sees ThumbViewer and resizes the grids.
            if (m_actionThread != null && m_actionThread.IsAlive)
            {
                return;
            }

            m_previewMode = PreviewMode.ThumbViewer;
            UIEventDataWk dataWk = new UIEventDataWk(sender, e);

            MainWindow_Controller.SetEnabledMainWindow(false);

            m_wait4UIEventAsyncStart = new ManualResetEvent(false);

            m_actionThread = new Thread(_async_v_ThumbnailListRadioButton_Checked, 131072);
            m_actionThread.Start(dataWk);

            m_wait4UIEventAsyncStart.WaitOne();
            m_wait4UIEventAsyncStart.Close();
            m_wait4UIEventAsyncStart = null;

        }

        private void _async_v_ThumbnailListRadioButton_Checked(object obj)
        {
            m_wait4UIEventAsyncStart.Set();

            // 再生スレッド停止次いでにStock情報もリセット
            _End_Sakiyomi_Thread();
            // Besides stopping the preview worker, leaving preview also empties the cache, because
            // the grid does not use it.
            _ClearStockPrevDataWk();

            _uiSync_v_ThumbnailListRadioButton_Checked(obj);
        }

        private void _uiSync_v_ThumbnailListRadioButton_Checked(object obj)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherObj(_uiSync_v_ThumbnailListRadioButton_Checked), obj);

                return;
            }

            m_previewController.ChangePreviewMode(m_previewMode);


            // スライダー初期化
            if (!m_isInitSlider)
            {
                m_slider.Value = 0.0;
                m_slider.Value = m_bkSliderValue;
                m_isInitSlider = true;
            }
            else
            {
                m_slider.Minimum = m_bkSliderMinimum;
                m_slider.Maximum = m_bkSliderMaximum;
                m_slider.Value = m_bkSliderValue;
            }

            // Skipped during initial load. Afterwards it refreshes the grid for the active node
            // and carries the strip's first selected index over to the grid.
            if (!m_initializeFlag)
            {
                _treeItem_ItemSelected(m_actTreeNode, null);
                if (m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
                {
                    m_thmViewer_Ctrl.IsAnimation = false;
                    m_thmViewer_Ctrl.SetSelectIndex(m_microThmViewer_Ctrl.SelectIndexList[0]);
                    m_thmViewer_Ctrl.IsAnimation = true;
                }
            }

            // サムネイルリスト・アニメーション開始
            m_showThumbnailStoryboard = this.FindResource("v1100_showThumbnail_Storyboard") as Storyboard;
            Storyboard m_hideExifStoryboard = this.FindResource("v1100_hidePreview_Storyboard") as Storyboard;
            if (m_showThumbnailStoryboard != null && m_hideExifStoryboard != null)
            {
                m_showThumbnailStoryboard.Completed += new EventHandler(m_showThumbnailStoryboard_Completed);
                m_showThumbnailStoryboard.Begin(this);
                m_hideExifStoryboard.Begin(this);
            }

            v_ThumbnailListRadioButton.IsChecked = true;

            m_previewController.CancelDispImage();

            UpdateActionButtonStatus();
            UpdateHeaderControlStatus();

            MainWindow_Controller.SetEnabledMainWindow(true);

        }

        /// <summary>
        /// The first completion, during initial load, clears m_initializeFlag without moving focus.
        /// Later completions focus the grid.
        /// </summary>
        private void m_showThumbnailStoryboard_Completed(object sender, EventArgs e)
        {
            m_showThumbnailStoryboard.Completed -= new EventHandler(m_showThumbnailStoryboard_Completed);

            if (m_initializeFlag)
            {
                m_initializeFlag = false;
                return;
            }

            v_ThumbViewer.Focus();
        }

        /// <summary>
        /// [プレビュー]ラジオボタン無くなったけど事実上残
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_PreviewRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The previous mode is recorded so that _ShowPreview, and later Complete_UnMaxWindow,
            // know where the user came from.
            m_oldPreviewMode = m_previewMode;
            m_previewMode = PreviewMode.Preview;
            _ShowPreview();
        }

        /// <summary>
        /// プレビュー表示
        /// </summary>
        private void _ShowPreview()
        {
            // Only when coming from the grid: the slider range and value are saved, the strip is
            // rebuilt with an empty cache, and the grid's first selection is carried over.
            if (m_oldPreviewMode == PreviewMode.ThumbViewer)
            {
                m_bkSliderMinimum = m_slider.Minimum;
                m_bkSliderMaximum = m_slider.Maximum;
                m_bkSliderValue = m_slider.Value;
                _updateMicroView(true);
                if (m_thmViewer_Ctrl.SelectIndexList.Count > 0)
                {
                    m_microThmViewer_Ctrl.SetSelectIndex(m_thmViewer_Ctrl.SelectIndexList[0]);
                }
            }
            m_previewController.ChangePreviewMode(m_previewMode);

            v_ExifPane.Visibility = Visibility.Hidden;

            // プレビューウィンドウ・アニメーション開始
            m_showPreviewStoryboard = this.FindResource("v1100_showPreview_Storyboard") as Storyboard;
            Storyboard m_hideExifStoryboard = this.FindResource("v1100_hideThumbnail_Storyboard") as Storyboard;
            if (m_showPreviewStoryboard != null && m_hideExifStoryboard != null)
            {
                m_showPreviewStoryboard.Completed += new EventHandler(m_showPreviewStoryboard_Completed);
                m_showPreviewStoryboard.Begin(this);
                m_hideExifStoryboard.Begin(this);
            }

            v_PreviewRadioButton.IsChecked = true;

            if (!m_isPrevEx)
            {
                UpdateActionButtonStatus();
            }
            UpdateHeaderControlStatus();
        }

        /// <summary>
        /// Focus moves to the strip once the preview transition has finished.
        /// </summary>
        private void m_showPreviewStoryboard_Completed(object sender, EventArgs e)
        {
            m_showPreviewStoryboard.Completed -= new EventHandler(m_showPreviewStoryboard_Completed);

            v_PreviewThumbnailListBox.Focus();
        }

        /// <summary>
        /// ボタン「表示設定」イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_MenuButton_Click(object sender, RoutedEventArgs e)
        {
            // Ignored while an action worker runs. The worker disposes this view, which stops the
            // preview thread, empties the cache and cancels the display, before SelectedMenuButton
            // is raised on the UI thread.
            if (m_actionThread != null && m_actionThread.IsAlive)
            {
                return;
            }

            UIEventDataWk dataWk = new UIEventDataWk(sender, e);

            MainWindow_Controller.SetEnabledMainWindow(false);

            m_wait4UIEventAsyncStart = new ManualResetEvent(false);

            m_actionThread = new Thread(_async_v_MenuButton_Click, 131072);
            m_actionThread.Start(dataWk);

            m_wait4UIEventAsyncStart.WaitOne();
            m_wait4UIEventAsyncStart.Close();
            m_wait4UIEventAsyncStart = null;

        }

        private void _async_v_MenuButton_Click(object obj)
        {
            m_wait4UIEventAsyncStart.Set();

            Dispose();

            _uiSync_v_MenuButton_Click(obj);
        }

        private void _uiSync_v_MenuButton_Click(object obj)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new dispatcherObj(_uiSync_v_MenuButton_Click), obj);
                return;
            }

            UIEventDataWk dataWk = obj as UIEventDataWk;
            if (SelectedMenuButton != null)
            {
                SelectedMenuButton(this, dataWk.m_e);
            }

            MainWindow_Controller.SetEnabledMainWindow(true);
        }


        /// <summary>
        /// [フルスクリーン]ラジオボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_FullScreenRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The previous mode is recorded before switching, so Complete_UnMaxWindow can return
            // to it; then SelectedFullScreenButton is raised.
            m_oldPreviewMode = m_previewMode;
            m_previewMode = PreviewMode.WindowMaximum;
            _ShowFullScreen();
            if (SelectedFullScreenButton != null)
            {
                SelectedFullScreenButton(this, e);
            }
        }

        /// <summary>
        /// フルスクリーン表示
        /// </summary>
        private void _ShowFullScreen()
        {
            // Saves the slider and rebuilds the strip only when coming from the grid, as
            // _ShowPreview does.
            if (m_oldPreviewMode == PreviewMode.ThumbViewer)
            {
                m_bkSliderMinimum = m_slider.Minimum;
                m_bkSliderMaximum = m_slider.Maximum;
                m_bkSliderValue = m_slider.Value;
                _updateMicroView(true);
                if (m_thmViewer_Ctrl.SelectIndexList.Count > 0)
                {
                    m_microThmViewer_Ctrl.SetSelectIndex(m_thmViewer_Ctrl.SelectIndexList[0]);
                }
            }

            m_previewController.ChangePreviewMode(m_previewMode);

            // 選択位置によって前後ボタンの状態が変わる
            int index = int.MinValue;
            // With nothing selected, int.MinValue is passed, which disables the previous button.
            if (m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
            {
                index = m_microThmViewer_Ctrl.SelectIndexList[0];
            }
            ChangeFullScreenButtonStatus(index, m_microThmViewer_Ctrl.TotalThumbCount);

            // フルスクリーンウィンドウ・アニメーション開始
            Storyboard showFullScreenStoryboard = this.FindResource("v1100_changeFullScreenMode_Storyboard") as Storyboard;
            if (showFullScreenStoryboard != null)
            {
                showFullScreenStoryboard.Begin(this);
            }

            v_FullScreenRadioButton.IsChecked = true;


            // FrameworkElementのStoryBoardがなぜかMainWindowに影響が出たのを修正
            if (m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
            {
                // The picture or movie storyboard runs only when an item is selected.
                BeginPreviewStoryboard(index);
            }

            // The control becomes focusable and takes keyboard focus so _KeyDown receives arrow
            // and Escape keys. _CloseFullScreen removes the handler and the focusability again.
            this.Focusable = true;
            this.KeyDown += new KeyEventHandler(_KeyDown);
            Keyboard.Focus(this);
        }

        /// <summary>
        /// ボタン「通常画面に戻る」イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_CloseFullScreenButton_Click(object sender, RoutedEventArgs e)
        {
            // The parent is notified after the local close. Complete_UnMaxWindow is the public
            // counterpart that restores the earlier mode.
            _CloseFullScreen();
            if (SelectedNormalScreenButton != null)
            {
                SelectedNormalScreenButton(this, e);
            }
        }

        /// <summary>
        /// フルスクリーン表示解除
        /// </summary>
        private void _CloseFullScreen()
        {
            // Focus goes back to the explorer tree, then the normal-screen storyboard runs and the
            // full-screen key handling is removed.
            InitViewFocus();
            // 通常画面・アニメーション開始
            Storyboard closeFullScreenStoryboard = this.FindResource("v1100_changeNormalScreenMode_Storyboard") as Storyboard;
            if (closeFullScreenStoryboard != null)
            {
                closeFullScreenStoryboard.Begin(this);
            }

            this.Focusable = false;
            this.KeyDown -= new KeyEventHandler(_KeyDown);
        }

        /// <summary>
        /// WindowMaximum→Normalに戻す処理（外部）
        /// </summary>
        public void Complete_UnMaxWindow()
        {
            // Returns to the mode held before full screen. Re-checking the radio button runs its
            // Checked handler. Any other previous mode leaves the view unchanged.
            switch (m_oldPreviewMode)
            {
                case PreviewMode.ThumbViewer:
                    v_ThumbnailListRadioButton.IsChecked = true;
                    break;

                case PreviewMode.Preview:
                    v_PreviewRadioButton.IsChecked = true;
                    // FrameworkElementのStoryBoardがなぜかMainWindowに影響が出たのを修正
                    if (m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
                    {
                        BeginPreviewStoryboard(m_microThmViewer_Ctrl.SelectIndexList[0]);
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region --- 表示追加機能 ---

        /// <summary>
        /// ViewOrderフル
        /// </summary>
        private void ChangeOrderViewButton(VIEW_ORDER viewOrder)
        {
            // The four key items behave as one exclusive group and the two direction items as
            // another. Values without a case, such as FILESIZE, change no checks. Every call
            // re-sorts and rebuilds the grid.
            switch (viewOrder)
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

        /// <summary>
        /// ViewButtonMenu サムネイルアイコン　check、uncheck
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ViewButtonMenu_ThumbnailIcon_Check(object sender, RoutedEventArgs e)
        {
            // Shows or hides thumbnail icons according to the menu item's new check state.
            bool isChecked = (e.Source as MenuItem).IsChecked;

            m_thmViewer_Ctrl.SetVisibilityThumbIcon(isChecked);
        }

        /// <summary>
        /// ViewButtonMenu 詳細情報　check、uncheck
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ViewButtonMenu_Detail_Check(object sender, RoutedEventArgs e)
        {
            bool isChecked = (e.Source as MenuItem).IsChecked;

            m_thmViewer_Ctrl.SetVisibilityThumbInfo(isChecked);
        }

        /// <summary>
        /// 表示を年月日で区切る
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ViewButtonMenu_Partition_Check(object sender, RoutedEventArgs e)
        {
            // A checked item switches the grid to partitioned display and an unchecked item
            // switches it back to normal.
            bool isChecked = (e.Source as MenuItem).IsChecked;

            if (isChecked)
            {
                m_thmViewer_Ctrl.SetViewDisplayType(ViewType.Partition);
            }
            else
            {
                m_thmViewer_Ctrl.SetViewDisplayType(ViewType.Normal);
            }
        }

        #endregion

        #region --- フルスクリーンモード（ボタンのクリック時）---

        /// <summary>
        /// ボタン「次の画像を表示」クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_NextButton_Click(object sender, RoutedEventArgs e)
        {
            _NextFullScreen();
        }

        /// <summary>
        /// 次の画像に移動処理（M-C_DC8_001-0121）
        /// </summary>
        private void _NextFullScreen()
        {
            // Moves the strip selection forward by one. For example, with 5 items, selection 3
            // becomes 4, while selection 4 does nothing because 5 is not below the count. Changing
            // the selection raises the strip's focus event, which loads the preview.
            int prevIndex = int.MinValue;
            if (m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
            {
                prevIndex = m_microThmViewer_Ctrl.SelectIndexList[0] + 1;
            }
            // 存在しない Index や、MAX 値以上の場合は、何もしない
            if (prevIndex == int.MinValue || prevIndex >= m_microThmViewer_Ctrl.TotalThumbCount)
            {
                return;
            }
            // Index 変更処理
            m_microThmViewer_Ctrl.SetSelectIndex(prevIndex);

            // 選択位置によって前後ボタンの状態が変わる
            ChangeFullScreenButtonStatus(prevIndex, m_microThmViewer_Ctrl.TotalThumbCount);
        }

        /// <summary>
        /// ボタン「前の画像を表示」クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_PreviewButton_Click(object sender, RoutedEventArgs e)
        {
            _PrevFullScreen();
        }

        /// <summary>
        /// 前の画像に移動処理（M-C_DC8_001-0130）
        /// </summary>
        private void _PrevFullScreen()
        {
            // Moves the strip selection back by one. Index 0, or no selection, does nothing.
            int nextIndex = int.MinValue;
            if (m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
            {
                nextIndex = m_microThmViewer_Ctrl.SelectIndexList[0] - 1;
            }
            // 存在しない Index や、先頭より前の場合は、何もしない
            if (nextIndex == int.MinValue || nextIndex < 0)
            {
                return;
            }
            // Index 変更処理
            m_microThmViewer_Ctrl.SetSelectIndex(nextIndex);

            // 選択位置によって前後ボタンの状態が変わる
            ChangeFullScreenButtonStatus(nextIndex, m_microThmViewer_Ctrl.TotalThumbCount);
        }

        /// <summary>
        /// 選択位置によって前後ボタンの状態が変わる
        /// </summary>
        private void ChangeFullScreenButtonStatus(int index, int count)
        {
            // ひとつだけならば前後どちらも押せない
            if (count <= 1)
            {
                v_PreviewButton.IsEnabled = false;
                v_NextButton.IsEnabled = false;
                return;
            }

            // 最初の index は、上(前)ボタンは押せない
            if (index <= 0)
            {
                // Example with 5 items: index 0 disables only previous, index 2 enables both, and
                // index 4 disables only next. int.MinValue, passed when nothing is selected,
                // disables previous and leaves next enabled.
                v_PreviewButton.IsEnabled = false;
            }
            else
            {
                v_PreviewButton.IsEnabled = true;
            }

            // 最後の index は、下(次)ボタンは押せない
            if (index >= count - 1)
            {
                v_NextButton.IsEnabled = false;
            }
            else
            {
                v_NextButton.IsEnabled = true;
            }
        }
        #endregion



        #region --- メソッド ( ボタンのイネーブル設定）---

        /// <summary>
        /// Starts with all five actions enabled and turns some off by mode. In the grid, bundle
        /// view or a locked card disables all, and an empty view or no selection disables all but
        /// PC-to-camera. Preview applies the same rules with zoom in place of bundle view.
        /// ExifPreview disables all.
        /// </summary>
        private void UpdateActionButtonStatus()
        {
            bool rotationLeftButtonFlag = true;
            bool rotationRightButtonFlag = true;
            bool pC2CameraButtonFlag = true;
            bool protectButtonFlag = true;
            bool deleteButtonFlag = true;

            switch (m_previewMode)
            {
                case PreviewMode.ThumbViewer:  // サムネイルリスト設定
                    if (m_isBundleView)
                    {
                        rotationLeftButtonFlag = false;
                        rotationRightButtonFlag = false;
                        pC2CameraButtonFlag = false;
                        protectButtonFlag = false;
                        deleteButtonFlag = false;
                    }
                    else if (v_SmallCameraInfoPane.MemoryCardState == SmallCameraInfoPane.CardState.Lock)
                    {
                        rotationLeftButtonFlag = false;
                        rotationRightButtonFlag = false;
                        protectButtonFlag = false;
                        pC2CameraButtonFlag = false;
                        deleteButtonFlag = false;
                        break;

                    }
                    else if (m_thmViewer_Ctrl.TotalThumbCount <= 0 || m_thmViewer_Ctrl.SelectIndexList.Count <= 0)
                    {
                        // PC-to-camera stays enabled here, because its handler sends no index
                        // list.
                        rotationLeftButtonFlag = false;
                        rotationRightButtonFlag = false;
                        protectButtonFlag = false;
                        deleteButtonFlag = false;
                    }
                    break;

                case PreviewMode.Preview:  // プレビュー設定
                    // While the preview is zoomed, every action is disabled.
                    if (m_previewController.isZoom)
                    {
                        rotationLeftButtonFlag = false;
                        rotationRightButtonFlag = false;
                        pC2CameraButtonFlag = false;
                        protectButtonFlag = false;
                        deleteButtonFlag = false;
                    }
                    else if (v_SmallCameraInfoPane.MemoryCardState == SmallCameraInfoPane.CardState.Lock)
                    {
                        rotationLeftButtonFlag = false;
                        rotationRightButtonFlag = false;
                        protectButtonFlag = false;
                        pC2CameraButtonFlag = false;
                        deleteButtonFlag = false;
                        break;
                    }
                    else if (m_microThmViewer_Ctrl.TotalThumbCount <= 0 || m_microThmViewer_Ctrl.SelectIndexList.Count <= 0)
                    {
                        rotationLeftButtonFlag = false;
                        rotationRightButtonFlag = false;
                        protectButtonFlag = false;
                        deleteButtonFlag = false;
                    }
                    break;

                case PreviewMode.ExifPreview:  // EXIFプレビュー設定
                    rotationLeftButtonFlag = false;
                    rotationRightButtonFlag = false;
                    pC2CameraButtonFlag = false;
                    protectButtonFlag = false;
                    deleteButtonFlag = false;
                    break;
            }

            v_RotationLeftButton.IsEnabled = rotationLeftButtonFlag;
            v_RotationRightButton.IsEnabled = rotationRightButtonFlag;
            v_PCToCameraActionButton.IsEnabled = pC2CameraButtonFlag;
            v_ProtectActionButton.IsEnabled = protectButtonFlag;
            v_DeleteActionButton.IsEnabled = deleteButtonFlag;
        }

        /// <summary>
        /// Sets the slider, view-menu and mode-switch controls for the current mode. It saves the
        /// zoom on entering bundle view and restores it on leaving. It also writes the header
        /// label: the node name alone for bundles, otherwise the name followed by the item count in
        /// parentheses, such as "(12)".
        /// </summary>
        private void UpdateHeaderControlStatus()
        {
            bool containerControlFlag = true;
            bool viewMenuControlFlag = true;

            switch (m_previewMode)
            {
                case PreviewMode.ThumbViewer:  // サムネイルリスト設定
                    if (m_isBundleView)
                    {
                        if (!m_isBeforeBundle)
                        {
                            // Saved only on the first call in bundle view, so the forced 0.75 does
                            // not overwrite the zoom the user had before.
                            m_isBeforeBundle = true;
                            m_bkSliderValueByBundle = v_ContentsZoomSlider.v_ZoomSlider.Value;
                            v_ContentsZoomSlider.v_ZoomSlider.Value = 0.75;
                        }
                        containerControlFlag = false;
                        viewMenuControlFlag = false;
                    }
                    else
                    {
                        if (m_bkSliderValueByBundle != double.MinValue)
                        {
                            v_ContentsZoomSlider.v_ZoomSlider.Value = m_bkSliderValueByBundle;
                            m_bkSliderValueByBundle = double.MinValue;
                        }
                        m_isBeforeBundle = false;
                    }
                    v_ContentsZoomSlider.Visibility = Visibility.Visible;
                    v_PreviewZoomSliderDownImage.Visibility = Visibility.Visible;
                    v_PreviewZoomSliderUpImage.Visibility = Visibility.Visible;
                    v_ChangeViewToggleButton.Visibility = Visibility.Visible;

                    break;

                case PreviewMode.Preview:  // プレビュー設定
                    v_ContentsZoomSlider.Visibility = Visibility.Hidden;
                    v_PreviewZoomSliderDownImage.Visibility = Visibility.Hidden;
                    v_PreviewZoomSliderUpImage.Visibility = Visibility.Hidden;
                    v_ChangeViewToggleButton.Visibility = Visibility.Hidden;
                    viewMenuControlFlag = false;
                    break;

                case PreviewMode.ExifPreview:  // EXIFプレビュー設定
                    containerControlFlag = false;
                    viewMenuControlFlag = false;
                    break;
            }

            v_ContentsZoomSlider.IsEnabled = containerControlFlag;
            // Each mode switch is refused in bundle view or with more than one item selected. Full
            // screen additionally needs at least one item.
            v_ThumbnailListRadioButton.IsEnabled = _CheckThumbViewTrans();
            v_PreviewRadioButton.IsEnabled = _CheckPreviewTrans();
            v_FullScreenRadioButton.IsEnabled = _CheckFullScreenTrans();
            v_ViewButtonMenu.IsEnabled = viewMenuControlFlag;
            v_ChangeViewToggleButton.IsEnabled = viewMenuControlFlag;

            if (m_isBundleView)
            {
                v_ImageListHeaderLabel.Content = m_actTreeNode.NodeName;
            }
            else
            {
                CarpManager carpManager = MainWindow_Controller.m_carpManager;
                v_ImageListHeaderLabel.Content = string.Format("{0} ({1})", m_actTreeNode.NodeName, carpManager.GetActiveGroupCount().ToString());
            }

        }

        private bool _CheckThumbViewTrans()
        {
            if (m_isBundleView)
            {
                return false;
            }
            if (SelectIndexList.Count > 1)
            {
                return false;
            }
            return true;
        }

        private bool _CheckPreviewTrans()
        {
            if (m_isBundleView)
            {
                return false;
            }
            if (SelectIndexList.Count > 1)
            {
                return false;
            }
            return true;
        }

        private bool _CheckFullScreenTrans()
        {
            if (m_isBundleView)
            {
                return false;
            }
            if (TotalThumbCount <= 0)
            {
                return false;
            }
            if (SelectIndexList.Count > 1)
            {
                return false;
            }
            return true;
        }

        #endregion

        //--------------------------------------------
        // 切り替えストーリーボード
        //--------------------------------------------
        #region --- storyboard ---

        private void BeginPreviewStoryboard(int index)
        {
            // Looks up the item's display type and sound-memo flag and selects the matching
            // storyboard.
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            BeginPreviewStoryboard(carpManager.GetDispType(index), carpManager.IsSoundMemo(index));
        }

        /// <summary>
        /// Plain images without a sound memo use the picture storyboards, and everything else uses
        /// the movie ones. Preview and ExifPreview share one pair and full screen has its own pair.
        /// Other modes run nothing.
        /// </summary>
        private void BeginPreviewStoryboard(FileKindType type, bool isSoundMemo)
        {
            Storyboard storyBoard = null;
            switch (m_previewMode)
            {
                case PreviewMode.ExifPreview:
                case PreviewMode.Preview:
                    if (type == FileKindType.Image && !isSoundMemo)
                    {
                        storyBoard = this.FindResource("v1100_changePictureMode_Storyboard") as Storyboard;
                    }
                    else
                    {
                        storyBoard = this.FindResource("v1100_changeMovieMode_Storyboard") as Storyboard;
                    }
                    break;
                case PreviewMode.WindowMaximum:
                    if (type == FileKindType.Image && !isSoundMemo)
                    {
                        storyBoard = this.FindResource("v1310_showFullScreenPictureMode_Storyboard") as Storyboard;
                    }
                    else
                    {
                        storyBoard = this.FindResource("v1320_showFullScreenMovieMode_Storyboard") as Storyboard;
                    }
                    break;

                default:
                    break;
            }
            if (storyBoard != null)
            {
                storyBoard.Begin(this);
            }
        }
        #endregion
        #region --- Create data ---

        /// <summary>
        /// Mode_A hides rotation, protect and the change-setting view, which also blocks
        /// double-click preview. Mode_B hides rotation, protect and delete. Delete is also hidden
        /// whenever the manager reports no delete support.
        /// </summary>
        private void LimitFunction()
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            switch (carpManager.AppliMode)
            {
                case CarpManager.AppMode.Mode_A:
                    v_RotationLeftGrid.Visibility = Visibility.Hidden;
                    v_RotationRightGrid.Visibility = Visibility.Hidden;
                    v_ProtectActionGrid.Visibility = Visibility.Hidden;
                    v_ChangeSettingView.Visibility = Visibility.Hidden;
                    break;

                case CarpManager.AppMode.Mode_B:
                    v_RotationLeftGrid.Visibility = Visibility.Hidden;
                    v_RotationRightGrid.Visibility = Visibility.Hidden;
                    v_ProtectActionGrid.Visibility = Visibility.Hidden;
                    v_DeleteActionGrid.Visibility = Visibility.Hidden;
                    break;

                case CarpManager.AppMode.Mode_C:
                    break;
            }

            if (!carpManager.IsSupportDelete)
            {
                v_DeleteActionGrid.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// No-use indices get rotation 0, the same as the error image in the thumbnail callbacks;
        /// every other item takes its stored angle.
        /// </summary>
        private PreviewData GetPreviewData(int index, BitmapImage bmpImg, Size imgSize)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            FileKindType type = carpManager.GetDispType(index);
            double angle;
            if (carpManager.CheckNoUseIndex(index))
            {
                angle = 0;
            }
            else
            {
                angle = carpManager.GetRotateAngle(index);
            }

            PreviewData data = new PreviewData(type);
            data.DispRotate = angle;
            data.DispData = bmpImg;
            data.DispSize = imgSize;
            return data;
        }

        /// <summary>
        /// Same content as _PreviewDataInfoCB. The worker uses this copy when it pushes results.
        /// </summary>
        private PreviewDataInfo GetPreviewInfo(int index)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;
            PreviewDataInfo info = new PreviewDataInfo();


            PreviewIconInfo iconInfo = new PreviewIconInfo(carpManager.GetFileKindType(index));
            iconInfo.isDPOF = carpManager.IsDpof(index);
            iconInfo.isMusic = carpManager.IsSoundMemo(index);
            iconInfo.isProtect = carpManager.IsProtect(index);
            iconInfo.isUntransfer = carpManager.IsUnTransfer(index);
            iconInfo.isStitch = carpManager.IsStitch(index);

            info.Name = carpManager.GetImageName(index);
            info.CaptureDate = carpManager.GetCaptureDate(index);
            info.IconInfo = iconInfo;

            return info;
        }

        /// <summary>
        /// For high-speed movies, the ratio is capture rate divided by play rate: for example, 240
        /// over 30 gives 8. Other items pass 0. Sound files and sound memos are flagged as sound.
        /// </summary>
        private PreviewMDPData GetPreviewMDPData(int index, string path)
        {
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            bool isHighSpeedMovie = false;
            bool isSound = false;
            double gaiseiRatio = 0;

            isHighSpeedMovie = carpManager.IsHighSpeedMovie(index);

            if (carpManager.IsSoundMemo(index) || (carpManager.GetDispType(index) == FileKindType.Sound))
            {
                isSound = true;
            }

            if (isHighSpeedMovie)
            {
                gaiseiRatio = carpManager.GetCaptureRate(index) / carpManager.GetPlayRate(index);
            }

            return new PreviewMDPData(path, isSound, isHighSpeedMovie, gaiseiRatio);
        }
        #endregion

        #region --- Update data ---
        /// <summary>
        /// Marshals synchronously with the index and both payloads. int.MinValue clears the preview
        /// with rotation 0. Any other index updates the info, the data, the rotation and the
        /// storyboard, then the image. Afterwards a plain image re-enables the actions and clears
        /// m_isPrevEx, while anything else disables them and sets it.
        /// </summary>
        private void UpdatePreview(int index, PreviewData previewData, PreviewDataInfo previewInfo)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                    new voidDispatcher_UpdatePreview(UpdatePreview), index, new object[] { previewData, previewInfo });
                return;
            }
            //主にArt紙芝居で同期的にデータが依存してしまうことがあるのでここでロックしてみる・・・
            if (m_isLockPrev)
            {
                return;
            }
            // int.MinValue is the "no item" index: the preview is reset without animation and left
            // empty.
            if (index == int.MinValue)
            {
                RotatePreview(0, false);
                BeginPreviewStoryboard(FileKindType.Unknown, false);
                m_previewController.SetPreviewImage(null, new Size(0, 0));
            }
            else
            {
                // プレビューデータの更新
                m_previewController.UpdatePreviewInfo(previewInfo);
                m_previewController.UpdatePreviewData(previewData);

                // サムネイルの回転
                RotatePreview(previewData.DispRotate, false);

                // ストーリーボードの実行
                BeginPreviewStoryboard(previewData.DispType, previewInfo.IconInfo.isMusic);

                // 画像の更新
                m_previewController.SetPreviewImage(previewData.DispData, previewData.DispSize);
            }

            if (previewData.DispType == FileKindType.Image && !previewInfo.IconInfo.isMusic)
            {
                UpdateActionButtonStatus();
                m_isPrevEx = false;
            }
            else
            {
                DisableActionButton();
                m_isPrevEx = true;
            }
        }

        /// <summary>
        /// Relays the controller's play state to the play and pause icons.
        /// </summary>
        private void m_previewController_PlayButtonStatusChanged(bool flag)
        {
            ChangeMoviePlayButtonImage(flag);
        }
        #endregion



        /// <summary>
        /// EXIF情報のリストを設定する
        /// </summary>
        /// <param name="itemNameList"></param>
        /// <param name="elementList"></param>
        public void SetExifImageInfoList(List<string> itemNameList, List<string> elementList)
        {
            // Pairs the names and values by position, so elementList needs at least as many
            // entries as itemNameList. The result replaces the list view's source.
            ExifInfoListData listInfo = null;
            List<ExifInfoListData> infoList = new List<ExifInfoListData>();

            for (int i = 0; i < itemNameList.Count; i++)
            {
                listInfo = new ExifInfoListData();
                listInfo.ItemName = itemNameList[i];
                listInfo.Element = elementList[i];
                infoList.Add(listInfo);
            }

            v_ExifImageInfoListView.ItemsSource = infoList;
        }

        /// <summary>
        /// Sets the preview image's layout size directly to the given width and height.
        /// </summary>
        public void SetPreviewImageScale(double imageWidth, double imageHeight)
        {
            v_PreviewImage.Width = imageWidth;
            v_PreviewImage.Height = imageHeight;
        }

        #region 「バージョン情報」、「ヘルプ」メニュー

        /// <summary>
        /// 「About」ボタンが選択された時に発生するイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_AboutButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancels the display, then locks the preview and sends a focus change for
            // int.MinValue. Next it raises the settings event and unlocks. Finally it re-sends the
            // current focus, so the preview reloads after the settings view closes. Without a
            // subscriber it only cancels the display.
            m_previewController.CancelDispImage();
            if (SelectedShowSettingViewButton != null)
            {
                m_isLockPrev = true;
                _microThmViewer_Ctrl_ThumbEvent(int.MinValue, MicroThumbEventType.FocusChanged, null, null);
                SelectedShowSettingViewButton(this, e);
                m_isLockPrev = false;
                _microThmViewer_Ctrl_ThumbEvent(FocusIndex, MicroThumbEventType.FocusChanged, null, null);
            }
        }

        /// <summary>
        /// 「バージョン情報」メニューが選択された時に発生するイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_VersionInformationMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Same lock, event and reload sequence as the About handler, for the
            // version-information view.
            m_previewController.CancelDispImage();
            if (SelectedVersionInformationViewButton != null)
            {
                m_isLockPrev = true;
                _microThmViewer_Ctrl_ThumbEvent(int.MinValue, MicroThumbEventType.FocusChanged, null, null);
                SelectedVersionInformationViewButton(this, e);
                m_isLockPrev = false;
                _microThmViewer_Ctrl_ThumbEvent(FocusIndex, MicroThumbEventType.FocusChanged, null, null);
            }
        }

        /// <summary>
        /// 「ヘルプ」メニューが選択された時に発生するイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_HelpMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Raises the help event without touching the preview.
            if (SelectedHelpViewButton != null)
            {
                SelectedHelpViewButton(this, e);
            }
        }

        #endregion

        #region 各コントロールの IsEnabled が変わったイベント
        /// <summary>
        /// [撮影日付]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ViewButtonMenu_OrderPhotographDate_Click(object sender, RoutedEventArgs e)
        {
            // Each sort handler passes its choice to ChangeOrderViewButton, which updates the
            // checks and re-sorts.
            ChangeOrderViewButton(VIEW_ORDER.PHOTOGRAPHDATE);
        }

        /// <summary>
        /// [撮影順]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ViewButtonMenu_OrderPlayCamera_Click(object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.PLAYCAMERA);
        }

        /// <summary>
        /// [ピクセル数]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ViewButtonMenu_OrderPixel_Click(object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.PIXEL);
        }

        /// <summary>
        /// [画像種別]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ViewButtonMenu_OrderImageType_Click(object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.IMAGETYPE);
        }

        /// <summary>
        /// [昇順]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ViewButtonMenu_OrderAscending_Click(object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.ASCENDING);
        }

        /// <summary>
        /// [降順]ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ViewButtonMenu_OrderDescending_Click(object sender, RoutedEventArgs e)
        {
            ChangeOrderViewButton(VIEW_ORDER.DESCENDING);
        }

        /// <summary>
        /// Each time the enabled state changes, a new Image is built from the resource, sized to
        /// the bitmap's pixel dimensions. Every icon handler below follows this pattern.
        /// </summary>
        private void v_RotationLeftButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image rotationLeftImage = null;
            BitmapImage rotationLeftImageFile = null;
            if (v_RotationLeftButton.IsEnabled)
            {
                rotationLeftImageFile = this.FindResource("Action_RotateLeft") as BitmapImage;
            }
            else
            {
                rotationLeftImageFile = this.FindResource("Action_RotateLeft_mono") as BitmapImage;
            }
            rotationLeftImage = new Image();
            rotationLeftImage.Source = rotationLeftImageFile;
            rotationLeftImage.Width = rotationLeftImageFile.PixelWidth;
            rotationLeftImage.Height = rotationLeftImageFile.PixelHeight;
            v_RotationLeftButton.Content = rotationLeftImage;
        }

        private void v_RotationRightButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image rotationRightImage = null;
            BitmapImage rotationRightImageFile = null;
            if (v_RotationRightButton.IsEnabled)
            {
                rotationRightImageFile = this.FindResource("Action_RotateRight") as BitmapImage;
            }
            else
            {
                rotationRightImageFile = this.FindResource("Action_RotateRight_mono") as BitmapImage;
            }
            rotationRightImage = new Image();
            rotationRightImage.Source = rotationRightImageFile;
            rotationRightImage.Width = rotationRightImageFile.PixelWidth;
            rotationRightImage.Height = rotationRightImageFile.PixelHeight;
            v_RotationRightButton.Content = rotationRightImage;
        }

        private void v_PreviewButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image previewImage = null;
            BitmapImage previewImageFile = null;
            if (v_PreviewButton.IsEnabled)
            {
                previewImageFile = this.FindResource("Action_PrevImage") as BitmapImage;
            }
            else
            {
                previewImageFile = this.FindResource("Action_PrevImage_mono") as BitmapImage;
            }
            previewImage = new Image();
            previewImage.Source = previewImageFile;
            previewImage.Width = previewImageFile.PixelWidth;
            previewImage.Height = previewImageFile.PixelHeight;
            v_PreviewButton.Content = previewImage;
        }

        private void v_NextButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image nextImage = null;
            BitmapImage nextImageFile = null;
            if (v_NextButton.IsEnabled)
            {
                nextImageFile = this.FindResource("Action_NextImage") as BitmapImage;
            }
            else
            {
                nextImageFile = this.FindResource("Action_NextImage_mono") as BitmapImage;
            }
            nextImage = new Image();
            nextImage.Source = nextImageFile;
            nextImage.Width = nextImageFile.PixelWidth;
            nextImage.Height = nextImageFile.PixelHeight;
            v_NextButton.Content = nextImage;
        }

        private void v_CloseFullScreenButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image closeFullScreenImage = null;
            BitmapImage closeFullScreenImageFile = null;
            if (v_CloseFullScreenButton.IsEnabled)
            {
                closeFullScreenImageFile = this.FindResource("Action_Quit") as BitmapImage;
            }
            else
            {
                closeFullScreenImageFile = this.FindResource("Action_Quit_mono") as BitmapImage;
            }
            closeFullScreenImage = new Image();
            closeFullScreenImage.Source = closeFullScreenImageFile;
            closeFullScreenImage.Width = closeFullScreenImageFile.PixelWidth;
            closeFullScreenImage.Height = closeFullScreenImageFile.PixelHeight;
            v_CloseFullScreenButton.Content = closeFullScreenImage;
        }

        #endregion

        #region EXIF動作
        private void v_ChangePreviewExifToggleButton_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 外部からの設定

        /// <summary>
        /// Raised when the rotation storyboard completes after RotatePreview.
        /// </summary>
        public event EventHandler CompletedRotatePreview;

        /// <summary>
        /// プレビューを右回転
        /// </summary>
        public void RotateRightPreview()
        {
            // Animates the preview to the current angle plus 90.
            double angle = 0.0;

            angle = GetRotatePreviewAngle(ROTATE.RIGHT);

            RotatePreview(angle, true);
        }

        /// <summary>
        /// プレビューを左回転
        /// </summary>
        public void RotateLeftPreview()
        {
            // Animates the preview to the current angle minus 90.
            double angle = 0.0;

            angle = GetRotatePreviewAngle(ROTATE.LEFT);

            RotatePreview(angle, true);
        }

        /// <summary>
        /// Relative to the controller's stored angle and not wrapped: 90 gives 180 to the right and
        /// 0 to the left, and 270 to the right gives 360.
        /// </summary>
        private double GetRotatePreviewAngle(ROTATE rotate)
        {
            double angle = 0.0;

            switch (rotate)
            {
                case ROTATE.RIGHT:
                    angle = m_previewController.previewRotateAngle + 90;
                    break;

                case ROTATE.LEFT:
                    angle = m_previewController.previewRotateAngle - 90;
                    break;
            }

            return angle;
        }

        /// <summary>
        /// プレビューを回転
        /// </summary>
        /// <param name="angle">角度</param>
        public void RotatePreview(double angle, bool animationFlg)
        {
            // Chooses the animated or the instant storyboard and writes the angle into the first
            // key frame of its first animation. It stores the angle in the controller, so later
            // relative rotations start from it, and then begins the storyboard with a one-shot
            // Completed handler.
            DoubleKeyFrame kf;
            if (animationFlg)
            {
                m_rotatePreviewStoryboard = this.FindResource("v1100_rotatePreview_Storyboard") as Storyboard;
                kf = ((m_rotatePreviewStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as DoubleKeyFrame);
            }
            else
            {
                m_rotatePreviewStoryboard = this.FindResource("v1100_rotatePreview_NoAnimation_Storyboard") as Storyboard;
                kf = ((m_rotatePreviewStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as DoubleKeyFrame);
            }

            if (m_rotatePreviewStoryboard != null)
            {
                m_previewController.previewRotateAngle = angle;
                kf.Value = angle;
                m_rotatePreviewStoryboard.Completed += new EventHandler(RotatePreview_Completed);
                m_rotatePreviewStoryboard.Begin(this);
            }
        }

        /// <summary>
        /// 回転アニメーションが終了したことを通知する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RotatePreview_Completed(object sender, EventArgs e)
        {
            // Removes itself first, so the handler stays one-shot per run.
            m_rotatePreviewStoryboard.Completed -= new EventHandler(RotatePreview_Completed);

            if (CompletedRotatePreview != null)
            {
                CompletedRotatePreview(this, e);
            }
        }


        /// <summary>
        /// サムネイルViewにて動画の解像度と撮影フレームレートと情報詳細設定を
        /// Toggleで切り替える。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ChangeViewToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // The toggle's checked state shows or hides the detail info on grid tiles.
            if (v_ChangeViewToggleButton.IsChecked == true)
            {
                m_thmViewer_Ctrl.SetVisibilityThumbInfo(true);
            }
            else
            {
                m_thmViewer_Ctrl.SetVisibilityThumbInfo(false);
            }
        }


        /// <summary>
        /// 再生ボタン ⇔ 停止ボタン 画像切り替え
        /// </summary>
        /// <param name="isPlayButton"></param>
        public void ChangeMoviePlayButtonImage(bool isPlayButton)
        {
            // Both play buttons, normal and full screen, get their own Image built from the same
            // bitmap and share one tooltip. True shows the play icon and false shows pause.
            Image playButtonImage = null;
            Image fullPlayButtonImage = null;

            BitmapImage movieIconImageFile = null;

            ToolTip pToolTip = null;
            if (isPlayButton)
            {
                movieIconImageFile = this.FindResource("MovieIcon_Play") as BitmapImage;
                pToolTip = this.FindResource("v1100_v_PlayButton_tooltip") as ToolTip;
            }
            else
            {
                movieIconImageFile = this.FindResource("MovieIcon_Pause") as BitmapImage;
                pToolTip = this.FindResource("v1100_v_PlayButtonPause_tooltip") as ToolTip;
            }

            playButtonImage = new Image();
            playButtonImage.Source = movieIconImageFile;
            playButtonImage.Width = movieIconImageFile.PixelWidth;
            playButtonImage.Height = movieIconImageFile.PixelHeight;

            fullPlayButtonImage = new Image();
            fullPlayButtonImage.Source = movieIconImageFile;
            fullPlayButtonImage.Width = movieIconImageFile.PixelWidth;
            fullPlayButtonImage.Height = movieIconImageFile.PixelHeight;

            this.v_PlayButton.Content = playButtonImage;
            this.v_FullScreenPlayButton.Content = fullPlayButtonImage;
            this.v_PlayButton.ToolTip = pToolTip;
            this.v_FullScreenPlayButton.ToolTip = pToolTip;
        }

        #endregion

        #region --- 外部アクション ---
        /// <summary>
        /// フォーカス用関数のイベント記述
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void V1100_ThumbnailView_GotFocus(object sender, RoutedEventArgs e)
        {
            // Unsubscribes on the first call, so only the first focus gain moves focus to the
            // explorer tree.
            this.GotFocus -= new RoutedEventHandler(V1100_ThumbnailView_GotFocus);
            InitViewFocus();
        }

        /// <summary>
        /// フォーカス用関数
        /// </summary>
        private void InitViewFocus()
        {
            // Makes the explorer tree the focused element within the explorer pane's focus scope.
            FocusManager.SetFocusedElement(v_ExplorerPane, v_ExplorerPane.v_ExplorerTreeView);
        }

        /// <summary>
        /// ボタン「PCライト」用IsEnabled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_PCToCameraActionButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same icon swap as the other action buttons, using the write-back images.
            Image pCToCameraActionButtonActionImage = null;
            BitmapImage pCToCameraActionButtonActionImageFile = null;
            if (v_PCToCameraActionButton.IsEnabled)
            {
                pCToCameraActionButtonActionImageFile = this.FindResource("Action_WriteBack") as BitmapImage;
            }
            else
            {
                pCToCameraActionButtonActionImageFile = this.FindResource("Action_WriteBack_mono") as BitmapImage;
            }
            pCToCameraActionButtonActionImage = new Image();
            pCToCameraActionButtonActionImage.Source = pCToCameraActionButtonActionImageFile;
            pCToCameraActionButtonActionImage.Width = pCToCameraActionButtonActionImageFile.PixelWidth;
            pCToCameraActionButtonActionImage.Height = pCToCameraActionButtonActionImageFile.PixelHeight;
            this.v_PCToCameraActionButton.Content = pCToCameraActionButtonActionImage;
        }

        private void v_ProtectActionButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image protectActionButtonActionImage = null;
            BitmapImage protectActionButtonActionImageFile = null;
            if (v_ProtectActionButton.IsEnabled)
            {
                protectActionButtonActionImageFile = this.FindResource("Action_Protect") as BitmapImage;
            }
            else
            {
                protectActionButtonActionImageFile = this.FindResource("Action_Protect_mono") as BitmapImage;
            }
            protectActionButtonActionImage = new Image();
            protectActionButtonActionImage.Source = protectActionButtonActionImageFile;
            protectActionButtonActionImage.Width = protectActionButtonActionImageFile.PixelWidth;
            protectActionButtonActionImage.Height = protectActionButtonActionImageFile.PixelHeight;
            v_ProtectActionButton.Content = protectActionButtonActionImage;
        }

        private void v_DeleteActionButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image deleteActionButtonActionImage = null;
            BitmapImage deleteActionButtonActionImageFile = null;
            if (v_DeleteActionButton.IsEnabled)
            {
                deleteActionButtonActionImageFile = this.FindResource("Action_Delete") as BitmapImage;
            }
            else
            {
                deleteActionButtonActionImageFile = this.FindResource("Action_Delete_mono") as BitmapImage;
            }
            deleteActionButtonActionImage = new Image();
            deleteActionButtonActionImage.Source = deleteActionButtonActionImageFile;
            deleteActionButtonActionImage.Width = deleteActionButtonActionImageFile.PixelWidth;
            deleteActionButtonActionImage.Height = deleteActionButtonActionImageFile.PixelHeight;
            v_DeleteActionButton.Content = deleteActionButtonActionImage;
        }

        #region --- 画面操作 ---

        /// <summary>
        /// The handler is removed and then added, so repeated calls leave exactly one subscription.
        /// ShowCompleted is raised when the storyboard ends.
        /// </summary>
        public void Show()
        {
            Storyboard showStoryboard = FindResource("ShowStoryboard") as Storyboard;

            if (showStoryboard != null)
            {
                showStoryboard.Completed -= ShowStoryboard_Completed;
                showStoryboard.Completed += ShowStoryboard_Completed;

                showStoryboard.Begin(this);
            }
        }

        /// <summary>
        /// Same single-subscription pattern with the hide storyboard. HideCompleted is raised at
        /// the end.
        /// </summary>
        public void Hide()
        {
            Storyboard showStoryboard = FindResource("HideStoryboard") as Storyboard;

            if (showStoryboard != null)
            {
                showStoryboard.Completed -= HideStoryboard_Completed;
                showStoryboard.Completed += HideStoryboard_Completed;

                showStoryboard.Begin(this);
            }
        }

        /// <summary>
        /// Uses the instant show storyboard but raises the same ShowCompleted.
        /// </summary>
        public void ShowNoAnimation()
        {
            Storyboard showStoryboard = FindResource("Show_NoAnimation_Storyboard") as Storyboard;

            if (showStoryboard != null)
            {
                showStoryboard.Completed -= ShowStoryboard_Completed;
                showStoryboard.Completed += ShowStoryboard_Completed;

                showStoryboard.Begin(this);
            }
        }

        /// <summary>
        /// Uses the instant hide storyboard but raises the same HideCompleted.
        /// </summary>
        public void HideNoAnimation()
        {
            Storyboard showStoryboard = FindResource("Hide_NoAnimation_Storyboard") as Storyboard;

            if (showStoryboard != null)
            {
                showStoryboard.Completed -= HideStoryboard_Completed;
                showStoryboard.Completed += HideStoryboard_Completed;

                showStoryboard.Begin(this);
            }
        }


        public void SetController()
        {
        }

        public void SetData()
        {
        }

        /// <summary>
        /// Returns this control, which the interface uses to place the view.
        /// </summary>
        public UserControl GetControl()
        {
            return this;
        }
        #endregion


        #region --- イベント ---

        public event EventHandler ShowCompleted;

        public event EventHandler HideCompleted;

        /// <summary>
        /// Forwards the storyboard's sender and arguments unchanged.
        /// </summary>
        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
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
        #endregion

        #region --- マイカテゴリ
        /// <summary>
        /// Values used for the category cursors in ChangeMyCategoryCursor.
        /// </summary>
        public enum MYCATEGORY_TYPE
        {
            /// <summary>
            /// 人物
            /// </summary>
            PERSON,

            /// <summary>
            /// シーン
            /// </summary>
            SCENE,

            /// <summary>
            /// イベント
            /// </summary>
            EVENT,

            /// <summary>
            /// 作品
            /// </summary>
            WORK,
            /// <summary>
            /// カテゴリ1
            /// </summary>
            CATEGORY1,

            /// <summary>
            /// カテゴリ2
            /// </summary>
            CATEGORY2,

            /// <summary>
            /// カテゴリ3
            /// </summary>
            CATEGORY3,

            /// <summary>
            /// 削除
            /// </summary>
            DELETE
        }

        /// <summary>
        /// Loads a .cur file from a path relative to the working directory and applies it to the
        /// thumbnail pane and the category pane. Each pane gets its own stream, because one Cursor
        /// is built per stream. If anything fails, including the empty name of an unmatched value,
        /// which the FileStream constructor rejects, both panes fall back to the arrow.
        /// </summary>
        private void ChangeMyCategoryCursor(MYCATEGORY_TYPE myCategory)
        {
            string fileName = "";
            FileStream fileStreem = null;

            // The scroll bar keeps the arrow, so it stays usable while a category cursor is
            // active.
            v_ThumbViewer._scrollBar.Cursor = Cursors.Arrow;

            switch (myCategory)
            {
                case MYCATEGORY_TYPE.CATEGORY1:
                    fileName = @"cursor\category1_cursor.cur";
                    break;
                case MYCATEGORY_TYPE.CATEGORY2:
                    fileName = @"cursor\category2_cursor.cur";
                    break;
                case MYCATEGORY_TYPE.CATEGORY3:
                    fileName = @"cursor\category3_cursor.cur";
                    break;
                case MYCATEGORY_TYPE.DELETE:
                    fileName = @"cursor\delete_cursor.cur";
                    break;
                case MYCATEGORY_TYPE.EVENT:
                    fileName = @"cursor\event_cursor.cur";
                    break;
                case MYCATEGORY_TYPE.PERSON:
                    fileName = @"cursor\person_cursor.cur";
                    break;
                case MYCATEGORY_TYPE.SCENE:
                    fileName = @"cursor\scene_cursor.cur";
                    break;
                case MYCATEGORY_TYPE.WORK:
                    fileName = @"cursor\work_cursor.cur";
                    break;
                default:
                    break;
            }

            try
            {
                // カーソルを読み込み表示
                fileStreem = new FileStream(fileName, FileMode.Open);
                v_ThmbnailListPane.Cursor = new Cursor(fileStreem);
                fileStreem.Close();

                fileStreem = new FileStream(fileName, FileMode.Open);
                v_MyCategoryPane.Cursor = new Cursor(fileStreem);
                fileStreem.Close();
            }
            catch (Exception)
            {
                InitMyCategoryCursor();
                return;
            }
            finally
            {
                // Closing an already closed stream does nothing, so this also covers the case
                // where the try block fails between opening and closing.
                if (fileStreem != null)
                {
                    fileStreem.Close();
                }
            }
        }

        private void InitMyCategoryCursor()
        {
            v_ThmbnailListPane.Cursor = Cursors.Arrow;
            v_MyCategoryPane.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The show storyboard runs only when the pane is collapsed, so repeated clicks do not
        /// restart it.
        /// </summary>
        private void v_MyCategoryActionButton_Click(object sender, RoutedEventArgs e)
        {
            Storyboard showMyCategoryActionButtonStoryboard = this.FindResource("v1100_showMyCategoryActionButton_Storyboard") as Storyboard;
            if (showMyCategoryActionButtonStoryboard != null)
            {
                if (v_MyCategoryPane.Visibility == Visibility.Collapsed)
                {
                    showMyCategoryActionButtonStoryboard.Begin(this);
                }
            }
        }

        /// <summary>
        /// Resets the cursors before hiding the pane, so no category cursor stays on the thumbnail
        /// pane.
        /// </summary>
        private void v_CloseMyCategoryButton_Click(object sender, RoutedEventArgs e)
        {
            InitMyCategoryCursor();
            Storyboard hideMyCategoryActionButtonStoryboard = this.FindResource("v1100_hideMyCategoryActionButton_Storyboard") as Storyboard;
            if (hideMyCategoryActionButtonStoryboard != null)
            {
                hideMyCategoryActionButtonStoryboard.Begin(this);
            }
        }

        #region マイカテゴリボタンのクリックイベント
        /// <summary>
        /// Each category button only switches the cursor; the file for each value is chosen in
        /// ChangeMyCategoryCursor.
        /// </summary>
        private void v_MyCategoryPersonButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeMyCategoryCursor(MYCATEGORY_TYPE.PERSON);
        }

        private void v_MyCategorySceneButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeMyCategoryCursor(MYCATEGORY_TYPE.SCENE);
        }

        private void v_MyCategoryEventButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeMyCategoryCursor(MYCATEGORY_TYPE.EVENT);
        }

        private void v_MyCategoryCategory1Button_Click(object sender, RoutedEventArgs e)
        {
            ChangeMyCategoryCursor(MYCATEGORY_TYPE.CATEGORY1);
        }

        private void v_MyCategoryCategory2Button_Click(object sender, RoutedEventArgs e)
        {
            ChangeMyCategoryCursor(MYCATEGORY_TYPE.CATEGORY2);
        }

        private void v_MyCategoryCategory3Button_Click(object sender, RoutedEventArgs e)
        {
            ChangeMyCategoryCursor(MYCATEGORY_TYPE.CATEGORY3);
        }

        private void v_MyCategoryWorkButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeMyCategoryCursor(MYCATEGORY_TYPE.WORK);
        }

        private void v_MyCategoryDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeMyCategoryCursor(MYCATEGORY_TYPE.DELETE);
        }
        #endregion

        #endregion

        #region --- アクションボタン ---

        /// <summary>
        /// 回転方向
        /// </summary>
        public enum ROTATE
        {
            /// <summary>
            /// Direction used by GetRotatePreviewAngle: RIGHT adds 90 and LEFT subtracts 90.
            /// </summary>
            RIGHT = 0,
            LEFT,
        }
        #endregion

        #region ---View順序切替ボタン
        /// <summary>
        /// Order and direction choices passed to ChangeOrderViewButton. FILESIZE has no case there
        /// and so only re-sorts.
        /// </summary>
        public enum VIEW_ORDER
        {
            PHOTOGRAPHDATE = 0,
            PLAYCAMERA,
            PIXEL,
            FILESIZE,
            IMAGETYPE,
            ASCENDING,
            DESCENDING
        }
        #endregion

        #region --- Delegate関連 ---
        /// <summary>
        /// Delegate types that let the methods below re-invoke themselves on the dispatcher with
        /// their arguments.
        /// </summary>
        private delegate void voidDispatcher_SetActionButtonStatus(bool isEnable);
        private delegate void voidDispatcher_UpdatePreview(int index, PreviewData previewData, 
            PreviewDataInfo previewInfo);
        private delegate void voidDispatcher_rootNodeType(IconTreeViewItem.RootNodeType rootNodeType);
        /// <summary>
        /// Carries the sender and the routed event arguments of a click into an action worker, so
        /// the UI-side step can forward them when it raises events.
        /// </summary>
        private class UIEventDataWk
        {
            public UIEventDataWk(object sender, RoutedEventArgs e)
            {
                m_sender = sender;
                m_e = e;
            }
            public object m_sender;
            public RoutedEventArgs m_e;
        }

        #endregion

        #region --- プレビューデータ用 ---
        /// <summary>
        /// One cache entry: the decoded display bitmap, its size and the index it belongs to. All
        /// work happens in the constructor, and Dispose releases the bitmap.
        /// </summary>
        private class PreviewDataWk // コンストのみ
        {
            public PreviewDataWk(MemoryStream memStream, Size imgSize, FileKindType type, int index)
            {
                m_index = index;

                BitmapImage bmpTemp = null;
                Size sizeTemp = imgSize;

                if (memStream != null)
                {
                    try
                    {
                        // The manager's image is decoded for the primary screen's size. If that
                        // yields no stream, the original stream is used as-is.
                        MemoryStream ms = DecodeByIEL.GetDecodeStream(memStream, imgSize, new Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height));
                        if (ms == null)
                        {
                            ms = memStream;
                        }

                        bmpTemp = new BitmapImage();
                        bmpTemp.BeginInit();
                        bmpTemp.StreamSource = ms;
                        bmpTemp.EndInit();
                        // Freezing makes the bitmap read-only, so the UI thread can use a bitmap
                        // decoded on the worker thread.
                        bmpTemp.Freeze();
                    }
                    catch
                    {
                        bmpTemp = null;
                    }
                }

                // When decoding fails, a Sound type gets the shared sound image and its size, and
                // any other type keeps a null bitmap, which the worker turns into the error image.
                if (bmpTemp == null)
                {
                    if (type == FileKindType.Sound)
                    {
                        bmpTemp = MainWindow_Controller.m_onlySoundDispImage;
                        sizeTemp = MainWindow_Controller.m_onlySoundDispImageSize;
                    }
                    else
                    {
                        bmpTemp = null;
                    }
                }

                m_bmpImage = bmpTemp;
                m_imgSize = sizeTemp;
            }

            /// <summary>
            /// A repeat call returns at once. The first call drops the bitmap reference and forces
            /// a full garbage collection.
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

            private bool m_isDispose = false;

            public BitmapImage m_bmpImage;
            public Size m_imgSize = new Size();

            /// <summary>
            /// The constructor always overwrites this default with the requested index, which
            /// _AddStockPrevDataWk matches on.
            /// </summary>
            public int m_index = int.MinValue;
        }

        #endregion

    }
}
