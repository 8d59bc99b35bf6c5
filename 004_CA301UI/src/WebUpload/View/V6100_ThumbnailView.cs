/*
 * Presents camera content as a browsable WPF view with three thumbnail controllers: the full list,
 * the grouped bundle view and the micro strip beside the preview. A PreviewController drives
 * preview, EXIF preview and full-screen display, and the control switches among list and those
 * preview modes. All content comes from the shared CarpManager through callbacks keyed by position
 * in the active group, and the selected explorer-tree node supplies the filter element that
 * defines that group. Preview requests go to one background thread, which keeps only the newest
 * index, fills a small bitmap cache, pushes results to the UI thread and prefetches neighbours.
 * Selected items can be handed to an external MUY process; a named mutex, a registered window
 * message and the process's exit event control when its button is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Media.Animation;

using CA301UI.Common.Controls;
using C3SUtilNameSpace;
using System.Diagnostics;

namespace CA301UI.WebUpload.View
{
  /// <summary>
  /// V6100_ThumbnailView.xaml の相互作用ロジック
  /// </summary>
  public partial class V6100_ThumbnailView : UserControl , IViewEx, IView, IDisposable
  {
    #region const宣言
    /// <summary>
    /// 枚数制限
    /// </summary>
    private static readonly int MAX_ACTIN_COUNT = 10;

    /// <summary>
    /// キャッシュ数
    /// </summary>
    private static readonly int MAX_STOCK_PREVIEDATA = 10;

    /// <summary>
    /// サウンドのみのコンテンツの扱い
    /// </summary>
    private static readonly bool IS_PUSH_SOUND_ONLY = true;

    /// <summary>
    /// MUY実行時のアプリケーション起動引数
    /// </summary>
    private static readonly string MUY_EXEC_PARAM_APPSTRING = "CW";

    /// <summary>
    /// MUY実行時の、二重起動禁止のためのMutexのハンドル名
    /// </summary>
    private static readonly string MUY_MUTEX_NAME = "MUTEX_MUY";

    /// <summary>
    /// MUY→CameraWindowのWindowMessageのメッセージ名
    /// </summary>
    private static readonly string MUY_MESSAGE_FROM = "MES_FROM_MUY";

    /// <summary>
    /// CameraWindow→MUYのWindowMessageのメッセージ名
    /// </summary>
    private static readonly string MUY_MESSAGE_TO = "MES_TO_MUY";

    #endregion

    #region 列挙値

    /// <summary>
    /// 画像＋マイカテゴリー種類
    /// </summary>
    public enum MYCATEGORY_TYPE
    {
      /// <summary>人物</summary>
      PERSON,
      /// <summary>シーン</summary>
      SCENE,
      /// <summary>イベント</summary>
      EVENT,
      /// <summary>作品</summary>
      WORK,
      /// <summary>マイカテゴリー１</summary>
      CATEGORY1,
      /// <summary>マイカテゴリー２</summary>
      CATEGORY2,
      /// <summary>マイカテゴリー３</summary>
      CATEGORY3,
      /// <summary>削除</summary>
      DELETE,
    };

    /// <summary>
    /// ViewOrder＋ソート
    /// </summary>
    public enum VIEW_ORDER
    {
      /// <summary>撮影日時</summary>
      PHOTOGRAPHDATE,
      /// <summary>カメラ撮影</summary>
      PLAYCAMERA,
      /// <summary>画素</summary>
      PIXEL,
      /// <summary>ファイルサイズ</summary>
      FILESIZE,
      /// <summary>画像種類</summary>
      IMAGETYPE,
      /// <summary>昇順</summary>
      ASCENDING,
      /// <summary>降順</summary>
      DESCENDING
    }

    /// <summary>
    /// 回転方向
    /// </summary>
    public enum ROTATE
    {
      /// <summary>右回転</summary>
      RIGHT,
      /// <summary>左回転</summary>
      LEFT
    }

    #endregion

    #region 内部クラス宣言
    /// <summary>
    /// Carries a routed event's sender and arguments across a thread hop. The mode and menu
    /// handlers pass it as the ParameterizedThreadStart argument, and the UI-side continuation
    /// casts it back to re-raise events with the original m_e.
    /// </summary>
    private class UIEventDataWk
    {
      public object m_sender;
      public RoutedEventArgs m_e;

      public UIEventDataWk(object sender, RoutedEventArgs e)
      {
        this.m_sender = sender;
        this.m_e = e;
      }
    }

    /// <summary>
    /// One cache entry for the preview worker: the decoded, frozen bitmap and its display size,
    /// keyed by content index in m_index.
    /// </summary>
    private class PreviewDataWk
    {
      private bool m_isDispose = false;
      public System.Windows.Media.Imaging.BitmapImage m_bmpImage = null;
      public Size m_imgSize = new Size();
      public int m_index = int.MinValue;

      /// <summary>
      /// Decodes memStream through DecodeByIEL, capped at the primary screen's pixel size, and
      /// falls back to the undecoded stream when the decoder returns null. Any exception leaves the
      /// image null. A null image becomes the shared sound-only picture and size for Sound items;
      /// for every other kind it stays null, and _PrevEventThread later replaces it with the error
      /// image.
      /// </summary>
      public PreviewDataWk(MemoryStream memStream, Size imgSize, FileKindType type, int index)
      {
        this.m_index = index;

        BitmapImage retImage = null;

        Size retImgSize = imgSize;

        if (memStream != null)
        {
          try
          {
            // セキュリティ対応※1：IELのGetDisplayStreamではなくGetDecodeStreamの呼出しに変更
            MemoryStream decodedImgStream = DecodeByIEL.GetDecodeStream(
                                              memStream,
                                              imgSize,
                                              new Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width , System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height));
            if (decodedImgStream == null)
            {
              decodedImgStream = memStream;
            }

            retImage = new BitmapImage();
            retImage.BeginInit();
            retImage.StreamSource = decodedImgStream;
            retImage.EndInit();

            // Freezing makes the bitmap immutable and usable from threads other than the one that
            // created it, which lets the preview worker build it and the UI thread display it.
            retImage.Freeze();   // 他スレッドで使えるよう開放
          }
          catch
          {
            retImage = null;
          }
        }
        if (retImage == null)
        {
          if (type == FileKindType.Sound)
          {
            retImage = MainWindow_Controller.m_onlySoundDispImage;
            retImgSize = MainWindow_Controller.m_onlySoundDispImageSize;
          }
          else
          {
            retImage = null;
          }
        }

        this.m_bmpImage = retImage;
        this.m_imgSize = retImgSize;
      }

      /// <summary>
      /// Repeat calls return at once because of the flag. The bitmap reference is dropped and a
      /// full collection is forced, so the memory of an evicted image can be reclaimed promptly.
      /// </summary>
      public void Dispose()
      {
        if (this.m_isDispose == true)
        {
          return;
        }
        this.m_isDispose = true;
        this.m_bmpImage = null;
        GC.Collect();
        GC.SuppressFinalize(this);
      }
    }
    #endregion

    #region 公開イベント宣言
    /// <summary>
    /// メニューボタンを選択したときに発生します
    /// </summary>
    public event EventHandler SelectedMenuButton;

    /// <summary>
    /// フルスクリーンボタンを選択したときに発生します
    /// </summary>
    public event EventHandler SelectedFullScreenButton;

    /// <summary>
    /// フルスクリーン解除ボタンを選択したときに発生します
    /// </summary>
    public event EventHandler SelectedNormalScreenButton;

    /// <summary>
    /// PCカメラ転送ボタンを選択したときに発生します
    /// </summary>
    public event EventHandler SelectedPCToCameraActionButton;

    /// <summary>
    /// 撮影情報変更ボタンを選択したときに発生します
    /// </summary>
    public event EventHandler SelectedShowSettingViewButton;

    /// <summary>
    /// バージョン情報ボタンを選択したときに発生します
    /// </summary>
    public event EventHandler SelectedVersionInformationViewButton;

    /// <summary>
    /// ヘルプボタンを選択したときに発生します
    /// </summary>
    public event EventHandler SelectedHelpViewButton;

    /// <summary>
    /// 親画面に対してボタンの操作を通知するイベント
    /// </summary>
    public event ParentActionEvent ActionEvent;

    /// <summary>
    /// 回転プレビューイメージが完了
    /// </summary>
    public event EventHandler CompletedRotatePreview;
    #endregion

    #region 非公開変数宣言
    /// <summary>
    /// true:Dispose済み
    /// </summary>
    private bool m_isDispose = false;

    /// <summary>
    /// コンテンツサムネイルViewer
    /// </summary>
    private ThumbViewer_Controller m_thmViewer_Ctrl = null;

    /// <summary>
    /// コンテンツグループViewer
    /// </summary>
    private BundleThumbViewer_Controller m_bundleThmViewer_Ctrl = null;

    /// <summary>
    /// コンテンツビューワー
    /// </summary>
    private MicroThumbViewer_Controller m_microThmViewer_Ctrl = null;

    /// <summary>
    /// プレビュー処理コントローラ
    /// </summary>
    private PreviewController m_previewController = null;

    /// <summary>
    /// ツリーアイテムのスタイル
    /// </summary>
    private Style m_treeViewItemStyle = null;

    /// <summary>
    /// ズームスライダー位置
    /// </summary>
    private double m_bkSliderValue;

    /// <summary>
    /// ズームスライダーSlider
    /// </summary>
    private Slider m_slider = null;

    /// <summary>
    /// ExplorerTreeView
    /// </summary>
    private TreeView m_vTreeView = null;

    /// <summary>
    /// 現在のプレビューモード
    /// </summary>
    private PreviewMode m_previewMode = PreviewMode.ThumbViewer;

    /// <summary>
    /// 前回のプレビューモード
    /// </summary>
    private PreviewMode m_oldPreviewMode = PreviewMode.ThumbViewer;

    /// <summary>
    /// コンテンツグループビュー用の項目コレクション
    /// </summary>
    private ItemCollection m_bundleItemCollection = null;

    /// <summary>
    /// アクティブノード
    /// </summary>
    private IconTreeViewItem m_actTreeNode = null;

    /// <summary>
    /// 全画像表示ノード
    /// </summary>
    private IconTreeViewItem m_allImage_treeItem = null;

    /// <summary>
    /// プレビュー用処理スレッド
    /// </summary>
    private Thread m_prevEventThread = null;

    /// <summary>
    /// プレビュー用処理スレッド用制御用イベント
    /// </summary>
    private ManualResetEvent m_wait4ThreadStart = null;

    /// <summary>
    /// プレビュー用処理スレッド用制御用イベント
    /// </summary>
    private ManualResetEvent m_wait4EventLoop = null;

    /// <summary>
    /// プレビュー用処理スレッド用制御用イベント
    /// </summary>
    private ManualResetEvent m_cancel4EventLoop = null;

    /// <summary>
    /// プレビュー用処理スレッド用制御用イベント
    /// </summary>
    private ManualResetEvent m_endThread4Prev = null;

    /// <summary>
    /// コンテンツグループ表示中フラグ
    /// </summary>
    private bool m_isBundleView = false;
    /// <summary>
    /// True while the bundle view is showing and the pre-bundle zoom has already been saved.
    /// UpdateHeaderControlStatus uses it so only the first bundle refresh saves the zoom, and later
    /// refreshes do not overwrite the saved value with the forced 0.75.
    /// </summary>
    private bool m_isBeforeBundle = false;

    /// <summary>
    /// 削除フラグ
    /// </summary>
    private bool m_deleteFlag = false;

    /// <summary>
    /// showThumbnailのストーリーボード
    /// </summary>
    private Storyboard m_showThumbnailStoryboard = null;

    /// <summary>
    /// showPreviewのストーリーボード
    /// </summary>
    private Storyboard m_showPreviewStoryboard = null;

    /// <summary>
    /// プレビュー画像が先読みが間に合わず、ダミー画像・アイコン表示時 true
    /// </summary>
    private bool m_isPrevEx = false;

    /// <summary>
    /// UIEVentハンドラのAsync待機
    /// </summary>
    private ManualResetEvent m_wait4UIEventAsyncStart = null;

    /// <summary>
    /// プレビュー画像表示禁止フラグ
    /// </summary>
    private bool m_isLockPrev = false;

    /// <summary>
    /// 非同期用Thread
    /// </summary>
    private Thread m_actionThread = null;

    /// <summary>
    /// ズームスライダーの値を初期化したかフラグ
    /// </summary>
    private bool m_isInitSlider = false;
    #endregion

    #region MUY関係
    /// <summary>
    /// MUYとやり取りするWindowMessageのID
    /// </summary>
    private uint WM_MUY_MESSAGE_FROM = 0;
    /// <summary>
    /// Registered from MUY_MESSAGE_TO by RegisterWndProc and broadcast by _Loaded with this
    /// process's ID in wParam. Both message IDs stay 0 until RegisterWndProc runs, so registration
    /// must precede the broadcast.
    /// </summary>
    private uint WM_MUY_MESSAGE_TO = 0;

    /// <summary>
    /// The MUY process being watched for exit. AsyncStartMuyMonitor sets it on a worker thread, and
    /// EndMuyMonitor clears it through its ref parameter when the process exits.
    /// </summary>
    private Process m_processMuy = null;

    /// <summary>
    /// MUY実行中のフラグ
    /// [KeyButton制御用]
    /// </summary>
    private bool m_isExecMuy = false;

    /// <summary>
    /// MUYからのメッセージを受けるためのWndProc
    /// </summary>
    private System.Windows.Interop.HwndSourceHook m_hwndSourceHook = null;
    /// <summary>
    /// HwndSource of the application main window to which m_hwndSourceHook is attached; it is kept
    /// so UnRegisterWndProc can remove the same hook.
    /// </summary>
    private System.Windows.Interop.HwndSource m_hwndSource = null;

    /// <summary>
    /// MUYからのメッセージ受信時に、監視スレッドの起動を待機
    /// </summary>
    private ManualResetEvent m_wait4MSGEventAsyncStart = null;
    #endregion

    #region API
    /// <summary>
    /// Win32 SendNotifyMessage returns without waiting when the target windows belong to other
    /// threads, so broadcasting the process ID does not stall the UI thread.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern bool SendNotifyMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Win32 RegisterWindowMessage returns the same ID for the same string in every process, which
    /// lets this view and MUY agree on message numbers by name alone.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern uint RegisterWindowMessage(string lpString);
    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public V6100_ThumbnailView()
    {
      // Must run first: every v_ control wired below is created by the XAML load and is null
      // before it.
      this.InitializeComponent();

      // サムネイル一覧、プレビューの切り替え
      this.v_MenuButton.Click += new RoutedEventHandler(v_MenuButton_Click);
      this.v_ThumbnailListRadioButton.Checked += new RoutedEventHandler(v_ThumbnailListRadioButton_Checked);
      this.v_PreviewRadioButton.Checked += new RoutedEventHandler(v_PreviewRadioButton_Checked);
      this.v_FullScreenRadioButton.Checked += new RoutedEventHandler(v_FullScreenRadioButton_Checked);
      this.v_CloseFullScreenButton.Click += new RoutedEventHandler(v_CloseFullScreenButton_Click);
      this.v_NextButton.Click += new RoutedEventHandler(v_NextButton_Click);
      this.v_PreviewButton.Click += new RoutedEventHandler(v_PreviewButton_Click);

      //ソート
      this.v_ViewButtonMenu_OrderPhotographDate.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderPhotographDate_Click);
      this.v_ViewButtonMenu_OrderPlayCamera.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderPlayCamera_Click);
      this.v_ViewButtonMenu_OrderPixel.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderPixel_Click);
      this.v_ViewButtonMenu_OrderImageType.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderImageType_Click);
      this.v_ViewButtonMenu_OrderAscending.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderAscending_Click);
      this.v_ViewButtonMenu_OrderDescending.Click += new RoutedEventHandler(v_ViewButtonMenu_OrderDescending_Click);

      // ヘルプメニュー
      this.v_AboutButton.Click += new RoutedEventHandler(this.v_AboutButton_Click);
      this.v_VersionInformationMenuItem.Click += new RoutedEventHandler(this.v_VersionInformationMenuItem_Click);
      this.v_HelpMenuItem.Click += new RoutedEventHandler(this.v_HelpMenuItem_Click);

      // ボタンのイメージ
      this.v_UploadActionButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_MuyActionButton_IsEnabledChanged);
      this.v_PreviewButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_PreviewButton_IsEnabledChanged);
      this.v_NextButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_NextButton_IsEnabledChanged);
      this.v_CloseFullScreenButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(v_CloseFullScreenButton_IsEnabledChanged);

      // Preview ExifのToggleButton
      this.v_ChangePreviewExifToggleButton.Click += new RoutedEventHandler(v_ChangePreviewExifToggleButton_Click);

      // コンテンツ ToggleButtonより、Exifを表示か無しか。
      this.v_ChangeViewToggleButton.Click += new RoutedEventHandler(v_ChangeViewToggleButton_Click);

      // 初期のフォーカス制御
      this.GotFocus += new RoutedEventHandler(V6100_ThumbnailView_GotFocus);
      // When the list radio button loads it checks itself. That fires
      // v_ThumbnailListRadioButton_Checked and performs the first list-mode switch while
      // m_initializeFlag is still true.
      this.v_ThumbnailListRadioButton.Loaded += new RoutedEventHandler(v_ThumbnailListRadioButton_Loaded);

      // Checked and Unchecked share one handler, which reads the item's IsChecked, so one method
      // covers both directions.
      this.v_ViewButtonMenu_ThumbnailIcon.Checked += new RoutedEventHandler(v_ViewButtonMenu_ThumbnailIcon_Check);
      this.v_ViewButtonMenu_ThumbnailIcon.Unchecked += new RoutedEventHandler(v_ViewButtonMenu_ThumbnailIcon_Check);
      this.v_ViewButtonMenu_Detail.Checked += new RoutedEventHandler(v_ViewButtonMenu_Detail_Check);
      this.v_ViewButtonMenu_Detail.Unchecked += new RoutedEventHandler(v_ViewButtonMenu_Detail_Check);
      this.v_ViewButtonMenu_Partition.Checked += new RoutedEventHandler(v_ViewButtonMenu_Partition_Check);
      this.v_ViewButtonMenu_Partition.Unchecked += new RoutedEventHandler(v_ViewButtonMenu_Partition_Check);

      this.v_UploadActionButton.Click += this.v_MuyActionButton_Click;

      // Cached shortcuts into the zoom-slider and explorer-pane user controls, used throughout
      // instead of walking into those controls each time.
      m_slider = v_ContentsZoomSlider.v_ZoomSlider;
      m_vTreeView = this.v_ExplorerPane.v_ExplorerTreeView;
      // The value is reset before ValueChanged is attached, so this assignment cannot call
      // _slider_ValueChanged while m_thmViewer_Ctrl is still null.
      this.m_slider.Value = 0;
      this.m_slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_slider_ValueChanged);
      this.Loaded += new RoutedEventHandler(_Loaded);
      this.Unloaded += new RoutedEventHandler(_Unloaded);
      // The shared style applied by _GetTreeNode to every tree node; FindResource throws if the
      // key is missing.
      this.m_treeViewItemStyle = this.FindResource("IconTreeViewItemStyle") as Style;

      // コンテンツビューワーの生成
      this.v_ThumbViewer.GetThumbViewer_Controller(CA301UI.Common.Controls.ViewObjType.CommonThumbnail, CA301UI.Common.Controls.ViewObjType.CommonPartition, out this.m_thmViewer_Ctrl);
      this.m_thmViewer_Ctrl.RegisterThumbnailCB(new ThumbDataCBR(this._ThumbDataCB));
      this.m_thmViewer_Ctrl.RegisterThumbSizeCB(new ThumbSizeCBR(this._ThumbSizeCB));
      this.m_thmViewer_Ctrl.ThumbEvent += new ThumbEventHandler(this._thmViewer_Ctrl_ThumbEvent);
      this.m_thmViewer_Ctrl.CtrlInstance.MouseLeftButtonUp += new MouseButtonEventHandler(this._thmViewer_MouseLeftButtonUp);
      this.m_thmViewer_Ctrl.CtrlInstance.KeyUp += new KeyEventHandler(this._CtrlInstance_KeyUp);

      this.v_BundleThumbViewer.GetBundleThumbViewer_Controller(out this.m_bundleThmViewer_Ctrl);
      this.m_bundleThmViewer_Ctrl.RegisterThumbnailCB(new BundleThumbDataCBR(this._BundleThumbDataCB));
      this.m_bundleThmViewer_Ctrl.RegisterThumbSizeCB(new BundleThumbSizeCBR(this._BundleThumbSizeCB));
      this.m_bundleThmViewer_Ctrl.ThumbEvent += new ThumbEventHandler(this._bundleThmViewer_Ctrl_ThumbEvent);

      this.v_PreviewThumbnailListBox.GetMicroThumbViewer_Controller(out this.m_microThmViewer_Ctrl);
      this.m_microThmViewer_Ctrl.RegisterThumbnailCB(new MicroThumbDataCBR(this._MicroThumbDataCBR));
      this.m_microThmViewer_Ctrl.RegisterThumbSizeCB(new MicroThumbSizeCBR(this._MicroThumbSizeCBR));
      this.m_microThmViewer_Ctrl.ThumbEvent += new MicroThumbEventHandler(this._microThmViewer_Ctrl_ThumbEvent);
      // Micro thumbnails have a fixed size that the zoom slider does not change.
      this.m_microThmViewer_Ctrl.SetThumbSize(MainWindow_Controller.m_defMicroThmSize);

      // ビューサイズを前の表示に戻す
      AppSettings appinfo = MainWindow_Controller.m_appSettings;
      // Converts the saved start-up thumbnail size into a zoom factor applied to m_defThmSize: 80
      // gives 0.5, 120 gives 0.75 and 160 gives 1.0. Any other setting leaves m_bkSliderValue at
      // its default of 0.
      switch (appinfo.startThumbnailSize)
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

      // スライダーが移動できる範囲
      m_slider.Minimum = this.m_bkSliderMinimum;
      m_slider.Maximum = this.m_bkSliderMaximum;
      m_slider.Value = this.m_bkSliderValue;

      // ビューボタンはスライダーを設定した後でないと有効に成りはしない。
      this.v_ViewButtonMenu.Visibility = Visibility.Hidden;
      this.v_ChangeViewToggleButton.Visibility = Visibility.Visible;

      // マウスのダブルクリック時のイベント
      this.MouseDoubleClick += new MouseButtonEventHandler(_MouseDoubleClick);
      // Double-clicks on the preview image, the MDP player or its progress dialog all return from
      // Preview to the list.
      this.MDPPlayer.LButtonDoubleClick += MDPPlayer_LButtonDoubleClick;
      this.v_ProgressDialogMDP.MouseDoubleClick += new MouseButtonEventHandler(v_ProgressDialogMDP_MouseDoubleClick);
    }


    /// <summary>
    /// サムネイル用・プレビュー用のサイズを保持
    /// </summary>
    private double m_bkSliderMinimum = 0.5;
    /// <summary>
    /// The zoom range and value are saved here when leaving list mode for preview or full screen,
    /// and are restored by _uiSync_v_ThumbnailListRadioButton_Checked on return. They start as 0.5
    /// to 1.0.
    /// </summary>
    private double m_bkSliderMaximum = 1.0d;

    #region IDisposable メンバ

    /// <summary>
    /// Dispose処理
    /// </summary>
    public void Dispose()
    {
      // Only the first caller gets past this check. The flag is set under m_asyncObj_Dispose, the
      // lock _PreviewDataCB holds while deciding whether to start the preview worker, so no worker
      // can be started once disposal has begun.
      lock (this.m_asyncObj_Dispose)
      {
        if (this.m_isDispose == true)
        {
          return;
        }
        this.m_isDispose = true;
      }

      // Order matters. The worker is stopped and joined first so it cannot add cache entries while
      // the cache is emptied, and only then is any pending display cancelled on the UI thread.
      this._End_Sakiyomi_Thread();
      this._ClearStockPrevDataWk();
      this._StopPreviewCtrl();
    }

    #endregion

    #region IViewExインタフェース

    /// <summary>
    /// 選択Indicatorのリスト
    /// </summary>
    public List<Int32> SelectIndexList
    {
      // In ThumbViewer mode the list controller's selection is used; in preview, EXIF preview and
      // full screen the micro strip's selection is used. A new list is returned, so callers can
      // keep it while the controller's selection changes.
      get
      {
        List<int> lstr = null;
        if (this.m_previewMode == PreviewMode.ThumbViewer)
        {
          lstr = new List<int>(this.m_thmViewer_Ctrl.SelectIndexList);
        }
        else
        {
          lstr = new List<int>(this.m_microThmViewer_Ctrl.SelectIndexList);
        }
        return (lstr);
      }
    }

    /// <summary>
    /// Thumbnail枚数
    /// </summary>
    public Int32 TotalThumbCount
    {
      // Follows the same mode rule as SelectIndexList, counting the list in ThumbViewer mode and
      // the micro strip otherwise.
      get
      {
        int count = 0;
        if (this.m_previewMode == PreviewMode.ThumbViewer)
        {
          count = this.m_thmViewer_Ctrl.TotalThumbCount;
        }
        else
        {
          count = this.m_microThmViewer_Ctrl.TotalThumbCount;
        }
        return (count);
      }
    }
    /// <summary>
    /// Thumbailのフォーカスインデックス
    /// </summary>
    public Int32 FocusIndex
    {
      // Follows the same mode rule as SelectIndexList. The menu handlers use it to re-request the
      // preview of the focused item.
      get
      {
        Int32 indx;
        if (this.m_previewMode == PreviewMode.ThumbViewer)
        {
          indx = this.m_thmViewer_Ctrl.FocusIndex;
        }
        else
        {
          indx = this.m_microThmViewer_Ctrl.FocusIndex;
        }
        return (indx);
      }
    }
    #endregion

    #region CallBack関数定義
    /// <summary>
    /// サムネイルデータ通知
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    private ThumbDataWk _ThumbDataCB(Int32 index)
    {
      // Builds one list tile for an index in the active group. The file kind picks the badge type,
      // and kinds not listed stay Non. When decoding fails, a Sound item shows the sound-only
      // image; any other item shows the error image, is marked with SetNoUseIndex and loses its
      // rotation. The SetNoUseIndex mark later makes _ThumbSizeCB and GetPreviewData treat the
      // item as unusable.
      CarpManager cpm = MainWindow_Controller.m_carpManager;

      ThumbDataWk.ObjectType type = ThumbDataWk.ObjectType.Non;
      switch (cpm.GetFileKindType(index))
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

      MemoryStream memStream = cpm.GetThumbImage(index);

      BitmapImage bmpImg = null;
      if (memStream != null)
      {
        try
        {
          bmpImg = new BitmapImage();
          bmpImg.BeginInit();
          bmpImg.StreamSource = memStream;
          // Rewinds the stream so EndInit decodes it from the first byte.
          bmpImg.StreamSource.Position = 0;
          bmpImg.EndInit();
          // 他スレッドで使えるよう開放
          bmpImg.Freeze();
        }
        catch
        {
          bmpImg = null;
        }
      }

      double rotate = 0;
      rotate = cpm.GetRotateAngle(index);

      if (bmpImg == null)
      {
        if (cpm.GetDispType(index) == FileKindType.Sound)
        {
          bmpImg = MainWindow_Controller.m_onlySoundThmImage;
        }
        else
        {
          bmpImg = MainWindow_Controller.m_errThmImage;
          cpm.SetNoUseIndex(index);
          rotate = 0;
        }
      }

      // IsUpload2Muy is passed negated, so the tile flags items MUY cannot accept; one other flag
      // is passed as a constant false.
      ThumbDataWk thmDataWk =
        new ThumbDataWk(bmpImg,
                        cpm.GetImageName(index),
                        cpm.GetCaptureDate(index),
                        rotate,
                        cpm.IsDpof(index),
                        cpm.IsProtect(index),
                        cpm.IsSoundMemo(index),
                        false,
                        cpm.IsStitch(index),
                        !cpm.IsUpload2Muy(index),
                        type);

      return (thmDataWk);
    }

    /// <summary>
    /// コンテンツグループデータ通知
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    private BundleThumbDataWk _BundleThumbDataCB(Int32 index)
    {
      // Builds a bundle tile from the child tree node at index in m_bundleItemCollection, using
      // its filter element, node name and item count. With a count of 0 no image is requested, so
      // the tile goes straight to the sound or error placeholder rules below.
      CarpManager cpm = MainWindow_Controller.m_carpManager;

      // インデックスから、コンテンツグループビューのデータの作成
      IconTreeViewItem treeItem = this.m_bundleItemCollection[index] as IconTreeViewItem;
      IC3SUtilFilterElement filter = treeItem.m_object as IC3SUtilFilterElement;
      String nodeName = treeItem.NodeName;
      int count = treeItem.BundleCount;
      MemoryStream memStream = null;
      double rotateAngle = 0;
      // サムネイル表示枚数が０枚場合は取得処理は行わない。
      if (0<count)
      {
      // The current sort and sound-only rule are passed so the representative image is chosen
      // under the same settings as the list. Its rotation comes back through rotateAngle.
      memStream = cpm.GetThumbImage_Bundle(filter,
                                           this.m_sortKind,
                                            out rotateAngle,
                                            IS_PUSH_SOUND_ONLY);
      }

      BitmapImage bmpImg = null;
      if (memStream != null)
      {
        try
        {
          bmpImg = new BitmapImage();
          bmpImg.BeginInit();
          bmpImg.StreamSource = memStream;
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
        if (cpm.GetDispType_Bundle(filter, this.m_sortKind, IS_PUSH_SOUND_ONLY) == FileKindType.Sound)
        {
          bmpImg = MainWindow_Controller.m_onlySoundThmImage;
        }
        else
        {
          bmpImg = MainWindow_Controller.m_errThmImage;
          cpm.SetNoUseIndex(index);
          rotateAngle = 0;
        }
      }

      BundleThumbDataWk thmData = new BundleThumbDataWk(bmpImg, nodeName, count, rotateAngle);
      return (thmData);
    }


    /// <summary>
    /// マイクロサムネイルデータ通知
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    private MicroThumbDataWk _MicroThumbDataCBR(Int32 index)
    {
      // Uses the same decode and fallback rules as _ThumbDataCB, but the micro tile takes only the
      // image and its rotation.
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      MemoryStream memStream = cpm.GetThumbImage(index);

      BitmapImage bmpImg = null;
      if (memStream != null)
      {
        try
        {
          bmpImg = new BitmapImage();
          bmpImg.BeginInit();
          bmpImg.StreamSource = memStream;
          bmpImg.StreamSource.Position = 0;
          bmpImg.EndInit();
          bmpImg.Freeze();
        }
        catch
        {
          bmpImg = null;
        }
      }

      double rotate = 0;
      rotate = cpm.GetRotateAngle(index);

      if (bmpImg == null)
      {
        if (cpm.GetDispType(index) == FileKindType.Sound)
        {
          bmpImg = MainWindow_Controller.m_onlySoundThmImage;
        }
        else
        {
          bmpImg = MainWindow_Controller.m_errThmImage;
          cpm.SetNoUseIndex(index);
          rotate = 0;
        }
      }

      MicroThumbDataWk thmDataWk = new MicroThumbDataWk(bmpImg, rotate);

      return (thmDataWk);
    }

    /// <summary>
    /// サムネイルデータ通知
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    private Size _ThumbSizeCB(Int32 index)
    {
      // Unusable indexes and sound items use m_defThmSize so their placeholder images get a
      // uniform tile; other items use their own thumbnail size. Either size is scaled by the zoom
      // slider, for example 160×120 at a slider value of 0.75 gives 120×90.
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      Size size;

      // キーデータに対応するThumbnailのサイズ
      if (cpm.CheckNoUseIndex(index) == true)
      {
        size = MainWindow_Controller.m_defThmSize;
      }
      else if (cpm.GetDispType(index) == FileKindType.Sound)
      {
        size = MainWindow_Controller.m_defThmSize;
      }
      else
      {
        size = cpm.GetThumbSize(index);
      }

      Size retSize = new Size(size.Width * m_slider.Value, size.Height * m_slider.Value);

      return (retSize);
    }

    /// <summary>
    /// コンテンツグループサムネイルデータ通知タイプ
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    private Size _BundleThumbSizeCB(Int32 index)
    {
      CarpManager cpm = MainWindow_Controller.m_carpManager;

      // The bundle at this position supplies the filter element whose representative item decides
      // the size.
      IconTreeViewItem treeItem = this.m_bundleItemCollection[index] as IconTreeViewItem;
      IC3SUtilFilterElement filter = treeItem.m_object as IC3SUtilFilterElement;

      Size size = default(Size);

      // キーデータに対応するThumbnailのサイズ
      if (cpm.CheckNoUseIndex(index) == true)
      {
        size = MainWindow_Controller.m_defThmSize;
      }
      else if (cpm.GetDispType_Bundle(filter, this.m_sortKind, IS_PUSH_SOUND_ONLY) == FileKindType.Sound)
      {
        size = MainWindow_Controller.m_defThmSize;
      }
      else
      {
        size = cpm.GetThumbSize_Bundle(filter, this.m_sortKind, IS_PUSH_SOUND_ONLY);
      }

      // Bundle tiles follow the same zoom rule as list tiles. While the bundle view shows,
      // UpdateHeaderControlStatus holds the slider at 0.75.
      Size retSize = new Size(size.Width * m_slider.Value, size.Height * m_slider.Value);

      return (retSize);
    }

    /// <summary>
    /// マイクロサムネイルのサイズ情報
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    private Size _MicroThumbSizeCBR(Int32 index)
    {
      // Micro tiles ignore the slider. The scale is the fixed ratio of the default micro width to
      // the default thumbnail width, for example 40/160 = 0.25 turns a 160×120 thumbnail into
      // 40×30.
      CarpManager cpm = MainWindow_Controller.m_carpManager;

      // 表示領域に合わせて縮小率を設定
      double rate = (MainWindow_Controller.m_defMicroThmSize.Width) / (MainWindow_Controller.m_defThmSize.Width);

      Size size = default(Size);

      // キーデータに対応するThumbnailのサイズ
      if (cpm.CheckNoUseIndex(index) == true)
      {
        size = MainWindow_Controller.m_defThmSize;
      }
      else if (cpm.GetDispType(index) == FileKindType.Sound)
      {
        size = MainWindow_Controller.m_defThmSize;
      }
      else
      {
        size = cpm.GetThumbSize(index);
      }

      Size retSize = new Size(size.Width * rate, size.Height * rate);

      return (retSize);
    }


    /// <summary>
    /// プレビューイメージ通知
    /// </summary>
    /// <param name="index">コンテンツインデックス</param>
    /// <returns></returns>
    private PreviewData _PreviewDataCB(Int32 index)
    {
      // Called by PreviewController to request a preview. It returns only a bare Image-kind
      // PreviewData (null for int.MinValue); the real picture arrives later through UpdatePreview
      // from the worker. The request starts the worker if needed, unless disposal has begun. It
      // then appends the index and sets both the cancel and wake events, so the worker abandons
      // any MDP fetch or prefetch in progress and picks up the newest index.
      PreviewData data = null;
      if (index != int.MinValue)
      {
        data = new PreviewData(FileKindType.Image);
      }
      else
      {
        data = null;
      }

      lock (this.m_asyncObj_Dispose)
      {
        if (this.m_isDispose == true)
        {
          return (data);
        }
        this._Start_Sakiyomi_Thread();
      }

      // Checked again under m_asyncObj_Sakiyomi because another thread may have stopped the worker
      // between the two locks. In that case the events are already null, and the request is
      // dropped.
      lock (this.m_asyncObj_Sakiyomi)
      {
        // 他スレッドで先読みスレッドが終了済みなら要求も捨てる
        if (this.m_prevEventThread == null)
        {
          return (data);
        }
        lock (this.m_asyncObj_IndexQueue)
        {
          this.m_prevIndexQueue.Add(index);
          this.m_cancel4EventLoop.Set();
          this.m_wait4EventLoop.Set();
        }
      }

      return (data);
    }

    /// <summary>
    /// プレビュー時のインデックス別ビットマップイメージ処理スレッド
    /// </summary>
    private void _PrevEventThread()
    {
      // Clears the stop flag, then releases _Start_Sakiyomi_Thread, which is blocked on
      // m_wait4ThreadStart while holding m_asyncObj_Sakiyomi.
      this.m_endThread4Prev.Reset();

      this.m_wait4ThreadStart.Set();

      CarpManager cpm = MainWindow_Controller.m_carpManager;

      // Each pass handles only the newest queued index. Requests queued in between are discarded,
      // so rapid focus changes display only the last item.
      while (true)
      {
        // The wake event is reset only under the queue lock and only when the queue is empty.
        // _PreviewDataCB adds and sets under the same lock, so a request cannot slip in between
        // the check and the wait below.
        lock (this.m_asyncObj_IndexQueue)
        {
          if (this.m_prevIndexQueue.Count == 0)
          {
            this.m_wait4EventLoop.Reset();
          }
        }

        // Stop is tested both before and after the wait because _End_Sakiyomi_Thread also sets the
        // wake event. A wake caused by stopping must exit rather than read from an empty queue.
        if (this.m_endThread4Prev.WaitOne(0, false) == true)
        {
          return;
        }

        this.m_wait4EventLoop.WaitOne();

        if (this.m_endThread4Prev.WaitOne(0, false) == true)
        {
          return;
        }

        int index;

        lock (this.m_asyncObj_IndexQueue)
        {
          // Takes the last entry and clears the queue. Resetting cancel here means any later
          // cancel comes from a request queued after this index was taken.
          index = this.m_prevIndexQueue[this.m_prevIndexQueue.Count - 1];

          this.m_prevIndexQueue.Clear();

          this.m_cancel4EventLoop.Reset();
        }

        bool isNotRound = false;
        BitmapImage bmpImg;
        Size imgSize;

        PreviewDataWk prevDataWk;
        // _updateMicroViewによるストッククリアと競合しないようロック内でビットマップを取る
        lock (this.m_asyncObj_StockList)
        {
          prevDataWk = this._AddStockPrevDataWk(index);
          bmpImg = prevDataWk.m_bmpImage;
        }
        // Unusable or undecodable content shows the shared error image at its own size. isNotRound
        // records this so the MDP step is skipped unless the item has a sound memo.
        if ((cpm.CheckNoUseIndex(index) == true) || (bmpImg == null))
        {
          bmpImg = MainWindow_Controller.m_errDispImage;
          imgSize = MainWindow_Controller.m_errDispImageSize;
          isNotRound = true;
        }
        else
        {
          // A zero width or height from GetDispSize falls back to the bitmap's own size in
          // device-independent units.
          if ((prevDataWk.m_imgSize.Width == 0) || (prevDataWk.m_imgSize.Height == 0))
          {
            imgSize = new Size(bmpImg.Width, bmpImg.Height);
          }
          else
          {
            imgSize = prevDataWk.m_imgSize;
          }

        }

        // The preview data and info are gathered on this worker thread. UpdatePreview then
        // marshals to the UI thread with Dispatcher.Invoke and blocks until the image has been
        // applied.
        PreviewData previewData = this.GetPreviewData(index, bmpImg, imgSize);
        PreviewDataInfo previewDataInfo = this.GetPreviewInfo(index);

        this.UpdatePreview(index, previewData, previewDataInfo);

        // Each later step checks the cancel event again: MDP path fetch (which also receives the
        // event), button re-enable and both prefetches. A newer request therefore cuts the work
        // short at the next check.
        if (!m_cancel4EventLoop.WaitOne(0, false))
        {
          if (isNotRound == false || cpm.IsSoundMemo(index) == true)
          {
            // Only movie, sound and sound-memo items produce a path. Progress goes to the preview
            // controller through _progressCbByMDP.
            String path = this._GetFilePathByMDP(index, this.m_cancel4EventLoop);
            if (path != null)
            {
              PreviewMDPData createMDPMovieData = this.GetPreviewMDPData(index, path);
              this.m_previewController.SetPreviewMDPData(createMDPMovieData);
            }
          }
          if (!m_cancel4EventLoop.WaitOne(0, false))
          {
            // m_isPrevEx must be cleared before SetActionButtonStatus, which does nothing while it
            // is true. This is how movie and sound previews get their buttons back after the MDP
            // step.
            this.m_isPrevEx = false;
            this.SetActionButtonStatus(true);
          }
          if (this.m_cancel4EventLoop.WaitOne(0, false) == false)
          {
            // Prefetch runs under m_asyncObj_IndexChange, which _updateMicroView also holds while
            // clearing the cache and reading the new partition list. A group change therefore
            // cannot interleave with a cache fill for the old indexes.
            lock (this.m_asyncObj_IndexChange)
            {
              // 先読みイベント：前
              this._Mae_Sakiyomi(index);
            }
          }

          if (this.m_cancel4EventLoop.WaitOne(0, false) == false)
          {
            lock (this.m_asyncObj_IndexChange)
            {
              // 先読みイベント：後
              this._Usiro_Sakiyomi(index);
            }
          }
        }
      }
    }

    /// <summary>
    /// 先読み： 処理スレッドStart
    /// </summary>
    private void _Start_Sakiyomi_Thread()
    {
      // Does nothing when a worker already exists. The four events are created before the thread
      // starts, and the caller waits on m_wait4ThreadStart so this returns only once the worker is
      // running its loop. That event is then closed, since it is used once. The thread gets a
      // 131072-byte (128 KiB) stack.
      lock (this.m_asyncObj_Sakiyomi)
      {
        if (this.m_prevEventThread != null)
        {
          return;
        }

        this.m_wait4EventLoop = new ManualResetEvent(false);
        this.m_cancel4EventLoop = new ManualResetEvent(false);
        this.m_endThread4Prev = new ManualResetEvent(false);
        this.m_wait4ThreadStart = new ManualResetEvent(false);

        this.m_prevEventThread = new Thread(new ThreadStart(this._PrevEventThread), 131072);
        this.m_prevEventThread.Start();
        this.m_wait4ThreadStart.WaitOne();
        this.m_wait4ThreadStart.Close();
        this.m_wait4ThreadStart = null;
      }
    }

    /// <summary>
    /// 先読み： 処理スレッド終了
    /// </summary>
    private void _End_Sakiyomi_Thread()
    {
      // Sets stop, cancel and wake so the worker leaves whichever wait or check it is in. It joins
      // the worker before closing the events, so the worker never touches a closed handle.
      // _async_v_ThumbnailListRadioButton_Checked and _async_v_MenuButton_Click reach this on
      // worker threads, so the UI thread stays free to finish any Dispatcher.Invoke the preview
      // worker is blocked in before Join returns.
      lock (this.m_asyncObj_Sakiyomi)
      {
        if (this.m_prevEventThread == null)
        {
          return;
        }

        this.m_endThread4Prev.Set();
        this.m_cancel4EventLoop.Set();
        this.m_wait4EventLoop.Set();

        this.m_prevEventThread.Join();
        this.m_prevEventThread = null;

        this.m_wait4EventLoop.Close();
        this.m_wait4EventLoop = null;
        this.m_cancel4EventLoop.Close();
        this.m_cancel4EventLoop = null;
        this.m_endThread4Prev.Close();
        this.m_endThread4Prev = null;
      }
    }

    /// <summary>
    /// プレビュー画像関連のキャッシュ
    /// </summary>
    private List<PreviewDataWk> m_preDtWkList = new List<PreviewDataWk>(V6100_ThumbnailView.MAX_STOCK_PREVIEDATA);
    /// <summary>
    /// Guards m_prevIndexQueue only. _PreviewDataCB takes it inside m_asyncObj_Sakiyomi, and no
    /// code takes the two in the opposite order.
    /// </summary>
    private readonly Object m_asyncObj_IndexQueue = new Object();
    /// <summary>
    /// Pending preview indexes. _PreviewDataCB appends, and the worker reads only the last entry
    /// and then clears the list.
    /// </summary>
    private List<int> m_prevIndexQueue = new List<int>();

    /// <summary>
    /// プレビュー画像・データを、リストへ格納・先頭より破棄
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private PreviewDataWk _AddStockPrevDataWk(int index)
    {

      // Keeps a most-recently-used cache of at most MAX_STOCK_PREVIEDATA (10) entries. On a hit
      // the entry is removed and re-added at the end. On a miss a new entry is decoded and, when
      // the list is already full, the oldest at position 0 is disposed. Example with a full list
      // for indexes 3 to 12: asking for 5 moves it to the end, and asking for 20 evicts 3 and
      // appends 20. Decoding runs while the lock is held, and Monitor locks are reentrant, so the
      // worker may call this while already holding it.
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      PreviewDataWk retData = null;

      lock (this.m_asyncObj_StockList)
      {
        for (int i = 0; i < this.m_preDtWkList.Count; i++)
        {
          if (this.m_preDtWkList[i].m_index == index)
          {
            retData = m_preDtWkList[i];
            this.m_preDtWkList.RemoveAt(i);
            break;
          }
        }
        if (retData == null)
        {
          retData = new PreviewDataWk(cpm.GetDispImage(index),
                                      cpm.GetDispSize(index),
                                      cpm.GetDispType(index),
                                      index);
          if ((this.m_preDtWkList.Count >= MAX_STOCK_PREVIEDATA) && (this.m_preDtWkList.Count > 0))
          {
            PreviewDataWk disposeData = this.m_preDtWkList[0];
            this.m_preDtWkList.RemoveAt(0);
            disposeData.Dispose();
            disposeData = null;
          }
        }
        this.m_preDtWkList.Add(retData);
      }

      return (retData);
    }

    /// <summary>
    /// 先読み: 前　指定イメージの前方をストックする
    /// </summary>
    /// <param name="index">指定イメージ</param>
    private void _Mae_Sakiyomi(int index)
    {
      // 先読みインデックス
      int maeIndex = index - 1;
      // Index 0 has no predecessor to prefetch.
      if (maeIndex < 0)
      {
        return;
      }

      this._AddStockPrevDataWk(maeIndex);
    }

    /// <summary>
    /// 先読み：　後　指定イメージの後方をストックする
    /// </summary>
    /// <param name="index">指定イメージ</param>
    private void _Usiro_Sakiyomi(int index)
    {
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      // 先読みインデックス
      int usiroIndex = index + 1;
      // GetActiveGroupCount bounds the look-ahead; for example, with 5 items index 4 prefetches
      // nothing.
      int maxNum = cpm.GetActiveGroupCount();
      if (usiroIndex >= maxNum)
      {
        return;
      }

      this._AddStockPrevDataWk(usiroIndex);
    }

    /// <summary>
    /// MDPで再生するファイルパスを取得
    /// </summary>
    /// <param name="index">コンテンツインデックス</param>
    /// <param name="cancelEvent">キャンセルイベント</param>
    /// <returns>パス情報</returns>
    private String _GetFilePathByMDP(int index, ManualResetEvent cancelEvent)
    {
      // Returns a playable file path for movie, sound and sound-memo items and null for everything
      // else. The caller's cancel event is passed through so a newer preview request can abort the
      // fetch. On a no-space error the path is discarded and the alert is raised from a separate
      // thread, so the preview worker does not block on the dispatcher call that shows it.
      CarpManager cpm = MainWindow_Controller.m_carpManager;

      String filePath = null;
      bool isMovieData = false;
      FileKindType fType = cpm.GetDispType(index);
      bool isSndMemo = cpm.IsSoundMemo(index);
      if ((fType == FileKindType.Movie) ||
          (fType == FileKindType.Sound) ||
          (isSndMemo == true))
      {
        isMovieData = true;
      }

      if (isMovieData)
      {
        CarpManager.ProgressCBR progrCbr = new CarpManager.ProgressCBR(this._progressCbByMDP);
        UIError retError = cpm.GetFilePath4MDP(index, progrCbr, cancelEvent, out filePath);
        if (retError.ErrorID == UIErrorID.ERROR_TRANSFER_NO_SPACE)
        {
          filePath = null;
          Thread wkThread = new Thread(new ThreadStart(this._showDlg_ERROR_TRANSFER_NO_SPACE), 131072);
          wkThread.Start();

        }
      }

      return (filePath);
    }

    /// <summary>
    /// 進捗状況通知関数
    /// </summary>
    private void _progressCbByMDP(CarpManager.ProgressKind kind,
                         UInt64 transedSize,
                         UInt64 totalTransSize,
                         Int32 transedCount,
                         Int32 totalTransCount,
                         object sender)
    {
      // Forwards progress unchanged to the preview controller, on whatever thread GetFilePath4MDP
      // reports from.
      m_previewController.SetProgressData(kind, transedSize, totalTransSize, transedCount, totalTransCount, sender);
    }

    /// <summary>
    /// プレビュー画像リストのデータを削除
    /// </summary>
    private void _ClearStockPrevDataWk()
    {
      // Disposes every cached entry, oldest first, and empties the list. It holds
      // m_asyncObj_StockList, so a worker lookup waits until the cache is empty and then decodes
      // afresh.
      lock (this.m_asyncObj_StockList)
      {
        for (int i = 0; i < this.m_preDtWkList.Count; i--, i++)
        {
          PreviewDataWk disposeData = this.m_preDtWkList[0];
          this.m_preDtWkList.RemoveAt(0);
          disposeData.Dispose();
          disposeData = null;
        }
        this.m_preDtWkList.Clear();
      }
    }

    /// <summary>
    /// 容量不足ダイアログ表示
    /// </summary>
    private void _showDlg_ERROR_TRANSFER_NO_SPACE()
    {
      // Re-enters itself on the UI thread through a blocking Dispatcher.Invoke. Every method here
      // that opens with a CheckAccess test uses the same pattern.
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new dispatcherCtrl(this._showDlg_ERROR_TRANSFER_NO_SPACE));
        return;
      }

      UIError error = new UIError(ErrorComponentID.UI, UIErrorID.ERROR_DISP_NO_SPACE);
      MainWindow_Controller.ShowAlertDlg4UIError(error);
    }

    /// <summary>
    /// プレビュー情報通知
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    private PreviewDataInfo _PreviewDataInfoCB(int index)
    {
      // Collects name, capture date and badge flags. isCannot is the negation of IsUpload2Muy, and
      // isUntransfer is always false. GetPreviewInfo builds the same data for the worker path.
      CarpManager cpm = MainWindow_Controller.m_carpManager;

      PreviewIconInfo iconInfo = new PreviewIconInfo(cpm.GetFileKindType(index));
      iconInfo.isDPOF = cpm.IsDpof(index);
      iconInfo.isMusic = cpm.IsSoundMemo(index);
      iconInfo.isProtect = cpm.IsProtect(index);
      iconInfo.isUntransfer = false;
      iconInfo.isStitch = cpm.IsStitch(index);
      iconInfo.isCannot = cpm.IsUpload2Muy(index) ? false : true;

      PreviewDataInfo infoData = new PreviewDataInfo();
      infoData.Name = cpm.GetImageName(index);
      infoData.CaptureDate = cpm.GetCaptureDate(index);
      infoData.IconInfo = iconInfo;

      return (infoData);
    }

    /// <summary>
    /// プレビュー情報表示データ通知タイプ
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    private PreviewExifInfo _PreviewExifInfoCB(int index)
    {
      // Combines the badge info from _PreviewDataInfoCB with the paired EXIF title and value
      // lists, the thumbnail stream and the rotation angle.
      CarpManager cpm = MainWindow_Controller.m_carpManager;

      PreviewExifInfo pExInfo;

      // ExifInfo
      PreviewDataInfo previewDataInfo = _PreviewDataInfoCB(index);

      // ExifFileInfo
      List<string> titleList = null;
      List<string> valueList = null;
      cpm.GetExifInfoList(index, out titleList, out valueList);

      pExInfo = new PreviewExifInfo(cpm.GetThumbImage(index));
      pExInfo.TitleList = titleList;
      pExInfo.ValueList = valueList;
      pExInfo.DataInfo = previewDataInfo;
      pExInfo.RotateAngle = cpm.GetRotateAngle(index);

      return (pExInfo);
    }
    #endregion

    #region UIEvent
    /// <summary>
    /// スライダー値変更：サムネイルサイズ変更
    /// </summary>
    private void _slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
      // Only list mode applies slider changes. Both controllers get m_defThmSize times the factor,
      // for example 160×120 at 0.5 gives 80×60.
      if (this.m_previewMode != PreviewMode.ThumbViewer)
      {
        // サムネイル一覧モード以外の場合は受け取らない
        return;
      }

      this.m_thmViewer_Ctrl.SetThumbSize(new Size(MainWindow_Controller.m_defThmSize.Width * m_slider.Value, MainWindow_Controller.m_defThmSize.Height * m_slider.Value));
      //コンテンツグループ
      this.m_bundleThmViewer_Ctrl.SetThumbSize(new Size(MainWindow_Controller.m_defThmSize.Width * m_slider.Value, MainWindow_Controller.m_defThmSize.Height * m_slider.Value));
    }

    /// <summary>
    /// Loaded
    /// </summary>
    private void _Loaded(object sender, RoutedEventArgs e)
    {
      // フォーカスの制御
      InitViewFocus();

      // Registration also fills WM_MUY_MESSAGE_TO, which is still 0 until then and is needed by
      // the broadcast that follows.
      RegisterWndProc();

      // 起動中のMUYへ、自プロセスのIDを通知する
      Process myProcess = Process.GetCurrentProcess();
      // HWND_BROADCAST addresses every top-level window, and wParam carries this process's ID.
      SendNotifyMessage(HWND_BROADCAST,
        WM_MUY_MESSAGE_TO,
        new UIntPtr((UInt32)myProcess.Id),
        IntPtr.Zero);

      // The preview controller exists only from Loaded onwards. Handlers that use it, such as the
      // double-click and menu handlers, rely on the control having been loaded.
      this.m_previewController = new PreviewController(this.v_PreviewPane);

      IconControls iconControls = new IconControls();
      iconControls.ImageDPOF = this.v_ImageDPOF;
      iconControls.ImageMusic = this.v_ImageMusic;
      iconControls.ImageProtect = this.v_ImageProtect;
      iconControls.ImageRaw = this.v_ImageRaw;
      iconControls.ImageMovie = this.v_ImageMovie;
      iconControls.ImageHighSpeedMovie = this.v_ImageHighSpeed;
      iconControls.ImageMovieDigest = this.v_ImageMovieDigest;
      iconControls.ImageRawJpg = this.v_ImageRAWJPG;
      iconControls.ImageReduction = this.v_ImageReduction;
      iconControls.ImageUntransfer = this.v_ImageUntransfer;
      iconControls.ImageStitch = this.v_ImageStitch;
      iconControls.ImageCannot = this.v_ImageCannot;

      MDPControls mdpControlsNM = new MDPControls();
      mdpControlsNM.PlayButton = this.v_PlayButton;
      mdpControlsNM.StartButton = this.v_StartButton;
      mdpControlsNM.PrevButton = this.v_PrevButton;
      mdpControlsNM.FFButton = this.v_FFButton;
      mdpControlsNM.CurrentTimeLabel = this.v_CurrentTimeLabel;
      mdpControlsNM.TotalTimeLabel = this.v_TotalTimeLabel;
      mdpControlsNM.MoviePositionSlider = this.v_MoviePositionSlider;
      mdpControlsNM.MuteVolumeButton = this.v_VolumeMuteToggleButton;
      mdpControlsNM.VolumeSlider = this.v_VolumeSlider;
      mdpControlsNM.HighSpeedMovie = this.v_HighSpeedMovieControl;

      // Registers the panes, image, player, progress dialog, icons and player buttons of the
      // windowed layout; the full-screen labels and player buttons are registered separately
      // below.
      m_previewController.SetControls_Preview(
        this.v_PreviewContentPane,
        this.v_PreviewMaterialPane,
        this.v_PreviewImage,
        this.MDPPlayer,
        this.v_ProgressDialogMDP,
        this.v_ContentsZoomSlider,
        this.v_InfoPane,
        this.v_ControlPane,
        this.v_MaterialDateLabel,
        this.v_MaterialNameLabel,
        iconControls,
        mdpControlsNM);

      this.m_previewController.RegisterPreviewDataCB(new PreviewController.PreviewDataCBR(this._PreviewDataCB));
      this.m_previewController.RegisterPreviewDataInfoCB(new PreviewController.PreviewDataInfoCBR(this._PreviewDataInfoCB));
      this.m_previewController.PlayButtonStatusChanged += new PreviewController.FlagChanged(m_previewController_PlayButtonStatusChanged);

      MDPControls mdpControlsFS = new MDPControls();
      mdpControlsFS.PlayButton = this.v_FullScreenPlayButton;
      mdpControlsFS.StartButton = this.v_FullScreenStartButton;
      mdpControlsFS.PrevButton = this.v_FullScreenPrevButton;
      mdpControlsFS.FFButton = this.v_FullScreenFFButton;
      mdpControlsFS.CurrentTimeLabel = this.v_FullScreenCurrentTimeLabel;
      mdpControlsFS.TotalTimeLabel = this.v_FullScreenTotalTimeLabel;
      mdpControlsFS.MoviePositionSlider = this.v_FullScreenMoviePositionSlider;
      mdpControlsFS.MuteVolumeButton = this.v_FullScreenVolumeMuteToggleButton;
      mdpControlsFS.VolumeSlider = this.v_FullScreenVolumeSlider;
      mdpControlsFS.HighSpeedMovie = this.v_FullScreenHighSpeedMovieControl;

      m_previewController.SetControls_FullScreen(
        this.v_MaterialDateFullScreenLabel,
        this.v_MaterialNameFullScreenLabel,
        mdpControlsFS);

      // スモールカメラ情報ペインの設定
      this._UpdateSmallCamInfo();
      // フォルダマップ等Treeview作成
      this._NewCreate_VFolder();

      //ソート
      this.v_ViewButtonMenu_Partition.IsChecked = false;
      // Each call ends in _SortKindChanged, so the list is rebuilt twice and the final sort is
      // play camera ascending.
      this.ChangeOrderViewButton(VIEW_ORDER.PLAYCAMERA);
      this.ChangeOrderViewButton(VIEW_ORDER.ASCENDING);

      //アプリケーションの機能制限
      this.LimitFunction();

      this.v_SmallCameraInfoPane.ShowImageCountView(false);
    }

    /// <summary>
    /// Unloaded
    /// </summary>
    private void _Unloaded(object sender, RoutedEventArgs e)
    {
      // Removes the hook from the main window so it no longer calls back into this control.
      this.UnRegisterWndProc();
    }

    /// <summary>
    /// フルスクリーンのキーダウン
    /// </summary>
    private void _KeyDown(object sender, KeyEventArgs e)
    {
      // Attached only while full screen is open. In that mode every key is marked handled: Escape
      // closes full screen and raises SelectedNormalScreenButton, Left and Right step through the
      // micro strip, and Up and all other keys do nothing.
      if (this.m_previewMode == PreviewMode.WindowMaximum)
      {
        e.Handled = true;

        switch (e.Key)
        {
          case Key.Up:
            break;
          case Key.Escape:
            this._CloseFullScreen();
            if (this.SelectedNormalScreenButton != null)
            {
              this.SelectedNormalScreenButton(this, e);
            }
            return;
          case Key.Left:
            this._PrevFullScreen();
            return;
          case Key.Right:
            this._NextFullScreen();
            return;
        }
      }
    }
     
    /// <summary>
    /// ダブルクッリク時の処理
    /// </summary>
    private void _MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // Acts only on a left double-click on the preview image in Preview mode, identified by
      // comparing the original source's Name with the image's Name. It cancels the display and
      // checks the list radio button, which starts the async return to list mode.
      FrameworkElement element = e.OriginalSource as FrameworkElement;
      if (e.LeftButton != MouseButtonState.Pressed) return;                       // 左クリック以外は無視

      if (element != null && element.Name == this.v_PreviewImage.Name && this.m_previewMode == PreviewMode.Preview)
      {
        m_previewController.CancelDispImage();

        this.v_ThumbnailListRadioButton.IsChecked = true;
      }
    }
    #endregion

    #region UI更新関数
    /// <summary>
    /// サムネイルビュー用描画更新
    /// </summary>
    private void _updateView()
    {
      // Rebuilds the list for the active tree node from GetPartitionList, using the current sort
      // and the sound-only rule. If that call fails, the partitions stay cleared. Animation is
      // turned off while the selection is restored.
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      IC3SUtilFilterElement currentSelectedFilterElement = this.m_actTreeNode.m_object as IC3SUtilFilterElement;

      this.m_thmViewer_Ctrl.CtrlInstance.Visibility = Visibility.Visible;
      this.m_bundleThmViewer_Ctrl.CtrlInstance.Visibility = Visibility.Collapsed;

      this.m_thmViewer_Ctrl.ClearPartitionGroup();

      List<string> partitionNameList = null;
      List<int> partitionCountList = null;
      int totalCount = 0;
      UIError error = cpm.GetPartitionList(currentSelectedFilterElement, this.m_sortKind, out partitionNameList, out partitionCountList, out totalCount, IS_PUSH_SOUND_ONLY);
      if (error.IsError == true)
      {
        return;
      }

      for (int i = 0; i < partitionNameList.Count; i++)
      {
        this.m_thmViewer_Ctrl.AddPartitionGroup(partitionNameList[i], partitionCountList[i]);
      }

      this.m_thmViewer_Ctrl.IsAnimation = false;
      this.m_thmViewer_Ctrl.InvalidateView();

      // int.MinValue in m_resetFocus means no pending focus. Any other value is clamped when past
      // the end: because IS_PUSH_SOUND_ONLY is true, the clamp uses the first partition's last
      // index, so 12 with a first group of 8 becomes 7. It is reset to int.MinValue so it applies
      // once.
      if (this.m_resetFocus == int.MinValue)
      {
        this.m_thmViewer_Ctrl.SetSelectIndex(0);
        this.m_thmViewer_Ctrl.ClearSelectIndex();
      }
      else
      {
        if (this.m_resetFocus >= this.m_thmViewer_Ctrl.TotalThumbCount)
        {
          if (IS_PUSH_SOUND_ONLY == true)
          {
            m_resetFocus = partitionCountList[0] - 1;
          }
          else
          {
            m_resetFocus = this.m_thmViewer_Ctrl.TotalThumbCount - 1;
          }
        }
        this.m_thmViewer_Ctrl.SetSelectIndex(this.m_resetFocus);
        this.m_thmViewer_Ctrl.ClearSelectIndex();
         
        this.m_resetFocus = int.MinValue;
      }

      this.m_thmViewer_Ctrl.IsAnimation = true;
      this.m_previewController.CancelDispImage();

      // Clearing the bundle flag before the status updates re-enables the zoom slider, the view
      // menu and the upload button rules of the normal list.
      this.m_isBundleView = false;
      this.UpdateActionButtonStatus();
      this.UpdateHeaderControlStatus();

      this.m_thmViewer_Ctrl.InvalidateView();
    }

    /// <summary>
    /// サムネイルビュー[コンテンツグループ]用描画更新
    /// </summary>
    private void _updateViewByBundle(IconTreeViewItem _treeNode)
    {
      // Shows the bundle view. Each child of the selected tree node becomes one tile in a single
      // unnamed partition, and the bundle callbacks index into m_bundleItemCollection. The no-use
      // list is cleared first because the bundle callbacks record positions in it with
      // SetNoUseIndex.
      CarpManager cpm = MainWindow_Controller.m_carpManager;

      // noUseリストの削除
      cpm.ClearNoUseIndexList();

      this.m_bundleItemCollection = _treeNode.Items;

      this.m_bundleThmViewer_Ctrl.ClearPartitionGroup();
      this.m_bundleThmViewer_Ctrl.AddPartitionGroup(String.Empty, this.m_bundleItemCollection.Count);

      this.m_previewController.CancelDispImage();

      // Setting the flag before the status updates makes them disable the upload button, zoom
      // slider and view menu, and save the current zoom.
      this.m_isBundleView = true;
      this.UpdateActionButtonStatus();
      this.UpdateHeaderControlStatus();

      this.m_thmViewer_Ctrl.CtrlInstance.Visibility = Visibility.Collapsed;
      this.m_bundleThmViewer_Ctrl.CtrlInstance.Visibility = Visibility.Visible;

      this.m_bundleThmViewer_Ctrl.InvalidateView();

    }

    /// <summary>
    /// マイクロサムネイル&プレビュー用描画更新
    /// </summary>
    private void _updateMicroView(bool isClearStock)
    {
      // Rebuilds the micro strip for the active node. The count is zeroed first. The cache is then
      // optionally cleared and the partition list read under m_asyncObj_IndexChange, so prefetch
      // cannot mix old and new indexes. If the read fails the strip stays empty. Otherwise it
      // shows totalCount items in one run, and m_resetFocus follows the same clamp rule as in
      // _updateView.
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      IC3SUtilFilterElement currentSelectedFilterElement = this.m_actTreeNode.m_object as IC3SUtilFilterElement;

      this.m_microThmViewer_Ctrl.SetThumbCount(0);

      List<string> partitionNameList = null;
      List<int> partitionCountList = null;
      int totalCount = 0;

      lock (this.m_asyncObj_IndexChange)
      {
        if (isClearStock == true)
        {
          this._ClearStockPrevDataWk();
        }

        UIError error = cpm.GetPartitionList(currentSelectedFilterElement, this.m_sortKind, out partitionNameList, out partitionCountList, out totalCount, IS_PUSH_SOUND_ONLY);
        if (error.IsError == true)
        {
          return;
        }
      }
      this.m_microThmViewer_Ctrl.SetThumbCount(totalCount);
      this.m_microThmViewer_Ctrl.IsAnimation = false;
      this.m_microThmViewer_Ctrl.InvalidateView();


      if (this.m_resetFocus == int.MinValue)
      {
        this.m_microThmViewer_Ctrl.SetSelectIndex(0);
      }
      else
      {
        if (this.m_resetFocus >= this.m_microThmViewer_Ctrl.TotalThumbCount)
        {
          if (IS_PUSH_SOUND_ONLY == true)
          {
            m_resetFocus = partitionCountList[0] - 1;
          }
          else
          {
            m_resetFocus = this.m_microThmViewer_Ctrl.TotalThumbCount - 1;
          }
        }
        this.m_microThmViewer_Ctrl.SetSelectIndex(this.m_resetFocus);
        this.m_resetFocus = int.MinValue;
      }

      this.m_microThmViewer_Ctrl.IsAnimation = true;
      this.m_previewController.CancelDispImage();

      this.m_isBundleView = false;
      // Buttons are refreshed only when no placeholder preview is showing; otherwise they stay
      // disabled until the worker finishes.
      if (this.m_isPrevEx == false)
      {
        this.UpdateActionButtonStatus();
      }
      this.UpdateHeaderControlStatus();
    }

    /// <summary>
    /// サムネイル一覧コントロールのイベント
    /// </summary>
    /// <param name="index"></param>
    /// <param name="eventType"></param>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _thmViewer_Ctrl_ThumbEvent(int index, ThumbEventType eventType, object sender, EventArgs e)
    {
      // Right-button presses and events with an empty selection are ignored. Double-click and the
      // preview menu item switch to Preview, and the full-screen menu item switches to full
      // screen. Both require the mode panel to be visible (LimitFunction hides it in Mode_A) and
      // the target mode's check to pass. Checking the radio button lets its Checked handler
      // perform the switch. The rotation, protect, delete and info items do nothing here.
      if (eventType == ThumbEventType.MouseRightButtonDown)
      {
        return;
      }

      List<int> selList = this.m_thmViewer_Ctrl.SelectIndexList;
      if (selList.Count <= 0)
      {
        return;
      }

      switch (eventType)
      {
        case ThumbEventType.MouseDoubleClick:
        case ThumbEventType.ShowPreview_MenuClick:
          // 表示モード切替ボタンが表示されているときのみ処理
          if (this.v_ChangeSettingView.Visibility == Visibility.Visible)
          {
            // プレビューモードに切り替える条件を満たしているかもチェックする
            if (this._CheckPreviewTrans() == true)
            {
              this.v_PreviewRadioButton.IsChecked = true;
            }
          }

          break;

        case ThumbEventType.FullScreen_MenuClick:
          // 表示モード切替ボタンが表示されているときのみ処理
          if (this.v_ChangeSettingView.Visibility == Visibility.Visible)
          {
            // フルスクリーンモードに切り替える条件を満たしているかもチェックする
            if (this._CheckFullScreenTrans() == true)
            {
              this.v_FullScreenRadioButton.IsChecked = true;
            }
          }

          break;

        case ThumbEventType.RightRotation_MenuClick:
          break;

        case ThumbEventType.LeftRotation_MenuClick:
          break;

        case ThumbEventType.Protect_MenuClick:
          break;

        case ThumbEventType.Delete_MenuClick:
          break;

        case ThumbEventType.GetInfo_MenuClick:
          break;
      }
    }

    /// <summary>
    /// コンテンツグループビュー用のイベントで利用
    /// </summary>
    /// <param name="index"></param>
    /// <param name="eventType"></param>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _bundleThmViewer_Ctrl_ThumbEvent(int index, ThumbEventType eventType, object sender, EventArgs e)
    {
      // Double-clicking a bundle tile expands the parent node and selects the child tree node, so
      // the tree selection drives the change of view; focus then returns to the list control.
      switch (eventType)
      {
        case ThumbEventType.MouseDoubleClick:
          IconTreeViewItem childItem = this.m_bundleItemCollection[index] as IconTreeViewItem;
          IconTreeViewItem parent = childItem.Parent as IconTreeViewItem;
          parent.IsExpanded = true;
          childItem.IsSelected = true;

          this.v_ThumbViewer.Focus();
          break;
      }
    }

    /// <summary>
    /// マイクロサムネイルプレビュー用のイベントで利用
    /// </summary>
    /// <param name="index"></param>
    /// <param name="eventType"></param>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _microThmViewer_Ctrl_ThumbEvent(int index, MicroThumbEventType eventType, object sender, EventArgs e)
    {
      // On a focus change the current display is cancelled first. In Preview and full screen, the
      // new image is requested and actions are disabled with m_isPrevEx set until the worker
      // delivers it. EXIF preview refreshes the EXIF pane instead, and list mode does nothing
      // more. index may be int.MinValue, as when the menu handlers blank the preview.
      CarpManager cpm = MainWindow_Controller.m_carpManager;

      switch (eventType)
      {
        case MicroThumbEventType.FocusChanged:
        case MicroThumbEventType.SetFocus:
          m_previewController.CancelDispImage();

          // indexがマイナスでも大丈夫なようにする
          switch (this.m_previewMode)
          {
            default:
              return;
            case PreviewMode.Preview:
            case PreviewMode.WindowMaximum:
              // プレビュ用の表示更新
              m_previewController.ChangeDispImage(index);
              // 表示データが出来てないときの状態にしておく
              this.DisableActionButton();
              this.m_isPrevEx = true;
              break;
            case PreviewMode.ExifPreview:
              // プレビュ用の表示更新
              m_previewController.SetExifInfo(index);
              m_previewController.UpdatePreviewInfo(index);
              break;
          }
          break;
      }
    }

    /// <summary>
    /// Marshals to the UI thread, then does nothing while m_isPrevEx is true. Otherwise true
    /// recalculates the button through UpdateActionButtonStatus, and false disables it.
    /// </summary>
    private void SetActionButtonStatus(bool isEnable)
    {
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new voidDispatcher_SetActionButtonStatus(SetActionButtonStatus), isEnable);
        return;
      }

      if (this.m_isPrevEx)
      {
        // ダミー画像や、アイコン表示時は下記機能を制限する
        return;
      }

      if (isEnable == true)
      {
        this.UpdateActionButtonStatus();
      }
      else
      {
        this.DisableActionButton();
      }
    }

    /// <summary>
    /// アクションパネルのボタンを無効にする
    /// </summary>
    private void DisableActionButton()
    {
      this.v_UploadActionButton.IsEnabled = false;
    }
    #endregion

    #region Private関数
    /// <summary>
    /// サムネイル一覧モード時の、マウスの左クリックを監視する
    /// </summary>
    private void _thmViewer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      // Selection changes from mouse clicks in the list refresh the upload button and the mode
      // radio buttons; other modes ignore the event.
      if (this.m_previewMode != PreviewMode.ThumbViewer)
      {
        return;
      }

      this.UpdateActionButtonStatus();
      this.UpdateHeaderControlStatus();
    }

    /// <summary>
    /// サムネイル一覧モード時の、キー操作を監視する
    /// </summary>
    private void _CtrlInstance_KeyUp(object sender, KeyEventArgs e)
    {
      // Keyboard selection changes in the list get the same refresh as mouse clicks.
      if (this.m_previewMode != PreviewMode.ThumbViewer) return;

      this.UpdateActionButtonStatus();
      this.UpdateHeaderControlStatus();
    }

    /// <summary>
    /// スモールカメラ情報の更新
    /// </summary>
    private void _UpdateSmallCamInfo()
    {
      // Refreshes the camera info pane from CarpManager with the card type and state, the capacity
      // values from GetCardCapacity, and the untransferred and total group counts.
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new dispatcherCtrl(this._UpdateSmallCamInfo));
        return;
      }
      int wkMbVal;
      double wkPercentVal;
      double wkPastPercentVal;
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      cpm.GetCardCapacity(out wkMbVal, out wkPercentVal, out wkPastPercentVal);
      this.v_SmallCameraInfoPane.SetMemoryCardState(this._GetSmallCamInfoCardType(), this._GetSmallCamInfoCardState());
      this.v_SmallCameraInfoPane.SetMemoryCardCapacity(wkMbVal, wkPercentVal, wkPastPercentVal);
      //画像枚数の更新
      this.v_SmallCameraInfoPane.SetImageCount(cpm.GetUntransGroupCount(), cpm.GetTotalGroupCount());
    }

    /// <summary>
    /// スモールカメラ情報用 media type 取得
    /// </summary>
    private SmallCameraInfoPane.CardType _GetSmallCamInfoCardType()
    {
      SmallCameraInfoPane.CardType retType = SmallCameraInfoPane.CardType.SD;
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      // Unknown card types are shown as SD, the same as the initial value.
      switch (cpm.CardType)
      {
        // MediaTypeの取得に失敗
        case CarpManager.cmCardType.Unknown:
        // SD Mediaだった
        case CarpManager.cmCardType.Sd:
          retType = SmallCameraInfoPane.CardType.SD;
          break;
          // CF Mediaだった
        case CarpManager.cmCardType.Cf:
          retType = SmallCameraInfoPane.CardType.CF;
          break;
          // DataVolt Mediaだった
        case CarpManager.cmCardType.Dv:
          retType = SmallCameraInfoPane.CardType.DV;
          break;
      }

      return retType;
    }

    /// <summary>
    /// スモールカメラ情報用 media state 取得
    /// </summary>
    private SmallCameraInfoPane.CardState _GetSmallCamInfoCardState()
    {
      SmallCameraInfoPane.CardState retState = SmallCameraInfoPane.CardState.Normal;
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      CarpManager.MEMORYCARD_STATE _state;
      cpm.GetCardState(out _state);

      // Any state other than the three listed keeps Normal.
      switch (_state)
      {
        case CarpManager.MEMORYCARD_STATE.NORMARL_CARD:
          retState = SmallCameraInfoPane.CardState.Normal;
          break;
        case CarpManager.MEMORYCARD_STATE.LOCK_CARD:
          retState = SmallCameraInfoPane.CardState.Lock;
          break;
        case CarpManager.MEMORYCARD_STATE.NON_CARD:
          retState = SmallCameraInfoPane.CardState.None;
          break;
      }

      return retState;
    }

    /// <summary>
    /// Derives the sort from the menu checks and rebuilds the list. This also runs during Loaded,
    /// through ChangeOrderViewButton.
    /// </summary>
    private void _SortKindChanged()
    {
      this.m_sortKind = _GetCarpSortKindByUI();
      this._updateView();
    }

    private c3sutilSortKind _GetCarpSortKindByUI()
    {
      // Descending is used whenever the ascending item is not checked. The first checked key wins
      // in the order capture date, pixel, file type; otherwise play camera is used. For example,
      // pixel checked with ascending unchecked gives C3SUTIL_SORT_REVERSE_KIND_IMAGE_VOLUME.
      c3sutilSortKind retKind = c3sutilSortKind.C3SUTIL_SORT_KIND_PLAY_CAMERA;

      bool isAscen = true;
      if (this.v_ViewButtonMenu_OrderAscending.IsChecked == false)
      {
        isAscen = false;
      }
      if (this.v_ViewButtonMenu_OrderPhotographDate.IsChecked == true)
      {
        if (isAscen == true)
        {
          retKind = c3sutilSortKind.C3SUTIL_SORT_KIND_CAPTURE_DATE;
        }
        else
        {
          retKind = c3sutilSortKind.C3SUTIL_SORT_REVERSE_KIND_CAPTURE_DATE;
        }
      }
      else if (this.v_ViewButtonMenu_OrderPixel.IsChecked == true)
      {
        if (isAscen == true)
        {
          retKind = c3sutilSortKind.C3SUTIL_SORT_KIND_IMAGE_VOLUME;
        }
        else
        {
          retKind = c3sutilSortKind.C3SUTIL_SORT_REVERSE_KIND_IMAGE_VOLUME;
        }

      }
      else if (this.v_ViewButtonMenu_OrderImageType.IsChecked == true)
      {
        if (isAscen == true)
        {
          retKind = c3sutilSortKind.C3SUTIL_SORT_KIND_FILE_FORMAT;
        }
        else
        {
          retKind = c3sutilSortKind.C3SUTIL_SORT_REVERSE_KIND_FILE_FORMAT;
        }
      }
      else
      {
        if (isAscen == true)
        {
          retKind = c3sutilSortKind.C3SUTIL_SORT_KIND_PLAY_CAMERA;
        }
        else
        {
          retKind = c3sutilSortKind.C3SUTIL_SORT_REVERSE_KIND_PLAY_CAMERA;
        }
      }

      return retKind;
    }

    /// <summary>
    /// 起動時に行われる仮想フォルダ作成
    /// </summary>
    private void _NewCreate_VFolder()
    {
      // Builds the roots, sets the all-images total and then fills the roots that need no waiting.
      // It marshals to the UI thread because it edits the TreeView.
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new dispatcherCtrl(this._NewCreate_VFolder));
        return;
      }

      this._NewCreateRootItems_VFolder();
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      m_allImage_treeItem.SetCount(cpm.GetTotalGroupCount());
      this._NewCreateChild_VFolder();
    }

    private void _NewCreateChild_VFolder()
    {
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new dispatcherCtrl(this._NewCreateChild_VFolder));
        return;
      }

      // Only NonWait roots are filled here. Untrans and WaitFragment roots are updated later by
      // the two waiting threads started at the end.
      this._CreateChildItems_VFolder(IconTreeViewItem.RootNodeType.NonWait);
      this._SetCount_VFolder(IconTreeViewItem.RootNodeType.NonWait);
      this._MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType.NonWait);

      //ExplorerTreeView項目の初期選択
      //ファイルタイプ＞＞動画
      IconTreeViewItem child = null;
      // Initial selection: the first file-type root is found, then its movie child is expanded and
      // selected. If either is missing, the all-images root selected earlier stays active.
      for (int i = 0; i < m_vTreeView.Items.Count; i++)
      {
        IconTreeViewItem root = m_vTreeView.Items[i] as IconTreeViewItem;
        IC3SUtilFilterElement filter = root.m_object as IC3SUtilFilterElement;
        if (filter != null)
        {
          if (filter.UtilFilterType == C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_FILE_TYPE)
          {
            child = root;

            break;
          }
        }
      }
      if (child != null)
      {
        for (int j = 0; j < child.Items.Count; j++)
        {
          IconTreeViewItem grandChild = child.Items[j] as IconTreeViewItem;
          IC3SUtilFilterElement filter = grandChild.m_object as IC3SUtilFilterElement;
          if (filter.FileFormat == C3SUtilFileFormat.C3SUTIL_FILEFORMAT_MOV)
          {
            // 動画フォルダ選択
            child.IsExpanded = true;
            grandChild.IsSelected = true;
            
            break;
          }
        }
      }

      // Both waits block inside CarpManager, so each runs on its own thread with a 128 KiB stack.
      // Their tree updates marshal back through the CheckAccess pattern.
      System.Threading.Thread wkThread = new System.Threading.Thread(new System.Threading.ThreadStart(this._AsyncWait4TransMatching), 131072);
      wkThread.Start();
      System.Threading.Thread wkThread2 = new System.Threading.Thread(new System.Threading.ThreadStart(this._AsyncWait4Fragment), 131072);
      wkThread2.Start();
    }

    /// <summary>
    /// ルートのInitialize
    /// </summary>
    private UIError _NewCreateRootItems_VFolder()
    {
      // Clears the tree, adds the all-images root and selects it at once, then adds one disabled
      // root per supported filter type from the virtual folder list. Camera-setting and
      // date-time-setting filters are skipped. Unknown types are also removed from the local list,
      // hence the i-- so the next element is not skipped. Each root's RootNodeType flags decide
      // which later fill, count and enable pass matches it.
      UIError retError = new UIError();

      CarpManager cpm = MainWindow_Controller.m_carpManager;
      AppSettings appInfo = MainWindow_Controller.m_appSettings;
      this.m_vTreeView.Items.Clear();

      C3SUtilFilterType[] VfTypes = appInfo.GetVirtualFolderViewList(VFInfo.FuncType.OrganizeImage);

      IconTreeViewItem treeItem = null;

      // ALL
      string str = MainWindow_Controller.m_findStringWk.m_AllImages;
      m_allImage_treeItem = this._GetTreeNode(str, IconTreeViewItem.ICON_MODE.ALL, IconTreeViewItem.RootNodeType.AllImage | IconTreeViewItem.RootNodeType.Root, null);
      this.m_vTreeView.Items.Add(m_allImage_treeItem);
      this.m_allImage_treeItem.IsSelected = true;

      List<IC3SUtilFilterElement> FilterElements = null;
      retError = cpm.GetFilterElementList(VfTypes, out FilterElements);
      if (retError.IsError == false)
      {
        for (int i = 0; i < FilterElements.Count; i++)
        {
          C3SUtilFilterType type = FilterElements[i].UtilFilterType;

          // CameraSetting　と　DateTimeSetting　は、ツリーからは除外される
          str = null;
          IconTreeViewItem.RootNodeType rootType = IconTreeViewItem.RootNodeType.Root;
          IconTreeViewItem.ICON_MODE iconMode = IconTreeViewItem.ICON_MODE.ALL;
          switch (type)
          {
            case C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_CAMERA_SETTING:
            case C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_DATETIME_SETTING:
              continue;
            case C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_UNKNOWN:
              FilterElements.RemoveAt(i);
              i--;
              continue;
            case C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_FREESETTING_FOLDER:
              str = MainWindow_Controller.m_findStringWk.m_Folder;
              rootType |= IconTreeViewItem.RootNodeType.Untrans;
              iconMode = IconTreeViewItem.ICON_MODE.REALFOLDERS;
              break;
            case C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_CAPTURE_DATE:
              str = MainWindow_Controller.m_findStringWk.m_CaptureDate;
              rootType |= IconTreeViewItem.RootNodeType.Wait4CaptureDate;
              iconMode = IconTreeViewItem.ICON_MODE.PHOTOGRAPHDATE;
              break;
            case C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_FILE_TYPE:
              str = MainWindow_Controller.m_findStringWk.m_FileType;
              rootType |= IconTreeViewItem.RootNodeType.Untrans;
              iconMode = IconTreeViewItem.ICON_MODE.FILETYPE;
              break;
            default:
              continue;
          }

          treeItem = this._GetTreeNode(str, iconMode, rootType, FilterElements[i]);
          this.m_vTreeView.Items.Add(treeItem);
          // Roots start disabled; _MaintenanceRootItem_VFolder enables them once they have
          // children.
          treeItem.SetEnabled(false);
        }
      }

      return (retError);
    }

    /// <summary>
    /// マッチング待機
    /// </summary>
    private void _AsyncWait4TransMatching()
    {
      // Runs on a worker thread. On success it refreshes the counts and enabled state of Untrans
      // roots; on error the roots stay as they are.
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      UIError error = cpm.Wait4TransMatching();
      if (error.IsError == true)
      {
        return;
      }

      this._SetCount_VFolder(IconTreeViewItem.RootNodeType.Untrans);
      this._MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType.Untrans);
    }

    /// <summary>
    /// フラグメント待機
    /// </summary>
    private void _AsyncWait4Fragment()
    {
      // Runs on a worker thread. After fragment data is ready it creates, counts and enables the
      // WaitFragment roots' children; on error nothing changes.
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      UIError error = cpm.Wait4Fragment();
      if (error.IsError == true)
      {
        return;
      }

      this._CreateChildItems_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);
      this._SetCount_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);
      this._MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);
    }

    /// <summary>
    /// 子供要素の再生成
    /// </summary>
    private void _CreateChildItems_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
    {
      // Fills every root whose flags intersect rootNodeType. A result equal to NonRoot means no
      // shared flag.
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new voidDispatcher_rootNodeType(this._CreateChildItems_VFolder), rootNodeType);
        return;
      }
      for (int i = 0; i < this.m_vTreeView.Items.Count; i++)
      {
        IconTreeViewItem root = this.m_vTreeView.Items[i] as IconTreeViewItem;

        if ((root.m_rootNodeType & rootNodeType) != IconTreeViewItem.RootNodeType.NonRoot)
        {
          _CreateTreeNode(ref root);
        }
      }
    }

    /// <summary>
    /// システム定義フォルダ用ツリーアイテム作成関数
    /// </summary>
    private void _CreateTreeNode(ref IconTreeViewItem treeItem)
    {
      // Recursively adds a child for each child filter element; a child whose name comes back null
      // is skipped together with its whole subtree. A failed query or a null list leaves the node
      // unchanged.
      UIError error;
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      List<IC3SUtilFilterElement> childrenFilterElements = null;
      IC3SUtilFilterElement treeFilterElement;

      treeFilterElement = treeItem.m_object as IC3SUtilFilterElement;
      if (treeFilterElement != null)
      {
        error = cpm.GetChildFilterElementList(treeFilterElement, out childrenFilterElements);
        if ((error.IsError == false) && (childrenFilterElements != null))
        {
          for (int i = 0; i < childrenFilterElements.Count; i++)
          {
            // システム定義フォルダ用ツリーアイテムのノード名（項目名）作成
            // ・日付（年、月、日）　・・・　シーンに相当
            // ・実フォルダ名　・・・　フォルダ、イベントに相当
            // ・ファイルタイプ　・・・　画像の種類に相当
            string nodeName = _GetTreeNodeName(childrenFilterElements[i]);
            if (nodeName == null)
            {
              continue;
            }

            IconTreeViewItem.ICON_MODE iconMode = _GetTreeNodeIcon(childrenFilterElements[i]);
            IconTreeViewItem item = _GetTreeNode(nodeName, iconMode, IconTreeViewItem.RootNodeType.NonRoot, childrenFilterElements[i]);

            treeItem.Items.Add(item);

            _CreateTreeNode(ref item);
          }
        }
      }

      if (childrenFilterElements != null)
      {
        childrenFilterElements.Clear();
        childrenFilterElements = null;
      }
      return;
    }

    /// <summary>
    /// ツリーアイテム作成→ 選択イベント付加
    /// </summary>
    private IconTreeViewItem _GetTreeNode(string name, IconTreeViewItem.ICON_MODE iconMode, IconTreeViewItem.RootNodeType rootNodeType, IC3SUtilFilterElement filterElement)
    {
      // Every node, root or child, gets the shared style, its icon and label, its filter element
      // (null for the all-images root), its root flags, and _treeItem_ItemSelected as the
      // selection handler.
      IconTreeViewItem item = new IconTreeViewItem();
      item.Style = m_treeViewItemStyle;
      item.ChangeTreeViewIcon(iconMode);
      item.SetTreeViewHeaderLabel(name);
      item.m_object = filterElement;
      item.m_rootNodeType = rootNodeType;
      item.ItemSelected += new EventHandler(this._treeItem_ItemSelected);

      return item;
    }

    /// <summary>
    /// ノード表示名文字列取得
    /// </summary>
    private string _GetTreeNodeName(IC3SUtilFilterElement filterElement)
    {
      // Capture-date nodes show only their own level: the year as yyyy, the month as MM and the
      // day as dd, so day 7 shows 07. Deeper levels return null, so no node is made. Folders use
      // their name, user filters return null, and file types map JPEG, RAW, MOV and WAV to
      // localized strings and all others to null. Any other filter type uses its name.
      string nodeName = null;

      if (filterElement.UtilFilterType == C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_CAPTURE_DATE)
      {
        if (filterElement.DateTimeLevel == DATETIME_LV.YEAR)
        {
          DateTime dt = filterElement.CaptureDate;
          nodeName = dt.ToString("yyyy");
        }
        else if (filterElement.DateTimeLevel == DATETIME_LV.MONTH)
        {
          DateTime dt = filterElement.CaptureDate;
          nodeName = dt.ToString("MM");
        }
        else if (filterElement.DateTimeLevel == DATETIME_LV.DAY)
        {
          nodeName = filterElement.CaptureDate.ToString("dd");
        }
        else
        {
          nodeName = null;  // 時間に相当する項目は表示しない
        }
      }
      else if (filterElement.UtilFilterType == C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_FREESETTING_FOLDER)
      {
        nodeName = filterElement.Name;
      }
      else if (filterElement.UtilFilterType == C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_USER_FILTER)
      {
      }
      else if (filterElement.UtilFilterType == C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_FILE_TYPE)
      {
        switch (filterElement.FileFormat)
        {
          case C3SUtilFileFormat.C3SUTIL_FILEFORMAT_JPEG:
            nodeName = MainWindow_Controller.m_findStringWk.m_FileType_JPEG;
            break;
          case C3SUtilFileFormat.C3SUTIL_FILEFORMAT_RAW:
            nodeName = MainWindow_Controller.m_findStringWk.m_FileType_RAW;
            break;
          case C3SUtilFileFormat.C3SUTIL_FILEFORMAT_MOV:
            nodeName = MainWindow_Controller.m_findStringWk.m_FileType_MOVIE;
            break;
          case C3SUtilFileFormat.C3SUTIL_FILEFORMAT_WAV:
            nodeName = MainWindow_Controller.m_findStringWk.m_FileType_SOUND;
            break;
          default:
            nodeName = null; // ファイルタイプによってはノードを作らない
            break;
        }
      }
      else
      {
        if (filterElement.Name == null)
        {
          nodeName = null;
        }
        else
        {
          nodeName = filterElement.Name;
        }
      }

      return nodeName;
    }

    /// <summary>
    /// ノードに表示するアイコン
    /// </summary>
    private IconTreeViewItem.ICON_MODE _GetTreeNodeIcon(IC3SUtilFilterElement filterElement)
    {
      // Chooses the icon by filter type and date level. Folders that hold only WAV files get the
      // music-folder icon, and JPEG and RAW share the image icon. Anything unmatched keeps ALL.
      IconTreeViewItem.ICON_MODE iconMode = IconTreeViewItem.ICON_MODE.ALL;

      if (filterElement.UtilFilterType == C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_CAPTURE_DATE)
      {
        if (filterElement.DateTimeLevel == DATETIME_LV.YEAR)
        {
          iconMode = IconTreeViewItem.ICON_MODE.YEAR;
        }
        else if (filterElement.DateTimeLevel == DATETIME_LV.MONTH)
        {
          iconMode = IconTreeViewItem.ICON_MODE.MONTH;
        }
        else if (filterElement.DateTimeLevel == DATETIME_LV.DAY)
        {
          iconMode = IconTreeViewItem.ICON_MODE.DAY;
        }
      }
      else if (filterElement.UtilFilterType == C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_FREESETTING_FOLDER)
      {
        if (filterElement.IsWavOnly == true)
        {
          iconMode = IconTreeViewItem.ICON_MODE.REALMUSICFOLDER;
        }
        else
        {
          iconMode = IconTreeViewItem.ICON_MODE.REALFOLDER;
        }
      }
      else if (filterElement.UtilFilterType == C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_USER_FILTER)
      {
      }
      else if (filterElement.UtilFilterType == C3SUtilFilterType.C3SUTIL_FILE_FILTER_TYPE_FILE_TYPE)
      {
        switch (filterElement.FileFormat)
        {
          case C3SUtilFileFormat.C3SUTIL_FILEFORMAT_JPEG:
            iconMode = IconTreeViewItem.ICON_MODE.IMAGE;
            break;
          case C3SUtilFileFormat.C3SUTIL_FILEFORMAT_RAW:
            iconMode = IconTreeViewItem.ICON_MODE.IMAGE;
            break;
          case C3SUtilFileFormat.C3SUTIL_FILEFORMAT_MOV:
            iconMode = IconTreeViewItem.ICON_MODE.MOVIE;
            break;
          case C3SUtilFileFormat.C3SUTIL_FILEFORMAT_WAV:
            iconMode = IconTreeViewItem.ICON_MODE.SOUND;
            break;
        }
      }

      return iconMode;
    }

    /// <summary>
    /// 件数表示の更新
    /// </summary>
    private void _UpdateSetCount_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
    {
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new voidDispatcher_rootNodeType(this._SetCount_VFolder), rootNodeType);
        return;
      }
      CarpManager cpm = MainWindow_Controller.m_carpManager;

      // Refreshes counts for each matching root and its whole subtree.
      for (int i = 0; i < this.m_vTreeView.Items.Count; i++)
      {
        IconTreeViewItem root = this.m_vTreeView.Items[i] as IconTreeViewItem;

        if ((root.m_rootNodeType & rootNodeType) != IconTreeViewItem.RootNodeType.NonRoot)
        {
          _UpdateCount2TreeItem(ref root);
        }
      }
    }

    /// <summary>
    /// 件数表示の更新
    /// </summary>
    private void _SetCount_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
    {
      // For each matching root, the all-images root is passed with its subtree, while other roots
      // pass each child with its subtree but not the root itself. The all-images root has no
      // filter element, so _SetCount2TreeItem skips it; its total is set from GetTotalGroupCount
      // elsewhere.
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new voidDispatcher_rootNodeType(this._SetCount_VFolder), rootNodeType);
        return;
      }
      CarpManager cpm = MainWindow_Controller.m_carpManager;

      for (int i = 0; i < this.m_vTreeView.Items.Count; i++)
      {
        IconTreeViewItem root = this.m_vTreeView.Items[i] as IconTreeViewItem;

        if ((root.m_rootNodeType & rootNodeType) != IconTreeViewItem.RootNodeType.NonRoot)
        {
          if ((root.m_rootNodeType & IconTreeViewItem.RootNodeType.AllImage) != IconTreeViewItem.RootNodeType.NonRoot)
          {
            _UpdateCount2TreeItem(ref root);
          }
          else
          {
            for (int j = 0; j < root.Items.Count; j++)
            {
              IconTreeViewItem item = root.Items[j] as IconTreeViewItem;
              _UpdateCount2TreeItem(ref item);
            }
          }       
        }
      }
    }

    /// <summary>
    /// 件数表示の更新
    /// </summary>
    private void _UpdateCount2TreeItem(ref IconTreeViewItem treeItem)
    {
      // Depth-first walk: the node's own count first, then every descendant.
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      _SetCount2TreeItem(ref treeItem);

      for (int i = 0; i < treeItem.Items.Count; i++)
      {
        IconTreeViewItem child = treeItem.Items[i] as IconTreeViewItem;
        _UpdateCount2TreeItem(ref child);
      }
    }

    private void _SetCount2TreeItem(ref IconTreeViewItem treeItem)
    {
      // Leaves the existing count when the node is null, has no filter element, or the count query
      // fails.
      int count = 0;

      if (treeItem == null)
      {
        return;
      }

      CarpManager cpm = MainWindow_Controller.m_carpManager;

      IC3SUtilFilterElement filterElement = treeItem.m_object as IC3SUtilFilterElement;
      if (filterElement == null)
      {
        return;
      }

      if (cpm.GetGroupCount4FilterElement(filterElement, out count).IsError == true)
      {
        return;
      }

      treeItem.SetCount(count);
    }

    /// <summary>
    /// ルートアイテムの非アクティブ設定
    /// </summary>
    private void _MaintenanceRootItem_VFolder(IconTreeViewItem.RootNodeType rootNodeType)
    {
      // The all-images root is always enabled; every other matching root is enabled only when it
      // has at least one child.
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new voidDispatcher_rootNodeType(this._MaintenanceRootItem_VFolder), rootNodeType);
        return;
      }
      for (int i = 0; i < this.m_vTreeView.Items.Count; i++)
      {
        IconTreeViewItem root = this.m_vTreeView.Items[i] as IconTreeViewItem;

        if ((root.m_rootNodeType & rootNodeType) != IconTreeViewItem.RootNodeType.NonRoot)
        {
          if ((root.m_rootNodeType & IconTreeViewItem.RootNodeType.AllImage) != IconTreeViewItem.RootNodeType.NonRoot)
          {
            root.IsEnabled = true;
          }
          else
          {
            if (root.Items.Count == 0)
            {
              root.IsEnabled = false;
            }
            else
            {
              root.IsEnabled = true;
            }
          }
        }
      }
    }

    /// <summary>
    /// 件数表示の更新
    /// </summary>
    private void _MaintenanceSetCount_VFolder()
    {
      // 件数表示の更新を、全リストについて行う

      CarpManager cpm = MainWindow_Controller.m_carpManager;

      // Refreshes the total, then the child counts for all three root groups.
      m_allImage_treeItem.SetCount(cpm.GetTotalGroupCount());

      this._SetCount_VFolder(IconTreeViewItem.RootNodeType.NonWait);
      this._SetCount_VFolder(IconTreeViewItem.RootNodeType.Untrans);
      this._SetCount_VFolder(IconTreeViewItem.RootNodeType.WaitFragment);
    }

    /// <summary>
    /// アイテム選択
    /// </summary>
    private void _treeItem_ItemSelected(object sender, EventArgs e)
    {
      // アクティブノードの更新
      if (this.m_actTreeNode != null)
      {
        // Moves the active flag from the previous node to the sender. Non-root nodes, and roots
        // flagged AllImage, NonWait or WaitFragment, show their contents in the list or the micro
        // strip. Other roots open the bundle view in list mode; in the preview modes they only
        // empty the strip when m_deleteFlag is set. In full screen nothing is refreshed.
        this.m_actTreeNode.m_activeNodeFlag = false;
      }
      this.m_actTreeNode = sender as IconTreeViewItem;
      this.m_actTreeNode.m_activeNodeFlag = true;

      if ((this.m_actTreeNode.m_rootNodeType & IconTreeViewItem.RootNodeType.Root) != IconTreeViewItem.RootNodeType.NonRoot)
      {
        if (((this.m_actTreeNode.m_rootNodeType & (IconTreeViewItem.RootNodeType.AllImage | IconTreeViewItem.RootNodeType.NonWait)) != IconTreeViewItem.RootNodeType.NonRoot) ||
             ((this.m_actTreeNode.m_rootNodeType & (IconTreeViewItem.RootNodeType.AllImage | IconTreeViewItem.RootNodeType.WaitFragment)) != IconTreeViewItem.RootNodeType.NonRoot)
           )
        {
          if ((this.m_previewMode == PreviewMode.Preview) || (this.m_previewMode == PreviewMode.ExifPreview))
          {
            this._updateMicroView(true);
          }
          else if (this.m_previewMode == PreviewMode.ThumbViewer)
          {
            this._updateView();
          }
        }
        else
        {
          if ((this.m_previewMode == PreviewMode.Preview) || (this.m_previewMode == PreviewMode.ExifPreview))
          {
            // 削除チェック
            if (this.m_deleteFlag)
            {
              this.m_microThmViewer_Ctrl.SetThumbCount(0);
              this.m_microThmViewer_Ctrl.InvalidateView();

              this.UpdateActionButtonStatus();
              this.UpdateHeaderControlStatus();
            }
          }
          else if (this.m_previewMode == PreviewMode.ThumbViewer)
          {
            // コンテンツグループビュー モードチェンジ
            this._updateViewByBundle(m_actTreeNode);
          }
        }

      }
      else
      {
        if ((this.m_previewMode == PreviewMode.Preview) || (this.m_previewMode == PreviewMode.ExifPreview))
        {   
          this._updateMicroView(true);
        }
        else if (this.m_previewMode == PreviewMode.ThumbViewer)
        {
          this._updateView();
        }
      }
    }

    /// <summary>
    /// 選択された画像をMUYで開く
    /// </summary>
    private void v_MuyActionButton_Click(object sender, RoutedEventArgs e)
    {
      // An empty selection does nothing; otherwise playback is stopped before the launch begins.
      if (this.SelectIndexList.Count <= 0)
      {
        return;
      }
      // プレビュー動画の停止処理
      this.m_previewController.StopMDPPlayer();

      this._MuyAction(this.SelectIndexList);
    }

    /// <summary>
    /// 動画編集ソフトMUYで、静止画・動画を編集用の動画にする
    /// </summary>
    /// <param name="indexList">インデックスリスト</param>
    private void _MuyAction(List<Int32> indexList)
    {
      // Disables the button first, then counts the selected items MUY accepts. Each of these ends
      // in an alert and a re-enabled button: none accepted, more than MAX_ACTIN_COUNT (10)
      // accepted, no registered executable, or the mutex already held. A mix of accepted and
      // rejected items only warns first; for example 12 selected with 3 rejected gives 9, a
      // warning, then the launch proceeds. Without an ActionEvent subscriber, the mutex is
      // released and the button re-enabled silently.
      UIError retError = new UIError();

      CarpManager cpm = MainWindow_Controller.m_carpManager;

      this.SetEnableMuyActionButton(false);

      Int32 count = indexList.Count;
      for (int i = 0; i < indexList.Count; i++)
      {
        if (cpm.IsUpload2Muy(indexList[i]) == false)
        {
          count--;
        }
      }

      if (count == 0)
      {
        // 全ての画像が対応形式ではなかった場合
        retError.SetError(ErrorComponentID.UI, UIErrorID.ERROR_MUY_NOT_SUPPORTED_IMAGES);
      }
      else
      {
        if (count < indexList.Count)
        {
          // 対応形式ではない画像が混在している場合はアラートで警告する
          MainWindow_Controller.ShowAlertDlg4UIError(new UIError(ErrorComponentID.UI, UIErrorID.ERROR_MUY_SOME_IMAGES));
        }

        if (count > MAX_ACTIN_COUNT)
        {
          // 10枚超えていたらMessageBox出力、戻る
          retError.SetError(ErrorComponentID.UI, UIErrorID.ERROR_MUY_MAX_IMAGES);
        }
        else
        {
          IAppRegistryInfo appReg = MainWindow_Controller.m_appSettings.RegInfo4MUY;

          // アプリストレージに設定情報があるか
          if ((appReg.IsInstalled == false) || (appReg.ExePath == String.Empty))
          {
            // 無ければエラー
            retError.SetError(ErrorComponentID.UI, UIErrorID.ERROR_MUY_EXEC_ERROR);
          }
          else
          {
            bool isCreateMutex;

            // 二重起動防止のためのMutexの生成。これが失敗したら、二重動作を行わない。
            this.m_muyMutex = new Mutex(true, MUY_MUTEX_NAME, out isCreateMutex);
            if (isCreateMutex == false)
            {
              this.m_muyMutex.Close();
              this.m_muyMutex = null;
              retError.SetError(ErrorComponentID.UI, UIErrorID.ERROR_MUY_EXEC_ERROR);
            }
            else
            {
              // 選択されたストレージ側でのPath作成（UIスレッドから利用）
              if (this.ActionEvent != null)
              {
                // The parent prepares the selected files' path and calls _MuyActionComplete with
                // it; the mutex stays held until then.
                ActionComplete completed = new ActionComplete(this._MuyActionComplete);
                this.ActionEvent(this, ActionType.TransMuy, completed);
              }
              else
              {
                this.m_muyMutex.Close();
                this.m_muyMutex = null;
                this.SetEnableMuyActionButton(true);
              }
            }
          }
        }
      }

      if (retError.IsError == true)
      {
        MainWindow_Controller.ShowAlertDlg4UIError(retError);

        this.SetEnableMuyActionButton(true);
      }
    }

    /// <summary>
    /// 選択された画像をMUYで開く：選択ファイルのPath取得後コールバックされる
    /// </summary>
    /// <param name="obj">対象ファイルパス</param>
    private void _MuyActionComplete(Object obj)
    {
      // Marshals to the UI thread. A non-empty path starts the registered executable with
      // MUY_EXEC_PARAM_APPSTRING followed by the quoted path; a failed start shows an alert. A
      // null or empty path only re-enables the button. After a successful start the button stays
      // disabled until SetEnableMuyActionButton(true) is reached, for example from EndMuyMonitor.
      // The mutex is released in every case.
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new dispatcherObj(this._MuyActionComplete), obj);
        return;
      }

      UIError retError = new UIError();

      Process proc = null;

      String path = obj as String;

      if ((path != null) && (path != String.Empty))
      {
        String param = V6100_ThumbnailView.MUY_EXEC_PARAM_APPSTRING + " \"" + path + "\"";

        try
        {
          // 実行ファイルパスと、ファイルパス（とコマンドライン追加オプション）
          proc = System.Diagnostics.Process.Start(MainWindow_Controller.m_appSettings.RegInfo4MUY.ExePath, param);
        }
        catch
        {
          proc = null;
        }

        if (proc == null)
        {
          retError.SetError(ErrorComponentID.UI, UIErrorID.ERROR_MUY_EXEC_ERROR);
        }
      }

      if (retError.IsError == true)
      {
        MainWindow_Controller.ShowAlertDlg4UIError(retError);
      }
      //起動失敗時は、即時ボタンを活性化する。
      if (proc == null)
      {
        this.SetEnableMuyActionButton(true);
      }

      if (this.m_muyMutex != null)
      {
        this.m_muyMutex.Close();
        this.m_muyMutex = null;
      }
    }

    /// <summary>
    /// プロテクトの確認
    /// </summary>
    private bool _CheckProtectIndexList(List<int> indexList)
    {
      // Returns true at the first protected index; an empty list gives false.
      bool isProtect = false;

      CarpManager cpm = MainWindow_Controller.m_carpManager;

      for (int i = 0; i < indexList.Count; i++)
      {
        if (cpm.IsProtect(indexList[i]) == true)
        {
          isProtect = true;
          break;
        }
      }

      return (isProtect);
    }

    /// <summary>
    /// プレビュー処理終了
    /// </summary>
    private void _StopPreviewCtrl()
    {
      // Marshals to the UI thread. The null check covers disposal before Loaded has created the
      // controller.
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new dispatcherCtrl(this._StopPreviewCtrl));
        return;
      }

      if (this.m_previewController != null)
      {
        m_previewController.CancelDispImage();
      }
    }
    #endregion


    #region RadioButtonClick関係
    /// <summary>
    /// 表示モードが[サムネイル一覧]の場合
    /// </summary>
    private void v_ThumbnailListRadioButton_Checked(object sender, RoutedEventArgs e)
    {
      // Ignores the event while an earlier action thread is alive. Otherwise it sets list mode at
      // once, disables the main window, and moves the blocking work (stopping the preview worker
      // and clearing the cache) to m_actionThread. The UI thread waits only until that thread has
      // started, leaving the dispatcher free for the worker's Invoke. The UI part finishes in
      // _uiSync_v_ThumbnailListRadioButton_Checked, which re-enables the window.
      if ((this.m_actionThread != null) && (this.m_actionThread.IsAlive == true))
      {
        return;
      }
      this.m_previewMode = PreviewMode.ThumbViewer;

      V6100_ThumbnailView.UIEventDataWk objWk = new UIEventDataWk(sender, e);
      MainWindow_Controller.SetEnabledMainWindow(false);
      // Created before the thread so the thread can set it; it is closed right after the wait,
      // once the thread has signalled.
      this.m_wait4UIEventAsyncStart = new ManualResetEvent(false);
      this.m_actionThread = new Thread(new ParameterizedThreadStart(this._async_v_ThumbnailListRadioButton_Checked), 131072);
      this.m_actionThread.Start(objWk);
      this.m_wait4UIEventAsyncStart.WaitOne();
      this.m_wait4UIEventAsyncStart.Close();
      this.m_wait4UIEventAsyncStart = null;
    }

    /// <summary>
    /// 時間のかかる処理を別スレッドで行い、その間はUIを非活性にしてユーザーの操作を受け付けない
    /// </summary>
    private void _async_v_ThumbnailListRadioButton_Checked(object obj)
    {
      // Signals first so the UI thread is released before the blocking Join in
      // _End_Sakiyomi_Thread; the preview worker may need the dispatcher to finish a pending
      // UpdatePreview.
      this.m_wait4UIEventAsyncStart.Set();
      this._End_Sakiyomi_Thread();
      this._ClearStockPrevDataWk();
      this._uiSync_v_ThumbnailListRadioButton_Checked(obj);
    }

    /// <summary>
    /// 表示モードが[サムネイル一覧]の場合「非同期処理のUI処理後」呼び出される
    /// </summary>
    private void _uiSync_v_ThumbnailListRadioButton_Checked(object obj)
    {
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new dispatcherObj(this._uiSync_v_ThumbnailListRadioButton_Checked), obj);
        return;
      }

      // On the first pass the slider is moved to 0 and then back to the saved factor; any actual
      // change raises _slider_ValueChanged, which now resizes the list because list mode is set.
      // Later passes restore the range and value saved when preview was entered.
      this.m_previewController.ChangePreviewMode(this.m_previewMode);

      // Sliderの初期化
      if (m_isInitSlider == false)
      {
        this.m_slider.Value = 0;
        this.m_slider.Value = this.m_bkSliderValue;
        m_isInitSlider = true;
      }
      else
      {
        this.m_slider.Minimum = this.m_bkSliderMinimum;
        this.m_slider.Maximum = this.m_bkSliderMaximum;
        this.m_slider.Value = this.m_bkSliderValue;
      }

      // 起動処理時は、Treeの強制クリックをしない様にする
      if (m_initializeFlag != true)
      {
        this._treeItem_ItemSelected(m_actTreeNode, null);

        // 切り替え前の選択項目の色を変える。
        if (this.m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
        {
          this.m_thmViewer_Ctrl.IsAnimation = false;
          this.m_thmViewer_Ctrl.SetSelectIndex(this.m_microThmViewer_Ctrl.SelectIndexList[0]);
          this.m_thmViewer_Ctrl.IsAnimation = true;
        }
      }

      // ストーリーボードを取得して、アニメーション開始
      this.m_showThumbnailStoryboard = this.FindResource("v6100_showThumbnail_Storyboard") as Storyboard;
      Storyboard hidePreviewSB = this.FindResource("v6100_hidePreview_Storyboard") as Storyboard;
      if ((this.m_showThumbnailStoryboard != null) && (hidePreviewSB != null))
      {
        this.m_showThumbnailStoryboard.Completed += new EventHandler(this.m_showThumbnailStoryboard_Completed);
        this.m_showThumbnailStoryboard.Begin(this);

        hidePreviewSB.Begin(this);
      }

      // The button is already checked when this runs, so setting it again does not raise Checked a
      // second time.
      this.v_ThumbnailListRadioButton.IsChecked = true;

      this.m_previewController.CancelDispImage();

      this.UpdateActionButtonStatus();
      this.UpdateHeaderControlStatus();
      MainWindow_Controller.SetEnabledMainWindow(true);
    }

    /// <summary>
    /// Detaches itself. The first completion after start-up only clears m_initializeFlag; later
    /// ones move focus to the list.
    /// </summary>
    private void m_showThumbnailStoryboard_Completed(object sender, EventArgs e)
    {
      this.m_showThumbnailStoryboard.Completed -= new EventHandler(this.m_showThumbnailStoryboard_Completed);
      if (this.m_initializeFlag)
      {
        // 初期化時はフォーカスを移動しない
        this.m_initializeFlag = false;
      }
      else
      {
        this.v_ThumbViewer.Focus();
      }
    }

    /// <summary>
    /// 表示モードが[プレビュー]の場合
    /// </summary>
    private void v_PreviewRadioButton_Checked(object sender, RoutedEventArgs e)
    {
      // プレビューモードに持っていく
      this.m_oldPreviewMode = this.m_previewMode;
      // The previous mode is kept so _ShowPreview knows whether it is coming from the list.
      this.m_previewMode = PreviewMode.Preview;

      _ShowPreview();
    }

    /// <summary>
    /// Coming from the list, this saves the zoom range and value, rebuilds the strip with a cleared
    /// cache, and carries over the first list selection. From any other mode only the controller
    /// mode, the storyboards and the status change. The EXIF pane is hidden in every case.
    /// </summary>
    private void _ShowPreview()
    {
      // サムネイルモードから切り替わったときのみ
      if (this.m_oldPreviewMode == PreviewMode.ThumbViewer)
      {
        // プレビューモードに切り替わる前のズーム状態を退避する
        this.m_bkSliderMinimum = this.m_slider.Minimum;
        this.m_bkSliderMaximum = this.m_slider.Maximum;
        this.m_bkSliderValue = this.m_slider.Value;

        this._updateMicroView(true);

        // 切り替え前の選択項目の色を変える。
        if (this.m_thmViewer_Ctrl.SelectIndexList.Count > 0)
        {
          this.m_microThmViewer_Ctrl.SetSelectIndex(this.m_thmViewer_Ctrl.SelectIndexList[0]);
        }
      }

      this.m_previewController.ChangePreviewMode(this.m_previewMode);

      this.v_ExifPane.Visibility = Visibility.Hidden;

      // ストーリーボードを取得して、アニメーション開始
      this.m_showPreviewStoryboard = this.FindResource("v6100_showPreview_Storyboard") as Storyboard;
      Storyboard hideThumbnailSB = this.FindResource("v6100_hideThumbnail_Storyboard") as Storyboard;
      if ((this.m_showPreviewStoryboard != null) && (hideThumbnailSB != null))
      {
        this.m_showPreviewStoryboard.Completed += new EventHandler(this.m_showPreviewStoryboard_Completed);
        this.m_showPreviewStoryboard.Begin(this);

        hideThumbnailSB.Begin(this);
      }

      this.v_PreviewRadioButton.IsChecked = true;

      if (this.m_isPrevEx == false)
      {
        this.UpdateActionButtonStatus();
      }

      this.UpdateHeaderControlStatus();
    }

    private void m_showPreviewStoryboard_Completed(object sender, EventArgs e)
    {
      this.m_showPreviewStoryboard.Completed -= new EventHandler(this.m_showPreviewStoryboard_Completed);
      // Detaches itself and gives focus to the micro strip, so arrow keys move the preview.
      this.v_PreviewThumbnailListBox.Focus();
    }

    /// <summary>
    /// 基本メニューボタンがクリックされたとき
    /// </summary>
    private void v_MenuButton_Click(object sender, RoutedEventArgs e)
    {
      // Uses the same async pattern as the list button. The worker disposes this view, stopping
      // the preview thread and clearing the cache, and the UI continuation raises
      // SelectedMenuButton with the original event arguments, then re-enables the main window.
      if ((this.m_actionThread != null) && (this.m_actionThread.IsAlive == true))
      {
        return;
      }

      V6100_ThumbnailView.UIEventDataWk objWk = new UIEventDataWk(sender, e);
      MainWindow_Controller.SetEnabledMainWindow(false);
      this.m_wait4UIEventAsyncStart = new ManualResetEvent(false);
      this.m_actionThread = new Thread(new ParameterizedThreadStart(this._async_v_MenuButton_Click), 131072);
      this.m_actionThread.Start(objWk);
      this.m_wait4UIEventAsyncStart.WaitOne();
      this.m_wait4UIEventAsyncStart.Close();
      this.m_wait4UIEventAsyncStart = null;
    }

    /// <summary>
    /// 時間のかかる処理を別スレッドで行い、その間はUIを非活性にしてユーザーの操作を受け付けない
    /// </summary>
    private void _async_v_MenuButton_Click(object obj)
    {
      this.m_wait4UIEventAsyncStart.Set();
      this.Dispose();

      this._uiSync_v_MenuButton_Click(obj);
    }

    /// <summary>
    /// 基本メニューボタンがクリックされたとき「非同期処理のUI処理後」呼び出される
    /// </summary>
    private void _uiSync_v_MenuButton_Click(object obj)
    {
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new dispatcherObj(this._uiSync_v_MenuButton_Click), obj);
        return;
      }

      V6100_ThumbnailView.UIEventDataWk objWk = obj as UIEventDataWk;
      if (this.SelectedMenuButton != null)
      {
        this.SelectedMenuButton(this, objWk.m_e);
      }

      MainWindow_Controller.SetEnabledMainWindow(true);
    }


    /// <summary>
    /// 表示モードが[フルスクリーン]の場合
    /// </summary>
    private void v_FullScreenRadioButton_Checked(object sender, RoutedEventArgs e)
    {
      // The previous mode is recorded so Complete_UnMaxWindow can return to it later.
      this.m_oldPreviewMode = this.m_previewMode;
      this.m_previewMode = PreviewMode.WindowMaximum;

      this._ShowFullScreen();

      if (this.SelectedFullScreenButton != null)
      {
        this.SelectedFullScreenButton(this, e);
      }
    }

    /// <summary>
    /// Carries over from the list in the same way as _ShowPreview. Prev and Next are set from the
    /// first selected index (int.MinValue when none) and the strip count, and the picture or movie
    /// storyboard runs only when something is selected. KeyDown is attached here and removed in
    /// _CloseFullScreen, and the control takes keyboard focus so arrows and Escape reach _KeyDown.
    /// </summary>
    private void _ShowFullScreen()
    {
      // サムネイルモードから切り替わったときのみ
      if (this.m_oldPreviewMode == PreviewMode.ThumbViewer)
      {
        // プレビューモードに切り替わる前のズーム状態を退避する
        this.m_bkSliderMinimum = this.m_slider.Minimum;
        this.m_bkSliderMaximum = this.m_slider.Maximum;
        this.m_bkSliderValue = this.m_slider.Value;

        this._updateMicroView(true);

        // 切り替え前の選択項目の色を変える。
        if (this.m_thmViewer_Ctrl.SelectIndexList.Count > 0)
        {
          this.m_microThmViewer_Ctrl.SetSelectIndex(this.m_thmViewer_Ctrl.SelectIndexList[0]);
        }
      }

      this.m_previewController.ChangePreviewMode(this.m_previewMode);

      int firstIdx = int.MinValue;
      if (this.m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
      {
        firstIdx = this.m_microThmViewer_Ctrl.SelectIndexList[0];
      }

      this.ChangeFullScreenButtonStatus(firstIdx, this.m_microThmViewer_Ctrl.TotalThumbCount);
      // ストーリーボードを取得して、アニメーション開始
      Storyboard fullScreenSB = this.FindResource("v6100_changeFullScreenMode_Storyboard") as Storyboard;
      if (fullScreenSB != null)
      {
        fullScreenSB.Begin(this);
      }

      this.v_FullScreenRadioButton.IsChecked = true;

      if (this.m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
      {
        this.BeginPreviewStoryboard(firstIdx);
      }

      this.Focusable = true;
      this.KeyDown += new KeyEventHandler(this._KeyDown);
      Keyboard.Focus(this);
    }

    /// <summary>
    /// 表示モードが[フルスクリーン解除]の場合
    /// </summary>
    private void v_CloseFullScreenButton_Click(object sender, RoutedEventArgs e)
    {
      this._CloseFullScreen();

      if (this.SelectedNormalScreenButton != null)
      {
        this.SelectedNormalScreenButton(this, e);
      }
    }

    /// <summary>
    /// フルスクリーン解除
    /// </summary>
    private void _CloseFullScreen()
    {
      // Focus is returned to the tree and key handling removed, but m_previewMode is left
      // unchanged; Complete_UnMaxWindow restores the earlier mode when it is called.
      InitViewFocus();

      // ストーリーボードを取得して、アニメーション開始
      Storyboard normalScreenSB = this.FindResource("v6100_changeNormalScreenMode_Storyboard") as Storyboard;
      if (normalScreenSB != null)
      {
        normalScreenSB.Begin(this);
      }

      this.Focusable = false;
      this.KeyDown -= new KeyEventHandler(this._KeyDown);
    }

    #endregion

    /// <summary>
    /// 外部から、最大化から最小化へ戻ったと、要求されたときに呼び出す
    /// </summary>
    public void Complete_UnMaxWindow()
    {
      // Re-checks the radio button of the mode that was active before full screen. For Preview,
      // the Checked handler records WindowMaximum as the old mode, so _ShowPreview skips the list
      // carry-over; the picture or movie storyboard is then restarted for the first selection. Any
      // other earlier mode does nothing.
      switch (m_oldPreviewMode)
      {
        case PreviewMode.ThumbViewer:
          {
            v_ThumbnailListRadioButton.IsChecked = true;
            break;
          }
        case PreviewMode.Preview:
          {
            v_PreviewRadioButton.IsChecked = true;

            if (this.m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
            {
              this.BeginPreviewStoryboard(this.m_microThmViewer_Ctrl.SelectIndexList[0]);
            }

            break;
          }
      }
    }

    #region ソート関連処理
    /// <summary>
    /// ソートの順番
    /// </summary>
    private void ChangeOrderViewButton(VIEW_ORDER viewOrder)
    {
      // 選択オプションより、処理を行う。
      switch (viewOrder)
      {
        // A key value unchecks the other three keys and a direction value flips the pair; either
        // way the sort is recomputed and the list rebuilt. FILESIZE has no case, so it only
        // triggers the rebuild.
        case VIEW_ORDER.PHOTOGRAPHDATE:
          {
            // 撮影日時として、対象をセットする
            this.v_ViewButtonMenu_OrderPhotographDate.IsChecked = true;
            this.v_ViewButtonMenu_OrderPlayCamera.IsChecked = false;
            this.v_ViewButtonMenu_OrderPixel.IsChecked = false;
            this.v_ViewButtonMenu_OrderImageType.IsChecked = false;

            break;
          }
        case VIEW_ORDER.PLAYCAMERA:
          {
            this.v_ViewButtonMenu_OrderPhotographDate.IsChecked = false;
            this.v_ViewButtonMenu_OrderPlayCamera.IsChecked = true;
            this.v_ViewButtonMenu_OrderPixel.IsChecked = false;
            this.v_ViewButtonMenu_OrderImageType.IsChecked = false;

            break;
          }
        case VIEW_ORDER.PIXEL:
          {
            this.v_ViewButtonMenu_OrderPhotographDate.IsChecked = false;
            this.v_ViewButtonMenu_OrderPlayCamera.IsChecked = false;
            this.v_ViewButtonMenu_OrderPixel.IsChecked = true;
            this.v_ViewButtonMenu_OrderImageType.IsChecked = false;

            break;
          }
        case VIEW_ORDER.IMAGETYPE:
          {
            this.v_ViewButtonMenu_OrderPhotographDate.IsChecked = false;
            this.v_ViewButtonMenu_OrderPlayCamera.IsChecked = false;
            this.v_ViewButtonMenu_OrderPixel.IsChecked = false;
            this.v_ViewButtonMenu_OrderImageType.IsChecked = true;

            break;
          }


        case VIEW_ORDER.ASCENDING:
          {
            this.v_ViewButtonMenu_OrderAscending.IsChecked = true;
            this.v_ViewButtonMenu_OrderDescending.IsChecked = false;
            break;
          }
        case VIEW_ORDER.DESCENDING:
          {
            this.v_ViewButtonMenu_OrderAscending.IsChecked = false;
            this.v_ViewButtonMenu_OrderDescending.IsChecked = true;
            break;
          }
      }

      this._SortKindChanged();
    }

    /// <summary>
    /// ファイルサムネイル表示の制御
    /// </summary>
    private void v_ViewButtonMenu_ThumbnailIcon_Check(object sender, RoutedEventArgs e)
    {
      // e.Source is the menu item that raised Checked or Unchecked; its new IsChecked sets icon
      // visibility.
      MenuItem item = e.Source as MenuItem;
      bool show = item.IsChecked;

      m_thmViewer_Ctrl.SetVisibilityThumbIcon(show);

      return;
    }

    /// <summary>
    /// ファイル詳細表示の制御
    /// </summary>
    private void v_ViewButtonMenu_Detail_Check(object sender, RoutedEventArgs e)
    {
      MenuItem item = e.Source as MenuItem;
      bool show = item.IsChecked;

      this.m_thmViewer_Ctrl.SetVisibilityThumbInfo(show);

      return;
    }

    /// <summary>
    /// セグメント表示
    /// </summary>
    private void v_ViewButtonMenu_Partition_Check(object sender, RoutedEventArgs e)
    {
      // チェック、アンチェックの変更時に呼ばれ、セグメント表示を変更する
      MenuItem item = e.Source as MenuItem;
      // Checked shows the list in partition groups; unchecked shows one flat list.
      bool segment = item.IsChecked;

      if (segment == true)
      {
        this.m_thmViewer_Ctrl.SetViewDisplayType(CA301UI.Common.Controls.ViewType.Partition);
      }
      else
      {
        this.m_thmViewer_Ctrl.SetViewDisplayType(CA301UI.Common.Controls.ViewType.Normal);
      }
    }
    #endregion


    #region ActionBtn関連処理
    private void v_NextButton_Click(object sender, RoutedEventArgs e)
    {
     _NextFullScreen();
    }

    private void _NextFullScreen()
    {
      // Steps the strip one item forward from the first selected index. Nothing happens with no
      // selection or at the last item, for example index 4 of 5 items.
      int firstIdx = int.MinValue;
      if (this.m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
      {
        firstIdx = this.m_microThmViewer_Ctrl.SelectIndexList[0] + 1;
      }
      if (firstIdx == int.MinValue || firstIdx >= this.m_microThmViewer_Ctrl.TotalThumbCount)
      {
        return;
      }

      this.m_microThmViewer_Ctrl.SetSelectIndex(firstIdx);
      this.ChangeFullScreenButtonStatus(firstIdx, this.m_microThmViewer_Ctrl.TotalThumbCount);
    }

    private void v_PreviewButton_Click(object sender, RoutedEventArgs e)
    {
      _PrevFullScreen();
    }

    private void _PrevFullScreen()
    {
      // Steps one item back; nothing happens with no selection (int.MinValue) or at index 0.
      int firstIdx = int.MinValue;
      if (this.m_microThmViewer_Ctrl.SelectIndexList.Count > 0)
      {
        firstIdx = this.m_microThmViewer_Ctrl.SelectIndexList[0] - 1;
      }
      if (firstIdx == int.MinValue || firstIdx < 0)
      {
        return;
      }

      this.m_microThmViewer_Ctrl.SetSelectIndex(firstIdx);
      this.ChangeFullScreenButtonStatus(firstIdx, this.m_microThmViewer_Ctrl.TotalThumbCount);
    }

    #endregion

    #region アクションパネルの有効無効等のステータス設定
    /// <summary>
    /// With 0 or 1 items both buttons are off. Otherwise Prev needs index &gt; 0 and Next needs
    /// index &lt; count−1, so index 0 of 3 gives Prev off and Next on. An index of int.MinValue
    /// disables Prev and enables Next.
    /// </summary>
    private void ChangeFullScreenButtonStatus(int index, int count)
    {
      if (count <= 1)
      {
        this.v_PreviewButton.IsEnabled = false;
        this.v_NextButton.IsEnabled = false;
      }
      else
      {
        if (index <= 0)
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
      }
    }

    private void UpdateActionButtonStatus()
    {
      // The upload button is enabled by default. In list mode it is turned off while MUY runs, in
      // the bundle view, or with no items or selection. In Preview it is off while MUY runs, while
      // zoomed, or with nothing in the strip or selected. It is always off in EXIF preview, and
      // full screen keeps the default.
      bool isEnabled = true;
      switch (m_previewMode)
      {
        case PreviewMode.ThumbViewer:
          if (this.m_isExecMuy == true)
          {
            isEnabled = false;
          }
          else if (this.m_isBundleView == true)
          {
            isEnabled = false;
          }
          else if ((this.m_thmViewer_Ctrl.TotalThumbCount <= 0) || (this.m_thmViewer_Ctrl.SelectIndexList.Count <= 0))
          {
            isEnabled = false;
          }
          break;
        case PreviewMode.Preview:
          if ((this.m_isExecMuy == true) || (m_previewController.isZoom == true))
          {
            isEnabled = false;
          }
          else if ((this.m_microThmViewer_Ctrl.TotalThumbCount <= 0) || (this.m_microThmViewer_Ctrl.SelectIndexList.Count <= 0))
          {
            isEnabled = false;
          }
          break;
        case PreviewMode.ExifPreview:
          isEnabled = false;
          break;
      }

      this.v_UploadActionButton.IsEnabled = isEnabled;
    }
    #endregion

    #region 表示モード変更ボタン及びコントローラの処理
    /// <summary>
    /// ヘッダーコントローラの更新
    /// </summary>
    private void UpdateHeaderControlStatus()
    {
      // Entering the bundle view saves the zoom once and forces 0.75; leaving it restores the
      // saved value and resets the double.MinValue sentinel. The slider is disabled in the bundle
      // view and EXIF preview. The view menu and toggle are disabled in the bundle view, Preview
      // and EXIF preview.
      bool isHSliderEnable = true;
      bool isVMenuEnable = true;

      switch (m_previewMode)
      {
        case PreviewMode.ThumbViewer:

          if (this.m_isBundleView == true)
          {
            if (this.m_isBeforeBundle == false)
            {
              this.m_isBeforeBundle = true;
              this.m_bkSliderValueByBundle = this.v_ContentsZoomSlider.v_ZoomSlider.Value;

              // The forced value raises _slider_ValueChanged and resizes both thumbnail
              // controllers.
              this.v_ContentsZoomSlider.v_ZoomSlider.Value = 0.75;
            }
            isHSliderEnable = false;
            isVMenuEnable = false;
          }
          else
          {
            if (this.m_bkSliderValueByBundle != double.MinValue)
            {
              this.v_ContentsZoomSlider.v_ZoomSlider.Value = this.m_bkSliderValueByBundle;
              this.m_bkSliderValueByBundle = double.MinValue;
            }
            this.m_isBeforeBundle = false;
          }

          this.v_ContentsZoomSlider.Visibility = Visibility.Visible;
          this.v_PreviewZoomSliderDownImage.Visibility = Visibility.Visible;
          this.v_PreviewZoomSliderUpImage.Visibility = Visibility.Visible;
          this.v_ChangeViewToggleButton.Visibility = Visibility.Visible;

          break;
        case PreviewMode.Preview:
          this.v_ContentsZoomSlider.Visibility = Visibility.Hidden;
          this.v_PreviewZoomSliderDownImage.Visibility = Visibility.Hidden;
          this.v_PreviewZoomSliderUpImage.Visibility = Visibility.Hidden;
          this.v_ChangeViewToggleButton.Visibility = Visibility.Hidden;
          isVMenuEnable = false;
          break;
        case PreviewMode.ExifPreview:
          isHSliderEnable = false;
          isVMenuEnable = false;
          break;
      }

      this.v_ContentsZoomSlider.IsEnabled = isHSliderEnable;
      // The radio buttons follow the _Check…Trans rules, which read the current mode's selection.
      this.v_ThumbnailListRadioButton.IsEnabled = this._CheckThumbViewTrans();
      this.v_PreviewRadioButton.IsEnabled = this._CheckPreviewTrans();
      this.v_FullScreenRadioButton.IsEnabled = this._CheckFullScreenTrans();
      this.v_ViewButtonMenu.IsEnabled = isVMenuEnable;
      this.v_ChangeViewToggleButton.IsEnabled = isVMenuEnable;

      // The header shows the node name, plus the active group count everywhere except the bundle
      // view, for example "Movies (42)".
      if (this.m_isBundleView == true)
      {
        this.v_ImageListHeaderLabel.Content = this.m_actTreeNode.NodeName;
      }
      else
      {
        CarpManager cpm = MainWindow_Controller.m_carpManager;
        this.v_ImageListHeaderLabel.Content = String.Format("{0} ({1})", this.m_actTreeNode.NodeName, cpm.GetActiveGroupCount().ToString());
      }
    }

    /// <summary>
    /// サムネイル一覧モードでの選択制御 True:選択可
    /// </summary>
    private bool _CheckThumbViewTrans()
    {
      // Blocked in the bundle view or with more than one selected item; a single or empty
      // selection is allowed.
      if (m_isBundleView == true)
      {
        return false;
      }

      if (this.SelectIndexList.Count > 1)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// プレビューモードでの選択制御 True:選択可
    /// </summary>
    private bool _CheckPreviewTrans()
    {
      // Uses the same rule as _CheckThumbViewTrans: no bundle view and at most one selected item.
      if (m_isBundleView == true)
      {
        return false;
      }

      if (this.SelectIndexList.Count > 1)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// フルスクリーンモードでの選択制御 True:選択可
    /// </summary>
    private bool _CheckFullScreenTrans()
    {
      // Adds to the preview rule the need for at least one item in the current mode's controller.
      if (m_isBundleView == true)
      {
        return false;
      }

      if (this.TotalThumbCount <= 0)
      {
        return false;
      }

      if (this.SelectIndexList.Count > 1)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// 再生ボタン制御
    /// </summary>
    private void BeginPreviewStoryboard(int index)
    {
      // Looks up the item's display type and sound-memo flag to choose the layout.
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      this.BeginPreviewStoryboard(cpm.GetDispType(index), cpm.IsSoundMemo(index));
    }

    private void BeginPreviewStoryboard(FileKindType type, bool isSoundMemo)
    {
      // Plain images without a sound memo use the picture layout. Every other kind, including
      // Unused passed when the preview is cleared, uses the movie layout. List mode runs no
      // storyboard.
      Storyboard sb = null;

      switch (this.m_previewMode)
      {
        case PreviewMode.Preview:
        case PreviewMode.ExifPreview:
          // 画像
          if ((type == FileKindType.Image) && (isSoundMemo == false))
          {
            sb = this.FindResource("v6100_changePictureMode_Storyboard") as Storyboard;
          }
          // 動画
          else
          {
            sb = this.FindResource("v6100_changeMovieMode_Storyboard") as Storyboard;
          }
          break;

        case PreviewMode.WindowMaximum:
          // 画像
          if ((type == FileKindType.Image) && (isSoundMemo == false))
          {
            sb = this.FindResource("v6310_showFullScreenPictureMode_Storyboard") as Storyboard;
          }
          // 動画
          else
          {
            sb = this.FindResource("v6320_showFullScreenMovieMode_Storyboard") as Storyboard;
          }
          break;
      }

      //ストーリーボードを取得してから実行させる
      if (sb != null)
      {
        sb.Begin(this);
      }
    }

    /// <summary>
    /// LimitFunction:アプリケーションの機能制限
    /// </summary>
    private void LimitFunction()
    {
      // Only Mode_A changes anything, by hiding the mode-switch panel. _thmViewer_Ctrl_ThumbEvent
      // tests that panel's visibility, so in Mode_A the list's double-click and menu items cannot
      // open preview or full screen.
      CarpManager cpm = MainWindow_Controller.m_carpManager;
      switch (cpm.AppliMode)
      {
        // PCカメラ取り込みアプリケーション
        case CarpManager.AppMode.Mode_A:
          this.v_ChangeSettingView.Visibility = Visibility.Hidden;
          break;

        // PC転送アプリケーション
        case CarpManager.AppMode.Mode_B:
        // レシーバーモード
        case CarpManager.AppMode.Mode_C:
          break;
        // ビューアモード
        default:
          break;
      }
    }
    #endregion

    #region 動画関連イベント
    /// <summary>
    /// プレビュー用Object設定CallBack
    /// </summary>
    /// <param name="index">コンテンツインデックス</param>
    /// <param name="bmpImg">表示イメージ</param>
    /// <param name="imgSize">表示サイズ</param>
    private PreviewData GetPreviewData(int index, BitmapImage bmpImg, System.Windows.Size imgSize)
    {
        // Unusable items get no rotation, matching the unrotated error image the worker chooses
        // for them.
        CarpManager cpm = MainWindow_Controller.m_carpManager;

        FileKindType type = cpm.GetDispType(index);

        double angle;
        if (cpm.CheckNoUseIndex(index) == false)
        {
            angle = cpm.GetRotateAngle(index);
        }
        else
        {
            angle = 0;
        }
        PreviewData pdata = new PreviewData(type);
        
        pdata.DispRotate = angle;
        pdata.DispData = bmpImg;
        pdata.DispSize = imgSize;

        return pdata;
    }

    /// <summary>
    /// プレビュー情報通知
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    private PreviewDataInfo GetPreviewInfo(int index)
    {
        CarpManager cpm = MainWindow_Controller.m_carpManager;

        // コンテンツの種類
        PreviewIconInfo iconInfo = new PreviewIconInfo(cpm.GetFileKindType(index));
        iconInfo.isDPOF = cpm.IsDpof(index);
        iconInfo.isMusic = cpm.IsSoundMemo(index);
        iconInfo.isProtect = cpm.IsProtect(index);
        iconInfo.isUntransfer = false;
        iconInfo.isStitch = cpm.IsStitch(index);
        iconInfo.isCannot = cpm.IsUpload2Muy(index) ? false : true;

        // ExifInfo
        PreviewDataInfo infoData = new PreviewDataInfo();
        infoData.Name = cpm.GetImageName(index);
        infoData.CaptureDate = cpm.GetCaptureDate(index);
        infoData.IconInfo = iconInfo;

        return (infoData);
    }

    /// <summary>
    /// MDPプレイヤー用のデータ取得
    /// </summary>
    /// <param name="index"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    private PreviewMDPData GetPreviewMDPData(int index, String path)
    {
        // Sound memos and sound files are marked sound-only. High-speed movies play at capture
        // rate divided by play rate, for example 240 / 30 gives 8.0; everything else passes 0.
        CarpManager cpm = MainWindow_Controller.m_carpManager;

        bool isHighSpeedMovie = false;
        bool isSoundOnly = false;
        double playRate = 0;

        isHighSpeedMovie = cpm.IsHighSpeedMovie(index);

        if (cpm.IsSoundMemo(index) == true || cpm.GetDispType(index) == FileKindType.Sound)
        {
            isSoundOnly = true;
        }

        if (isHighSpeedMovie == true)
        {
            playRate = cpm.GetCaptureRate(index) / cpm.GetPlayRate(index);
        }

        PreviewMDPData mdpData = new PreviewMDPData(path, isSoundOnly, isHighSpeedMovie, playRate);

        return mdpData;
    }

    /// <summary>
    /// プレビューに表示するイメージ・アイコンの更新
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <param name="previewData">プレビューData</param>
    /// <param name="previewInfo">プレビューInfo</param>
    private void UpdatePreview(int index, PreviewData previewData, PreviewDataInfo previewInfo)
    {
        // Runs on the UI thread, reached from the preview worker through a blocking Invoke.
        // m_isLockPrev drops updates while a settings or version view is shown. int.MinValue
        // clears the preview; otherwise info, data, unanimated rotation, storyboard and image are
        // applied in that order. Plain images then re-enable actions and clear m_isPrevEx; other
        // kinds disable actions and set it until the worker's MDP step ends uncancelled.
        if (this.CheckAccess() == false)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new voidDispatcher_UpdatePreview(this.UpdatePreview), index, previewData, previewInfo);
            return;
        }

        if (this.m_isLockPrev == true)
        {
            return;
        }

        if (index == int.MinValue)
        {
            this.RotatePreview(0, false);
            this.BeginPreviewStoryboard(FileKindType.Unused, false);
            m_previewController.SetPreviewImage(null, new System.Windows.Size(0, 0));
        }
        else
        {
            // プレビュー表示前準備
            this.m_previewController.UpdatePreviewInfo(previewInfo);
            this.m_previewController.UpdatePreviewData(previewData);

            // プレビュー画像のアニメーションなしの回転
            this.RotatePreview(previewData.DispRotate, false);

            // プレビュー画像のアニメーションの開始
            this.BeginPreviewStoryboard(previewData.DispType, previewInfo.IconInfo.isMusic);

            // プレビューイメージの描画
            this.m_previewController.SetPreviewImage(previewData.DispData, previewData.DispSize);
        }

        if ((previewData.DispType == FileKindType.Image) && (previewInfo.IconInfo.isMusic == false))
        {
            this.UpdateActionButtonStatus();
            this.m_isPrevEx = false;
        }
        else
        {
            // 表示データが出来てないときの状態にしておく
            this.DisableActionButton();
            this.m_isPrevEx = true;
        }
    }

    /// <summary>
    /// プレイヤーのボタンステータス変更
    /// </summary>
    /// <param name="flag"></param>
    private void m_previewController_PlayButtonStatusChanged(bool flag)
    {
        // Mirrors the controller's play state onto both play buttons.
        ChangeMoviePlayButtonImage(flag);
    }


    /// <summary>
    /// プレイヤーのダブルクリック　イベント
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void MDPPlayer_LButtonDoubleClick(object sender, EventArgs e)
    {
        // Double-clicking the player in Preview returns to the list in the same way as
        // double-clicking the preview image.
        if (this.m_previewMode == PreviewMode.Preview)
        {
            m_previewController.CancelDispImage();

            this.v_ThumbnailListRadioButton.IsChecked = true;
        }
    }

    /// <summary>
    /// 進捗ダイアログのダブルクリック　イベント
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void v_ProgressDialogMDP_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed) return;                       // 左クリック以外は無視

        if (this.m_previewMode == PreviewMode.Preview)
        {
            m_previewController.CancelDispImage();

            this.v_ThumbnailListRadioButton.IsChecked = true;
        }
    }

    #region MUYとのプロセス間通信を行うためのメッセージループ実装
    /// <summary>
    /// MUYとのメッセージの登録とWndProcのフック
    /// </summary>
    private void RegisterWndProc()
    {
      // Hooks the application main window, because a UserControl has no window handle of its own;
      // the hook sees every message sent to that window.
      WM_MUY_MESSAGE_FROM = RegisterWindowMessage(MUY_MESSAGE_FROM);
      WM_MUY_MESSAGE_TO = RegisterWindowMessage(MUY_MESSAGE_TO);
      System.Windows.Interop.WindowInteropHelper _helper = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow);
      this.m_hwndSourceHook = new System.Windows.Interop.HwndSourceHook(this.WndProc);
      this.m_hwndSource = System.Windows.Interop.HwndSource.FromHwnd(_helper.Handle);
      this.m_hwndSource.AddHook(m_hwndSourceHook);
    }

    private void UnRegisterWndProc()
    {
      // Removes the hook only when both parts exist, and then forgets them so a second call does
      // nothing.
      if ((this.m_hwndSource != null) && (this.m_hwndSourceHook != null))
      {
        this.m_hwndSource.RemoveHook(m_hwndSourceHook);
      }

      this.m_hwndSourceHook = null;
      this.m_hwndSource = null;
    }

    /// <summary>
    /// MUYから、WindowMessageでProcessIDを送信してきた時の処理
    /// </summary>
    /// <param name="hwnd"></param>
    /// <param name="msg"></param>
    /// <param name="wParam"></param>
    /// <param name="lParam"></param>
    /// <param name="handled"></param>
    /// <returns></returns>
    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
      // On the MUY message, starts a thread that looks up the process whose ID came in wParam, and
      // waits only until that thread has started. The message is never marked handled, and
      // IntPtr.Zero is returned for every message.
      if (msg == this.WM_MUY_MESSAGE_FROM)
      {
        // wParamで送られてきたProcessIDで、MUYプロセスの監視を非同期に開始する
        this.m_wait4MSGEventAsyncStart = new ManualResetEvent(false);
        Thread wkThread = new Thread(new ParameterizedThreadStart(this.AsyncStartMuyMonitor), 131072);
        wkThread.Start(wParam.ToInt32());
        this.m_wait4MSGEventAsyncStart.WaitOne();
        this.m_wait4MSGEventAsyncStart.Close();
        this.m_wait4MSGEventAsyncStart = null;
      }

      return IntPtr.Zero;
    }
    #endregion

    #region MUY管理
    /// <summary>
    /// MUYのプロセス終了イベントハンドラ
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void MuyProcess_Exited(object sender, EventArgs e)
    {
        // Process.Exited runs on a thread-pool thread; SetEnableMuyActionButton inside
        // EndMuyMonitor marshals the button update to the UI thread.
        this.EndMuyMonitor(ref this.m_processMuy);
    }

    /// <summary>
    /// MuyのProcess監視を非同期で開始する
    /// </summary>
    /// <param name="obj"></param>
    private void AsyncStartMuyMonitor(Object obj)
    {
      // Releases WndProc before the lookup, then stores the found process in m_processMuy.
      this.m_wait4MSGEventAsyncStart.Set();

      int processID = (int)obj;
      this.StartMuyMonitor(processID, out m_processMuy);
    }

    /// <summary>
    /// Muyプロセス管理処理の追加
    /// </summary>
    /// <param name="processID"></param>
    /// <param name="process"></param>
    private void StartMuyMonitor(int processID, out Process process)
    {
        // GetProcessById throws ArgumentException when no process has that ID, and the button is
        // then re-enabled. Otherwise the button is disabled and exit events are turned on, so
        // EndMuyMonitor runs when the process quits.
        process = null;

      try
      {
        process = Process.GetProcessById(processID);
      }
      catch (ArgumentException)
      {
        // processがいない場合の処理
        this.SetEnableMuyActionButton(true);
        process = null;
        return;
      }

      this.SetEnableMuyActionButton(false);

      process.EnableRaisingEvents = true;
      process.Exited += new EventHandler(this.MuyProcess_Exited);
    }

    /// <summary>
    /// Muyプロセス管理処理の終了
    /// </summary>
    /// <param name="process"></param>
    private void EndMuyMonitor(ref Process process)
    {
      // Re-enables the button first, then detaches the handler and clears the reference passed by
      // ref, which here is m_processMuy.
      this.SetEnableMuyActionButton(true);

      if (process != null)
      {
        process.Exited -= new EventHandler(this.MuyProcess_Exited);
        process.EnableRaisingEvents = false;
        process = null;
      }
    }

    /// <summary>
    /// MUY実行中・実行中でないのボタン制御
    /// </summary>
    /// <param name="isEnable">True:Muyが動作していない　False:Muyが動作している</param>
    private void SetEnableMuyActionButton(bool isEnable)
    {
      // Marshals to the UI thread, stores the inverse of isEnable in m_isExecMuy and recomputes
      // the upload button.
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new SetEnableDispatcher(this.SetEnableMuyActionButton), isEnable);
        return;
      }

      if (isEnable == true)
      {
        this.m_isExecMuy = false;
      }
      else
      {
        this.m_isExecMuy = true;
      }

      this.UpdateActionButtonStatus();
    }

    /// <summary>
    /// Delegate types for the Dispatcher.Invoke calls that marshal these methods back to the UI
    /// thread.
    /// </summary>
    private delegate void SetEnableDispatcher(bool isEnable);
    private delegate void voidDispatcher_SetActionButtonStatus(bool isEnable);
    private delegate void voidDispatcher_UpdatePreview(int index, PreviewData previewData, PreviewDataInfo previewInfo);
    private delegate void voidDispatcher_rootNodeType(IconTreeViewItem.RootNodeType rootNodeType);
    #endregion

    #endregion

    /// <summary>
    /// 読み込み時にサムネイル一覧を選択状態にする
    /// </summary>
    private void v_ThumbnailListRadioButton_Loaded(object sender, RoutedEventArgs e)
    {
      // Checking itself fires the Checked handler, which performs the first list-mode switch.
      RadioButton objWk = sender as RadioButton;
      objWk.IsChecked = true;
    }

    /// <summary>
    /// Functionメニューの情報表示をする為のメソッド
    /// </summary>
    /// <param name="itemNameList"></param>
    /// <param name="elementList"></param>
    public void SetExifImageInfoList(List<string> itemNameList, List<string> elementList)
    {
      // Pairs names with values by position, so elementList must be at least as long as
      // itemNameList. The result replaces the list view's ItemsSource.
      ExifInfoListData data = null;
      List<ExifInfoListData> wkList = new List<ExifInfoListData>();

      for (int i = 0; i < itemNameList.Count; i++)
      {
        data = new ExifInfoListData();
        data.ItemName = itemNameList[i];
        data.Element = elementList[i];
        wkList.Add(data);
      }

      this.v_ExifImageInfoListView.ItemsSource = wkList;
    }

    /// <summary>
    /// プレビュー画像のサイズを設定する
    /// </summary>
    /// <param name="imageWidth"></param>
    /// <param name="imageHeight"></param>
    public void SetPreviewImageScale(double imageWidth, double imageHeight)
    {
      this.v_PreviewImage.Width = imageWidth;
      this.v_PreviewImage.Height = imageHeight;
    }

    /// <summary>
    /// 基本メニューの[設定]ボタンが押されたらハンドルする。
    /// </summary>
    private void v_AboutButton_Click(object sender, RoutedEventArgs e)
    {
      // Cancels the preview, then sets m_isLockPrev so UpdatePreview ignores results while the
      // parent's handler runs. A focus change to int.MinValue is sent before the handler, and one
      // for the current FocusIndex after it, so the focused item's preview is requested again once
      // the lock is lifted.
      m_previewController.CancelDispImage();

      if (this.SelectedShowSettingViewButton != null)
      {
        m_isLockPrev = true;
        _microThmViewer_Ctrl_ThumbEvent(int.MinValue, MicroThumbEventType.FocusChanged, null, null);
        this.SelectedShowSettingViewButton(this, e);
        m_isLockPrev = false;
        _microThmViewer_Ctrl_ThumbEvent(this.FocusIndex, MicroThumbEventType.FocusChanged, null, null);
      }
    }

    /// <summary>
    /// 基本メニューの[バージョン情報]ボタンが押されたらハンドルする。
    /// </summary>
    private void v_VersionInformationMenuItem_Click(object sender, RoutedEventArgs e)
    {
      // Uses the same lock, blank and re-request sequence as v_AboutButton_Click, around the
      // version view.
      m_previewController.CancelDispImage();

      if (this.SelectedVersionInformationViewButton != null)
      {
        m_isLockPrev = true;
        _microThmViewer_Ctrl_ThumbEvent(int.MinValue, MicroThumbEventType.FocusChanged, null, null);
        this.SelectedVersionInformationViewButton(this, e);
        m_isLockPrev = false;
        _microThmViewer_Ctrl_ThumbEvent(this.FocusIndex, MicroThumbEventType.FocusChanged, null, null);
      }
    }

    /// <summary>
    /// 基本メニューのヘルプメニューが押されたらハンドルする。
    /// </summary>
    private void v_HelpMenuItem_Click(object sender, RoutedEventArgs e)
    {
      if (this.SelectedHelpViewButton != null)
      {
        this.SelectedHelpViewButton(this, e);
      }
    }
    
    #region ViewMenu処理
    private void v_ViewButtonMenu_OrderPhotographDate_Click(object sender, RoutedEventArgs e)
    {
      this.ChangeOrderViewButton(VIEW_ORDER.PHOTOGRAPHDATE);
    }

    private void v_ViewButtonMenu_OrderPlayCamera_Click(object sender, RoutedEventArgs e)
    {
      this.ChangeOrderViewButton(VIEW_ORDER.PLAYCAMERA);
    }

    private void v_ViewButtonMenu_OrderPixel_Click(object sender, RoutedEventArgs e)
    {
      this.ChangeOrderViewButton(VIEW_ORDER.PIXEL);
    }

    private void v_ViewButtonMenu_OrderImageType_Click(object sender, RoutedEventArgs e)
    {
      this.ChangeOrderViewButton(VIEW_ORDER.IMAGETYPE);
    }

    private void v_ViewButtonMenu_OrderAscending_Click(object sender, RoutedEventArgs e)
    {
      this.ChangeOrderViewButton(VIEW_ORDER.ASCENDING);
    }

    private void v_ViewButtonMenu_OrderDescending_Click(object sender, RoutedEventArgs e)
    {
      this.ChangeOrderViewButton(VIEW_ORDER.DESCENDING);
    }
    #endregion

    #region ボタン更新処理
    private void v_PreviewButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Each change builds a new Image sized to the bitmap's pixel dimensions and makes it the
      // button content.
      Image img = null;
      BitmapImage source = null;

      if (this.v_PreviewButton.IsEnabled == true)
      {
        source = this.FindResource("Action_PrevImage") as BitmapImage;
      }
      else
      {
        source = this.FindResource("Action_PrevImage_mono") as BitmapImage;
      }

      img = new Image();
      img.Source = source;
      img.Width = source.PixelWidth;
      img.Height = source.PixelHeight;

      this.v_PreviewButton.Content = img;
    }

    private void v_NextButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      Image img = null;
      BitmapImage source = null;

      if (this.v_NextButton.IsEnabled == true)
      {
        source = this.FindResource("Action_NextImage") as BitmapImage;
      }
      else
      {
        source = this.FindResource("Action_NextImage_mono") as BitmapImage;
      }

      img = new Image();
      img.Source = source;
      img.Width = source.PixelWidth;
      img.Height = source.PixelHeight;

      this.v_NextButton.Content = img;
    }

    private void v_CloseFullScreenButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      Image img = null;
      BitmapImage source = null;

      if (this.v_CloseFullScreenButton.IsEnabled == true)
      {
        source = this.FindResource("Action_Quit") as BitmapImage;
      }
      else
      {
        source = this.FindResource("Action_Quit_mono") as BitmapImage;
      }

      img = new Image();
      img.Source = source;
      img.Width = source.PixelWidth;
      img.Height = source.PixelHeight;

      this.v_CloseFullScreenButton.Content = img;
    }
    #endregion

    private void v_ChangePreviewExifToggleButton_Click(object sender, RoutedEventArgs e)
    {
    }

    #region 回転プレビューイメージ
    /// <summary>
    /// プレビューイメージを右回転
    /// </summary>
    public void RotateRightPreview()
    {
        // Adds 90 degrees to the controller's current angle and animates; the angle is not
        // wrapped, so 270 becomes 360.
        Double rotateAngle = 0;
        rotateAngle = GetRotatePreviewAngle(ROTATE.RIGHT);
        RotatePreview(rotateAngle, true);
    }

    /// <summary>
    /// プレビューイメージを左回転
    /// </summary>
    public void RotateLeftPreview()
    {
        // Subtracts 90 degrees and animates, so 0 becomes −90.
        Double rotateAngle = 0;
        rotateAngle = GetRotatePreviewAngle(ROTATE.LEFT);
        RotatePreview(rotateAngle, true);
    }

    /// <summary>
    /// プレビューイメージの回転角度を知る
    /// ※回転方向に90度を足し引きした結果を返すのみの処理。
    /// </summary>
    private double GetRotatePreviewAngle(ROTATE rotate)
    {
        double rotateAngle = 0;

        switch (rotate)
        {
            case ROTATE.RIGHT:
                // 時計回りに90度(右)回転
                rotateAngle = this.m_previewController.previewRotateAngle + 90.0;
                break;

            case ROTATE.LEFT:
                // 反時計回りに90度(左)回転
                rotateAngle = this.m_previewController.previewRotateAngle - 90.0;
                break;
        }
        return rotateAngle;
    }

    /// <summary>
    /// プレビューイメージの回転角度に応じてストーリーボードで表示を変える。
    /// </summary>
    public void RotatePreview(double angle, bool animationFlg)
    {
        // Picks the animated or immediate storyboard, writes the angle into the first key frame of
        // its first animation, and stores the angle in the controller so the next rotation starts
        // from it. Completed is attached on each call and detached in RotatePreview_Completed.
        DoubleKeyFrame doubleKeyFrame;
        if (animationFlg == true)
        {
            this.m_rotatePreviewStoryboard = this.FindResource("v6100_rotatePreview_Storyboard") as Storyboard;
            doubleKeyFrame = (this.m_rotatePreviewStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0];
        }
        else
        {
            this.m_rotatePreviewStoryboard = this.FindResource("v6100_rotatePreview_NoAnimation_Storyboard") as Storyboard;
            doubleKeyFrame = (this.m_rotatePreviewStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0];
        }

        // ストーリーボードを取得して、アニメーション開始
        if (this.m_rotatePreviewStoryboard != null)
        {
            //角度の更新と、表示トリガー
            this.m_previewController.previewRotateAngle = angle;
            doubleKeyFrame.Value = angle;

            this.m_rotatePreviewStoryboard.Completed += new EventHandler(this.RotatePreview_Completed);
            this.m_rotatePreviewStoryboard.Begin(this);
        }
    }

    /// <summary>
    /// プレビュー画像回転のストーリーボード完了時に、完了イベントを通知する
    /// </summary>
    private void RotatePreview_Completed(object sender, EventArgs e)
    {
        // Detaches itself, then raises CompletedRotatePreview for subscribers.
        this.m_rotatePreviewStoryboard.Completed -= new EventHandler(this.RotatePreview_Completed);
        if (this.CompletedRotatePreview != null)
        {
            this.CompletedRotatePreview(this, e);
        }
    }

    #endregion

     #region プレビューInfoToggleButton関連の実装
     private void v_ChangeViewToggleButton_Click(object sender, RoutedEventArgs e)
     {
       // The toggle's checked state directly shows or hides the info line under each list tile.
       if (v_ChangeViewToggleButton.IsChecked == true)
       {
         m_thmViewer_Ctrl.SetVisibilityThumbInfo(true);
       }
       else
       {
         m_thmViewer_Ctrl.SetVisibilityThumbInfo(false);
       }
     }
     #endregion

    #region インタフェースによる動画表示・非表示の設定
    /// <summary>
    /// 動画の再生ボタン表示切り替え
    /// </summary>
    /// <param name="isPlayButton"></param>
    public void ChangeMoviePlayButtonImage(bool isPlayButton)
    {
      // プレイヤーを操作するボタンを動画再生のため表示する
      Image bitmapImage = null;
      // Two separate Image elements are built because a WPF element can have only one visual
      // parent; the windowed and full-screen play buttons each need their own.
      Image ffBitmapImage = null;
      ToolTip tooltip = null;
      BitmapImage imageSource = null;

      // ボタン画像切り替え
      if (isPlayButton == true)
      {
        imageSource = this.FindResource("MovieIcon_Play") as BitmapImage;
        tooltip = this.FindResource("v1100_v_PlayButton_tooltip") as ToolTip;
      }
      else
      {
        imageSource = this.FindResource("MovieIcon_Pause") as BitmapImage;
        tooltip = this.FindResource("v1100_v_PlayButtonPause_tooltip") as ToolTip;
      }

      bitmapImage = new Image();
      bitmapImage.Source = imageSource;
      bitmapImage.Width = imageSource.PixelWidth;
      bitmapImage.Height = imageSource.PixelHeight;
      ffBitmapImage = new Image();
      ffBitmapImage.Source = imageSource;
      ffBitmapImage.Width = imageSource.PixelWidth;
      ffBitmapImage.Height = imageSource.PixelHeight;

      this.v_PlayButton.Content = bitmapImage;
      this.v_FullScreenPlayButton.Content = ffBitmapImage;
      this.v_PlayButton.ToolTip = tooltip;
      this.v_FullScreenPlayButton.ToolTip = tooltip;
    }
    #endregion

    #region 初期フォーカス制御
    private void V6100_ThumbnailView_GotFocus(object sender, RoutedEventArgs e)
    {
      // Detaches itself, so the initial focus setup runs only on the first focus.
      this.GotFocus -= new RoutedEventHandler(this.V6100_ThumbnailView_GotFocus);

      this.InitViewFocus();
    }

    private void InitViewFocus()
    {
      // Sets the tree view as the focused element within the explorer pane's focus scope.
      FocusManager.SetFocusedElement(v_ExplorerPane, v_ExplorerPane.v_ExplorerTreeView);
    }
    #endregion

    /// <summary>
    /// MUYボタンの有効無効状態が変更されたときに画像を切り替える
    /// </summary>
    private void v_MuyActionButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Swaps the upload button's picture between the colour and mono resource whenever its
      // enabled state changes.
      Image img = null;
      BitmapImage source = null;
      if (this.v_UploadActionButton.IsEnabled == true)
      {
        source = this.FindResource("Action_Upload") as BitmapImage;
      }
      else
      {
        source = this.FindResource("Action_Upload_mono") as BitmapImage;
      }
      img = new Image();
      img.Source = source;
      img.Width = source.PixelWidth;
      img.Height = source.PixelHeight;
      this.v_UploadActionButton.Content = img;
    }

    #region Showイベント実装
    public void Show()
    {
      // The handler is removed before it is added, so repeated Show calls attach it at most once;
      // with no ShowCompleted subscriber it is not attached at all.
      Storyboard wk_sb = this.FindResource("ShowStoryboard") as Storyboard;
      if (wk_sb != null)
      {
        if (this.ShowCompleted != null)
        {
          wk_sb.Completed -= new EventHandler(this.ShowStoryboard_Completed);
          wk_sb.Completed += new EventHandler(this.ShowStoryboard_Completed);
        }
        wk_sb.Begin(this);
      }
    }

    public event EventHandler ShowCompleted;
    #endregion

    #region Hideイベント実装
    public void Hide()
    {
      // Uses the same single-attachment rule as Show, for HideStoryboard_Completed.
      Storyboard wk_sb = this.FindResource("HideStoryboard") as Storyboard;
      if (wk_sb != null)
      {
        if (this.HideCompleted != null)
        {
          wk_sb.Completed -= new EventHandler(this.HideStoryboard_Completed);
          wk_sb.Completed += new EventHandler(this.HideStoryboard_Completed);
        }
        wk_sb.Begin(this);
      }
    }

    public event EventHandler HideCompleted;

    private void ShowStoryboard_Completed(object sender, EventArgs e)
    {
      if (this.ShowCompleted != null)
      {
        this.ShowCompleted(sender, e);
      }
    }

    private void HideStoryboard_Completed(object sender, EventArgs e)
    {
      if (this.HideCompleted != null)
      {
        this.HideCompleted(sender, e);
      }
    }
    #endregion

    #region ShowHide文アニメーション無しのShowの実装
    public void ShowNoAnimation()
    {
      // Shares ShowStoryboard_Completed with Show, so ShowCompleted fires for both the animated
      // and immediate variants.
      Storyboard storyboard = this.FindResource("Show_NoAnimation_Storyboard") as Storyboard;
      if (storyboard != null)
      {
        if (this.ShowCompleted != null)
        {
          storyboard.Completed -= new EventHandler(this.ShowStoryboard_Completed);
          storyboard.Completed += new EventHandler(this.ShowStoryboard_Completed);
        }
        storyboard.Begin(this);
      }
    }
    #endregion

    #region ShowHide文アニメーション無しのHideの実装
    public void HideNoAnimation()
    {
      // Shares HideStoryboard_Completed with Hide, so HideCompleted fires for both variants.
      Storyboard storyboard = this.FindResource("Hide_NoAnimation_Storyboard") as Storyboard;
      if (storyboard != null)
      {
        if (this.HideCompleted != null)
        {
          storyboard.Completed -= new EventHandler(this.HideStoryboard_Completed);
          storyboard.Completed += new EventHandler(this.HideStoryboard_Completed);
        }
        storyboard.Begin(this);
      }
    }
    #endregion

    #region ViewControllerパターン実装

    public UserControl GetControl()
    {
      return this;
    }

    public void SetData()
    {
    }

    public void SetController()
    {
    }
    #endregion
  }
}
