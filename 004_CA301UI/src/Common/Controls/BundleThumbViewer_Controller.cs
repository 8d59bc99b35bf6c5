/*
 * Drives a virtualized, optionally grouped thumbnail grid: scroll bar, size, mouse and key events
 * from a BundleThumbViewer are turned into layout snapshots (IViewStateWk) built from the item
 * count, the view rectangle and the measured sizes of a hidden master thumbnail and a hidden dummy
 * divider, and the previous snapshot is kept for comparison. ViewObjectManager asks a snapshot for
 * the visible index range and moves reusable element wrappers between sorted active and dead lists
 * and a stock pool. First and goal positions are then assigned and applied through MoveCtrlWk,
 * either animated or instant. Scrolling translates the whole virtual canvas instead of each
 * element, and m_adjustOffset carries the shift left by column changes so the object at the top
 * edge stays put. Selection is a sorted index list pushed to every wrapper after each mouse, key
 * or API change, while images, names, counts, angles and per-item sizes come from the registered
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;


namespace CA301UI.Common.Controls
{
    /// <summary>
    /// 表示オブジェクト管理クラス
    /// </summary>
    public class BundleThumbViewer_Controller : IDisposable
    {
        /// <summary>イベント機能</summary>
        public event ThumbEventHandler ThumbEvent;

        #region メンバ変数
        /// <summary>解放処理中</summary>
        private bool m_isDispose;
        /// <summary>描画コントロール</summary>
        private BundleThumbViewer m_thumbViewer;
        /// <summary>描画エリア</summary>
        private Canvas m_activeViewCtrl;
        /// <summary>仮想描画エリア</summary>
        private Canvas m_virtualViewCtrl;
        /// <summary>スクロールバー</summary>
        private ScrollBar m_scrollBarCtrl;
        /// <summary>描画オブジェクト管理</summary>
        private ViewObjectManager m_viewObjectManager;
        /// <summary>描画タイプ</summary>
        private ViewType m_viewType;

        /// <summary>スクロールバーの縮小率</summary>
        private readonly double M_SMALL_SCROLL = 10.0;
        /// <summary>アニメーションの最大スキップ描画高さ率</summary>
        private readonly int M_SCROLLCUT = 1;
        /// <summary>縦の並び最大数</summary>
        private readonly int M_MAX_COLUMN_COUNT = Int32.MaxValue;
        /// <summary>タイマー間隔</summary>
        private readonly int M_SCROLLTIMER = 200;
        /// <summary>CPUへの負荷を考慮した最大スクロール値</summary>
        private readonly int M_MAX_TIMERSCROLL = 200;

        /// <summary>サムネイルのタイプ</summary>
        private ViewObjType m_thumbType = ViewObjType.CommonThumbnail;
        /// <summary>仕切りのタイプ</summary>
        private ViewObjType m_partitionType = ViewObjType.CommonPartition;
        /// <summary>描画エリアの矩形情報</summary>
        private Rect m_viewRect = new Rect(0, 0, 0, 0);
        /// <summary>総表示高さ</summary>
        private double m_totalViewHeight = Double.MinValue;
        /// <summary>総アイテム数</summary>
        private int m_totalThmCount = Int32.MinValue;
        /// <summary>サムネイルオブジェクトの実描画幅</summary>
        private Size m_thmObjSize = new Size(0, 0);
        /// <summary>サムネイルオブジェクトの実描画幅調整量</summary>
        private Size m_masterThumbAdjustSize = new Size(0, 0);
        /// <summary>仕切りの実描画サイズ</summary>
        private Size m_partitionSize = new Size(0, 0);

        /// <summary>アニメーションOn:true Off:false</summary>
        private bool m_isMasterAnimation = true;

        /// <summary>サムネイルの論理サイズ</summary>
        private Size m_thmSize = new Size(0, 0);
        /// <summary>サムネイルの詳細情報表示の有無</summary>
        private bool m_isVisibilityThumbInfo = false;
        /// <summary>サムネイルのアイコン表示の有無</summary>
        private bool m_isVisibilityThumbIcon = true;
        /// <summary>仕切り情報</summary>
        private List<ViewPartitionGroupWk> m_partitionGrpWkList = new List<ViewPartitionGroupWk>();

        /// <summary>描画オブジェクトリスト</summary>
        private List<IViewObjectWk> m_activeThmList = new List<IViewObjectWk>();
        /// <summary>待機オブジェクトリスト</summary>
        private List<IViewObjectWk> m_deadThmList = new List<IViewObjectWk>();
        /// <summary>描画仕切りオブジェクトリスト</summary>
        private List<IViewObjectWk> m_activePartitionList = new List<IViewObjectWk>();
        /// <summary>待機仕切りオブジェクトリスト</summary>
        private List<IViewObjectWk> m_deadPartitionList = new List<IViewObjectWk>();

        #region 描画状態ワーク
        /// <summary>最初の描画状態</summary>
        private bool m_isFirstPartition = false;
        /// <summary>コントロール描画ワーク</summary>
        private IViewStateWk m_viewStateWk = null;
        /// <summary>コントロール描画変更前ワーク</summary>
        private IViewStateWk m_oldViewStateWk = null;
        #endregion
        /// <summary>基準アイテムインデックス</summary>
        private int m_anchorIndex = Int32.MinValue;
        /// <summary>基準オブジェクトタイプ</summary>
        private ViewObjType m_anchorViewObjType;
        /// <summary>配置オフセット</summary>
        private double m_adjustOffset = 0;

        #region サムネイル関係
        /// <summary>サムネイル情報取得デリゲート</summary>
        private BundleThumbDataCBR m_thumbDataCBR = null;
        /// <summary>サムネイルサイズ取得デリゲート</summary>
        private BundleThumbSizeCBR m_thumbSizeCBR = null;
        /// <summary>サムネイルオブジェクトのワーク</summary>
        private IViewThumbWk m_masterThmObj = null;
        /// <summary>サムネイルオブジェクトの代替ワーク</summary>
        private IViewThumbWk m_dummyThmObj = null;
        /// <summary>サムネイルオブジェクトサイズ変更時のイベント</summary>
        private SizeChangedEventHandler m_masterSizeChangedEvent = null;
        #endregion

        #region 仕切り関係
        /// <summary>仕切りの代替ワーク</summary>
        private IViewPartitionWk m_dummyPartition = null;
        #endregion

        #region 描画エリア移動制御ワーク
        /// <summary>描画エリア移動制御ワーク</summary>
        private MoveCtrlWk m_viewMoveCtrlWk = null;
        #endregion

        #region スクロール関係
        /// <summary>スクロールの実行</summary>
        bool m_isDoScroll = false;
        /// <summary>スクロール描画のスキップ</summary>
        bool m_isSkipScroll = false;
        /// <summary>内部的なスクロール</summary>
        bool m_isInternalScroll = false;
        #endregion

        #region 選択状態関係
        /// <summary>サムネイルの表示フォーカス</summary>
        private int m_focusIndex = 0;
        /// <summary>サムネイルの選択インデックスリスト</summary>
        private List<int> m_selectIndexList = new List<int>();
        /// <summary>ドラック処理関係のワーク</summary>
        private SelectRectWk m_selectRectWk = null;
        #endregion

        #region SHIFT/CTRL関連変数
        /// <summary>×Lクリック対応　隣接イメージ中心Index退避用</summary>
        private int m_shiftFocusIndex = Int32.MinValue;

        /// <summary>×Lクリック対応　退避リスト</summary>
        private List<int> m_bkSelIndexList = null;

        /// <summary>×Lクリック対応（Ctrl, Shiftキー同時押し時、ドラッグの変化量だけ選択する）</summary>
        List<int> m_keepDragIndexList = null;
        #endregion

        #region スクロールタイマー
        /// <summary>スクロールタイマー</summary>
        private DispatcherTimer m_scrollTimer = null;
        /// <summary>スクロール加重</summary>
        private double m_addScrollValue = 0;
        #endregion

        /// <summary>マウスデバイス</summary>
        private MouseDevice m_mouseDevice = null;
        #endregion

        #region コンストラクタ/デストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="thumbType"></param>
        /// <param name="partitionType"></param>
        public BundleThumbViewer_Controller(ViewObjType thumbType, ViewObjType partitionType)
            : this(null, thumbType, partitionType)
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="thumbViewer"></param>
        /// <param name="thumbType"></param>
        /// <param name="partitionType"></param>
        public BundleThumbViewer_Controller(BundleThumbViewer thumbViewer, ViewObjType thumbType, ViewObjType partitionType)
        {
            // Both types are stored before anything else because the object manager created
            // further down receives them OR-ed together and separates them again by masking.
            this.m_thumbType = thumbType;
            this.m_partitionType = partitionType;
            // Without a viewer a new BundleThumbViewer is created, so a caller that passes null
            // must host the control it gets back from CtrlInstance.
            if (thumbViewer == null)
            {
                this.m_thumbViewer = new BundleThumbViewer();
            }
            else
            {
                this.m_thumbViewer = thumbViewer;
            }
            // The viewer's three named parts are cached here and every later call assumes they
            // exist: the visible canvas that reports size, the virtual canvas that holds all
            // elements and is translated to scroll, and the scroll bar.
            this.m_activeViewCtrl = this.m_thumbViewer._viewActiveCanvas;
            this.m_virtualViewCtrl = this.m_thumbViewer._viewVirtualCanvas;
            this.m_scrollBarCtrl = this.m_thumbViewer._scrollBar;

            // ValueChanged is the single place where scrolling turns into layout; both wheel
            // handlers only change the scroll bar value and rely on this handler for the rest.
            this.m_scrollBarCtrl.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this._scroll_ValueChanged);
            this.m_scrollBarCtrl.MouseWheel += new MouseWheelEventHandler(this._scrollBar_MouseWheel);
            // The size of the visible canvas, not of the whole viewer, drives re-layout, so the
            // view rectangle always matches the area that actually shows thumbnails.
            this.m_activeViewCtrl.SizeChanged += new SizeChangedEventHandler(this._viewCtrl_SizeChanged);
            this.m_activeViewCtrl.MouseWheel += new MouseWheelEventHandler(this._viewCtrl_MouseWheel);

            this.m_thumbViewer.Loaded += new RoutedEventHandler(this._view_Loaded);
            // A press on the background clears the selection; a press on a thumbnail first goes
            // through _MouseDown_ThumbEvent, which marks the mouse arguments handled, so under
            // normal WPF routing this handler does not run for it.
            this.m_thumbViewer.MouseLeftButtonDown += new MouseButtonEventHandler(this._view_MouseLeftButtonDown);
            this.m_thumbViewer.MouseLeftButtonUp += new MouseButtonEventHandler(this._view_MouseLeftButtonUp);
            this.m_thumbViewer.MouseMove += new MouseEventHandler(this._view_MouseMove);
            this.m_thumbViewer.MouseLeave += new MouseEventHandler(this._view_MouseLeave);
            this.m_thumbViewer.KeyDown += new KeyEventHandler(this._view_KeyDown);

            // The handler is created once and kept so the same delegate instance can be attached
            // to the master thumbnail's control when _SetMasterThmObj builds it.
            this.m_masterSizeChangedEvent = new SizeChangedEventHandler(this._masterThmObj_SizeChanged);
            this.m_viewObjectManager = new ViewObjectManager(m_partitionType | m_thumbType, this.m_virtualViewCtrl);
            // With Int32.MaxValue as the cap, the column count is limited only by the view width
            // divided by the cell width.
            this.m_viewObjectManager.MaxColumnCount = M_MAX_COLUMN_COUNT;
            // The selection handler is attached before the forwarding handler, so outside
            // subscribers to ThumbEvent already see the updated selection and focus.
            this.m_viewObjectManager.ThumbEvent += new ThumbEventHandler(this._MouseDown_ThumbEvent);
            this.m_viewObjectManager.ThumbEvent += new ThumbEventHandler(this._ThumbEvent);

            //描画エリア移動制御ワーク
            TranslateTransform transTf = (((TransformGroup)this.m_virtualViewCtrl.RenderTransform).Children[3] as TranslateTransform);
            // Scrolling works by moving the virtual canvas through the TranslateTransform that
            // must be the fourth child of its TransformGroup; any other transform setup stops
            // construction here.
            if (transTf == null)
            {
                ThrowException.Throw(String.Empty);
            }
            // MoveCtrlWk takes this storyboard's first X and Y key frames as its animation
            // targets; the completion callback is where released objects are cleaned up and where
            // a scroll that arrived during an animation is finally laid out.
            Storyboard moveSb = this.m_virtualViewCtrl.FindResource("_moveBundleThumbView_Storyboard") as Storyboard;
            m_viewMoveCtrlWk = new MoveCtrlWk(this.m_virtualViewCtrl, transTf);
            this.m_viewMoveCtrlWk.SetMoveStoryboard(moveSb, this._virtualView_MoveAnimation_Completed);

            // The dummy divider is created early so its Loaded event can report the real divider
            // size; until that happens m_partitionSize stays zero and every partition snapshot
            // reports IsCalculate false.
            this._SetDummyPartition();
            // The rubber-band rectangle lives on the virtual canvas for the controller's whole
            // life; its IsDrag flag selects which branch _MaintenanceViewByThmSelectChanged takes.
            this.m_selectRectWk = new SelectRectWk();
            this.m_selectRectWk.CreateCtrl(this.m_virtualViewCtrl);
        }
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~BundleThumbViewer_Controller()
        {
            // The finalizer and Dispose share the same once-only guard.
            this.Dispose();
        }
        /// <summary>
        /// 解放処理
        /// </summary>
        public void Dispose()
        {
            // Repeated calls return at once, so Dispose can be called any number of times.
            if (m_isDispose)
            {
                return;
            }
            m_isDispose = true;
            // Handlers on the viewer and its parts are detached only on the UI thread.
            if (this.m_thumbViewer != null && this.m_thumbViewer.CheckAccess())
            {
                this.m_scrollBarCtrl.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(this._scroll_ValueChanged);
                this.m_scrollBarCtrl.MouseWheel -= new MouseWheelEventHandler(this._scrollBar_MouseWheel);
                this.m_activeViewCtrl.SizeChanged -= new SizeChangedEventHandler(this._viewCtrl_SizeChanged);
                this.m_activeViewCtrl.MouseWheel -= new MouseWheelEventHandler(this._viewCtrl_MouseWheel);
                this.m_thumbViewer.Loaded -= new RoutedEventHandler(this._view_Loaded);
                this.m_thumbViewer.MouseLeftButtonDown -= new MouseButtonEventHandler(this._view_MouseLeftButtonDown);
                this.m_thumbViewer.MouseLeftButtonUp -= new MouseButtonEventHandler(this._view_MouseLeftButtonUp);
                this.m_thumbViewer.MouseMove -= new MouseEventHandler(this._view_MouseMove);
                this.m_thumbViewer.MouseLeave -= new MouseEventHandler(this._view_MouseLeave);
                this.m_thumbViewer.KeyDown -= new KeyEventHandler(this._view_KeyDown);
                if (this.m_dummyThmObj != null && this.m_dummyThmObj.CtrlInstance != null)
                {
                    this.m_dummyThmObj.CtrlInstance.SizeChanged -= this.m_masterSizeChangedEvent;
                }
            }
            GC.SuppressFinalize(this);
        }
        #endregion

        #region イベント処理
        /// <summary>
        /// ロード イベント
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント パラメータ</param>
        private void _view_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region スクロール制御 処理
        /// <summary>
        /// ValueChanged イベント
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント パラメータ</param>
        private void _scroll_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The view top follows the scroll bar before the internal-scroll check, so even values
            // pushed by _UpdateScrollBar during size maintenance keep m_viewRect in step without
            // starting another layout pass.
            m_viewRect.Y = (e.Source as ScrollBar).Value;
            // m_isInternalScroll is raised around scroll bar updates made by code that has already
            // positioned every object for the new value.
            if (m_isInternalScroll)
            {
                return;
            }
            //保守管理
            this._MaintenanceViewStateWk(ref m_viewStateWk, ref m_oldViewStateWk);
            // The previous current snapshot becomes the old one and a fresh one is built; when the
            // layout cannot be computed (no items, zero view size or an unmeasured cell) both are
            // null and nothing is moved.
            if (m_viewStateWk == null)
            {
                return;
            }
            // The object at the top edge of the new view is remembered so that a later column
            // change can keep that same object at the same distance from the top (see
            // _MaintenanceAdjustOffset).
            m_viewStateWk.GetAnchorIndex(out m_anchorViewObjType, out m_anchorIndex);

            // While a scroll animation is still running, it is jumped to its end instead of
            // stacking another; the completion callback sees m_isSkipScroll and lays out once for
            // the latest value, which folds a burst of wheel steps into a single catch-up pass.
            if (m_isDoScroll)
            {
                m_viewMoveCtrlWk.SkipToFill();
                m_isSkipScroll = true;
                return;
            }
            this._MaintenanceViewByScrollChanged();
        }
        #endregion

        #region サイズ制御 処理
        /// <summary>
        /// SizeChanged イベント
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント パラメータ</param>
        private void _viewCtrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //初期化処理・描画エリアの更新
            m_viewRect.Size = e.NewSize;
            bool isUpdateScroll = false;
            double newScrollValue = Double.MinValue;
            bool isMaintenance = true;

            //総表示高さの導出初期化
            if (m_totalViewHeight == Double.MinValue)
            {
                // The total height is unknown only until the first successful measurement; a
                // throwaway snapshot computes it and is disposed right away.
                IViewStateWk iViewStateWk = null;
                this._GetIViewStateWk(out iViewStateWk);
                double height;
                iViewStateWk.GetTotalHeight(out height);
                iViewStateWk.Dispose(); iViewStateWk = null;
                // Zero means the layout cannot be computed yet, so maintenance is skipped and the
                // sentinel stays in place, which makes the next size change try again.
                if (height == 0)
                {
                    isMaintenance = false;
                }
                else
                {
                    m_totalViewHeight = height;
                }
            }
            if (isMaintenance)
            {
                //保守管理
                this._MaintenanceViewStateWk(ref m_viewStateWk, ref m_oldViewStateWk);
                if (m_viewStateWk != null)
                {
                    //高さ変更
                    if (!e.WidthChanged && e.HeightChanged)
                    {
                        // A change in height alone cannot change the column count, so the objects
                        // are only reassigned for the taller or shorter view, without animation.
                        this._MaintenanceViewByHeightChanged(ref isUpdateScroll);
                    }
                    //幅変更
                    else if (e.WidthChanged && !e.HeightChanged)
                    {
                        //列が変更したか
                        if (m_oldViewStateWk == null || m_oldViewStateWk.GridColumnCount != m_viewStateWk.GridColumnCount)
                        {
                            // A change in width alone re-lays out only when the column count
                            // differs or no earlier snapshot exists; for example 500 to 530 pixels
                            // with 120-pixel cells keeps 4 columns, so nothing moves.
                            this._MaintenanceViewByColmunChanged(out newScrollValue, ref isUpdateScroll);
                        }
                    }
                    //幅と高さ変更
                    else
                    {
                        //列が変更したか
                        if (m_oldViewStateWk != null && m_oldViewStateWk.GridColumnCount == m_viewStateWk.GridColumnCount)
                        {
                            // When both sides change but the column count stays the same, the
                            // cheaper height path is enough.
                            this._MaintenanceViewByHeightChanged(ref isUpdateScroll);
                        }
                        else
                        {
                            // A new column count, or no earlier snapshot, needs the full path that
                            // keeps the anchor object in place and animates objects to their new
                            // cells.
                            this._MaintenanceViewByColmunChanged(out newScrollValue, ref isUpdateScroll);
                        }
                    }
                }
            }

            //仕切りのコントロールを幅に合わせる
            if (e.WidthChanged)
            {
                // Dividers span the whole view width, so dead dividers are resized as well; they
                // are still visible and can return to the active list without passing the
                // hidden-only branch of _ActivateViewObjCtrl that sets width.
                if (this.DisplayType == ViewType.Partition)
                {
                    for (int index = 0; index < m_activePartitionList.Count; index++)
                    {
                        (m_activePartitionList[index] as IViewPartitionWk).SetWidth(this.m_viewRect.Width);
                    }
                    for (int index = 0; index < m_deadPartitionList.Count; index++)
                    {
                        (m_deadPartitionList[index] as IViewPartitionWk).SetWidth(this.m_viewRect.Width);
                    }
                }
            }
            #region スクロールバー更新処理
            // The helpers clear isUpdateScroll when they have already pushed a clamped value to
            // the scroll bar, so the range is not written twice.
            if (isUpdateScroll)
            {
                if (m_viewStateWk != null)
                {
                    // The flag stops the Value change from re-entering _scroll_ValueChanged, since
                    // the objects have just been placed for this value.
                    m_isInternalScroll = true;
                    this._UpdateScrollBar(newScrollValue, m_viewStateWk.ViewRect.Height, m_totalViewHeight);
                    m_isInternalScroll = false;
                }
            }
            #endregion

            //未使用コントロールの削除
            m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList, m_adjustOffset);
            // Dead thumbnails that ended up outside the new view have just been released; dead
            // dividers exist only in partition mode.
            if (this.DisplayType == ViewType.Partition)
            {
                m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadPartitionList, m_adjustOffset);
            }
        }
        /// <summary>
        /// SizeChanged イベント
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント パラメータ</param>
        private void _masterThmObj_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //サムネイルの実描画サイズを保存
            this.m_thmObjSize.Width = this.m_masterThmObj.actualWidth;
            // The master thumbnail is a hidden template element; its measured size becomes the
            // grid cell every snapshot uses, so all thumbnails share one uniform cell whatever
            // each image's own size is.
            this.m_thmObjSize.Height = this.m_masterThmObj.actualHeight;
            //サムネイルの実描画調整サイズを保存
            Size thmObjAdjustSize;
            // The master's adjust size is kept so every thumbnail, including ones activated later,
            // gets the same inner drawing area.
            this.m_masterThmObj.GetThumbAdjustSize(out thmObjAdjustSize);
            this.m_masterThumbAdjustSize.Width = thmObjAdjustSize.Width;
            this.m_masterThumbAdjustSize.Height = thmObjAdjustSize.Height;

            bool isUpdateScroll = false;
            double newScrollValue = Double.MinValue;

            //保守管理
            this._MaintenanceViewStateWk(ref m_viewStateWk, ref m_oldViewStateWk);
            if (m_viewStateWk != null)
            {
                // A new cell size changes both the column count and the row height, so every
                // wrapper is resized and the grid is rebuilt the way a column change is.
                this._MaintenanceViewByThmSizeChanged(out newScrollValue, ref isUpdateScroll);
            }

            //スクロールバーのを浴価値の変更
            if (isUpdateScroll)
            {
                if (m_viewStateWk != null)
                {
                    m_isInternalScroll = true;
                    this._UpdateScrollBar(newScrollValue, m_viewStateWk.ViewRect.Height, m_totalViewHeight);
                    m_isInternalScroll = false;
                }
            }
            //未使用コントロールの削除
            m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList, m_adjustOffset);
            if (this.DisplayType == ViewType.Partition)
            {
                m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadPartitionList, m_adjustOffset);
            }
        }
        #endregion

        #region コントロール依存制御 処理
        /// <summary>
        /// 仕切りの代替サイズがわかったらDummy仕切りは不要
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント パラメータ</param>
        private void _dummyPartition_Loaded(object sender, RoutedEventArgs e)
        {
            // The dummy divider's actual size becomes the divider size for every partition layout;
            // the dummy is then disposed, which removes it from the canvas, and since the field
            // becomes null this runs only once.
            this.m_partitionSize.Width = m_dummyPartition.actualWidth;
            this.m_partitionSize.Height = m_dummyPartition.actualHeight;
            m_dummyPartition.Dispose(); m_dummyPartition = null;
        }
        #endregion

        #region マウス制御 処理
        /// <summary>
        /// マウススクロール制御
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント パラメータ</param>
        private void _viewCtrl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheeling over the grid is forwarded so it scrolls the same way as wheeling over the
            // scroll bar.
            this._scrollBar_MouseWheel(sender, e);
        }
        /// <summary>
        /// スクロールバーでの マウススクロール制御
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント パラメータ</param>
        private void _scrollBar_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Delta arrives in wheel units, 120 per notch, and is subtracted straight from a pixel
            // value, so one forward notch scrolls 120 pixels up; the scroll bar clamps the result
            // to its range and ValueChanged does the layout.
            m_scrollBarCtrl.Value -= e.Delta;
        }
        /// <summary>
        /// サムネイルのドラッグ処理開始
        /// </summary>
        /// <param name="index"></param>
        /// <param name="eventType"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _MouseDown_ThumbEvent(int index, ThumbEventType eventType, object sender, EventArgs e)
        {
            // The arguments are marked handled for every thumbnail event, including double-clicks,
            // before the event type is filtered.
            MouseEventArgs me = e as MouseEventArgs;
            if (me != null)
            {
                me.Handled = true;
            }

            // Only button presses change the selection; other thumbnail events are just passed on
            // by _ThumbEvent.
            if (eventType != ThumbEventType.MouseLeftButtonDown && eventType != ThumbEventType.MouseRightButtonDown)
            {
                return;
            }
            //すでに選択中のサムネは選ばれた状態を保つ(コンテキストメニューは更新しない)
            if (eventType == ThumbEventType.MouseRightButtonDown)
            {
                // Right-clicking a thumbnail that is already selected keeps the whole selection so
                // a context menu acts on all of it; right-clicking any other thumbnail starts a
                // new single selection.
                bool bSelect = m_selectIndexList.Contains(index);
                if (bSelect == false) m_selectIndexList.Clear();
            }
            else
            {
                m_selectIndexList.Clear();
            }
            // Without XOR the index is added only when absent and the list is re-sorted, so the
            // selection stays sorted and free of duplicates.
            this._MergeList(ref m_selectIndexList, index, false, false);

            // Clearing the shift anchor makes the clicked thumbnail the new start point for range
            // work.
            m_shiftFocusIndex = Int32.MinValue;
            m_focusIndex = index;

            // The special menu is enabled only for a single selection; right-clicking one of three
            // selected thumbnails keeps all three and disables it.
            if (this.SelectIndexList.Count > 1)     //選択数が2以上
            {
                ((IViewThumbWk)sender).SetEnabledSpecialMenu(false);    //ｺﾝﾃｷｽﾄﾒﾆｭｰ 特殊撮影を無効化
            }
            else
            {
                ((IViewThumbWk)sender).SetEnabledSpecialMenu(true);     //ｺﾝﾃｷｽﾄﾒﾆｭｰ 特殊撮影を有効化
            }
            //サムネイルの描画相対制御
            this._MaintenanceViewByThmSelectChanged(true);
        }
        /// <summary>
        /// サムネイルコントロウルからのデータを中継する
        /// </summary>
        /// <param name="index"></param>
        /// <param name="eventType"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _ThumbEvent(int index, ThumbEventType eventType, object sender, EventArgs e)
        {
            // Relays every thumbnail event to outside subscribers, after the selection handler has
            // already run.
            if (ThumbEvent == null) { return; }
            ThumbEvent(index, eventType, sender, e);
        }
        /// <summary>
        /// 描画エリアMouseLeftButtonDown イベント
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント パラメータ</param>
        private void _view_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press on empty space clears the selection and refreshes the highlights without
            // jumping the scroll position.
            this.m_selectIndexList.Clear();
            //描画エリア内の画像は選択解除する(コンテキストメニューは更新しない)
            this._MaintenanceViewByThmSelectChanged(false);

            // The mouse is captured only when the sender is a ThumbViewer, and only if it is not
            // captured already.
            ThumbViewer viewer = sender as ThumbViewer;
            if (viewer != null)
            {
                if (!viewer.IsMouseCaptured)
                {
                    viewer.CaptureMouse();
                }
            }
        }
        /// <summary>
        /// 描画エリア MouseLeftButtonUp イベント
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント パラメータ</param>
        private void _view_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button and leaving the view both end in the same release step.
            this._MouseDragRelease(sender, e);
        }
        /// <summary>
        /// 描画エリア MouseLeave イベント
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント パラメータ</param>
        private void _view_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the view is treated like releasing the button.
            this._MouseDragRelease(sender, e);
        }
        /// <summary>
        /// ️ドラッグを解除する
        /// </summary>
        /// <param name="sender"></param>
        private void _MouseDragRelease(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// 描画エリア MouseMove イベント
        /// </summary> 
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント パラメータ</param>
        private void _view_MouseMove(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// 描画エリア KeyDown イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _view_KeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys replace the selection with exactly one thumbnail, the new focus, and then
            // bring it into view.
            Key keyCode = e.Key;
            IViewStateWk iViewStateWk = null;
            // The field is read directly here, so while it still holds the Int32.MinValue sentinel
            // (before TotalThumbCount has been read) or is zero, keys do nothing.
            if (this.m_totalThmCount > 0)
            {
                #region CTRL+A
                // While Ctrl and A are both held the arrow handling is skipped; the selection
                // refresh below still runs.
                if (!(IsCtrlKey && Keyboard.IsKeyDown(Key.A)))
                {
                    // Up moves to the same column one row higher; on the top row, or when nothing
                    // is selected, the focus stays where it is and becomes the only selection.
                    if (keyCode == Key.Up)
                    {
                        this._GetIViewStateWk(out iViewStateWk);
                        // baseIndex equals the focus, so the column kept is the focus's own; with
                        // 4 columns, focus 9 lies in row 2, column 1, and Up gives 5.
                        int baseIndex = m_focusIndex;
                        int nextIndex;
                        iViewStateWk.GetNextRowIndex(ViewObjType.Thumbnail, m_focusIndex, baseIndex, true, out nextIndex);
                        if (nextIndex == Int32.MinValue || SelectIndexList.Count==0)
                        {
                            nextIndex = m_focusIndex;
                        }
                        m_selectIndexList.Clear();
                        m_selectIndexList.Add(nextIndex);
                        m_focusIndex = nextIndex;
                    }
                    else if (keyCode == Key.Down)
                    {
                        // Down moves to the same column one row lower; with 10 items and 4
                        // columns, focus 6 would land on 10, which the snapshot clips to the last
                        // item, 9.
                        this._GetIViewStateWk(out iViewStateWk);
                        int baseIndex = m_focusIndex;
                        int nextIndex;
                        iViewStateWk.GetNextRowIndex(ViewObjType.Thumbnail, m_focusIndex, baseIndex, false, out nextIndex);
                        if (nextIndex == Int32.MinValue || SelectIndexList.Count == 0)
                        {
                            nextIndex = m_focusIndex;
                        }
                        m_selectIndexList.Clear();
                        m_selectIndexList.Add(nextIndex);
                        m_focusIndex = nextIndex;
                    }
                    else if (keyCode == Key.Left)
                    {
                        // Left steps one index back in reading order and stops at 0, so from the
                        // first item of a row it goes to the last item of the row above.
                        int nextIndex = m_focusIndex;
                        nextIndex--;
                        if (nextIndex < 0)
                        {
                            nextIndex = 0;
                        }
                        if (m_selectIndexList.Count == 0)
                        {
                            nextIndex = m_focusIndex;
                        }
                        m_selectIndexList.Clear();
                        m_selectIndexList.Add(nextIndex);
                        m_focusIndex = nextIndex;

                    }
                    else if (keyCode == Key.Right)
                    {
                        // Right steps one index forward and stays put at the last item; when
                        // nothing is selected the first press only re-selects the focused item.
                        int nextIndex = m_focusIndex;
                        nextIndex++;
                        if (nextIndex >= this.m_totalThmCount || SelectIndexList.Count == 0)
                        {
                            nextIndex = m_focusIndex;
                        }
                        m_selectIndexList.Clear();
                        m_selectIndexList.Add(nextIndex);
                        m_focusIndex = nextIndex;
                    }
                }
                #endregion

                #region サムネイルの描画相対制御
                // The jump flag scrolls the new focus into view, which also triggers the scroll
                // layout.
                this._MaintenanceViewByThmSelectChanged(true);
                #endregion
            }
            // A snapshot exists here only after Up or Down, so it is released only then.
            if (iViewStateWk != null)
            {
                iViewStateWk.Dispose();
                iViewStateWk = null;
            }
        }
        #endregion

        #region プロパティ
        /// <summary>描画インスタンス</summary>
        public FrameworkElement CtrlInstance
        {
            // The element a host puts into its visual tree; it is the viewer passed in or the one
            // created by the constructor.
            get { return m_thumbViewer; }
        }
        /// <summary>コントロールの描画タイプ</summary>
        public ViewType DisplayType
        {
            // Holds the enum's default value until SetViewDisplayType is called.
            get { return m_viewType; }
        }
        /// <summary>全サムネイル数の取得</summary>
        public int TotalThumbCount
        {
            get
            {
                // Int32.MinValue marks the cached total stale; the next read sums the group sizes,
                // so groups of 5 and 7 give 12. AddPartitionGroup, ClearPartitionGroup and
                // RemoveThumb reset it.
                if (m_totalThmCount == System.Int32.MinValue)
                {
                    m_totalThmCount = 0;
                    for (int index = 0; index < m_partitionGrpWkList.Count; index++)
                    {
                        m_totalThmCount += m_partitionGrpWkList[index].ItemCount;
                    }
                }
                return m_totalThmCount;
            }
        }
        /// <summary>アニメーションの有効化設定</summary>
        public bool IsAnimation
        {
            // This global switch overrides the per-call animation flags in all the list helpers;
            // RemoveThumb turns it off for its rebuild.
            get { return m_isMasterAnimation; }
            set { m_isMasterAnimation = value; }
        }
        /// <summary>サムネイルの表示サイズ設定</summary>
        public Size ThumbSize
        {
            // The logical size set by SetThumbSize; the grid cell comes from the master's measured
            // size, not directly from this value.
            get { return m_thmSize; }
        }
        /// <summary>サムネイルの詳細情報を表示状態の取得</summary>
        public bool IsVisibilityThumbInfo
        {
            get { return m_isVisibilityThumbInfo; }
        }
        /// <summary>サムネイルのアイコンを表示状態の取得</summary>
        public bool IsVisibilityThumbIcon
        {
            get { return m_isVisibilityThumbIcon; }
        }
        /// <summary>選択中インデックスリスト</summary>
        public List<int> SelectIndexList
        {
            // This is the live list, and several paths replace it with a new instance, so a caller
            // that keeps a reference should read the property again after the selection changes.
            get { return m_selectIndexList; }
        }
        /// <summary>０フォーカス位置　　サムネイルの表示フォーカスの取得</summary>
        public int FocusIndex
        {
            // The focus is the thumbnail arrow keys move from and the one scrolled into view after
            // a selection change.
            get { return m_focusIndex; }
        }
        #endregion

        #region パブリック関数
        /// <summary>
        /// サムネイル情報取得デリゲートの登録
        /// </summary>
        /// <param name="thumbDataCBR"></param>
        /// <returns></returns>
        public bool RegisterThumbnailCB(BundleThumbDataCBR thumbDataCBR)
        {
            //既に登録されている場合、登録は行わずに終了する。
            if(m_thumbDataCBR != null)
            {
                // The first registration stays; a second call returns false until
                // UnregisterThumbnailCB has run.
                return false;
            }
            m_thumbDataCBR = thumbDataCBR;
            return true;
        }
        /// <summary>
        /// サムネイル情報取得デリゲートの登録解除
        /// </summary>
        public void UnregisterThumbnailCB()
        {
            // Without a data callback, activated wrappers keep whatever content they already hold.
            m_thumbDataCBR = null;
        }
        /// <summary>
        /// サムネイルサイズ取得デリゲートの登録
        /// </summary>
        /// <param name="thumbSizeCBR"></param>
        /// <returns></returns>
        public bool RegisterThumbSizeCB(BundleThumbSizeCBR thumbSizeCBR)
        {
            //既に登録されている場合、登録は行わずに終了する。
            if(m_thumbSizeCBR != null)
            {
                // Same rule as the data callback: one size callback at a time.
                return false;
            }
            m_thumbSizeCBR = thumbSizeCBR;
            return true;
        }
        /// <summary>
        /// サムネイルサイズ取得デリゲートの登録解除
        /// </summary>
        public void UnregisterThumbSizeCB()
        {
            // Without a size callback every thumbnail uses ThumbSize.
            m_thumbSizeCBR = null;
        }

        /// <summary>
        /// 仕切り情報追加
        /// </summary>
        /// <param name="partitionName">仕切り名</param>
        /// <param name="itemCount">仕切り内の項目数</param>
        public void AddPartitionGroup(string partitionName, int itemCount)
        {
            // Adding a group only invalidates the cached total; nothing is redrawn until
            // InvalidateView or another layout pass runs.
            this.m_totalThmCount = Int32.MinValue;
            this.m_partitionGrpWkList.Add(new ViewPartitionGroupWk(partitionName, itemCount));
        }
        /// <summary>
        /// 仕切り情報クリア
        /// </summary>
        public void ClearPartitionGroup()
        {
            // Indices from the old groups mean nothing for new ones, so focus, shift anchor and
            // selection are reset along with the groups.
            this.m_totalThmCount = Int32.MinValue;
            this.m_partitionGrpWkList.Clear();

            this.m_focusIndex = 0;
            this.m_shiftFocusIndex = Int32.MinValue;
            this.m_selectIndexList.Clear();
        }
        /// <summary>
        /// サムネイルの削除
        /// </summary>
        /// <param name="indexList"></param>
        public void RemoveThumb(List<int> indexList)
        {
            //削除するすべてのサムネイルのインデックスが仕切りのどのインデックスに
            //当てはまるかを求める
            List<int> removeIndexList = new List<int>((IEnumerable<int>)indexList);
            // The indices are sorted so they can be consumed from the front against each group's
            // cumulative end.
            removeIndexList.Sort();
            // startIndex is the exclusive end of the current group in overall numbering; with
            // groups of 3 and 4 it becomes 3 and then 7.
            int startIndex = 0;
            List<int> itemIndexList = new List<int>(this.m_partitionGrpWkList.Count);
            for(int index = 0; index < this.m_partitionGrpWkList.Count; index++)
            {
                int itemCount=0;
                startIndex += this.m_partitionGrpWkList[index].ItemCount;
                bool jumpFlg=false;

                while (true)
                {
                    // Once every index is consumed, an Int32.MinValue terminator is appended so
                    // the second loop stops without touching later groups. Example: groups 3 and
                    // 4, removing 1, 4 and 5 yields counts 1 and 2 and then the terminator.
                    if (removeIndexList.Count == 0)
                    {
                        jumpFlg = true;
                        break;
                    }
                    // The smallest remaining index belongs to a later group, so counting moves on;
                    // indices beyond the last group are never counted.
                    if (removeIndexList[0] >= startIndex)
                    {
                        break;
                    }
                    itemCount++;
                    removeIndexList.RemoveAt(0);
                }
                itemIndexList.Add(itemCount);
                if (jumpFlg == true)
                {
                    itemIndexList.Add(Int32.MinValue);
                    break;
                }
            }

            //求めた数だけ仕切りアイテム数を減らす
            int itemIndex = 0;
            for (int index = 0; index < this.m_partitionGrpWkList.Count; index++)
            {
                // The terminator ends the reductions; every group before it receives its own
                // count.
                if (itemIndexList[itemIndex] == Int32.MinValue)
                {
                    break;
                }
                // RemoveItemCount clamps at zero, so a count larger than the group simply empties
                // it.
                this.m_partitionGrpWkList[index].RemoveItemCount(itemIndexList[itemIndex]);

                //アイテム数が0になった仕切りは消す
                if(m_partitionGrpWkList[index].ItemCount == 0)
                {
                    // An emptied group disappears with its divider, and index is stepped back so
                    // the group that moved into this slot is handled next, while itemIndex keeps
                    // walking the counts.
                    this.m_partitionGrpWkList.RemoveAt(index);
                    index--;
                }
                itemIndex++;
            }

            //再描画を行う
            this.m_totalThmCount = Int32.MinValue;
            bool isAnimation = this.IsAnimation;
            this.IsAnimation = false;
            this.InvalidateView();
            this.IsAnimation = isAnimation;
        }
        /// <summary>
        /// サムネイルの削除がおわったとき
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント パラメータ</param>
        private void _removeAction_Completed(object sender, EventArgs e)
        {
            ((IViewObjectWk)sender).Reset();
        }
        /// <summary>
        /// 描画タイプの設定
        /// </summary>
        /// <param name="viewType">描画モード</param>
        public void SetViewDisplayType(ViewType viewType)
        {
            // The view type is read by _GetIViewStateWk, so the next snapshot already uses the new
            // layout.
            m_viewType = viewType;
            //移り変わりようの変数操作
            m_isFirstPartition = true;
            // m_isFirstPartition makes _MaintenanceViewByColmunChanged use opening positions, so
            // objects slide in from the left edge instead of from above or below.
            this._InvalidateView_StateChanged();
            this.m_isFirstPartition = false;
            //表示範囲調整
            if (m_oldViewStateWk != null && m_viewStateWk != null)
            {
                // After switching from the plain grid at the top, anchoring keeps item 0 at the
                // top edge, which in partition mode lies one divider height down; example: a
                // 30-pixel divider leaves the view at 30, so it is reset to 0 and the first
                // divider shows.
                if (m_oldViewStateWk.viewType == ViewType.Normal && m_viewStateWk.viewType == ViewType.Partition)
                {
                    if (((PartitionViewStateWk)m_viewStateWk).PartitionSize.Height == this.m_viewRect.Y)
                    {
                        m_scrollBarCtrl.Value = 0;
                    }
                }
            }
        }
        /// <summary>
        /// サムネイルの論理サイズ設定
        /// </summary>
        /// <param name="thmSize">サムネイルの描画サイズ</param>
        public void SetThumbSize(Size thmSize)
        {
            // The master is created on first use; its new size reaches the grid only after WPF
            // lays it out and raises SizeChanged, and an unchanged size raises nothing, so no
            // re-layout happens then.
            this.m_thmSize = thmSize;
            _SetMasterThmObj();
            this.m_masterThmObj.SetThumbSize(this.m_thmSize);
        }
        /// <summary>
        /// サムネイルの詳細情報の表示設定
        /// </summary>
        /// <param name="isVisibility">表示:true　非表示:false</param>
        public void SetVisibilityThumbInfo(bool isVisibility)
        {
            // The flag is stored for the master and is applied to every wrapper by later size and
            // activation passes.
            this.m_isVisibilityThumbInfo = isVisibility;
            _SetMasterThmObj();
            this.m_masterThmObj.ShowInfoText(this.IsVisibilityThumbInfo);
        }
        /// <summary>
        /// サムネイルのアイコンの表示設定
        /// </summary>
        /// <param name="isVisibility">表示:true　非表示:false</param>
        public void SetVisibilityThumbIcon(bool isVisibility)
        {
            // The flag is stored and all wrappers are refreshed from the data callback.
            this.m_isVisibilityThumbIcon = isVisibility;
            UpdateView();
        }
        /// <summary>
        /// 描画を最新の状態にする
        /// </summary>
        public void UpdateView()
        {
            // Content is re-read for active and dead wrappers alike, since dead ones can still be
            // on screen; an image already set is kept, because _SetThumbData4CB loads images only
            // into wrappers without one.
            this._UpdateViewObjList(ref m_activeThmList, true);
            this._UpdateViewObjList(ref m_deadThmList, true);
        }
        /// <summary>
        /// コントロールの描画
        /// </summary>
        public void InvalidateView()
        {
            // Every wrapper is reset, disposed and taken off the canvas; the manager's stock pool
            // is left as it is.
            m_viewObjectManager.DestroyViewObjList(ref m_activeThmList);
            m_viewObjectManager.DestroyViewObjList(ref m_deadThmList);
            m_viewObjectManager.DestroyViewObjList(ref m_activePartitionList);
            m_viewObjectManager.DestroyViewObjList(ref m_deadPartitionList);

            //スクロールバーを一番上に戻す
            this.m_isInternalScroll = true;
            // The scroll range is zeroed under the internal flag so ValueChanged does not start a
            // layout against state that is being torn down.
            this._UpdateScrollBar(0, 0, 0);
            this.m_isInternalScroll = false;
            //仮想描画エリアを上にもどす
            this._MoveVirtualView(0, false, 0);
            // The instant move stops any scroll animation without completion, so its flags are cleared here.
            this.m_isDoScroll = false;
            this.m_isSkipScroll = false;
            // The canvas has just been moved back to the origin, so the offset built up by earlier
            // column changes is dropped too; otherwise it would shift the new layout.
            this.m_adjustOffset = 0;

            //保守関連を初期化
            if (m_oldViewStateWk != null)
            {
                // With both snapshots gone, the next maintenance pass has no old state and lays
                // out as an opening.
                m_oldViewStateWk.Dispose();
                m_oldViewStateWk = null;
            }
            if (m_viewStateWk != null)
            {
                m_viewStateWk.Dispose();
                m_viewStateWk = null;
            }
            // Focus, shift anchor and selection are reset because the rebuild may change what each
            // index refers to.
            this.m_focusIndex = 0;
            //選択中のファイルも消去
            this.m_shiftFocusIndex = Int32.MinValue;
            this.m_selectIndexList.Clear();

            // The rebuild runs like a view-type change, with opening positions.
            this.m_isFirstPartition = true;
            this._InvalidateView_StateChanged();
            this.m_isFirstPartition = false;
        }
        /// <summary>
        /// 選択中のサムネイルを右回転後の角度に変更する
        /// </summary>
        public void RightRotateBySelected(List<int> indexList)
        {
            // Only wrappers whose index is in the list are touched; items without a wrapper get
            // their angle from the data callback when they are next activated.
            this._RotateActiveThumb(indexList, true);
        }
        /// <summary>
        /// 選択中のサムネイルを左回転後の角度に変更する
        /// </summary>
        public void LeftRotateBySelected(List<int> indexList)
        {
            this._RotateActiveThumb(indexList, false);
        }
        /// <summary>
        /// 選択中インデックスの設定
        /// </summary>
        public void SetSelectIndex(int index)
        {
            // Wraps the single index so both entry points share one path.
            List<int> indexList = new List<int>();
            indexList.Add(index);
            SetSelectIndexList(indexList);
        }
        /// <summary>
        /// リストまとめて選択中インデックスの設定
        /// </summary>
        public void SetSelectIndexList(List<int> indexList)
        {
            // The list is emptied first; null or empty input just leaves it empty.
            this.m_selectIndexList.Clear();
            if (indexList == null)
            {
                return;
            }
            if (indexList.Count == 0)
            {
                return;
            }

            // The focus is the first index in the caller's order, taken before sorting; an index
            // past the end resets it to 0, so [7, 2] with 10 items focuses 7 and selects [2, 7].
            m_focusIndex = indexList[0];
            if (m_focusIndex >= TotalThumbCount)
            {
                m_focusIndex = 0;
            }

            // A copy is sorted so the caller's list is not reordered.
            this.m_selectIndexList = new List<int>((IEnumerable<int>)indexList);
            this.m_selectIndexList.Sort();

            //サムネイルの描画相対制御
            this._MaintenanceViewByThmSelectChanged(true);
        }
        /// <summary>
        /// 選択中インデックスのすべてを設定
        /// </summary>
        public void SetAllSelectIndex()
        { }
        /// <summary>
        /// 選択中インデックスのクリア
        /// </summary>
        public void ClearSelectIndex()
        {
            // Clearing does not jump the scroll position.
            this.m_selectIndexList.Clear();
            this._MaintenanceViewByThmSelectChanged(false);
        }
        #endregion

        #region プライベート関数
        /// <summary>
        /// SHIFTキーが押されているかを調査
        /// </summary>
        /// <returns>押されてたらtrue</returns>
        private bool IsShiftKey
        {
            get
            {
                bool isPress = false;
                // Either Shift key counts; the Down bit is tested on the OR of both key states.
                KeyStates keyState = Keyboard.GetKeyStates(Key.LeftShift) | Keyboard.GetKeyStates(Key.RightShift);
                if ((keyState & KeyStates.Down) != 0)
                {
                    isPress = true;
                }
                return isPress;
            }
        }
        /// <summary>
        /// CTRLキーが押されているかを調査
        /// </summary>
        /// <returns>押されてたらtrue</returns>
        private bool IsCtrlKey
        {
            get
            {
                bool isPress = false;
                // Either Ctrl key counts, tested the same way as Shift.
                KeyStates keyState = Keyboard.GetKeyStates(Key.LeftCtrl) | Keyboard.GetKeyStates(Key.RightCtrl);
                if ((keyState & KeyStates.Down) != 0)
                {
                    isPress = true;
                }
                return isPress;
            }
        }
        /// <summary>
        /// ViewStateWkインスタンス発行
        /// </summary>
        /// <param name="iViewStateWk"></param>
        private void _GetIViewStateWk(out IViewStateWk iViewStateWk)
        {
            // Convenience overload for the current view.
            _GetIViewStateWk(Rect.Empty, out iViewStateWk);
        }
        /// <summary>
        /// ViewStateWkインスタンス発行
        /// </summary>
        /// <param name="realRect"></param>
        /// <param name="iViewStateWk"></param>
        private void _GetIViewStateWk(Rect realRect, out IViewStateWk iViewStateWk)
        {
            // A snapshot captures the current view rectangle, the cell size and, in partition
            // mode, the divider size and a copy of the groups; for any other view type the result
            // is null.
            iViewStateWk = null;
            if (m_viewType == ViewType.Normal)
            {
                m_viewObjectManager.GetIViewStateWk4NomalType(TotalThumbCount, m_viewRect, m_thmObjSize, out iViewStateWk);
            }
            else if (m_viewType == ViewType.Partition)
            {
                m_viewObjectManager.GetIViewStateWk4PatitionType(TotalThumbCount, m_partitionGrpWkList, m_viewRect, m_thmObjSize, m_partitionSize, out iViewStateWk);
            }
        }
        /// <summary>
        /// コントロール位置調整(スクロール基準)
        /// </summary>
        private void _MaintenanceViewByScrollChanged()
        {
            // Without animation a scroll is handled like a height change: objects are reassigned
            // and placed at once, then released objects out of view are cleaned up right away.
            if (!IsAnimation)
            {
                bool isUpdateScroll = true;
                this._MaintenanceViewByHeightChanged(ref isUpdateScroll);
                if (m_viewStateWk != null)
                {
                    m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList, m_adjustOffset);
                    m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadPartitionList, m_adjustOffset);
                }
            }
            else
            {
                #region コントロールの振り分け/移動
                // The canvas is still at its old translate; negated, it gives the old scroll
                // position plus the offset, from which the region the move crosses is derived.
                double movePosition = -(m_viewMoveCtrlWk.actualPosition.Y);
                Rect moveRect;
                _GetRectByScrollRange(movePosition, m_viewStateWk.ViewRect, M_SCROLLCUT, out moveRect,m_adjustOffset);
                IViewStateWk iViewStateWk = null;
                _GetIViewStateWk(moveRect, out iViewStateWk);
                // Objects are assigned for the new range before the canvas starts moving, so they
                // are already in place when they slide into view.
                this.m_viewObjectManager.MaintenanceViewObjList(m_thumbType, iViewStateWk, ref m_activeThmList, ref m_deadThmList);
                if (this.DisplayType == ViewType.Partition)
                {
                    this.m_viewObjectManager.MaintenanceViewObjList(m_partitionType, iViewStateWk, ref m_activePartitionList, ref m_deadPartitionList);
                    this.m_viewObjectManager.SetFirstPos(iViewStateWk, ref m_activePartitionList, false);
                    this.m_viewObjectManager.SetGoalPos(iViewStateWk, ref m_activePartitionList, false);
                    this._InvalidateViewObjList(ref m_activePartitionList, false, false,m_adjustOffset);
                }
                this.m_viewObjectManager.SetFirstPos(iViewStateWk, ref m_activeThmList, false);
                this.m_viewObjectManager.SetGoalPos(iViewStateWk, ref m_activeThmList, false);
                iViewStateWk.Dispose(); iViewStateWk = null;
                this._InvalidateViewObjList(ref m_activeThmList, false, false, m_adjustOffset);
                #endregion
                // Marks an animation in flight; the completion callback clears it, and until then
                // further scrolls take the skip path.
                m_isDoScroll = true;
            }
            //仮想描画エリアのの移動
            this._MoveVirtualView(-m_viewStateWk.ViewRect.Y, IsAnimation, m_adjustOffset);
        }
        /// <summary>
        /// コントロール位置調整(高さ変更基準)
        /// </summary>
        /// <param name="isUpdateScroll"></param>
        private void _MaintenanceViewByHeightChanged(ref bool isUpdateScroll)
        {
            // The caller is told to update the scroll bar unless the clamp below does it here.
            isUpdateScroll = true;

            #region コントロールの振り分け(高さ変更を優先する)
            // Only objects that are not yet visible get positions (false), so ones already on
            // screen stay put and nothing animates.
            this.m_viewObjectManager.MaintenanceViewObjList(m_thumbType, m_viewStateWk, ref m_activeThmList, ref m_deadThmList);
            if (this.DisplayType == ViewType.Partition)
            {
                this.m_viewObjectManager.MaintenanceViewObjList(m_partitionType, m_viewStateWk, ref m_activePartitionList, ref m_deadPartitionList);
                this.m_viewObjectManager.SetFirstPos(m_viewStateWk, ref m_activePartitionList, false);
                this.m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_activePartitionList, false);
                this._InvalidateViewObjList(ref m_activePartitionList, false, false, m_adjustOffset);
            }
            this.m_viewObjectManager.SetFirstPos(m_viewStateWk, ref m_activeThmList, false);
            this.m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_activeThmList, false);
            this._InvalidateViewObjList(ref m_activeThmList, false, false, m_adjustOffset);
            #endregion
            #region スクロールバーを一番下でストップ
            // When the view top lies below the last page, the scroll bar is pulled back; total
            // 1000 and page 400 allow at most 600, so a top of 700 becomes 600. This write is not
            // under m_isInternalScroll, so ValueChanged lays out again for 600.
            double newScrollValue = this.m_totalViewHeight - m_viewStateWk.ViewRect.Height;
            Rect viewRect = m_viewStateWk.ViewRect;
            if (viewRect.Top > newScrollValue)
            {
                isUpdateScroll = false;
                _UpdateScrollBar(newScrollValue, m_viewStateWk.ViewRect.Height, m_totalViewHeight);
            }
            #endregion
        }
        /// <summary>
        /// コントロール位置調整(並び(列)変更基準)
        /// </summary>
        /// <param name="newScrollValue"></param>
        /// <param name="isUpdateScroll"></param>
        private void _MaintenanceViewByColmunChanged(out double newScrollValue,ref bool isUpdateScroll)
        {
            // The caller is told to update the scroll bar unless the clamp at the end does it
            // here.
            isUpdateScroll = true;

            // A new column count changes the row count, so the total height is measured again.
            this.m_viewStateWk.GetTotalHeight(out this.m_totalViewHeight);
            // totalHeightRange is the largest allowed top, for example 1000 - 400 = 600.
            double totalHeightRange = this.m_totalViewHeight - m_viewStateWk.ViewRect.Height;
            #region ビュー変更前後のコントロールの相対位置調整値を求める
            // Computes the scroll value that keeps the anchor at the same distance from the top
            // and updates m_adjustOffset to match.
            this._MaintenanceAdjustOffset(this.m_anchorViewObjType, this.m_anchorIndex,
                                          ref this.m_oldViewStateWk, ref this.m_viewStateWk,
                                          out newScrollValue, ref this.m_adjustOffset);
            #endregion
            #region 描画エリアの工場相対位置変更
            Rect viewRect = m_viewStateWk.ViewRect;
            // The snapshot's view is moved to the anchored top so the index range below is
            // computed where the view will end up.
            if (viewRect.Y != newScrollValue)
            {
                // Double.MinValue means no anchor was available; then the
                // snapshot keeps its own top.
                if (newScrollValue != Double.MinValue)
                {
                    m_viewStateWk.SetNewScrollValue(newScrollValue);
                }
            }
            #endregion
            #region コントロールの振り分け(上位置の工場を優先する)
            // Active and dead lists are brought in line with the anchored range before any
            // positions are set.
            this.m_viewObjectManager.MaintenanceViewObjList(m_thumbType, m_viewStateWk, ref m_activeThmList, ref m_deadThmList);
            if (this.DisplayType == ViewType.Partition)
            {
                this.m_viewObjectManager.MaintenanceViewObjList(m_partitionType, m_viewStateWk, ref m_activePartitionList, ref m_deadPartitionList);
            }
            // Without an old snapshot, or during a view-type change, objects start in the first
            // column at their target row and slide sideways.
            if (m_oldViewStateWk == null || m_isFirstPartition)
            {
                this.m_viewObjectManager.SetGoodFeelingFirstPosByOpening(m_viewStateWk, ref m_activeThmList);
                if (this.DisplayType == ViewType.Partition)
                {
                    this.m_viewObjectManager.SetGoodFeelingFirstPosByOpening(m_viewStateWk, ref m_activePartitionList);
                }
            }
            else
            {
                #region 基準インデックスを描画エリアの中央に持ってこれるように初期位置を工場させる
                // Otherwise objects before the old top index start one cell above the view and the
                // others at its bottom edge, so they fly in from the side nearest their old place;
                // with old top index 8, item 5 comes from above and item 12 from below.
                int topIndex;
                m_oldViewStateWk.GetTopIndex(m_thumbType, out topIndex);
                this.m_viewObjectManager.SetGoodFeelingFirstPos(m_viewStateWk, ref m_activeThmList, topIndex, false);
                if (this.DisplayType == ViewType.Partition)
                {
                    m_oldViewStateWk.GetTopIndex(m_partitionType, out topIndex);
                    this.m_viewObjectManager.SetGoodFeelingFirstPos(m_viewStateWk, ref m_activePartitionList, topIndex, false);
                }
                #endregion
            }
            // Goal positions are set for every object, including visible and dead ones (true),
            // because objects that stay on the canvas would otherwise remain at old-grid spots.
            this.m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_activeThmList, true);
            this.m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_deadThmList, true);
            if (this.DisplayType == ViewType.Partition)
            {
                this.m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_activePartitionList, true);
                this.m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_deadPartitionList, true);
            }
            // Everything moves with animation when the global switch allows it, dead lists
            // included.
            this._InvalidateViewObjList(ref m_activeThmList, true, true, m_adjustOffset);
            this._InvalidateViewObjList(ref m_deadThmList, true, true, m_adjustOffset);
            if (this.DisplayType == ViewType.Partition)
            {
                this._InvalidateViewObjList(ref m_activePartitionList, true, true, m_adjustOffset);
                this._InvalidateViewObjList(ref m_deadPartitionList, true, true, m_adjustOffset);
            }
            #endregion
            #region スクロールバーを一番下でストップ
            // The anchored value may lie past the last page after the content got shorter; it is
            // clamped, for example 700 to 600, and the scroll bar is written here.
            if (newScrollValue > totalHeightRange)
            {
                isUpdateScroll = false;
                this._UpdateScrollBar(totalHeightRange, m_viewStateWk.ViewRect.Height, m_totalViewHeight);
            }
            #endregion
        }
        /// <summary>
        /// コントロール位置調整(サムネイルサイズ変更基準)
        /// </summary>
        /// <param name="newScrollValue"></param>
        /// <param name="isUpdateScroll"></param>
        private void _MaintenanceViewByThmSizeChanged(out double newScrollValue, ref bool isUpdateScroll)
        {
            // Each wrapper gets the per-item size from the callback when one is registered and the
            // logical ThumbSize otherwise, e.g. 120x160 for a portrait item while ThumbSize is
            // 160x120.
            for (int index = 0; index < m_activeThmList.Count; index++)
            {
                IViewThumbWk viewThmObjWk = m_activeThmList[index] as IViewThumbWk;
                Size newThmObjSize = ThumbSize;
                if (this.m_thumbSizeCBR != null)                  //登録されているとき
                {
                    Size setThmObjSize = this.m_thumbSizeCBR(viewThmObjWk.Index);
                    if (newThmObjSize != setThmObjSize)
                    {
                        newThmObjSize = setThmObjSize;
                    }
                }
                viewThmObjWk.SetThumbSize(newThmObjSize);
                // Every wrapper receives the master's adjust size so all share one drawing area
                // inside the cell.
                viewThmObjWk.SetThumbAdjustSize(this.m_masterThumbAdjustSize);
                viewThmObjWk.ShowInfoText(this.IsVisibilityThumbInfo);
            }
            // Dead wrappers are resized as well because they can still be visible and can return
            // to the active list without activation.
            for (int index = 0; index < m_deadThmList.Count; index++)
            {
                IViewThumbWk viewThmObjWk = m_deadThmList[index] as IViewThumbWk;
                Size newThmObjSize = ThumbSize;
                if (this.m_thumbSizeCBR != null)                  //登録されているとき
                {
                    Size setThmObjSize = this.m_thumbSizeCBR(viewThmObjWk.Index);
                    if (newThmObjSize != setThmObjSize)
                    {
                        newThmObjSize = setThmObjSize;
                    }
                }
                viewThmObjWk.SetThumbSize(newThmObjSize);
                viewThmObjWk.SetThumbAdjustSize(this.m_masterThumbAdjustSize);
                viewThmObjWk.ShowInfoText(this.IsVisibilityThumbInfo);
            }
            // The size change is then laid out like a column change.
            this._MaintenanceViewByColmunChanged(out newScrollValue, ref isUpdateScroll);
        }
        /// <summary>
        /// コントロール位置調整(移動調整値)
        /// </summary>
        private void _MaintenanceAdjustOffset(ViewObjType anchorObjType, int anchorIndex,
                                              ref IViewStateWk oldViewStateWk, ref IViewStateWk nowViewStateWk,
                                              out double newScrollValue, ref double adjustOffset)
        {
            // Double.MinValue tells the caller that no anchor adjustment was made.
            newScrollValue = Double.MinValue;
            // No anchor is known until a scroll or layout has recorded the object at the top edge.
            if (anchorIndex == Int32.MinValue)
            {
                return;
            }
            if (oldViewStateWk == null)
            {
                return;
            }
            if (nowViewStateWk == null)
            {
                return;
            }

            Point oldPos;
            oldViewStateWk.GetPosition(anchorObjType, anchorIndex, out oldPos);
            // oldAddPos is how far the anchor started above the view top; with the top at 500 and
            // the anchor at 480 it is 20.
            double oldAddPos = oldViewStateWk.ViewRect.Y - oldPos.Y;

            Point nowPos;
            nowViewStateWk.GetPosition(anchorObjType, anchorIndex, out nowPos);
            // The new top keeps that distance: an anchor now at 320 gives a scroll value of 340.
            newScrollValue = nowPos.Y + oldAddPos;
            // The offset grows by the anchor's shift, 480 - 320 = 160 here, so the anchor's canvas
            // position stays where it was; as the canvas is not moved during a column change, the
            // anchor stays still on screen and later scrolls, translated by -(scroll + offset),
            // stay consistent.
            adjustOffset += oldPos.Y - nowPos.Y;
        }
        /// <summary>
        /// サムネイルの描画相対制御(選択変更基準)
        /// </summary>
        private void _MaintenanceViewByThmSelectChanged(bool isJumpScroll)
        {
            // Overload for callers that do not need the jump value.
            double jumpScrollValue;
            _MaintenanceViewByThmSelectChanged(isJumpScroll, out jumpScrollValue);
        }
        /// <summary>
        /// サムネイルの描画相対制御(選択変更基準)
        /// </summary>
        private void _MaintenanceViewByThmSelectChanged(bool isJumpScroll, out double jumpScrollValue)
        {
            // A fresh snapshot is taken so positions and hit tests use the current view.
            IViewStateWk iViewStateWk = null;
            _GetIViewStateWk(out iViewStateWk);

            jumpScrollValue = Double.MinValue;
            bool isSameDrag = false;

            #region SHIFT処理保存<<×L対応 Ctrl中のDrag>>
            // During a rubber-band drag the selection follows the rectangle; otherwise only the
            // focus is scrolled into view.
            if (m_selectRectWk.IsDrag)
            {
                Rect selectRect = m_selectRectWk.SelectRect;
                // The rectangle is in canvas coordinates, which include the column-change offset,
                // so the offset is removed to get layout coordinates.
                selectRect.Y -= m_adjustOffset;
                List<int> selectIndexList = null;
                // The master's image rectangle inside its cell means a cell counts only when the
                // rectangle reaches the image area, not just the cell's empty margin.
                iViewStateWk.GetSelectIndexList(m_thumbType, selectRect,
                                                        ((IViewThumbWk)m_masterThmObj).ThumbRect,
                                                        out selectIndexList);
                // Both lists are built in ascending order, so an element-by-element comparison
                // tells whether the drag still covers the same cells.
                if (m_keepDragIndexList != null && selectIndexList.Count == m_keepDragIndexList.Count)
                {
                    bool isDiffer = false;
                    for (int index = 0; index < selectIndexList.Count; index++)
                    {
                        if (selectIndexList[index] != m_keepDragIndexList[index])
                        {
                            isDiffer = true;
                            break;
                        }
                    }
                    if (isDiffer == false)
                    {
                        // Same hits as the previous drag step: the selection is left alone and the
                        // highlight refresh below is skipped.
                        isSameDrag = true;
                    }
                }

                if (!isSameDrag)
                {
                    if (m_keepDragIndexList != null)
                    {
                        m_keepDragIndexList.Clear();
                        m_keepDragIndexList = null;
                    }
                    // The current hits are kept for comparison with the next drag step.
                    m_keepDragIndexList = selectIndexList;

                    // Shift adds the hits to the current selection without removing anything.
                    if (IsShiftKey)
                    {
                        this._MergeList(ref m_selectIndexList, selectIndexList, false, false);
                    }
                    else if (IsCtrlKey)
                    {
                        if (m_selectIndexList != null)
                        {
                            m_selectIndexList.Clear();
                            m_selectIndexList = null;
                        }
                        // Ctrl starts again from the selection saved at drag start and toggles the
                        // hits against it, so dragging back over a cell restores its earlier
                        // state.
                        m_selectIndexList = new List<int>((IEnumerable<int>)m_bkSelIndexList);
                        this._MergeList(ref m_selectIndexList, selectIndexList, true, false);
                    }
                    else
                    {
                        if (m_selectIndexList != null)
                        {
                            this.m_selectIndexList.Clear();
                            m_selectIndexList = null;
                        }
                        // Without modifiers the selection becomes exactly the hits, copied so the
                        // comparison list stays separate.
                        m_selectIndexList = new List<int>((IEnumerable<int>)selectIndexList);
                    }
                }
            }
            else
            {
                Point viewObjPoint;
                iViewStateWk.GetPosition(ViewObjType.Thumbnail, this.FocusIndex, out viewObjPoint);
                // A focus whose top is at or above the view top is scrolled so its top meets the
                // view top.
                if (iViewStateWk.ViewRect.Top >= viewObjPoint.Y)
                {
                    jumpScrollValue = viewObjPoint.Y;
                }
                else if (iViewStateWk.ViewRect.Bottom <= viewObjPoint.Y + iViewStateWk.GridSize.Height)
                {
                    // A focus whose bottom reaches the view bottom is scrolled so its bottom meets
                    // it; with the view at 300, height 400 and 150-pixel cells, an item at 600
                    // gives 600 - 400 + 150 = 350.
                    jumpScrollValue = viewObjPoint.Y - iViewStateWk.ViewRect.Height + iViewStateWk.GridSize.Height;
                }
                if (jumpScrollValue != Double.MinValue)
                {
                    // Setting Value runs ValueChanged, which lays out and moves the canvas for the
                    // new position.
                    if (isJumpScroll)
                    {
                        m_scrollBarCtrl.Value = jumpScrollValue;
                    }
                }
            }
            #endregion
            if (!isSameDrag)
            {
                // Highlights are refreshed on dead wrappers too because they can still be visible.
                _UpdateViewObjList4Select(ref m_activeThmList, true);
                _UpdateViewObjList4Select(ref m_deadThmList, true);
            }
            if (iViewStateWk != null)
            {
                iViewStateWk.Dispose();
                iViewStateWk = null;
            }
        }
        /// <summary>
        /// コントロール位置調整(サムネイルの削除)
        /// </summary>
        private void _MaintenanceViewByThmRemove(int removeIndex, out double newScrollValue, ref bool isUpdateScroll)
        {
            newScrollValue = 0.0;
        }
        /// <summary>
        /// IViewStateWKの取得を試みる
        /// </summary>
        /// <param name="newViewStateWk"></param>
        /// <param name="oldViewStateWk"></param>
        private void _MaintenanceViewStateWk(ref IViewStateWk newViewStateWk, ref IViewStateWk oldViewStateWk)
        {
            // The old snapshot is released, the current one becomes old and a new one is built;
            // the caller must pass the fields so the rotation persists.
            if (oldViewStateWk != null)
            {
                oldViewStateWk.Dispose();
            }
            oldViewStateWk = newViewStateWk;
            _GetIViewStateWk(out newViewStateWk);
            // When the new snapshot cannot compute a layout, both are dropped; the next successful
            // call then has no old state and lays out as an opening.
            if (newViewStateWk.IsCalculate == false)
            {
                if (oldViewStateWk != null)
                {
                    oldViewStateWk.Dispose();
                }
                if (newViewStateWk != null)
                {
                    newViewStateWk.Dispose();
                }
                oldViewStateWk = null;
                newViewStateWk = null;
            }
        }
        /// <summary>
        /// InvalidateView呼び出し後の共通処理
        /// </summary>
        private void _InvalidateView_StateChanged()
        {
            // A full rebuild reuses the thumbnail-size path so every wrapper also gets its size,
            // adjust size and info setting.
            bool isUpdateScroll = false;
            double newScrollValue = Double.MinValue;

            //保守管理
            this._MaintenanceViewStateWk(ref m_viewStateWk, ref m_oldViewStateWk);
            if (m_viewStateWk != null)
            {
                // Only reached when a layout can be computed; otherwise the lists are just
                // cleaned.
                this._MaintenanceViewByThmSizeChanged(out newScrollValue, ref isUpdateScroll);
            }

            if (isUpdateScroll)
            {
                if (m_viewStateWk != null)
                {
                    m_isInternalScroll = true;
                    // m_viewRect.Height is the same height the snapshot was built from.
                    this._UpdateScrollBar(newScrollValue, m_viewRect.Height, m_totalViewHeight);
                    m_isInternalScroll = false;
                }
            }

            //未使用コントロールの削除
            m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList, m_adjustOffset);

            // Outside partition mode no divider is ever shown, so all divider wrappers are
            // destroyed rather than cleaned.
            if (this.DisplayType == ViewType.Partition)
            {
                m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadPartitionList, m_adjustOffset);
            }
            else
            {
                m_viewObjectManager.DestroyViewObjList(ref m_activePartitionList);
                m_viewObjectManager.DestroyViewObjList(ref m_deadPartitionList);
            }
        }
        /// <summary>
        /// 描画エリア内のIViewObjWkリストの変更
        /// </summary>
        /// <param name="iViewObjWk"></param>
        /// <param name="adjustOffset"></param>
        private void _ActivateViewObjCtrl(ref IViewObjectWk iViewObjWk, double adjustOffset)
        {
            // A hidden wrapper comes fresh from the pool or was reset, so it needs its content; a
            // visible one taken back from the dead list still has it.
            if ((iViewObjWk.viewObjType & ViewObjType.Partition) != 0)
            {
                IViewPartitionWk iViewPartitionWk = iViewObjWk as IViewPartitionWk;
                if (iViewPartitionWk.visibility == Visibility.Hidden)
                {
                    // A divider's index is its group index, which selects the name shown on it.
                    string partitionName = this.m_partitionGrpWkList[iViewPartitionWk.Index].PartitionName;
                    iViewPartitionWk.SetText(partitionName);
                    iViewPartitionWk.SetWidth(m_viewRect.Width);
                }
            }
            else if ((iViewObjWk.viewObjType & ViewObjType.Thumbnail) != 0)
            {
                IViewThumbWk iViewThumbWk = iViewObjWk as IViewThumbWk;
                // A hidden thumbnail gets data, size, adjust size, info setting and selection
                // state before it becomes visible.
                if (iViewThumbWk.visibility == Visibility.Hidden)
                {
                    this._SetThumbData4CB(ref iViewThumbWk, false);
                    Size newThmObjSize = ThumbSize;
                    if (this.m_thumbSizeCBR != null)                  //登録されているとき
                    {
                        Size setThmObjSize = this.m_thumbSizeCBR(iViewThumbWk.Index);
                        if (newThmObjSize != setThmObjSize)
                        {
                            newThmObjSize = setThmObjSize;
                        }
                    }
                    iViewThumbWk.SetThumbSize(newThmObjSize);
                    iViewThumbWk.SetThumbAdjustSize(m_masterThumbAdjustSize);
                    iViewThumbWk.ShowInfoText(IsVisibilityThumbInfo);
                    #region 選択状態のON/OFF
                    // Selection is set without animation so a newly shown thumbnail appears
                    // already highlighted.
                    this._SetSelectState(ref iViewObjWk, m_selectIndexList, false);
                    #endregion
                }
            }
            else
            {
                ThrowException.Throw(String.Empty);
            }

            // A new object is placed at its first position plus the offset without animation and
            // then shown, so the goal move that follows starts from there.
            if (iViewObjWk.visibility == Visibility.Hidden)
            {
                Point firstPos;
                //adjustOffsetを足す
                firstPos = new Point(iViewObjWk.FirstPos.X, iViewObjWk.FirstPos.Y + adjustOffset);
                iViewObjWk.MovePosition(firstPos, false);
                iViewObjWk.visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 描画エリア内のIViewObjWkリストの変更
        /// </summary>
        /// <param name="viewObjList"></param>
        /// <param name="isMove4Visible"></param>
        /// <param name="isAnimation"></param>
        /// <param name="adjustOffset"></param>
        private void _InvalidateViewObjList(ref List<IViewObjectWk> viewObjList, bool isMove4Visible, bool isAnimation, double adjustOffset)
        {
            // The global switch wins over the caller's flag.
            bool localAnimation = isAnimation;
            if (!this.IsAnimation)
            {
                localAnimation = false;
            }
            for (int index = 0; index < viewObjList.Count; index++)
            {
                IViewObjectWk viewObjWk = viewObjList[index];
                _ActivateViewObjCtrl(ref viewObjWk, adjustOffset);
                // With isMove4Visible false only objects that are still not visible move; in those
                // paths first and goal positions come from the same snapshot, so objects just
                // placed at their first position already stand at their goal.
                if (isMove4Visible || (viewObjWk.visibility != Visibility.Visible))
                {
                    //adjustOffsetを考慮した位置にする
                    Point goalPos;
                    // Goal positions are layout coordinates, so the offset is added to turn them
                    // into canvas coordinates.
                    goalPos = new Point(viewObjWk.GoalPos.X, viewObjWk.GoalPos.Y + adjustOffset);
                    viewObjWk.MovePosition(goalPos, localAnimation);
                }
            }
        }
        /// <summary>
        /// 描画エリア内のIViewObjWkリストの選択状態の変更
        /// </summary>
        /// <param name="viewObjList"></param>
        /// <param name="isAnimation"></param>
        private void _UpdateViewObjList4Select(ref List<IViewObjectWk> viewObjList, bool isAnimation)
        {
            // Only thumbnails carry selection; dividers in the list are skipped.
            bool localAnimation = isAnimation;
            if (!this.IsAnimation)
            {
                localAnimation = false;
            }
            for (int index = 0; index < viewObjList.Count; index++)
            {
                IViewObjectWk viewObjWk = viewObjList[index];
                if ((viewObjWk.viewObjType & ViewObjType.Thumbnail) != 0)
                {
                    // The highlight is pushed only where the state differs.
                    this._SetSelectState(ref viewObjWk, m_selectIndexList, localAnimation);
                }
            }
        }
        /// <summary>
        /// アサイン済みIViewThumbWkの回転処理
        /// </summary>
        private void _RotateActiveThumb(List<int> indexList, bool isRight)
        {
            // Both lists are walked because dead wrappers can still be visible.
            bool localAnimation = IsAnimation;
            for (int index = 0; index < m_activeThmList.Count; index++)
            {
                IViewThumbWk viewThmWk = m_activeThmList[index] as IViewThumbWk;
                this._SetRotateAngle(ref viewThmWk, indexList, isRight, localAnimation);
            }
            for (int index = 0; index < m_deadThmList.Count; index++)
            {
                IViewThumbWk viewThmWk = m_deadThmList[index] as IViewThumbWk;
                this._SetRotateAngle(ref viewThmWk, indexList, isRight, localAnimation);
            }
        }
        /// <summary>
        /// 描画エリア内のIViewObjWkリストの変更
        /// </summary>
        /// <param name="viewObjList"></param>
        /// <param name="isAnimation"></param>
        private void _UpdateViewObjList(ref List<IViewObjectWk> viewObjList, bool isAnimation)
        {
            // The global switch wins over the caller's flag.
            bool localAnimation = isAnimation;
            if (!this.IsAnimation)
            {
                localAnimation = false;
            }
            for (int index = 0; index < viewObjList.Count; index++)
            {
                IViewObjectWk viewObjWk = viewObjList[index];
                // Dividers are skipped; any other non-thumbnail type stops with an exception.
                if ((viewObjWk.viewObjType & ViewObjType.Partition) == 0)
                {
                    if ((viewObjWk.viewObjType & ViewObjType.Thumbnail) != 0)
                    {
                        IViewThumbWk viewThumbWk = viewObjWk as IViewThumbWk;
                        this._SetThumbData4CB(ref viewThumbWk, localAnimation);
                    }
                    else
                    {
                        ThrowException.Throw(String.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// IViewThumbWKにサムネイル情報を設定する。
        /// </summary>
        /// <param name="iViewThmWk"></param>
        /// <param name="isAnimation"></param>
        private void _SetThumbData4CB(ref IViewThumbWk iViewThmWk, bool isAnimation)
        {
            // Without a data callback the wrapper keeps what it has.
            if (this.m_thumbDataCBR == null)         //登録されていいないとき
            {
                return;
            }
            if (iViewThmWk == null)
            {
                return;
            }
            // The callback is asked with the wrapper's current index, which changes each time the
            // wrapper is reused.
            BundleThumbDataWk bundleThmData = this.m_thumbDataCBR(iViewThmWk.Index);
            #region サムネイル情報を設定
            // An image is loaded only into a wrapper without one; Reset clears the image, so
            // reused wrappers load again while UpdateView keeps existing images.
            if (iViewThmWk.IsImage == false)
            {
                iViewThmWk.SetThumbImage(bundleThmData.BmpImage);
            }
            iViewThmWk.SetBundleCount(bundleThmData.BundleCount);
            // The count is shown in parentheses by SetThumbInfoText.
            iViewThmWk.SetThumbInfoText(bundleThmData.ThumbName, bundleThmData.BundleCount.ToString());
            iViewThmWk.RotateAngle(bundleThmData.ThumbAngle);
            #endregion
        }
        /// <summary>
        /// IViewObjectWkの選択状態の設定
        /// </summary>
        /// <param name="iViewObjWk"></param>
        /// <param name="selectIdxList"></param>
        /// <param name="isAnimation"></param>
        private void _SetSelectState(ref IViewObjectWk iViewObjWk, List<int> selectIdxList, bool isAnimation)
        {
            // List.Contains is a linear search over the selection, once for each wrapper.
            bool isSelect = selectIdxList.Contains(iViewObjWk.Index);
            // Only a change is passed to the control.
            if (((IViewThumbWk)iViewObjWk).IsSelected != isSelect)
            {
                ((IViewThumbWk)iViewObjWk).SetSelect(isSelect, isAnimation);
            }
        }
        /// <summary>
        /// IViewThumbWKの回転角度の設定
        /// </summary>
        /// <param name="iViewThmWk"></param>
        /// <param name="selectIdxList"></param>
        /// <param name="isRight"></param>
        /// <param name="isAnimation"></param>
        private void _SetRotateAngle(ref IViewThumbWk iViewThmWk, List<int> selectIdxList, bool isRight, bool isAnimation)
        {
            // Wrappers whose index is not in the list are left as they are.
            bool isSelect = selectIdxList.Contains(iViewThmWk.Index);
            if (isSelect == false)
            {
                return;
            }
            if (isRight)
            {
                iViewThmWk.RotateAngle2Right();
            }
            else
            {
                iViewThmWk.RotateAngle2Left();
            }
        }
        /// <summary>
        /// 描画表示範囲を求める
        /// </summary>
        /// <param name="viewRect"></param>
        /// <param name="moveRect"></param>
        private void _GetRectByScrollRange(double startPos, Rect viewRect, int scrollCut, out Rect moveRect, double adjustOffset)
        {
            // startPos is the old translate negated, so subtracting the offset gives the old
            // scroll value.
            moveRect = viewRect;
            // scrollValueRange is the old top minus the new top: negative when scrolling down,
            // positive when scrolling up.
            double scrollValueRange = (startPos-adjustOffset)-viewRect.Top;
            // No movement means the rectangle is just the view.
            if (scrollValueRange == 0)
            {
                return;
            }
            // The uncut rectangle would span from the old top through the new view, so its height
            // is the view height plus the distance moved.
            double height = viewRect.Height + System.Math.Abs(scrollValueRange);
            if (scrollValueRange < 0)
            {
                // With M_SCROLLCUT at 1 any real move exceeds one view height, so the rectangle is
                // cut back to the new view; scrolling from 800 to 1000 with height 400 gives a
                // span of 600, cut to Y 1400 - 400 = 1000 and height 400.
                if (scrollCut > 0 && height > (viewRect.Height * scrollCut))
                {
                    moveRect.Y = viewRect.Bottom - (viewRect.Height * scrollCut);
                    moveRect.Height = viewRect.Height * scrollCut;
                    return;
                }
                moveRect.Y = startPos;
                moveRect.Height = height;
            }
            else
            {
                if (scrollCut > 0 && height > (viewRect.Height * scrollCut))
                {
                    // Scrolling up keeps the new top and cuts the height to one view.
                    moveRect.Height = viewRect.Height * scrollCut;
                    return;
                }
                moveRect.Height = height;
            }
        }
        /// <summary>
        /// 描画エリアの移動
        /// </summary>
        private void _MoveVirtualView(double moveOffset, bool isAnimation, double adjustOffset)
        {
            // The caller passes the negated scroll value, so the translate is -(scroll + offset);
            // scroll 340 with offset 160 gives -500.
            double changePos = moveOffset - adjustOffset;
            //バーチャル描画エリアを移動させる
            if (isAnimation)
            {
                //アニメーション
                m_viewMoveCtrlWk.BeginMoveAnimation(new Point(0, changePos));
            }
            else
            {
                //瞬間移動
                m_viewMoveCtrlWk.SetPoint(new Point(0, changePos));
            }
        }
        /// <summary>
        /// バーチャルコントロウルの移動アニメーションがおわったとき
        /// </summary>
        private void _virtualView_MoveAnimation_Completed()
        {
            // A scroll arrived while this animation ran: objects released against the layout that
            // was in flight are cleaned, then the latest value is laid out, which sets
            // m_isDoScroll again only when it starts a new animation.
            if(m_isSkipScroll)
            {
                m_viewObjectManager.CleanViewObjList(m_oldViewStateWk, ref m_deadThmList, m_adjustOffset);
                if (this.DisplayType == ViewType.Partition)
                {
                    m_viewObjectManager.CleanViewObjList(m_oldViewStateWk, ref m_deadPartitionList, m_adjustOffset);
                }
                m_isDoScroll = false;
                _MaintenanceViewByScrollChanged();
                m_isSkipScroll = false;
                return;
            }
            // Normal end: objects that ended outside the view are released and the next scroll may
            // start a new animation.
            m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList, m_adjustOffset);
            if (this.DisplayType == ViewType.Partition)
            {
                m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadPartitionList, m_adjustOffset);
            }
            m_isDoScroll = false;
        }
        /// <summary>
        /// スクロールバーの調整
        /// </summary>
        /// <param name="scrollValue"></param>
        /// <param name="pageHeight"></param>
        /// <param name="totalHeight"></param>
        private void _UpdateScrollBar(double scrollValue, double pageHeight, double totalHeight)
        {
            // A small change is a tenth of the page and a large change a whole page, so a
            // 400-pixel page steps 40 and 400.
            if (pageHeight > 0)
            {
                m_scrollBarCtrl.SmallChange = pageHeight / M_SMALL_SCROLL;
                m_scrollBarCtrl.LargeChange = pageHeight;
            }
            // When everything fits or a size is zero the scroll bar gets no range; Maximum 0 makes
            // the scroll bar pull Value back to 0.
            if (pageHeight <= 0 || totalHeight <= 0 || pageHeight > totalHeight)
            {
                m_scrollBarCtrl.Maximum = 0;
                return;
            }
            // Value is the view top, so the maximum is total minus page: 1000 and 400 give 600.
            m_scrollBarCtrl.Maximum = totalHeight - pageHeight;
            m_scrollBarCtrl.ViewportSize = pageHeight;
            // Double.MinValue keeps the current value, which the scroll bar fits into the new
            // range.
            if (scrollValue != Double.MinValue)
            {
                m_scrollBarCtrl.Value = scrollValue;
            }
        }

        /// <summary>
        /// サムネイルオブジェクトのMaster情報を更新する
        /// </summary>
        private void _SetMasterThmObj()
        {
            // The master is built once, outside the pool, and never gets an index; it is added
            // hidden, and hidden elements are still measured in WPF layout, so its SizeChanged
            // reports the real cell size.
            if (m_dummyThmObj == null)
            {
                IViewObjectWk iViewObjWk1 = null;
                this.m_viewObjectManager.CreateViewObjWk(m_thumbType, out iViewObjWk1);
                iViewObjWk1.CtrlInstance.SizeChanged += this.m_masterSizeChangedEvent;
                this.m_dummyThmObj = iViewObjWk1 as IViewThumbWk;
                this.m_masterThmObj = m_dummyThmObj;
            }
        }
        /// <summary>
        /// 実際に描画する仕切りオブジェクトを求めるための仮置き仕切りオブジェクトを作成するメソッド
        /// </summary>
        private void _SetDummyPartition()
        {
            // Created only once, by the constructor, and disposed by its own Loaded handler.
            if (m_dummyPartition == null)
            {
                IViewObjectWk iViewObjWk1 = null;
                this.m_viewObjectManager.CreateViewObjWk(m_partitionType, out iViewObjWk1);
                iViewObjWk1.CtrlInstance.Loaded += new RoutedEventHandler(_dummyPartition_Loaded);
                m_dummyPartition = iViewObjWk1 as IViewPartitionWk;
            }
        }
        /// <summary>
        /// リスト統合メソッド
        /// </summary>
        /// <param name="baseList">ベースリスト</param>
        /// <param name="mergeInt">int値</param>
        /// <param name="isXOR">重複不可</param>
        /// <param name="isReverse">リバースする</param>
        private void _MergeList(ref List<int> baseList, int mergeInt, bool isXOR, bool isReverse)
        {
            // Wraps a single value so both overloads share the merge rules.
            List<int> mergeList = new List<int>(1);
            mergeList.Add(mergeInt);
            this._MergeList(ref baseList, mergeList, isXOR, isReverse);
        }
        /// <summary>
        /// リスト統合メソッド
        /// </summary>
        /// <param name="baseList">ベースリスト</param>
        /// <param name="mergeList">マージするリスト</param>
        /// <param name="isXOR">重複不可</param>
        /// <param name="isReverse">リバースする</param>
        private void _MergeList(ref List<int> baseList, List<int> mergeList, bool isXOR, bool isReverse)
        {
            // Each value is added when absent or, with XOR, removed when present; with base [2, 5]
            // and merge [5, 7], XOR gives [2, 7] and a plain merge gives [2, 5, 7].
            for (int index = 0; index < mergeList.Count; index++)
            {
                int idx = baseList.IndexOf(mergeList[index]);
                if (idx == -1)
                {
                    baseList.Add(mergeList[index]);
                }
                else if (isXOR)
                {
                    baseList.RemoveAt(idx);
                }
            }
            // The result is always sorted ascending and, when asked, reversed.
            baseList.Sort();
            if (isReverse) { baseList.Reverse(); }
        }
        /// <summary>
        /// タイマーでスクロールさせるスクロールタイマー開始
        /// </summary>
        private void _ScrollTimerStart()
        {
            // The timer is created and started only once; a second start while running does
            // nothing.
            if (m_scrollTimer == null)
            {
                m_scrollTimer = new DispatcherTimer();
                m_scrollTimer.Tick += new EventHandler(this._scrollTimer_Tick);
                m_scrollTimer.Interval = TimeSpan.FromMilliseconds(M_SCROLLTIMER);
                m_scrollTimer.Start();
            }
        }
        /// <summary>
        /// タイマーでスクロールさせるスクロールタイマー停止
        /// </summary>
        private void _ScrollTimerStop()
        {
            // Stopping discards the timer, so the next start creates a new one.
            if (m_scrollTimer == null)
            {
                return;
            }
            m_scrollTimer.Stop();
            m_scrollTimer = null;
        }
        /// <summary>
        /// スクロールタイマー スクロール処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _scrollTimer_Tick(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// 描画用オブジェクトのリストを管理するクラス
        /// </summary>
        #region Inner class method ViewObjectManager
        private class ViewObjectManager : IDisposable
        {
            #region イベント変数
            /// <summary>
            /// Relays events from every bundle thumbnail the manager creates.
            /// </summary>
            public event ThumbEventHandler ThumbEvent;
            #endregion

            #region メンバ変数
            private bool m_isDispose;
            /// <summary>仕切りのタイプ</summary>
            private ViewObjType m_partitionType;
            /// <summary>サムネイルのタイプ</summary>
            private ViewObjType m_viewThmType;

            /// <summary>管理対象のコントロールがCanvasに乗せるのに必要</summary>
            private Canvas m_canvas;
            /// <summary>縦の並び最大数</summary>
            private int m_maxColumnCount = Int32.MaxValue;

            /// <summary>確保中のオブジェクトリスト</summary>
            private List<IViewObjectWk> m_stockPartitionList = new List<IViewObjectWk>();
            /// <summary>確保中のオブジェクトリスト</summary>
            private List<IViewObjectWk> m_stockThmList = new List<IViewObjectWk>();
            #endregion

            #region コンストラクタ/デストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="viewObjType"></param>
            /// <param name="canvas">管理するオブジェクトを格納する</param>
            public ViewObjectManager(ViewObjType viewObjType, Canvas canvas)
            {
                // The combined type is split by masking, keeping the partition bits and the
                // thumbnail bits separately.
                this.m_partitionType = viewObjType & ViewObjType.Partition;
                this.m_viewThmType = viewObjType & ViewObjType.Thumbnail;
                this.m_canvas = canvas;
            }
            /// <summary>
            /// デストラクタ
            /// </summary>
            ~ViewObjectManager()
            {
                this.Dispose();
            }
            /// <summary>
            /// 解放処理
            /// </summary>
            public void Dispose()
            {
                if (m_isDispose)
                {
                    return;
                }
                m_isDispose = true;
                GC.SuppressFinalize(this);
            }
            #endregion

            #region プロパティ
            #region ThumbViewer c ctrl
            /// <summary>縦の並び最大数</summary>
            public int MaxColumnCount
            {
                // Passed to every snapshot as the upper limit on columns.
                get { return this.m_maxColumnCount; }
                set { this.m_maxColumnCount = value; }
            }
            #endregion
            #endregion

            #region イベント処理
            /// <summary>
            /// サムネイルコントロウルからのデータを中継する
            /// </summary>
            /// <param name="index"></param>
            /// <param name="eventType"></param>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void _ThumbEvent(int index, ThumbEventType eventType, object sender, EventArgs e)
            {
                // Relays the wrapper's event unchanged.
                if (ThumbEvent == null) { return; }
                ThumbEvent(index, eventType, sender, e);
            }
            #endregion

            #region パブリック関数
            /// <summary>
            /// NormalViewStateWkのインスタンス発行
            /// </summary>
            /// <param name="totalThmCount"></param>
            /// <param name="viewRect"></param>
            /// <param name="thmObjSize"></param>
            /// <param name="iViewStateWk"></param>
            public void GetIViewStateWk4NomalType(int totalThmCount, Rect viewRect, Size thmObjSize, out IViewStateWk iViewStateWk)
            {
                // Builds a plain grid snapshot with the current column cap.
                iViewStateWk = new NormalViewStateWk(totalThmCount, viewRect, thmObjSize, this.MaxColumnCount);
            }
            /// <summary>
            /// PartitionViewStateWkのインスタンス発行
            /// </summary>
            /// <param name="totalThmCount"></param>
            /// <param name="partitionGrpWkList"></param>
            /// <param name="viewRect"></param>
            /// <param name="thmObjSize"></param>
            /// <param name="partitionSize"></param>
            /// <param name="iViewStateWk"></param>
            public void GetIViewStateWk4PatitionType(int totalThmCount, List<ViewPartitionGroupWk> partitionGrpWkList, Rect viewRect, Size thmObjSize, Size partitionSize, out IViewStateWk iViewStateWk)
            {
                // Builds a grouped snapshot; the constructor copies the groups.
                iViewStateWk = new PartitionViewStateWk(totalThmCount, partitionGrpWkList, viewRect, thmObjSize, partitionSize, this.MaxColumnCount);
            }
            /// <summary>
            /// コントロールのアサイン処理
            /// </summary>
            /// <param name="viewObjType"></param>
            /// <param name="iViewStateWk"></param>
            /// <param name="activeViewObjList"></param>
            /// <param name="deadViewObjList"></param>
            public void MaintenanceViewObjList(ViewObjType viewObjType, IViewStateWk iViewStateWk,
                                               ref List<IViewObjectWk> activeViewObjList, ref List<IViewObjectWk> deadViewObjList)
            {
                // Without a snapshot both lists are left untouched.
                if (iViewStateWk == null)
                {
                    return;
                }
                int startIndex;
                int endIndex;
                // The range is inclusive at both ends, or Int32.MinValue when nothing of this type
                // is in view.
                iViewStateWk.GetIndexRange(viewObjType, out startIndex, out endIndex);
                this._MaintenanceViewObjList4IndexRange(viewObjType, startIndex, endIndex, ref activeViewObjList, ref deadViewObjList);
            }
            /// <summary>
            /// オブジェクトの初期位置の決定
            /// </summary>
            /// <param name="iViewStateWk"></param>
            /// <param name="viewObjWkList"></param>
            /// <param name="isSetPos4Visible"></param>
            public void SetFirstPos(IViewStateWk iViewStateWk, ref List<IViewObjectWk> viewObjWkList, bool isSetPos4Visible)
            {
                // Without a snapshot nothing is positioned.
                if (iViewStateWk == null)
                {
                    return;
                }
                for (int index = 0; index < viewObjWkList.Count; index++)
                {
                    IViewObjectWk viewObjWk = viewObjWkList[index];
                    // By default only objects not yet visible get a first position, so on-screen
                    // ones do not jump.
                    if (isSetPos4Visible || (viewObjWk.visibility != Visibility.Visible))
                    {
                        Point pos;
                        iViewStateWk.GetPosition(viewObjWk.viewObjType, viewObjWk.Index, out pos);
                        viewObjWk.FirstPos = pos;
                    }
                }
            }
            /// <summary>
            /// オブジェクトの移動位置の決定
            /// </summary>
            /// <param name="iViewStateWk"></param>
            /// <param name="viewObjWkList"></param>
            /// <param name="isSetPos4Visible"></param>
            public void SetGoalPos(IViewStateWk iViewStateWk, ref List<IViewObjectWk> viewObjWkList, bool isSetPos4Visible)
            {
                // Without a snapshot nothing is positioned.
                if (iViewStateWk == null)
                {
                    return;
                }
                for (int index = 0; index < viewObjWkList.Count; index++)
                {
                    IViewObjectWk viewObjWk = viewObjWkList[index];
                    // By default only objects not yet visible get a goal, so on-screen ones keep
                    // theirs.
                    if (isSetPos4Visible || (viewObjWk.visibility != Visibility.Visible))
                    {
                        Point pos;
                        iViewStateWk.GetPosition(viewObjWk.viewObjType, viewObjWk.Index, out pos);
                        viewObjWk.GoalPos = pos;
                    }
                }
            }
            /// <summary>
            ///  オブジェクトの初期位置の決定(View Opening 用)
            /// </summary>
            /// <param name="iViewStateWk"></param>
            /// <param name="viewObjWkList"></param>
            public void SetGoodFeelingFirstPosByOpening(IViewStateWk iViewStateWk, ref List<IViewObjectWk> viewObjWkList)
            {
                // Without a snapshot nothing is positioned.
                if (iViewStateWk == null)
                {
                    return;
                }

                for (int index = 0; index < viewObjWkList.Count; index++)
                {
                    IViewObjectWk viewObjWk = viewObjWkList[index];
                    Point pos;
                    iViewStateWk.GetPosition(viewObjWk.viewObjType, viewObjWk.Index, out pos);
                    // X is forced to 0 so each object starts in the first column of its target row
                    // and slides sideways into its cell.
                    pos.X = 0.0;
                    viewObjWk.FirstPos = pos;
                }
            }
            /// <summary>
            ///  基準インデックスを描画エリアの中央に持ってこれるように初期位置を工場させる（　View Change用）
            /// </summary>
            /// <param name="iViewStateWk"></param>
            /// <param name="viewObjWkList"></param>
            /// <param name="topIndex"></param>
            /// <param name="isSetPos4Visible"></param>
            public void SetGoodFeelingFirstPos(IViewStateWk iViewStateWk, ref List<IViewObjectWk> viewObjWkList, int topIndex, bool isSetPos4Visible)
            {
                // Without a snapshot nothing is positioned.
                if (iViewStateWk == null)
                {
                    return;
                }
                Rect virtualViewRect = iViewStateWk.ViewRect;
                Size thmObjsize = iViewStateWk.GridSize;
                // upY lies one cell above the view and downY on its bottom edge, so objects enter
                // from just outside the view.
                double upY = virtualViewRect.Top - thmObjsize.Height;
                double downY = virtualViewRect.Bottom;

                for (int index = 0; index < viewObjWkList.Count; index++)
                {
                    IViewObjectWk viewObjWk = viewObjWkList[index];
                    if (isSetPos4Visible || (viewObjWk.visibility != Visibility.Visible))
                    {
                        Point pos;
                        iViewStateWk.GetPosition(viewObjWk.viewObjType, viewObjWk.Index, out pos);
                        // The index is compared with a top index of the same object type,
                        // thumbnail with thumbnail or divider with divider.
                        if (viewObjWk.Index < topIndex)
                        {
                            pos.Y = upY;
                        }
                        else
                        {
                            pos.Y = downY;
                        }
                        viewObjWk.FirstPos = pos;
                    }
                }
            }
            /// <summary>
            /// 未使用コントロールをリストから削除する
            /// </summary>
            /// <param name="iViewStateWk"></param>
            /// <param name="viewObjWkList"></param>
            /// <param name="adjustOffset"></param>
            public void CleanViewObjList(IViewStateWk iViewStateWk, ref List<IViewObjectWk> viewObjWkList, double adjustOffset)
            {
                // Without a snapshot nothing is released.
                if (iViewStateWk == null)
                {
                    return;
                }
                Rect virtualViewRect = iViewStateWk.ViewRect;
                for (int index = 0; index < viewObjWkList.Count; index++)
                {
                    IViewObjectWk viewObjWk = viewObjWkList[index];
                    // An object is kept only if it is visible and its current span, with the
                    // offset removed, overlaps the view; with the view at 500 to 900 and an offset
                    // of 160, an object at canvas 1060 starts at 900 and is kept because touching
                    // counts.
                    if (viewObjWk.visibility != Visibility.Hidden &&
                        !(virtualViewRect.Top > viewObjWk.actualPosition.Y + viewObjWk.actualHeight - adjustOffset) &&
                        !(virtualViewRect.Bottom < viewObjWk.actualPosition.Y - adjustOffset))
                    {
                        continue;
                    }
                    // Reset goes before Dispose, and Dispose takes the control off the canvas, so
                    // a released wrapper does not return to the stock pool.
                    viewObjWk.Reset();
                    viewObjWk.Dispose();
                    viewObjWkList.RemoveAt(index);
                    // Stepping back keeps the loop from skipping the element that moved into this
                    // slot.
                    index--;
                }
            }
            /// <summary>
            /// コントロールのインスタンスを発行する
            /// </summary>
            /// <param name="viewObjType"></param>
            /// <param name="iViewObjWk"></param>
            public void CreateViewObjWk(ViewObjType viewObjType, out IViewObjectWk iViewObjWk)
            {
                // Public entry to the creation step, used for the master thumbnail and the dummy
                // divider.
                this._CreateViewObjWk(viewObjType, out iViewObjWk);
            }
            /// <summary>
            /// リスト内のコントロールをすべて破棄する
            /// </summary>
            /// <param name="viewObjWkList"></param>
            public void DestroyViewObjList(ref List<IViewObjectWk> viewObjWkList)
            {
                // The increment clause does index-- then index++, so index stays 0 and every pass
                // removes the head until the list is empty.
                for (int index = 0; index < viewObjWkList.Count; index--, index++)
                {
                    IViewObjectWk viewObjWk = viewObjWkList[index];
                    viewObjWk.Reset();
                    viewObjWk.Dispose();
                    viewObjWkList.RemoveAt(index);
                }
            }
            #endregion

            #region プライベート関数
            /// <summary>
            /// viewObjTypeのリストにインデックスを充足させる
            /// </summary>
            /// <param name="viewObjType">種別(Partition or Thumbnail)</param>
            /// <param name="startIndex">始まり</param>
            /// <param name="endIndex">終わり</param>
            /// <param name="activeViewObjList">アサイン済みViewObjectWkのリスト</param>
            /// <param name="deadViewObjList">遊びViewObjectWkのリスト</param>
            /// <returns>なし</returns>
            private void _MaintenanceViewObjList4IndexRange(ViewObjType viewObjType, int startIndex, int endIndex,
                                                            ref List<IViewObjectWk> activeViewObjList, ref List<IViewObjectWk> deadViewObjList)
            {
                // The active list is kept sorted by index and without gaps, which the trimming and
                // extending below rely on.
                IViewObjectWk iViewObjWk = null;
                #region 一つも拾えてなかったとき
                // Nothing of this type is in view, so every active object moves to the dead list,
                // in sorted order.
                if (startIndex == Int32.MinValue || endIndex == Int32.MinValue)
                {
                    // Same fixed-index loop: index stays 0 and the head is moved each pass.
                    for (int index = 0; index < activeViewObjList.Count; index--, index++)
                    {
                        this._AddSort2ViewObjWkList(activeViewObjList[index], ref deadViewObjList);
                        activeViewObjList.RemoveAt(index);
                    }
                    return;
                }
                #endregion
                #region 不要インデックスの除外
                //開始インデックスより前のものを消去
                {
                    // Objects before the range are moved from the front; the loop stops at the
                    // first object inside the range because the list is sorted.
                    for (int index = 0; index < activeViewObjList.Count; index--, index++)
                    {
                        if (activeViewObjList[index].Index >= startIndex)
                        {
                            break;
                        }
                        this._AddSort2ViewObjWkList(activeViewObjList[index], ref deadViewObjList);
                        activeViewObjList.RemoveAt(index);
                    }
                }
                //終了インデックスより後のものを消去
                {
                    // Objects after the range are moved from the back, stopping at the first one
                    // inside.
                    for (int index = activeViewObjList.Count - 1; index >= 0; index--)
                    {
                        if (activeViewObjList[index].Index <= endIndex)
                        {
                            break;
                        }
                        this._AddSort2ViewObjWkList(activeViewObjList[index], ref deadViewObjList);
                        activeViewObjList.RemoveAt(index);
                    }
                }
                #endregion
                #region 開始インデックスから終了インデックスまで存在してるかを調査して、必要であれば補充する
                #region activeViewObjListが空だったとき
                // Nothing usable is left, so the whole range is filled from the dead list or the
                // pool.
                if (activeViewObjList.Count == 0)
                {
                    for (int index = startIndex; index <= endIndex; index++)
                    {
                        this._GetViewObjWk(viewObjType, index, ref deadViewObjList, out iViewObjWk);
                        activeViewObjList.Add(iViewObjWk);
                    }
                    return;
                }
                #endregion
                // The list is extended toward startIndex one index at a time; active 12 to 15 with
                // range 10 to 17 gets 11 and then 10 at the front.
                while (true)
                {
                    int firstIndex = activeViewObjList[0].Index;
                    if (firstIndex == startIndex)
                    {
                        break;
                    }
                    int newIndex = firstIndex - 1;
                    this._GetViewObjWk(viewObjType, newIndex, ref deadViewObjList, out iViewObjWk);
                    activeViewObjList.Insert(0, iViewObjWk);
                }
                // Then toward endIndex, adding 16 and 17 in that example.
                while (true)
                {
                    int lastIndex = activeViewObjList[activeViewObjList.Count - 1].Index;
                    if (lastIndex == endIndex)
                    {
                        break;
                    }
                    int newIndex = lastIndex + 1;
                    this._GetViewObjWk(viewObjType, newIndex, ref deadViewObjList, out iViewObjWk);
                    activeViewObjList.Add(iViewObjWk);
                }
                #endregion
            }

            /// <summary>
            /// viewObjTypeと番号でディープリストかインスタンス(必要なら)新規作製し、ViewObjWkを返す
            /// </summary>
            /// <param name="viewObjType"></param>
            /// <param name="index"></param>
            /// <param name="deadViewObjList"></param>
            /// <param name="iViewObjWk"></param>
            private void _GetViewObjWk(ViewObjType viewObjType, int index, ref List<IViewObjectWk> deadViewObjList, out IViewObjectWk iViewObjWk)
            {
                // A dead object with the same index is taken first because it is still positioned
                // and filled; otherwise a pooled object is used, or a new one is created.
                iViewObjWk = null;
                #region 死んでいるリストからコピー
                if (deadViewObjList.Count > 0)
                {
                    // Dead objects with other indices are not reused here; they stay until
                    // CleanViewObjList releases them.
                    this._CutViewObjWkByIndex(index, ref deadViewObjList, out iViewObjWk);
                    if (iViewObjWk != null)
                    {
                        return;
                    }
                }
                #endregion
                #region 死んでいるリストにいなかったので空コントロールからロード
                List<IViewObjectWk> stockViewObjList = null;
                // The pool is chosen by masking the type bits.
                if ((viewObjType & ViewObjType.Partition) != 0)
                {
                    stockViewObjList = m_stockPartitionList;
                }
                else if ((viewObjType & ViewObjType.Thumbnail) != 0)
                {
                    stockViewObjList = m_stockThmList;
                }
                else
                {
                    ThrowException.Throw(String.Empty);
                }
                // An empty pool gets exactly one new object, which is taken at once.
                if (stockViewObjList.Count <= 0)
                {
                    _StockViewObjWk(viewObjType, 1);
                }
                iViewObjWk = stockViewObjList[0];
                stockViewObjList.RemoveAt(0);
                // The pooled object is still hidden, so activation will fill it for this index.
                iViewObjWk.Index = index;
                #endregion
            }
            /// <summary>
            /// viewObjTypeのViewObjWkインスタンスをcount個待機させる
            /// </summary>
            /// <param name="viewObjType"></param>
            /// <param name="count"></param>
            private void _StockViewObjWk(ViewObjType viewObjType, int count)
            {
                // The pool is chosen by the same masking as in _GetViewObjWk.
                List<IViewObjectWk> stockViewObjList = null;
                if ((viewObjType & ViewObjType.Partition) != 0)
                {
                    stockViewObjList = m_stockPartitionList;
                }
                else if ((viewObjType & ViewObjType.Thumbnail) != 0)
                {
                    stockViewObjList = m_stockThmList;
                }
                else
                {
                    ThrowException.Throw(String.Empty);
                }

                // Each new object is created on the canvas already, hidden.
                for (int stockCount = 0; stockCount < count; stockCount++)
                {
                    IViewObjectWk iViewObjWk = null;
                    this._CreateViewObjWk(viewObjType, out iViewObjWk);
                    stockViewObjList.Add(iViewObjWk);
                }
            }
            /// <summary>
            /// viewObjWkList群からindexのViewObjWkを返す
            /// </summary>
            /// <param name="index"></param>
            /// <param name="viewObjWkList"></param>
            /// <param name="iViewObjWk"></param>
            private void _CutViewObjWkByIndex(int index, ref List<IViewObjectWk> viewObjWkList, out IViewObjectWk iViewObjWk)
            {
                // The list is sorted, so the search stops as soon as it passes the wanted index.
                iViewObjWk = null;
                for (int idx = 0; idx < viewObjWkList.Count; idx++)
                {
                    if (viewObjWkList[idx].Index > index)
                    {
                        return;
                    }
                    else if (viewObjWkList[idx].Index == index)
                    {
                        iViewObjWk = viewObjWkList[idx];
                        viewObjWkList.RemoveAt(idx);
                        return;
                    }
                }
            }
            /// <summary>
            /// リストにソート済みでViewObjWkを追加する
            /// </summary>
            /// <param name="iViewObjWk"></param>
            /// <param name="iViewObjWkList"></param>
            private void _AddSort2ViewObjWkList(IViewObjectWk iViewObjWk, ref List<IViewObjectWk> iViewObjWkList)
            {
                // Insertion keeps the dead list sorted by index; that order lets
                // _CutViewObjWkByIndex stop early.
                int index = 0;
                for (; index < iViewObjWkList.Count; index++)
                {
                    if (iViewObjWkList[index].Index >= iViewObjWk.Index)
                    {
                        if (iViewObjWkList[index].Index == iViewObjWk.Index)
                        {
                            // An equal index would mean two wrappers for one item, so it stops
                            // with an exception.
                            ThrowException.Throw(String.Empty);
                        }
                        break;
                    }
                }
                if (index >= iViewObjWkList.Count)
                {
                    iViewObjWkList.Add(iViewObjWk);
                }
                else
                {
                    iViewObjWkList.Insert(index, iViewObjWk);
                }
            }
            /// <summary>
            /// viewObjTypeに合わせてViewObjWkを作成
            /// </summary>
            /// <param name="viewObjType"></param>
            /// <param name="iViewObjWk"></param>
            private void _CreateViewObjWk(ViewObjType viewObjType, out IViewObjectWk iViewObjWk)
            {
                // Only bundle thumbnails and common dividers can be built; any other type stops
                // with an exception.
                iViewObjWk = null;
                switch (viewObjType)
                {
                    case ViewObjType.BundleThumbnail:
                        {
                            BundleThumbWk bundleWk = new BundleThumbWk();
                            iViewObjWk = bundleWk;
                            iViewObjWk.CreateCtrl(m_canvas);

                            //イベントのリレー
                            bundleWk.ThumbEvent += this._ThumbEvent;
                        }
                        break;
                    case ViewObjType.CommonPartition:
                        {
                            CommonPartitionWk commonWk = new CommonPartitionWk();
                            iViewObjWk = commonWk;
                            iViewObjWk.CreateCtrl(m_canvas);
                        }
                        break;
                    default:
                        {
                            ThrowException.Throw(String.Empty);
                        }
                        break;
                }
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// ViewStateWk
        /// </summary>
        #region Inner class method ViewStateWk
        private class ViewStateWk
        {
            #region メンバ変数
            /// <summary>
            /// Shared base of both snapshot types; a snapshot is a fixed picture of count, view
            /// rectangle and cell size, of which only the view top can change later.
            /// </summary>
            private bool m_isDispose;

            /// <summary>描画タイプ</summary>
            private ViewType m_viewType;
            /// <summary>全サムネイル数</summary>
            private int m_totalThmCount;
            /// <summary>描画エリアのRect情報</summary>
            private Rect m_viewRect;
            /// <summary>描画グリッドサイズ情報</summary>
            private Size m_gridSize;
            /// <summary>列の数</summary>
            private int m_gridColumnCount;
            /// <summary>計算や変換が出位⑨かどうか</summary>
            private bool m_isCalculate;
            #endregion

            #region コンストラクタ/デストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="viewType">描画タイプ</param>
            /// <param name="totalThmCount">全サムネイル数</param>
            /// <param name="viewRect">描画エリアのRect情報</param>
            /// <param name="gridSize">描画グリッドサイズ情報</param>
            /// <param name="maxColumnCount">最大並び数</param>
            protected internal ViewStateWk(ViewType viewType, int totalThmCount, Rect viewRect, Size gridSize, int maxColumnCount)
            {
                // The column count is computed only when the inputs are valid, so an invalid
                // snapshot leaves it at 0.
                this.m_viewType = viewType;
                this.m_totalThmCount = totalThmCount;
                this.m_viewRect = viewRect;
                this.m_gridSize = gridSize;
                this.m_isCalculate = _CheckMemberValue();
                if (this.IsCalculate)
                {
                    this._GetColumnCount(viewRect.Width, gridSize.Width, maxColumnCount, out this.m_gridColumnCount);
                }
            }
            /// <summary>
            /// 解放処理
            /// </summary>
            protected internal void Dispose()
            {
                // Disposing only sets a flag once.
                if (m_isDispose == true)
                {
                    return;
                }
                this.m_isDispose = true;
            }
            #endregion

            #region プロパティ
            public ViewType viewType
            {
                get { return m_viewType; }
            }
            /// <summary>全サムネイル数</summary>
            public int TotalThumbCount
            {
                get { return m_totalThmCount; }
            }
            /// <summary>描画エリアのRect情報</summary>
            public Rect ViewRect
            {
                get { return m_viewRect; }
            }
            /// <summary>描画グリッドサイズ情報</summary>
            public Size GridSize
            {
                get { return m_gridSize; }
            }
            /// <summary>列の数</summary>
            public int GridColumnCount
            {
                get { return m_gridColumnCount; }
            }
            /// <summary>計算や変換が出位⑨かどうか</summary>
            protected internal bool IsCalculate
            {
                get { return this.m_isCalculate; }
            }
            #endregion

            #region パブリック関数
            /// <summary>
            /// スクロール値の更新
            /// </summary>
            /// <param name="newScrollValue"></param>
            public void SetNewScrollValue(double newScrollValue)
            {
                // Moves the view top only; index ranges and top indices follow it.
                m_viewRect.Y = newScrollValue;
            }

            #endregion

            #region プライベート関数
            /// <summary>
            /// 列の数を求める
            /// </summary>
            /// <param name="parentWidth">親の幅</param>
            /// <param name="childWidth">子の幅</param>
            /// <param name="maxColumnCount">最大列数</param>
            /// <param name="columnCount">結果</param>
            private void _GetColumnCount(double parentWidth, double childWidth, int maxColumnCount, out int columnCount)
            {
                // Columns are the whole number of cells that fit; 530 pixels with 120-pixel cells
                // gives 4.
                columnCount = 0;
                if (parentWidth > 0 && childWidth > 0)
                {
                    columnCount = (int)(parentWidth / childWidth);
                    if (columnCount > maxColumnCount)
                    {
                        columnCount = maxColumnCount;
                    }
                }
                // At least one column, so a view narrower than a cell, for example 100 against
                // 120, still lays out one column.
                if (columnCount < 1)
                {
                    columnCount = 1;
                }
            }
            /// <summary>
            /// メンバ変数が正しいかチェックをする
            /// </summary>
            /// <returns>OK:true　NG:false</returns>
            private bool _CheckMemberValue()
            {
                // A layout needs at least one item and positive view and cell sizes on both axes.
                bool ret = false;
                if (!(m_totalThmCount <= 0 ||
                      m_viewRect.Height <= 0 ||
                      m_viewRect.Width <= 0 ||
                      m_gridSize.Height <= 0 ||
                      m_gridSize.Width <= 0))
                {
                    ret = true;
                }
                return ret;
            }
            #endregion
        }
        #endregion

        #region Inner class method NormalViewStateWk
        /// <summary>
        /// Plain row-major grid without dividers; queries for dividers return their empty defaults.
        /// </summary>
        private class NormalViewStateWk : ViewStateWk, IViewStateWk, IDisposable
        {
            #region メンバ変数
            /// <summary>解放処理中</summary>
            private bool m_isDispose;
            /// <summary>計算や変換が出位⑨かどうか</summary>
            private bool m_isCalculate;
            #endregion

            #region コンストラクタ/デストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="totalThmCount">全サムネイル数</param>
            /// <param name="viewRect">描画エリアのRect情報</param>
            /// <param name="gridSize">描画グリッドサイズ情報</param>
            /// <param name="maxColumnCount">最大並び数</param>
            public NormalViewStateWk(int totalThmCount, Rect viewRect, Size gridSize, int maxColumnCount)
                : base(ViewType.Normal, totalThmCount, viewRect, gridSize, maxColumnCount)
            {
                // Mirrors the base check; this type adds no further conditions.
                this.m_isCalculate = this._CheckMemberValue();
            }
            /// <summary>
            /// デストラクタ
            /// </summary>
            ~NormalViewStateWk()
            {
                Dispose();
            }
            #endregion

            #region プロパティ
            /// <summary>計算や変換が出位⑨かどうか</summary>
            public new bool IsCalculate
            {
                get { return this.m_isCalculate; }
            }
            #endregion

            #region パブリック関数
            /// <summary>
            /// 解放処理
            /// </summary>
            public new void Dispose()
            {
                // Repeated calls return at once.
                if (m_isDispose)
                {
                    return;
                }
                m_isDispose = true;

                base.Dispose();
                GC.SuppressFinalize(this);
            }
            /// <summary>
            /// 総描画可能領域の高さを求める
            /// </summary>
            /// <param name="height">高さ</param>
            public void GetTotalHeight(out double height)
            {
                // Rows are the item count divided by the columns, rounded up; 10 items in 4
                // columns make 3 rows, 450 pixels with 150-pixel cells.
                height = 0;
                if (!IsCalculate)
                {
                    return;
                }
                int totalThmCount = TotalThumbCount;
                int gridColumnCount = GridColumnCount;
                Size gridSize = GridSize;
                int gridRawCount = totalThmCount / gridColumnCount;
                if (totalThmCount % gridColumnCount != 0)
                {
                    gridRawCount++;
                }
                height = gridRawCount * gridSize.Height;
            }
            /// <summary>
            /// viewObjTypeで指定されたオブジェクトを作製する
            /// </summary>
            /// <param name="viewObjType">オブジェクトタイプ</param>
            /// <param name="startIndex">作製するオブジェクトの開始インデックス</param>
            /// <param name="endIndex">作製するオブジェクトの終了インデックス</param>
            public void GetIndexRange(ViewObjType viewObjType, out int startIndex, out int endIndex)
            {
                GetIndexRange(viewObjType,out startIndex, out endIndex, Rect.Empty);
            }

            /// <summary>
            /// 指定されたviewObjTypeオブジェクトの指定rectの範囲以内の一番開始と終了のインデックスを求める
            /// </summary>
            /// <param name="viewObjType">求めるオブジェクトのタイプ</param>
            /// <param name="startIndex">矩形内の最初のインデックス</param>
            /// <param name="endIndex">矩形内の最後のインデックス</param>
            /// <param name="rect">限定矩形 Empty:描画エリアで計算</param>
            public void GetIndexRange(ViewObjType viewObjType, out int startIndex, out int endIndex, Rect rect)
            {
                // Int32.MinValue for both ends means nothing to show.
                startIndex = Int32.MinValue;
                endIndex = Int32.MinValue;
                if (!IsCalculate)
                {
                    return;
                }
                if ((viewObjType & ViewObjType.Thumbnail) == 0)
                {
                    return;
                }
                #region 本処理
                Rect viewRect;
                // Rect.Empty selects the snapshot's own view.
                if (rect == Rect.Empty)
                {
                    viewRect = ViewRect;
                }
                else
                {
                    viewRect = rect;
                }
                Size gridSize = GridSize;
                int gridColumnCount = GridColumnCount;
                int totalCount = TotalThumbCount;
                int restrictionIndex;
                //一番最初のインデックス
                restrictionIndex = 0; 
                // A top above 0 starts at row 0.
                if (viewRect.Top > 0)
                {
                    restrictionIndex = (int)(viewRect.Top / gridSize.Height);

                }
                // The start is the first item of the row containing the top; with a top of 320,
                // 150-pixel cells and 4 columns that is row 2, item 8.
                startIndex = restrictionIndex * gridColumnCount;
                //一番最後のインデックス
                restrictionIndex = (int)(viewRect.Bottom / gridSize.Height);
                // A bottom that falls inside a row includes that row; a bottom of 720 is 4.8 rows,
                // so 5.
                if ((viewRect.Bottom % gridSize.Height) != 0)
                {
                    restrictionIndex++;
                }
                // The end is the last item of that row, clipped to the last item; with 30 items
                // this gives 5 * 4 - 1 = 19.
                endIndex = Math.Min(restrictionIndex * gridColumnCount, totalCount) - 1;
                #endregion
            }
            /// <summary>
            /// 指定されたviewObjTypeオブジェクトの描画位置を求める
            /// </summary>
            /// <param name="viewObjType">求めるオブジェクトのタイプ</param>
            /// <param name="index">検索するインデックス</param>
            /// <param name="point">描画位置、意味がなければPoint(0.0,0.0)</param>
            public void GetPosition(ViewObjType viewObjType, int index, out Point point)
            {
                //描画エリアの左上を原点とした初期状態の位置を求める
                point = new Point(0.0, 0.0);
                // Invalid snapshots, divider queries and out-of-range indices all give (0, 0), the
                // same as item 0.
                if (!IsCalculate)
                {
                    return;
                }
                if ((viewObjType & ViewObjType.Thumbnail) == 0)
                {
                    return;
                }
                #region 本処理
                //gridSize.Widthが入ってくる想定なので、描画される順番に配置
                Size gridSize = GridSize;
                int gridColumnCount = GridColumnCount;
                int totalCount = TotalThumbCount;

                if (index < 0 || index >= totalCount)
                {
                    return;
                }

                int restrictionIndex = 0;
                int otherIndex = 0;
                if (index > 0)
                {
                    // Index 9 in 4 columns is row 2, column 1, so with 120x150 cells it sits at
                    // (120, 300).
                    restrictionIndex = index / gridColumnCount;
                    otherIndex = index % gridColumnCount;
                }
                point.Y = restrictionIndex * gridSize.Height;
                point.X = otherIndex * gridSize.Width;
                #endregion
            }
            /// <summary>
            /// 指定位置にあるviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="point">取得する位置</param>
            /// <param name="viewObjType">オブジェクトタイプ</param>
            /// <param name="index">配列インデックス</param>
            public void GetIndex(Point point, out ViewObjType viewObjType, out int index)
            {
                // Int32.MinValue with type Non means no object.
                viewObjType = ViewObjType.Non;
                index = Int32.MinValue;
                if (!IsCalculate)
                {
                    return;
                }

                //gridSize.Widthが入ってくる想定なので、描画される順番に配置
                Size gridSize = GridSize;
                int gridColumnCount = GridColumnCount;
                int totalCount = TotalThumbCount;


                #region サムネイルのみ処理
                //セル毎の描画しか存在していないので、ViewObjType.Thumbnail
                viewObjType = ViewObjType.Thumbnail;
                // The row comes from Y and the column from X; (250, 320) with 120x150 cells and 4
                // columns gives 2 * 4 + 2 = 10.
                index = (int)(point.Y / gridSize.Height) * gridColumnCount;
                if (point.X > 0)
                {
                    index += (int)(point.X / gridSize.Width);
                }
                // A cell past the last item is reported as no object.
                if (index >= totalCount)
                {
                    index = Int32.MinValue;
                }
                #endregion
            }
            /// <summary>
            /// 描画エリアの先頭位置にある管理中のviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="viewObjType">オブジェクトタイプ</param>
            /// <param name="index">配列インデックス</param>
            public void GetAnchorIndex(out ViewObjType viewObjType, out int index)
            {
                // The anchor is whatever sits at the left end of the top edge.
                viewObjType = ViewObjType.Non;
                index = Int32.MinValue;
                if (!IsCalculate)
                {
                    return;
                }
                #region 本処理
                Rect viewRect = ViewRect;
                ViewObjType setViewObjType;
                int setIndex;
                GetIndex(new Point(0.0, viewRect.Top), out setViewObjType, out setIndex);
                viewObjType = setViewObjType;
                index = setIndex;
                #endregion
            }
            /// <summary>
            /// 描画エリアの先頭位置にある管理中のviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="viewObjType">求めるオブジェクトのタイプ</param>
            /// <param name="topIndex">一番先頭のインデックス</param>
            public void GetTopIndex(ViewObjType viewObjType, out int topIndex)
            {
                // Only thumbnails have a top index in this layout.
                topIndex = Int32.MinValue;
                if (!IsCalculate)
                {
                    return;
                }
                if ((viewObjType & ViewObjType.Thumbnail) == 0)
                {
                    return;
                }
                #region 本処理
                Rect viewRect = ViewRect;
                Size gridSize = GridSize;
                int gridColumnCount = GridColumnCount;
                int restrictionIndex = 0;
                if (viewRect.Top > 0)
                {
                    restrictionIndex = (int)(viewRect.Top / gridSize.Height);
                }
                // The first item of the row containing the top, without checking the item count.
                topIndex = restrictionIndex * gridColumnCount;
                #endregion
            }
            /// <summary>
            /// 指定位置がで被っているviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="viewObjType">オブジェクトタイプ</param>
            /// <param name="selectRect">選択矩形</param>
            /// <param name="objRect">オブジェクト矩形</param>
            /// <param name="indexList">配列インデックスリスト</param>
            public void GetSelectIndexList(ViewObjType viewObjType, Rect selectRect, Rect objRect, out List<int> indexList)
            {
                // An empty list means no hit.
                indexList = new List<int>();
                if (!IsCalculate)
                {
                    return;
                }
                if ((viewObjType & ViewObjType.Thumbnail) == 0)
                {
                    return;
                }
                #region 本処理
                //gridSize.Widthが入ってくる想定なので、描画される順番に配置
                Size gridSize = GridSize;
                int gridColumnCount = GridColumnCount;
                int totalCount = TotalThumbCount;
                // With fewer items than columns only the used columns can be hit.
                if (gridColumnCount > totalCount)
                {
                    gridColumnCount = totalCount;
                }
                int findStartColumn;
                int findEndColumn;
                if (selectRect.Left <= 0)
                {
                    findStartColumn = 0;
                }
                else
                {
                    findStartColumn = (int)(selectRect.Left / gridSize.Width);
                }
                // A selection starting right of the image area in its cell skips that column; with
                // 120-pixel cells and an image from 10 to 110, a left edge of 355 lies past 240 +
                // 110, so the scan starts at column 3.
                if ((selectRect.Left > (gridSize.Width * findStartColumn) + objRect.Right))
                {
                    findStartColumn++;
                }
                // Starting past the last column means no hit.
                if (findStartColumn >= gridColumnCount)
                {
                    return;
                }
                if (selectRect.Right <= 0)
                {
                    findEndColumn = 0;
                }
                else
                {
                    findEndColumn = (int)(selectRect.Right / gridSize.Width);
                }
                // A selection ending left of the image area in its cell drops that column.
                if ((selectRect.Right < (gridSize.Width * findEndColumn) + objRect.Left))
                {
                    findEndColumn--;
                }
                if (findEndColumn >= gridColumnCount)
                {
                    findEndColumn = gridColumnCount - 1;
                }
                // No column is covered.
                if (findStartColumn > findEndColumn)
                {
                    return;
                }
                int findStartRaw;
                int findEndRaw;
                if (selectRect.Top <= 0)
                {
                    findStartRaw = 0;
                }
                else
                {
                    findStartRaw = (int)(selectRect.Top / gridSize.Height);
                }
                // Rows use the same image-area rule vertically.
                if ((selectRect.Top > (gridSize.Height * findStartRaw) + objRect.Bottom))
                {
                    findStartRaw++;
                }
                
                if (selectRect.Bottom <= 0)
                {
                    findEndRaw = 0;
                }
                else
                {
                    findEndRaw = (int)(selectRect.Bottom / gridSize.Height);
                }
                if ((selectRect.Bottom < (gridSize.Height * findEndRaw) + objRect.Top))
                {
                    findEndRaw--;
                }
                // No row is covered.
                if (findStartRaw > findEndRaw)
                {
                    return;
                }

                for (int raw = findStartRaw; raw <= findEndRaw; raw++)
                {
                    for (int column = findStartColumn; column <= findEndColumn; column++)
                    {
                        // Indices are row-major; once one passes the last item every later one
                        // does too, so the scan ends.
                        int index = gridColumnCount * raw + column;
                        if (index >= totalCount)
                        {
                            return;
                        }
                        indexList.Add(index);
                    }
                }
                #endregion
            }
            /// <summary>
            /// 指定されたviewObjTypeオブジェクトの指定rectの上または下にある一番近いインデックスを求める
            /// </summary>
            /// <param name="viewObjType">求めるオブジェクトのタイプ</param>
            /// <param name="index">開始インデックス</param>
            /// <param name="baseIndex">基準インデックス</param>
            /// <param name="isUp">開始インデックスから上にさかのぼるか</param>
            /// <param name="nextRowIndex">上下のインデックス</param>
            public void GetNextRowIndex(ViewObjType viewObjType, int index, int baseIndex, bool isUp, out int nextRowIndex)
            {
                // Int32.MinValue means there is no row in that direction.
                nextRowIndex = Int32.MinValue;
                if (!IsCalculate)
                {
                    return;
                }
                if ((viewObjType & ViewObjType.Thumbnail) == 0)
                {
                    return;
                }
                #region 本処理
                int gridColumnCount = GridColumnCount;
                int totalCount = TotalThumbCount;
                #region ローカルにてIndexとColmunを算出
                int restrictionIndex;
                int otherIndex;
                // The row comes from index and the column from baseIndex, so the caller decides
                // which column is kept.
                restrictionIndex = index / gridColumnCount;
                otherIndex = baseIndex % gridColumnCount;
                #endregion
                #region 移動したインデックスを計算
                if (isUp)
                {
                    // Going up from row 0 gives no result.
                    restrictionIndex--;
                    if (restrictionIndex < 0)
                    {
                        return;
                    }
                    nextRowIndex = restrictionIndex * gridColumnCount + otherIndex;
                }
                else
                {
                    restrictionIndex++;
                    int lastRestriction;
                    // lastRestriction is the last row; 10 items in 4 columns give (10 - 1) / 4 =
                    // 2.
                    if (totalCount-1 <= 0)
                    {
                        lastRestriction = 0;
                    }
                    else
                    {
                        lastRestriction = (totalCount - 1)/gridColumnCount;
                    }

                    if (restrictionIndex > lastRestriction)
                    {
                        return;
                    }
                    nextRowIndex = restrictionIndex * gridColumnCount + otherIndex;
                    // The last row can be short, so a column past its end falls back to the last
                    // item.
                    if (nextRowIndex >= totalCount) 
                    {
                        nextRowIndex = totalCount - 1; //最後の行だった時は最後のインデックスにさせる
                    }
                    
                }
                #endregion
                #endregion
            }
            #endregion

            #region プライベート関数
            /// <summary>
            /// メンバ変数が正しいかチェックをする
            /// </summary>
            /// <returns>OK:true　NG:false</returns>
            private bool _CheckMemberValue()
            {
                // No checks are added to the base ones.
                bool ret = false;
                if (base.IsCalculate)
                {
                    //追加項目なし
                    ret = true;
                }
                return ret;
            }
            #endregion
        }
        #endregion

        #region Inner class method PartitionViewStateWk
        /// <summary>
        /// 仕切りを使用した描画状態の保持クラス
        /// </summary>
        private class PartitionViewStateWk : ViewStateWk, IViewStateWk, IDisposable
        {
            #region メンバ変数
            /// <summary>解放処理中</summary>
            private bool m_isDispose;

            /// <summary>仕切り情報リスト</summary>
            private List<ViewPartitionGroupWk> m_partitionGrpWkList;
            /// <summary>描画用仕切りコントロールのサイズ</summary>
            private Size m_partitionSize;
            /// <summary>計算や変換が出位⑨かどうか</summary>
            private bool m_isCalculate;
            #endregion

            #region コンストラクタ/デストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="totalThmCount">全サムネイル数</param>
            /// <param name="partitionGrpWkList">仕切り情報リスト</param>
            /// <param name="viewRect">描画エリアのRect情報</param>
            /// <param name="gridSize">描画グリッドサイズ情報</param>
            /// <param name="partitionSize">仕切りのサイズ</param>
            /// <param name="maxColumnCount">最大並び数</param>
            public PartitionViewStateWk(int totalThmCount, List<ViewPartitionGroupWk> partitionGrpWkList,
                                        Rect viewRect, Size gridSize, Size partitionSize, int maxColumnCount)
                : base(ViewType.Partition, totalThmCount, viewRect, gridSize, maxColumnCount)
            {
                // The groups are copied, so each snapshot has its own height caches and later
                // edits to the controller's groups do not change an existing snapshot.
                this.m_partitionGrpWkList = new List<ViewPartitionGroupWk>(partitionGrpWkList.Count);
                for (int index = 0; index < partitionGrpWkList.Count; index++)
                {
                    ViewPartitionGroupWk partitionGrpWk = new ViewPartitionGroupWk(partitionGrpWkList[index].PartitionName, partitionGrpWkList[index].ItemCount);
                    this.m_partitionGrpWkList.Add(partitionGrpWk);
                }
                this.m_partitionSize = partitionSize;
                // Also requires at least one group and a measured divider height.
                this.m_isCalculate = _CheckMemberValue();
            }
            /// <summary>
            /// デストラクタ
            /// </summary>
            ~PartitionViewStateWk()
            {
                Dispose();
            }
            #endregion

            #region プロパティ
            /// <summary>計算や変換が出位⑨かどうか</summary>
            public new bool IsCalculate
            {
                get { return this.m_isCalculate; }
            }
            /// <summary>描画用仕切りコントロールのサイズ</summary>
            public Size PartitionSize
            {
                get { return this.m_partitionSize; }
            }
            #endregion

            #region パブリック関数
            /// <summary>
            /// 解放処理
            /// </summary>
            public new void Dispose()
            {
                // The group copies are released along with the base flag.
                if (m_isDispose)
                {
                    return;
                }
                m_isDispose = true;

                if (m_partitionGrpWkList != null)
                {
                    m_partitionGrpWkList.Clear();
                    m_partitionGrpWkList = null;
                }
                base.Dispose();
                GC.SuppressFinalize(this);
            }
            /// <summary>
            /// 総描画可能領域の高さを求める
            /// </summary>
            /// <param name="height">高さ</param>
            public void GetTotalHeight(out double height)
            {
                // Invalid snapshots report 0.
                height = 0;
                if (!IsCalculate)
                {
                    return;
                }
                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = GridSize;
                Size partitionSize = m_partitionSize;
                int gridColumnCount = GridColumnCount;

                // Each group adds its divider plus its rows; groups of 5 and 3 in 4 columns with a
                // 30-pixel divider and 150-pixel cells give 330 + 180 = 510.
                for (int index = 0; index < partitionGrpWkList.Count; index++)
                {
                    double partitionHeight;
                    partitionGrpWkList[index].GetHeight(partitionSize.Height, gridSize.Height, gridColumnCount, out partitionHeight);
                    height = height + partitionHeight;
                }
            }
            /// <summary>
            /// viewObjTypeで指定されたオブジェクトを作製する
            /// </summary>
            /// <param name="viewObjType">オブジェクトタイプ</param>
            /// <param name="startIndex">作製するオブジェクトの開始インデックス</param>
            /// <param name="endIndex">作製するオブジェクトの終了インデックス</param>
            public void GetIndexRange(ViewObjType viewObjType, out int startIndex, out int endIndex)
            {
                // Rect.Empty selects the snapshot's own view.
                GetIndexRange(viewObjType, out startIndex, out endIndex, Rect.Empty);
            }
            /// <summary>
            /// 指定されたviewObjTypeオブジェクトの指定rectの範囲以内の一番開始と終了のインデックスを求める
            /// </summary>
            /// <param name="viewObjType">求めるオブジェクトのタイプ</param>
            /// <param name="startIndex">矩形内の最初のインデックス</param>
            /// <param name="endIndex">矩形内の最後のインデックス</param>
            /// <param name="rect">限定矩形 Empty:描画エリアで計算</param>
            public void GetIndexRange(ViewObjType viewObjType, out int startIndex, out int endIndex, Rect rect)
            {
                // Int32.MinValue for both ends means nothing to show.
                startIndex = Int32.MinValue;
                endIndex = Int32.MinValue;

                //<<PARTITIONTYPE >>//
                if ((viewObjType & ViewObjType.Partition) != 0)
                {
                    this._GetIndexRange4Partition(out startIndex, out endIndex, rect);
                }
                else if ((viewObjType & ViewObjType.Thumbnail) != 0)
                {
                    this._GetIndexRange4Thumb(out startIndex, out endIndex, rect);
                }
            }
            /// <summary>
            /// 指定されたviewObjTypeオブジェクトの描画位置を求める
            /// </summary>
            /// <param name="viewObjType">求めるオブジェクトのタイプ</param>
            /// <param name="index">検索するインデックス</param>
            /// <param name="point">描画位置、意味がなければPoint(0.0,0.0)</param>
            public void GetPosition(ViewObjType viewObjType, int index, out Point point)
            {
                //描画エリアの左上を原点とした初期状態の位置を求める
                point = new Point(0.0, 0.0);
                // The groups are walked with running totals of height and item count until the
                // group that holds the wanted object is reached.
                if (!base.IsCalculate)
                {
                    return;
                }
                #region 本処理
                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = this.GridSize;
                Size partitionSize = m_partitionSize;
                int gridColumnCount = GridColumnCount;

                double partitionTotalHeight = 0;
                int passItemCount = 0;

                for (int tmpIndex = 0; tmpIndex < partitionGrpWkList.Count; tmpIndex++)
                {
                    bool isCalc = false;
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[tmpIndex];

                    //<<PARTITIONTYPE >>//
                    if (((viewObjType & ViewObjType.Thumbnail) != 0 && index < passItemCount + partitionGrpWk.ItemCount) ||
                        ((viewObjType & ViewObjType.Partition) != 0 && index == tmpIndex))
                    {
                        isCalc = true;
                    }

                    if (!isCalc)
                    {
                        // A skipped group adds its whole height, and for thumbnails its items too.
                        double partitionHeight;
                        partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, gridColumnCount, out partitionHeight);
                        partitionTotalHeight += partitionHeight;
                        //<<PARTITIONTYPE >>//
                        if ((viewObjType & ViewObjType.Thumbnail) != 0)
                        {
                            passItemCount += partitionGrpWk.ItemCount;
                        }
                        continue;
                    }

                    //<<PARTITIONTYPE >>//
                    if ((viewObjType & ViewObjType.Partition) != 0)
                    {
                        // A divider sits at the top of its group.
                        point.Y = partitionTotalHeight;
                        return;
                    }

                    // Items start below their group's divider; index 6 with groups of 5 and 3, 4
                    // columns, a 30-pixel divider and 120x150 cells lands in group 1 at (120, 330
                    // + 30 + 0).
                    partitionTotalHeight += partitionSize.Height;
                    int resultIndex = index - passItemCount;
                    point.Y = partitionTotalHeight + (resultIndex / gridColumnCount) * gridSize.Height;
                    point.X = (resultIndex % gridColumnCount) * gridSize.Width;
                    return;
                }
                #endregion
            }
            /// <summary>
            /// 指定位置にあるviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="point">取得する位置</param>
            /// <param name="viewObjType">オブジェクトタイプ</param>
            /// <param name="index">配列インデックス</param>
            public void GetIndex(Point point, out ViewObjType viewObjType, out int index)
            {
                // Int32.MinValue with type Non means nothing there.
                viewObjType = ViewObjType.Non;
                index = Int32.MinValue;
                if (!IsCalculate)
                {
                    return;
                }

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = GridSize;
                Size partitionSize = m_partitionSize;
                int gridColumnCount = GridColumnCount;

                int passItemCount = 0;
                double partitionTotalHeight = 0.0;

                for (int tmpIndex = 0; tmpIndex < partitionGrpWkList.Count; tmpIndex++)
                {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[tmpIndex];

                    double partitionHeight;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, gridColumnCount, out partitionHeight);

                    // Groups that end above the point are passed, adding their heights and item
                    // counts.
                    if (point.Y >= partitionTotalHeight + partitionHeight)
                    {
                        partitionTotalHeight += partitionHeight;
                        passItemCount += partitionGrpWk.ItemCount;
                        continue;
                    }

                    double partitionEndPosY = partitionTotalHeight + partitionSize.Height;
                    // A point inside a group's divider band is that divider; with a group starting
                    // at 330, y = 340 hits divider 1.
                    if (point.Y <= partitionEndPosY)
                    {
                        viewObjType = ViewObjType.Partition;
                        index = tmpIndex;
                        return;
                    }
                    else
                    {
                        int resultIndex = 0;
                        // Below the divider the row and column give an index inside the group; y =
                        // 400 and x = 250 in the example give row 0, column 2, so item 5 + 2 = 7.
                        int resultIndex2 = (int)((point.Y - partitionEndPosY) / gridSize.Height);
                        resultIndex += resultIndex2 * gridColumnCount;
                        resultIndex += (int)(point.X / gridSize.Width);
                        if (resultIndex > partitionGrpWk.ItemCount)
                        {
                            return;
                        }
                        // The result is numbered across all groups.
                        viewObjType = ViewObjType.Thumbnail;
                        index = passItemCount + resultIndex;
                        return;
                    }
                }
            }
            /// <summary>
            /// 描画エリアの先頭位置にある管理中のviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="viewObjType">オブジェクトタイプ</param>
            /// <param name="index">配列インデックス</param>
            public void GetAnchorIndex(out ViewObjType viewObjType, out int index)
            {
                // The anchor may turn out to be a divider.
                viewObjType = ViewObjType.Non;
                index = Int32.MinValue;
                if (!IsCalculate)
                {
                    return;
                }
                #region 本処理
                Rect viewRect = ViewRect;
                ViewObjType setViewObjType;
                int setIndex;
                GetIndex(new Point(0.0, viewRect.Top), out setViewObjType, out setIndex);
                viewObjType = setViewObjType;
                index = setIndex;
                #endregion
            }
            /// <summary>
            /// 描画エリアの先頭位置にある管理中のviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="viewObjType">求めるオブジェクトのタイプ</param>
            /// <param name="topIndex">一番先頭のインデックス</param>
            public void GetTopIndex(ViewObjType viewObjType, out int topIndex)
            {
                // Dividers and thumbnails use separate top searches.
                topIndex = Int32.MinValue;
                //<<PARTITIONTYPE >>//
                if ((viewObjType & ViewObjType.Partition) != 0)
                {
                    this._GetTopIndex4Partition(out topIndex);
                }
                else if ((viewObjType & ViewObjType.Thumbnail) != 0)
                {
                    this._GetTopIndex4Thumb(out topIndex);
                }
            }
            /// <summary>
            /// 指定位置がで被っているviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="viewObjType">求めるオブジェクトのタイプ</param>
            /// <param name="selectRect">選択矩形</param>
            /// <param name="objRect">オブジェクト矩形</param>
            /// <param name="indexList">配列インデックスリスト</param>
            public void GetSelectIndexList(ViewObjType viewObjType, Rect selectRect, Rect objRect, out List<int> indexList)
            {
                // An empty list means no hit.
                indexList = new List<int>();
                if (!IsCalculate)
                {
                    return;
                }
                if ((viewObjType & ViewObjType.Thumbnail) == 0)
                {
                    return;
                }
                #region 本処理
                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size partitionSize = m_partitionSize;
                Size gridSize = GridSize;
                int gridColumnCount = GridColumnCount;

                int findStartColumn;
                int findEndColumn;

                // Columns follow the same image-area rules as in the plain grid.
                if (selectRect.Left <= 0)
                {
                    findStartColumn = 0;
                }
                else
                {
                    findStartColumn = (int)(selectRect.Left / gridSize.Width);
                }
                if ((selectRect.Left > (gridSize.Width * findStartColumn) + objRect.Right))
                {
                    findStartColumn++;
                }
                if (findStartColumn >= gridColumnCount)
                {
                    return;
                }

                if (selectRect.Right <= 0)
                {
                    findEndColumn = 0;
                }
                else
                {
                    findEndColumn = (int)(selectRect.Right / gridSize.Width);
                }
                if ((selectRect.Right < (gridSize.Width * findEndColumn) + objRect.Left))
                {
                    findEndColumn--;
                }
                if (findEndColumn >= gridColumnCount)
                {
                    findEndColumn = gridColumnCount - 1;
                }
                if (findStartColumn > findEndColumn)
                {
                    return;
                }

                // Rows are scanned group by group, each relative to the first item row under its
                // divider.
                int passItemCount = 0;
                double partitionTotalHeight = 0.0;
                for (int tmpIndex = 0; tmpIndex < partitionGrpWkList.Count; tmpIndex++)
                {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[tmpIndex];

                    double partitionHeight;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, gridColumnCount, out partitionHeight);


                    // Groups that end above the selection are skipped.
                    if (selectRect.Top >= partitionTotalHeight + partitionHeight)
                    {
                        partitionTotalHeight += partitionHeight;
                        passItemCount += partitionGrpWk.ItemCount;
                        continue;
                    }

                    int findStartRaw;
                    int findEndRaw;
                    double partitionStartPos = partitionTotalHeight + partitionSize.Height;
                    // A selection starting inside the divider band starts at the group's first
                    // row.
                    double findStartHeight = selectRect.Top - partitionStartPos;
                    if (findStartHeight < 0.0)
                    {
                        findStartHeight = 0.0;
                    }
                    double findEndHeight = selectRect.Bottom - partitionStartPos;
                    // A selection ending within this group's divider band covers no item rows, and
                    // no later group can be reached, so the scan ends.
                    if (findEndHeight <= 0.0)
                    {
                        return;
                    }
                    // The end is limited to the group's height.
                    if (findEndHeight > partitionHeight)
                    {
                        findEndHeight = partitionHeight;
                    }

                    if (findStartHeight <= 0.0)
                    {
                        findStartRaw = 0;
                    }
                    else
                    {
                        findStartRaw = (int)(findStartHeight / gridSize.Height);
                    }
                    if ((findStartHeight > (gridSize.Height * findStartRaw) + objRect.Bottom))
                    {
                        findStartRaw++;
                    }

                    if (findEndHeight <= 0.0)
                    {
                        findEndRaw = 0;
                    }
                    else
                    {
                        findEndRaw = (int)(findEndHeight / gridSize.Height);
                    }
                    if ((findEndHeight < (gridSize.Height * findEndRaw) + objRect.Top))
                    {
                        findEndRaw--;
                    }

                    if (findStartRaw > findEndRaw)
                    {
                        return;
                    }

                    bool isBreak = false;
                    for (int raw = findStartRaw; raw <= findEndRaw; raw++)
                    {
                        for (int column = findStartColumn; column <= findEndColumn; column++)
                        {
                            int index = gridColumnCount * raw + column;
                            // Passing the group's item count ends this group's scan; isBreak
                            // leaves both loops.
                            if (index >= partitionGrpWk.ItemCount)
                            {
                                isBreak = true;
                                break;
                            }
                            // Indices are converted to overall numbering by adding the items of
                            // earlier groups.
                            indexList.Add(passItemCount + index);
                        }
                        if (isBreak)
                        {
                            break;
                        }
                    }
                    // The scan goes on with the next group; a group wholly below the selection
                    // ends it through the end-height check.
                    partitionTotalHeight += partitionHeight;
                    passItemCount += partitionGrpWk.ItemCount;
                }
                #endregion
            }
            /// <summary>
            /// 指定されたviewObjTypeオブジェクトの指定rectの上または下にある一番近いインデックスを求める
            /// </summary>
            /// <param name="viewObjType">求めるオブジェクトのタイプ</param>
            /// <param name="index">開始インデックス</param>
            /// <param name="baseIndex">基準インデックス</param>
            /// <param name="isUp">開始インデックスから上にさかのぼるか</param>
            /// <param name="nextRowIndex">上下のインデックス</param>
            public void GetNextRowIndex(ViewObjType viewObjType, int index, int baseIndex, bool isUp, out int nextRowIndex)
            {
                // Int32.MinValue means no row was found.
                nextRowIndex = Int32.MinValue;
            }
            #endregion

            #region プライベート関数
            /// <summary>
            /// メンバ変数が正しいかチェックをする
            /// </summary>
            /// <returns>OK:true　NG:false</returns>
            private bool _CheckMemberValue()
            {
                // A grouped layout also needs at least one group and a measured divider.
                bool ret = false;
                if (base.IsCalculate &&
                    m_partitionGrpWkList.Count > 0 &&
                    !(m_partitionSize.Height <= 0))
                {
                    ret = true;
                }
                return ret;
            }
            /// <summary>
            /// Partitionの時の、viewObjTypeオブジェクトの指定rectの範囲以内の一番開始と終了のインデックスを求める
            /// </summary>
            /// <param name="startIndex">矩形内の最初のインデックス</param>
            /// <param name="endIndex">矩形内の最後のインデックス</param>
            /// <param name="rect">限定矩形 Empty:描画エリアで計算</param>
            private void _GetIndexRange4Partition(out int startIndex, out int endIndex, Rect rect)
            {
                // Int32.MinValue for both ends means no divider in view.
                startIndex = Int32.MinValue;
                endIndex = Int32.MinValue;
                if (!IsCalculate)
                {
                    return;
                }
                #region ViewObjType.Partition処理
                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = this.GridSize;
                Size partitionSize = m_partitionSize;
                int gridColumnCount = GridColumnCount;

                Rect viewRect;
                if (rect == Rect.Empty)
                {
                    viewRect = ViewRect;
                }
                else
                {
                    viewRect = rect;
                }

                double partitionTotalHeight = 0.0;
                for (int tmpIndex = 0; tmpIndex < partitionGrpWkList.Count; tmpIndex++)
                {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[tmpIndex];
                    double partitionHeight;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, gridColumnCount, out partitionHeight);

                    //開始条件
                    if (viewRect.Top >= partitionTotalHeight + partitionSize.Height)
                    {
                        partitionTotalHeight += partitionHeight;
                        continue;
                    }
                    //終了条件
                    if (viewRect.Bottom <= partitionTotalHeight)
                    {
                        return;
                    }
                    if (startIndex == Int32.MinValue)
                    {
                        startIndex = tmpIndex;
                    }
                    // Every divider between these bounds is in view; with the view at 300 to 700
                    // and groups at 0, 330 and 510, dividers 1 and 2 are in view.
                    endIndex = tmpIndex;
                    partitionTotalHeight += partitionHeight;
                }
                #endregion
            }
            /// <summary>
            /// Thumbnailの時の、viewObjTypeオブジェクトの指定rectの範囲以内の一番開始と終了のインデックスを求める
            /// </summary>
            /// <param name="startIndex">矩形内の最初のインデックス</param>
            /// <param name="endIndex">矩形内の最後のインデックス</param>
            /// <param name="rect">限定矩形 Empty:描画エリアで計算</param>
            private void _GetIndexRange4Thumb(out int startIndex, out int endIndex, Rect rect)
            {
                // Int32.MinValue for both ends means no thumbnail in view.
                startIndex = Int32.MinValue;
                endIndex = Int32.MinValue;
                if (!IsCalculate)
                {
                    return;
                }
                #region ViewObjType.Thumbnail処理

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = this.GridSize;
                Size partitionSize = m_partitionSize;
                int gridColumnCount = GridColumnCount;

                Rect viewRect;
                if (rect == Rect.Empty)
                {
                    viewRect = ViewRect;
                }
                else
                {
                    viewRect = rect;
                }

                #region 開始インデックスを求める
                int index = 0;
                int passItemCount = 0;
                double partitionTotalHeight = 0.0;
                for (; index < partitionGrpWkList.Count; index++)
                {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[index];
                    double partitionHeight;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, gridColumnCount, out partitionHeight);

                    //開始条件
                    if (viewRect.Top >= partitionTotalHeight + partitionHeight)
                    {
                        passItemCount+= partitionGrpWk.ItemCount;
                        partitionTotalHeight += partitionHeight;
                        continue;
                    }
                    //終了条件
                    if (viewRect.Bottom <= partitionTotalHeight + partitionSize.Height)
                    {
                        return;
                    }

                    int itemCount = 0;
                    double listStartPos = partitionTotalHeight + partitionSize.Height;
                    // A top inside a group's item area starts at the first item of that row; a top
                    // in the divider band starts at the group's first item.
                    if (viewRect.Top > listStartPos)
                    {
                        int resultIndex2 = (int)((viewRect.Top - listStartPos) / gridSize.Height);
                        itemCount = resultIndex2 * gridColumnCount;
                    }
                    startIndex = passItemCount + itemCount;
                    break;
                }
                if (startIndex == Int32.MinValue)
                {
                    return;
                }
                #endregion

                // The end search continues from the start group with the running counts.
                for (; index < partitionGrpWkList.Count; index++)
                {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[index];
                    double partitionHeight;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, gridColumnCount, out partitionHeight);

                    //開始条件
                    if (viewRect.Bottom > partitionTotalHeight + partitionHeight)
                    {
                        passItemCount += partitionGrpWk.ItemCount;
                        partitionTotalHeight += partitionHeight;
                        continue;
                    }
                    //終了条件
                    int itemCount = 0;
                    double listStartPos = partitionTotalHeight + partitionSize.Height;
                    // A bottom inside the divider band adds no items, so the end is the last item
                    // of the previous group.
                    if (viewRect.Bottom > listStartPos)
                    {
                        int restrictionIndex2 = (int)((viewRect.Bottom - listStartPos) / gridSize.Height);
                        // A partly covered row counts in full, limited to the group's items;
                        // groups of 5 and 3 in 4 columns with the view at 0 to 400 give rows up to
                        // 40 pixels into group 1, so 3 items, and the end is 7.
                        if (((viewRect.Bottom - listStartPos) % gridSize.Height) != 0)
                        {
                            restrictionIndex2++;
                        }
                        itemCount = Math.Min(restrictionIndex2 * gridColumnCount, partitionGrpWk.ItemCount);
                    }
                    passItemCount += itemCount;
                    break;
                }

                // When the walk runs out of groups the end is the last item overall.
                endIndex = passItemCount - 1;
                #endregion
            }
            /// <summary>
            /// Partitionの時の、先頭位置にある管理中のviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="topIndex">一番先頭のインデックス</param>
            private void _GetTopIndex4Partition(out int topIndex)
            {
                // Int32.MinValue means no divider in view.
                topIndex = Int32.MinValue;
                if (!IsCalculate)
                {
                    return;
                }
                #region ViewObjType.Partition処理
                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = this.GridSize;
                Size partitionSize = m_partitionSize;
                int gridColumnCount = GridColumnCount;
                Rect viewRect = ViewRect;

                double partitionTotalHeight = 0.0;
                for (int tmpIndex = 0; tmpIndex < partitionGrpWkList.Count; tmpIndex++)
                {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[tmpIndex];
                    double partitionHeight;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, gridColumnCount, out partitionHeight);

                    //開始条件
                    if (viewRect.Top >= partitionTotalHeight + partitionSize.Height)
                    {
                        partitionTotalHeight += partitionHeight;
                        continue;
                    }
                    //終了条件
                    if (viewRect.Bottom <= partitionTotalHeight)
                    {
                        return;
                    }
                    topIndex = tmpIndex;
                    return;
                }
                #endregion
            }
            /// <summary>
            /// Thumbnailの時の、先頭位置にある管理中のviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="topIndex">一番先頭のインデックス</param>
            private void _GetTopIndex4Thumb(out int topIndex)
            {
                // Int32.MinValue means no thumbnail in view.
                topIndex = Int32.MinValue;
                if (!IsCalculate)
                {
                    return;
                }
                #region ViewObjType.Thumbnail処理

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = this.GridSize;
                Size partitionSize = m_partitionSize;
                int gridColumnCount = GridColumnCount;
                Rect viewRect = ViewRect;

                int index = 0;
                int passItemCount = 0;
                double partitionTotalHeight = 0.0;
                for (; index < partitionGrpWkList.Count; index++)
                {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[index];
                    double partitionHeight;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, gridColumnCount, out partitionHeight);

                    //開始条件
                    if (viewRect.Top >= partitionTotalHeight + partitionHeight)
                    {
                        passItemCount += partitionGrpWk.ItemCount;
                        partitionTotalHeight += partitionHeight;
                        continue;
                    }
                    //終了条件
                    if (viewRect.Bottom <= partitionTotalHeight + partitionSize.Height)
                    {
                        return;
                    }

                    int resultIndex = 0;
                    double partitionListStartPos = partitionTotalHeight + partitionSize.Height;
                    // A top inside the item area gives the first item of that row; a top in the
                    // divider band gives the group's first item.
                    if (viewRect.Top > partitionListStartPos)
                    {
                        int resultIndex2 = (int)((viewRect.Top - partitionListStartPos) / gridSize.Height);
                        resultIndex = resultIndex2 * gridColumnCount;
                    }
                    topIndex = passItemCount + resultIndex;
                    break;
                }
                #endregion
            }
            #endregion
        }
        #endregion 

        #region Interface method IViewObjectWk
        #region Inner class method ViewObjectWk
        /// <summary>
        /// IViewObjectWkの実装クラス
        /// </summary>
        private class ViewObjectWk
        {
            #region メンバ変数
            /// <summary>
            /// Base for every element on the virtual canvas: it owns one control placed at canvas
            /// (0, 0) and moves it only through its TranslateTransform, with FirstPos and GoalPos
            /// as the start and end of a move.
            /// </summary>
            private bool m_isDispose;
            /// <summary>コントロールが親を持てるようにしているのが必要</summary>
            private Canvas m_parentCanvas;
            /// <summary>作成したコントロールのインスタンス</summary>
            private FrameworkElement m_frameWkElement;

            /// <summary>コントロールの作成フラグ</summary>
            private bool m_isCreateCtrl;
            /// <summary>描画オブジェクトの表示タイプ</summary>
            private ViewObjType m_viewObjType;
            /// <summary>インデックス</summary>
            private int m_index = System.Int32.MinValue;
            /// <summary>初期位置</summary>
            private Point m_firstPos = new Point(0, 0);
            /// <summary>移動位置</summary>
            private Point m_goalPos = new Point(0, 0);
            /// <summary>移動制御ワーク</summary>
            private MoveCtrlWk m_moveCtrlWk;
            /// <summary>削除時用のアニメーションを保持</summary>
            private Storyboard m_removeSb;
            /// <summary>削除アニメーションの終了後に実行されるメソッドのデリゲート</summary>
            private EventHandler m_removeCompleted;
            #endregion

            #region コンストラクタ/デストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            protected internal ViewObjectWk(ViewObjType viewObjType)
            {
                // Only the type is fixed at construction; the control is created later by
                // CreateCtrl.
                m_viewObjType = viewObjType;
            }
            /// <summary>
            /// 解放処理
            /// </summary>
            protected internal void Dispose()
            {
                // Calls through the interfaces reach the derived public Dispose, Reset and
                // DestroyCtrl, which hide these; this one resets and then removes the control.
                if (m_isDispose)
                {
                    return;
                }
                m_isDispose = true;
                Reset();
                DestroyCtrl();
            }
            #endregion

            #region プロパティ
            /// <summary>コントロールのインスタンス</summary>
            public FrameworkElement CtrlInstance
            {
                get { return m_frameWkElement; }
            }
            /// <summary>描画オブジェクトの表示タイプ</summary>
            public ViewObjType viewObjType
            {
                get { return m_viewObjType; }
            }
            /// <summary>インデックスの参照と変更</summary>
            public int Index
            {
                get { return m_index; }
                set { m_index = value; }
            }
            /// <summary>可視状態の参照と変更</summary>
            public Visibility visibility
            {
                get
                {
                    // Before a control exists the object reads as hidden, so a new wrapper counts
                    // as needing activation.
                    Visibility visibility = Visibility.Hidden;
                    if (m_isCreateCtrl)
                    {
                        visibility = CtrlInstance.Visibility;
                    }
                    return visibility;
                }
                set
                {
                    if (m_isCreateCtrl)
                    {
                        CtrlInstance.Visibility = value;
                    }
                }
            }
            /// <summary>有効状態の参照と変更</summary>
            public bool IsEnabled
            {
                get
                {
                    bool isEnabled = false;
                    if (m_isCreateCtrl)
                    {
                        isEnabled = CtrlInstance.IsEnabled;
                    }
                    return isEnabled;
                }
                set
                {
                    if (m_isCreateCtrl)
                    {
                        CtrlInstance.IsEnabled = value;
                    }
                }
            }
            /// <summary>コントロールの物理幅</summary>
            public double actualWidth
            {
                get
                {
                    // Double.MinValue marks that no control exists yet.
                    double actualWidth = Double.MinValue;
                    if (m_isCreateCtrl)
                    {
                        actualWidth = CtrlInstance.ActualWidth;
                    }
                    return actualWidth;
                }
            }
            /// <summary>コントロールの物理高さ</summary>
            public double actualHeight
            {
                get
                {
                    double actualHeight = Double.MinValue;
                    if (m_isCreateCtrl)
                    {
                        actualHeight = CtrlInstance.ActualHeight;
                    }
                    return actualHeight;
                }
            }
            /// <summary>コントロールの物理位置</summary>
            public Point actualPosition
            {
                get
                {
                    // The translate is the position because the control sits at canvas (0, 0);
                    // during an animation it is the current animated value.
                    Point position = new Point();
                    if (m_isCreateCtrl)
                    {
                        position = this.m_moveCtrlWk.actualPosition;
                    }
                    return position;
                }
            }
            /// <summary>初期位置の参照と変更</summary>
            public Point FirstPos
            {
                get { return m_firstPos; }
                set { m_firstPos = value; }
            }
            /// <summary>移動位置の参照と変更</summary>
            public Point GoalPos
            {
                get { return m_goalPos; }
                set { m_goalPos = value; }
            }
            #endregion

            #region パブリック関数 -WorkEnvironment
            /// <summary>
            /// コントロール位置の移動
            /// </summary>
            /// <param name="toPoint"></param>
            /// <param name="isAnimation"></param>
            public void MovePosition(Point toPoint, bool isAnimation)
            {
                // Does nothing before the control exists.
                if (!m_isCreateCtrl)
                {
                    return;
                }
                if (isAnimation)
                {
                    m_moveCtrlWk.BeginMoveAnimation(toPoint);
                }
                else
                {
                    m_moveCtrlWk.SetPoint(toPoint);
                }
            }
            /// <summary>
            /// 削除メソッド
            /// </summary>
            /// <param name="removeCompleted"></param>
            /// <param name="isAnimation"></param>
            public void RemoveAction(EventHandler removeCompleted, bool isAnimation)
            {
                if (!m_isCreateCtrl)
                {
                    return;
                }
                // With a remove storyboard and animation on, completion is reported when the
                // storyboard ends; otherwise the control is hidden and completion reported at
                // once.
                this.m_removeCompleted = removeCompleted;
                if (this.m_removeSb != null)
                {
                    if (isAnimation)
                    {
                        this.m_removeSb.Begin(this.CtrlInstance);
                        return;
                    }
                }
                this.visibility = Visibility.Hidden;
                this._removeAction_Completed(null, null);
            }
            /// <summary>
            /// コントロールを作製処理
            /// </summary>
            /// <param name="parentCanvas"></param>
            /// <param name="frameWkElement"></param>
            /// <param name="moveSb"></param>
            protected internal void CreateCtrl(Canvas parentCanvas, FrameworkElement frameWkElement, Storyboard moveSb)
            {
                // A second call is ignored, so the control and its canvas are fixed after the
                // first.
                if (m_isCreateCtrl)
                {
                    return;
                }

                this.m_parentCanvas = parentCanvas;
                this.m_frameWkElement = frameWkElement;

                // The control's RenderTransform must be a TransformGroup whose fourth child is a
                // TranslateTransform; that is what every move writes to.
                TranslateTransform transTf = ((this.CtrlInstance.RenderTransform as TransformGroup).Children[3] as TranslateTransform);
                if (transTf == null)
                {
                    ThrowException.Throw(String.Empty);
                }

                m_moveCtrlWk = new MoveCtrlWk(this.CtrlInstance, transTf);
                m_moveCtrlWk.SetMoveStoryboard(moveSb, null);

                // The control is added hidden at the canvas origin; activation shows it after it
                // has been placed.
                m_frameWkElement.Visibility = Visibility.Hidden;
                m_parentCanvas.Children.Add(this.CtrlInstance);
                Canvas.SetTop(this.CtrlInstance, 0);
                Canvas.SetLeft(this.CtrlInstance, 0);

                m_isCreateCtrl = true;
            }
            /// <summary>
            /// コントロールの破棄
            /// </summary>
            protected internal void DestroyCtrl()
            {
                // The move helper is released and the control taken off its canvas, after which
                // the wrapper cannot be shown again.
                if (!m_isCreateCtrl)
                {
                    return;
                }
                m_moveCtrlWk.Dispose(); m_moveCtrlWk = null;
                m_parentCanvas.Children.Remove(this.CtrlInstance); m_parentCanvas = null;
                m_frameWkElement = null;
                m_isCreateCtrl = false;
            }
            #endregion

            #region プロテクト関数
            /// <summary>
            /// 保持値の初期化
            /// </summary>
            protected internal void Reset()
            {
                // Int32.MinValue marks the wrapper as not assigned to any item, and hiding it
                // makes the next activation fill it again.
                Index = Int32.MinValue;
                FirstPos = new Point(0, 0);
                GoalPos = new Point(0, 0);
                visibility = Visibility.Hidden;

            }
            /// <summary>
            /// バイトストリームをBitmapImageに変換
            /// </summary>
            /// <param name="memStream"></param>
            /// <param name="bmpImg"></param>
            protected internal void GetImage(MemoryStream memStream, out BitmapImage bmpImg)
            {
                // A null stream gives a null image.
                bmpImg = null;
                if (memStream == null)
                {
                    return;
                }
                bmpImg = new BitmapImage();
                bmpImg.BeginInit();
                bmpImg.StreamSource = memStream;
                // The position is set back to 0 so a stream that was just written decodes from its
                // start; Freeze makes the image read-only and usable from other threads.
                bmpImg.StreamSource.Position = 0;
                bmpImg.EndInit();
                bmpImg.Freeze();
            }
            /// <summary>
            /// コントロールの幅の設定
            /// </summary>
            /// <param name="width"></param>
            protected internal void SetCtrlWidth(double width)
            {
                // Does nothing before the control exists.
                if (!m_isCreateCtrl)
                {
                    return;
                }
                this.CtrlInstance.Width = width;
            }
            /// <summary>
            /// コントロールの高さの設定
            /// </summary>
            /// <param name="height"></param>
            protected internal void SetCtrlHeight(double height)
            {
                // Does nothing before the control exists.
                if (!m_isCreateCtrl)
                {
                    return;
                }
                this.CtrlInstance.Height = height;
            }
            /// <summary>
            /// Remove時の処理とアニメーション
            /// </summary>
            /// <param name="storyboard"></param>
            protected internal void SetRemoveAnimation(Storyboard storyboard)
            {
                // Only a created control with a real storyboard gets a remove animation.
                if (!m_isCreateCtrl)
                {
                    return;
                }
                if (storyboard == null)
                {
                    return;
                }
                this.m_removeSb = storyboard;
                this.m_removeSb.Completed += this._removeAction_Completed;
            }
            #endregion

            #region プライベート関数
            /// <summary>
            /// ムーブアニメーション終了処理(未使用)
            /// </summary>
            private void _MoveAnimation_Completed()
            {
            }
            /// <summary>
            /// 削除アニメーションがおわったとき
            /// </summary>
            /// <param name="sender">イベントソース</param>
            /// <param name="e">イベント パラメータ</param>
            private void _removeAction_Completed(object sender, EventArgs e)
            {
                // After disposal no completion is reported.
                if (m_isDispose)
                {
                    return;
                }
                if (this.m_removeCompleted != null)
                {
                    this.m_removeCompleted(this, null);
                }
            }
            #endregion
        }
        #endregion
        #endregion

        #region Inner class method CommonPartitionWk
        /// <summary>
        /// 描画仕切りのコントロールクラス
        /// </summary>
        private class CommonPartitionWk : ViewObjectWk, IViewPartitionWk, IViewObjectWk, IDisposable
        {
            #region パブリック変数
            /// <summary>解放処理中</summary>
            private bool m_isGCDispose;
            /// <summary>解放処理中</summary>
            private bool m_isDispose;
            /// <summary>作成コントロールをインスタンス化で保持</summary>
            private PartitionLabel m_commonPartitionCtrl;
            /// <summary>文字列指定に必要なコントロールを保持</summary>
            private TextBlock m_textBlock;
            /// <summary>コントロールの作成ステータス</summary>
            private bool m_isCreateCtrl;
            #endregion

            #region コンストラクタ/デストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public CommonPartitionWk():base(ViewObjType.CommonPartition)
            {}
            /// <summary>
            /// デストラクタ
            /// </summary>
            ~CommonPartitionWk()
            {
                // The finalizer sets this flag so Dispose does not touch WPF controls from the
                // finalizer thread, which they do not allow.
                this.m_isGCDispose = true;
                Dispose();
            }
            #endregion

            #region パブリック関数 - IViewPartitionStrategy
            /// <summary>
            /// 解放処理
            /// </summary>
            public new void Dispose()
            {
                // Repeated calls return at once.
                if (m_isDispose)
                {
                    return;
                }
                m_isDispose = true;

                if (m_isGCDispose == false)
                {
                    Reset();
                    DestroyCtrl();
                }
                GC.SuppressFinalize(this);
            }
            /// <summary>
            /// コントロールを作製処理
            /// </summary>
            public void CreateCtrl(Canvas parentCanvas)
            {
                // A divider is a PartitionLabel whose date label shows the group name and whose
                // own resources provide the move storyboard.
                if (m_isCreateCtrl)
                {
                    return;
                }
                m_commonPartitionCtrl = new PartitionLabel();
                m_textBlock = m_commonPartitionCtrl.v_PartitionDateLabel;
                Storyboard moveSb = m_commonPartitionCtrl.FindResource("movePartitionLabel_Storyboard") as Storyboard;

                // The base call places the label hidden on the canvas and binds it to the move
                // storyboard.
                CreateCtrl(parentCanvas, m_commonPartitionCtrl, moveSb);
                m_isCreateCtrl = true;
            }
            /// <summary>
            /// コントロールの破棄
            /// </summary>
            public new void DestroyCtrl()
            {
                if (!m_isCreateCtrl)
                {
                    return;
                }
                // The label reference is dropped before the base removes it from the canvas.
                m_commonPartitionCtrl = null;
                base.DestroyCtrl();
                m_isCreateCtrl = false;
            }
            /// <summary>
            /// 値の初期化
            /// </summary>
            public new void Reset()
            {
                // The text is cleared along with the base values, so a reused divider never shows
                // an old group name.
                SetText(String.Empty);
                base.Reset();
            }
            /// <summary>
            /// コントロールの文字列指定
            /// </summary>
            public void SetText(string text)
            {
                // Does nothing before the control exists.
                if (!m_isCreateCtrl)
                {
                    return;
                }
                m_textBlock.Text = text;
            }
            /// <summary>
            /// コントロールの幅の設定
            /// </summary>
            /// <param name="width">幅</param>
            public void SetWidth(double width)
            {
                // Does nothing before the control exists.
                if (!m_isCreateCtrl)
                {
                    return;
                }
                m_commonPartitionCtrl.Width = width;
            }
            #endregion
        }
        #endregion

        #region Inner class method BundleThumbWk
        /// <summary>
        /// サムネイル表示のコントロールクラス
        /// </summary>
        private class BundleThumbWk : ViewObjectWk, IViewThumbWk, IViewObjectWk, IDisposable
        {
            #region パブリック変数
            /// <summary>イベント機能</summary>
            public event ThumbEventHandler ThumbEvent;
            /// <summary>解放処理中</summary>
            private bool m_isGCDispose;
            /// <summary>解放処理中</summary>
            private bool m_isDispose;
            /// <summary>作成コントロールをインスタンス化で保持</summary>
            private BundleThumbnailPane m_thmCtrl;
            /// <summary>サムネイルイメージを保持</summary>
            private Image m_thmImage;
            /// <summary>サムネイル名の文字列指定に必要なコントロールを保持</summary>
            private TextBlock m_thmName;
            /// <summary>イメージ数の文字列指定に必要なコントロールを保持</summary>
            private TextBlock m_thmCount;
            /// <summary>コントロールの作成ステータス</summary>
            private bool m_isCreateCtrl;
            /// <summary>サムネイルイメージが設定されているかのステータス</summary>
            private bool m_isImage;
            /// <summary>選択状態</summary>
            private bool m_isSelected;
            #endregion

            #region コンストラクタ/デストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public BundleThumbWk() : base(ViewObjType.BundleThumbnail) { }
            /// <summary>
            /// デストラクタ
            /// </summary>
            ~BundleThumbWk()
            {
                // Same finalizer rule as for dividers: the flag keeps Dispose away from the
                // controls.
                this.m_isGCDispose = true;
                Dispose();
            }
            #endregion

            #region プロパティ
            /// <summary>サムネイルイメージが設定されているかのステータス</summary>
            public bool IsImage
            {
                get { return m_isImage; }
            }
            /// <summary>選択状態</summary>
            public bool IsSelected
            {
                get { return m_isSelected; }
            }
            /// <summary>サムネイルの実矩形</summary>
            public Rect ThumbRect
            {
                // The image rectangle within its cell: offset by the image's left and top margins
                // and sized by its actual size; an empty rectangle before creation.
                get
                {
                    Rect thmObjRect = new Rect();
                    if (!m_isCreateCtrl)
                    {
                        return thmObjRect;
                    }
                    Thickness thmObjAdjustSize = this.m_thmImage.Margin;
                    thmObjRect.X = thmObjAdjustSize.Left;
                    thmObjRect.Y = this.m_thmImage.Margin.Top;
                    thmObjRect.Width = this.m_thmImage.ActualWidth;
                    thmObjRect.Height = this.m_thmImage.ActualHeight;
                    return thmObjRect;
                }
            }
            #endregion

            #region イベント処理
            /// <summary>
            /// ドラッグ開始イベント
            /// </summary>
            /// <param name="sender">イベントソース</param>
            /// <param name="e">イベント パラメータ</param>
            private void _MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                // The event carries the wrapper's current index, which changes each time the
                // wrapper is reused.
                if (ThumbEvent == null) { return; }
                ThumbEvent(this.Index, ThumbEventType.MouseLeftButtonDown, this, e);
            }
            /// <summary>
            /// ダブルクリックイベント
            /// </summary>
            /// <param name="sender">イベントソース</param>
            /// <param name="e">イベント パラメータ</param>
            private void _MouseDoubleClick(object sender, MouseButtonEventArgs e)
            {
                // Double-clicks are passed on the same way, with the current index.
                if (ThumbEvent == null) { return; }
                ThumbEvent(this.Index, ThumbEventType.MouseDoubleClick, this, e);
            }
            #endregion

            #region パブリック関数 - IViewThumbWk
            /// <summary>
            /// 解放処理
            /// </summary>
            public new void Dispose()
            {
                // Repeated calls return at once.
                if (m_isDispose)
                {
                    return;
                }
                m_isDispose = true;

                if (m_isGCDispose == false)
                {
                    Reset();
                    DestroyCtrl();
                }
                GC.SuppressFinalize(this);
            }
            /// <summary>
            /// コントロールを作製処理
            /// </summary>
            /// <param name="parentCanvas"></param>
            public void CreateCtrl(Canvas parentCanvas)
            {
                // The pane's parts are cached once and its mouse events are wired to relays that
                // add the current index.
                if (m_isCreateCtrl)
                {
                    return;
                }
                m_thmCtrl = new BundleThumbnailPane();
                m_thmImage = m_thmCtrl.v_BundleThumbnailImage;
                m_thmName = m_thmCtrl.v_BundleNameLabel;
                m_thmCount = m_thmCtrl.v_BundleCountLabel;
                m_thmCtrl.MouseLeftButtonDown += this._MouseLeftButtonDown;
                m_thmCtrl.MouseDoubleClick += this._MouseDoubleClick;
                Storyboard moveSb = m_thmCtrl.FindResource("_movePositionThumbnail_Storyboard") as Storyboard;

                // The base call places the pane hidden on the canvas and binds it to the pane's
                // move storyboard.
                CreateCtrl(parentCanvas, m_thmCtrl, moveSb);
                m_isCreateCtrl = true;
            }
            /// <summary>
            /// コントロールの破棄
            /// </summary>
            public new void DestroyCtrl()
            {
                // The image is cleared before the references are dropped and the pane is removed.
                if (!m_isCreateCtrl)
                {
                    return;
                }

                SetThumbImage(null);
                m_thmImage = null;
                m_thmCtrl = null;
                m_thmName = null;
                m_thmCount = null;

                base.DestroyCtrl();
                m_isCreateCtrl = false;
            }
            /// <summary>
            /// サムネイルの指定されたサイズ設定
            /// </summary>
            /// <param name="size">サイズ</param>
            public void SetThumbSize(Size size)
            {
                // Does nothing before the control exists.
                if (!m_isCreateCtrl)
                {
                    return;
                }
                // A height at least equal to the width shows the height-adjust rectangle,
                // otherwise the width-adjust one; 120x160 shows the former and 160x120 the latter.
                if (size.Height >= size.Width)
                {
                    m_thmCtrl.v_ThumbnailImageWidthAdjustRectangle.Visibility = Visibility.Collapsed;
                    m_thmCtrl.v_ThumbnailImageHeightAdjustRectangle.Visibility = Visibility.Visible;
                }
                else
                {
                    m_thmCtrl.v_ThumbnailImageWidthAdjustRectangle.Visibility = Visibility.Visible;
                    m_thmCtrl.v_ThumbnailImageHeightAdjustRectangle.Visibility = Visibility.Collapsed;
                }
                m_thmImage.Width = size.Width;
                m_thmImage.Height = size.Height;
            }
            /// <summary>
            /// サムネイルのBitmapImage設定
            /// </summary>
            /// <param name="bmpImg"></param>
            public void SetThumbImage(BitmapImage bmpImg)
            {
                // Does nothing before the control exists.
                if (!m_isCreateCtrl)
                {
                    return;
                }
                // IsImage follows whether a source is set, which decides whether the data callback
                // reloads the image.
                if (bmpImg == null)
                {
                    m_isImage = false;
                }
                else
                {
                    m_isImage = true;
                }
                m_thmImage.Source = bmpImg;
            }
            /// <summary>
            /// コントロールの文字列指定
            /// </summary>
            /// <param name="thmInfoText1"></param>
            /// <param name="thmInfoText2"></param>
            public void SetThumbInfoText(string thmInfoText1, string thmInfoText2)
            {
                // Does nothing before the control exists.
                if (!m_isCreateCtrl)
                {
                    return;
                }
                m_thmName.Text = thmInfoText1;
                // The second text is wrapped in parentheses, so a count of 3 shows as "(3)".
                m_thmCount.Text = "(" + thmInfoText2 + ")";
            }
            /// <summary>
            /// サムネイルの右90度回転
            /// </summary>
            public void RotateAngle2Right()
            {
            }
            /// <summary>
            /// サムネイルの左90度回転
            /// </summary>
            public void RotateAngle2Left()
            {
            }
            /// <summary>
            /// サムネイルの角度を指定する
            /// </summary>
            /// <param name="toAngle"></param>
            public void RotateAngle(double toAngle)
            {
                // The angle is applied without animation.
                if (!m_isCreateCtrl)
                {
                    return;
                }
                m_thmCtrl.RotateThumbnail(toAngle, false);
            }
            /// <summary>
            /// サムネイルのアイコン設定
            /// </summary>
            /// <param name="isDpof"></param>
            /// <param name="isProtect"></param>
            /// <param name="isSoundMemo"></param>
            /// <param name="isUntrans"></param>
            /// <param name="objType"></param>
            public void SetThumbIcon(bool isDpof, bool isProtect, bool isSoundMemo, bool isUntrans, ThumbDataWk.ObjectType objType)
            { 
            }
            /// <summary>
            /// Does nothing before the control exists.
            /// </summary>
            public void SetSelect(bool isSelect, bool isAnimation)
            {
                if (!m_isCreateCtrl)
                {
                    return;
                }
                // The state is recorded before the control is updated, so IsSelected matches what
                // was requested.
                m_isSelected = isSelect;
                m_thmCtrl.ShowThumbnailSelect(isSelect, isAnimation);
            }
            /// <summary>
            /// コントロールの情報表示の設定
            /// </summary>
            /// <param name="isVisibility">情報表示する true:表示 false:表示しない</param>
            public void ShowInfoText(bool isVisibility)
            {
            }
            /// <summary>
            /// Does nothing before the control exists.
            /// </summary>
            public void SetBundleCount(int count)
            {
                if (!m_isCreateCtrl)
                {
                    return;
                }
                m_thmCtrl.SetShowBundleImageCount(count);
            }
            public void SetEnabledSpecialMenu(bool isEnabled)
            {
            }
            /// <summary>
            /// 値の初期化
            /// </summary>
            public new void Reset()
            {
                // Clearing the image also resets IsImage, so a reused wrapper loads its new image
                // on activation.
                SetThumbImage(null);
                SetThumbInfoText(String.Empty, String.Empty);
                base.Reset();
            }
            /// <summary>
            /// 実際に描画されるサムネイルオブジェクトサイズの取得
            /// </summary>
            /// <param name="size"></param>
            public void GetThumbAdjustSize(out Size size)
            {
                // Needs the control created; it reads the pane's own adjust size.
                m_thmCtrl.GetThumbAdjustSize(out size);
            }
            /// <summary>
            /// 実際に描画は小さいサムネイルオブジェクトを決めるサイズを設定
            /// </summary>
            /// <param name="size"></param>
            public void SetThumbAdjustSize(Size size)
            {
                // Needs the control created; the size is applied to the pane.
                m_thmCtrl.SetThumbAdjustSize(size);
            }
            #endregion
        }
        #endregion

        #region Inner class method SelectRectWk
        /// <summary>
        /// ドラック選択制御矩形関連オブジェクトワーククラス
        /// </summary>
        private class SelectRectWk : ViewObjectWk, IDisposable
        {
            #region メンバ変数
            /// <summary>解放処理中</summary>
            private bool m_isGCDispose;
            /// <summary>解放中</summary>
            private bool m_isDispose;

            /// <summary>管理対象のコントロールがCanvasに乗せるのに必要</summary>
            private PluralSelectRectangle m_selectRect;
            /// <summary>コントロールの作成フラグ</summary>
            private bool m_isCreateCtrl;

            /// <summary>ドラックオブジェクトの開始開始軸</summary>
            private Point m_startPos = new Point();
            /// <summary>ドラック動作可能フラグ</summary>
            private bool m_isDrag;

            #endregion

            #region コンストラクタ/デストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public SelectRectWk():base(ViewObjType.OtherCtrl)
            { }
            /// <summary>
            /// デストラクタ
            /// </summary>
            ~SelectRectWk()
            {
                // Same finalizer rule as the other wrappers.
                this.m_isGCDispose = true;
                Dispose();
            }
           #endregion

            #region プロパティ
           /// <summary>
           /// SelectRectの実矩形
           /// </summary>
           public Rect SelectRect
           {
               // Position comes from the translate and size from the Width and Height set while
               // dragging; both are 0 after Reset.
               get
               {
                   Rect selectRect = new Rect();
                   if (!m_isCreateCtrl)
                   {
                       return selectRect;
                   }
                   selectRect.X = actualPosition.X;
                   selectRect.Y = actualPosition.Y;
                   selectRect.Width = this.CtrlInstance.Width;
                   selectRect.Height = this.CtrlInstance.Height;
                   return selectRect;
               }
           }
            /// <summary>
            /// ドラック動作可能フラグ 
            /// </summary>
           public bool IsDrag
           {
               // True from DragStart until DragEnd.
               get { return m_isDrag; }
           }
           #endregion

            #region パブリック関数
           /// <summary>
           /// 解放処理
           /// </summary>
           public new void Dispose()
           {
               // Repeated calls return at once.
               if (m_isDispose)
               {
                   return;
               }
               m_isDispose = true;

               if (m_isGCDispose == false)
               {
                   Reset();
                   DestroyCtrl();
               }
               GC.SuppressFinalize(this);
           }
           /// <summary>
           /// コントロールを作製処理
           /// </summary>
           /// <param name="parentCanvas"></param>
           public void CreateCtrl(Canvas parentCanvas)
           {
               // A second call is ignored.
               if (m_isCreateCtrl)
               {
                   return;
               }
               m_selectRect = new PluralSelectRectangle();
               // Z-index 1 draws the rectangle above the thumbnails, which keep the default of 0.
               Panel.SetZIndex(m_selectRect, 1);
               // Without a move storyboard, every move falls back to setting the position
               // directly.
               CreateCtrl(parentCanvas, m_selectRect, null);
               m_isCreateCtrl = true;
           }
           /// <summary>
           /// コントロールの破棄
           /// </summary>
           public new void DestroyCtrl()
           {
               if (!m_isCreateCtrl)
               {
                   return;
               }
               // The rectangle reference is dropped before the base removes it.
               m_selectRect = null;
               base.DestroyCtrl();
               m_isCreateCtrl = false;
           }
           /// <summary>
           /// ドラッグの開始位置を設定
           /// </summary>
           /// <param name="dragPos"></param>
           public void DragStart(Point dragPos)
           {
               // Does nothing before the control exists.
               if (!m_isCreateCtrl)
               {
                   return;
               }
               // A drag already running keeps its start point.
               if (m_isDrag)
               {
                   return;
               }
               // The rectangle starts at the press point with zero size.
               MovePosition(dragPos, false);
               visibility = Visibility.Visible;
               m_startPos = dragPos;
               m_isDrag = true;
           }
           /// <summary>
           /// ドラッグ中のサイズ設定
           /// </summary>
           /// <param name="movePos"></param>
           public void DragMove(Point movePos)
           {
               // Does nothing before the control exists.
               if (!m_isCreateCtrl)
               {
                   return;
               }
               // Ignored unless a drag is running.
               if (!m_isDrag)
               {
                   return;
               }

               Point startPos = m_startPos;
               double selectRectWidth = 0.0;
               double selectRectHeight = 0.0;
               // Width and height are kept positive by moving the corner to the pointer side;
               // start (200, 300) and pointer (150, 350) give a corner at (150, 300) and a 50x50
               // size.
               if (m_startPos.X <= movePos.X)
               {
                   selectRectWidth = movePos.X - m_startPos.X;
               }
               else
               {
                   selectRectWidth = Math.Abs(movePos.X - m_startPos.X);
                   startPos.X = movePos.X;
               }
               if (m_startPos.Y <= movePos.Y)
               {
                   selectRectHeight = movePos.Y - m_startPos.Y;
               }
               else
               {
                   selectRectHeight = Math.Abs(movePos.Y - m_startPos.Y);
                   startPos.Y = movePos.Y;
               }
               // The corner differs from the start only when the pointer is left of or above it,
               // and the rectangle is moved there.
               if (m_startPos != startPos)
               {
                   MovePosition(startPos, false);
               }
               SetCtrlWidth(selectRectWidth);
               SetCtrlHeight(selectRectHeight);
           }
           /// <summary>
           /// ドラッグ終了
           /// </summary>
           public void DragEnd()
           {
               // Does nothing before the control exists.
               if (!m_isCreateCtrl)
               {
                   return;
               }
               if (!m_isDrag)
               {
                   return;
               }
               // Reset hides the rectangle and sets its size to zero.
               Reset();
               m_isDrag = false;
           }
           /// <summary>
           /// 値の初期化
           /// </summary>
           public new void Reset()
           {
               // A zero size makes SelectRect empty until the next drag.
               SetCtrlWidth(0);
               SetCtrlHeight(0);
               base.Reset();
           }
           #endregion
        }
        #endregion

        #region Inner class method ViewPartitionGroupWk
        /// <summary>
        /// 仕切り情報ワーククラス
        /// </summary>
        private class ViewPartitionGroupWk : IDisposable
        {
            #region メンバ変数
            /// <summary>
            /// One group: its name and item count, plus a height cache.
            /// </summary>
            private bool m_isDispose;
            /// <summary>仕切り名</summary>
            private string m_partitionName;
            /// <summary>仕切り内の項目数名</summary>
            private int m_itemCount;
            /// <summary>仕切りの全体の高さ</summary>
            private double m_totalHeight = Double.MinValue;
            #endregion

            #region コンストラクタ/デストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="partitionName">仕切りの名前</param>
            /// <param name="itemCount">仕切りの中の項目数</param>
            public ViewPartitionGroupWk(string partitionName, int itemCount)
            {
                // The height cache starts at Double.MinValue, meaning not yet computed.
                this.m_partitionName = partitionName;
                this.m_itemCount = itemCount;
            }
            /// <summary>
            /// デストラクタ
            /// </summary>
            ~ViewPartitionGroupWk()
            {
                this.Dispose();
            }
            #endregion

            #region プロパティ
            /// <summary>仕切り名</summary>
            public string PartitionName
            {
                // The text shown on the group's divider.
                get { return this.m_partitionName; }
            }
            /// <summary>仕切り内の項目数名</summary>
            public int ItemCount
            {
                // Changed only through AddItemCount and RemoveItemCount.
                get { return this.m_itemCount; }
            }
            #endregion

            #region パブリック関数
            /// <summary>
            /// 解放処理
            /// </summary>
            public void Dispose()
            {
                // Repeated calls return at once.
                if (m_isDispose)
                {
                    return;
                }
                m_isDispose = true;
                GC.SuppressFinalize(this);
            }
            /// <summary>
            /// 仕切りの高さを求める
            /// </summary>
            /// <param name="partitionHeight"></param>
            /// <param name="thmObjHeight"></param>
            /// <param name="columnCount"></param>
            /// <param name="height"></param>
            public void GetHeight(double partitionHeight, double thmObjHeight, int columnCount, out double height)
            {
                // Once a height has been computed it is returned on every later call, whatever
                // arguments or item count are passed; snapshots therefore work on their own copies
                // of the groups.
                height = 0;
                if (m_totalHeight != Double.MinValue)
                {
                    height = m_totalHeight;
                    return;
                }

                // Without a cell height or columns the result is 0 and nothing is cached, so a
                // later call can still compute.
                if (thmObjHeight <= 0 || columnCount <= 0)
                {
                    return;
                }
                // The height starts with the divider, so an empty group is just its divider.
                height = height + partitionHeight;
                int itemCount = ItemCount;
                if (itemCount > 0)
                {
                    // Rows are rounded up: 5 items in 4 columns make 2 rows, so with a 30-pixel
                    // divider and 150-pixel cells the group is 330 high.
                    int gridRawCount = itemCount / columnCount;
                    if ((itemCount % columnCount) != 0)
                    {
                        gridRawCount++;
                    }
                    height = height + (gridRawCount * thmObjHeight);
                }
                this.m_totalHeight = height;
            }
            /// <summary>
            /// ItemCountに追加する
            /// </summary>
            /// <param name="count"></param>
            public void AddItemCount(int count)
            {
                // Does not touch the height cache.
                this.m_itemCount += count;
            }
            /// <summary>
            ///  ItemCountを減らす
            /// </summary>
            /// <param name="count"></param>
            public void RemoveItemCount(int count)
            {
                // The count never drops below zero; 3 minus 5 gives 0.
                this.m_itemCount -= count;
                if(m_itemCount <0){
                    this.m_itemCount = 0;
                }
            }
            #endregion
        }
        #endregion

        #region Inner class method MoveCtrlWk
        /// <summary>
        /// 描画エリアの仮想エリア対応移動制御クラス
        /// </summary>
        private class MoveCtrlWk : IDisposable
        {
            #region メンバ変数
            /// <summary>
            /// Moves one element through its TranslateTransform, either directly or through a
            /// storyboard whose key frames are rewritten for each move.
            /// </summary>
            private bool m_isDispose;
            /// <summary>動かす対象</summary>
            private FrameworkElement m_frameWkElement;
            /// <summary>動かすのに必要なインスタンスがTransformクラスであることとする</summary>
            private TranslateTransform m_translateTf;

            /// <summary>移動アニメーションを反映するのに必要</summary>
            private Storyboard m_storyboard;

            /// <summary>アニメーションタイムラインから動的変更を取得 X</summary>
            private DoubleKeyFrame m_dKeyFrame_X;
            /// <summary>アニメーションタイムラインから動的変更を取得 Y</summary>
            private DoubleKeyFrame m_dKeyFrame_Y;
            /// <summary>アニメーション終了判定するもの</summary>
            private Timeline m_compTimeLine;

            /// <summary>アニメーション終了時に呼び出される関数のデリゲート</summary>
            private AnimationCompCBR m_moveAnimationCompCB;
            /// <summary>アニメーションRunning確認用</summary>
            bool m_isDoAnimation;
            #endregion

            #region コンストラクタ/デストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="frameWkElement">動かす対象</param>
            /// <param name="translateTf">要素に設定されているTransform</param>
            public MoveCtrlWk(FrameworkElement frameWkElement, TranslateTransform translateTf)
            {
                // The element is needed to start and stop the storyboard, the transform to read
                // and write the position.
                m_frameWkElement = frameWkElement;
                m_translateTf = translateTf;
            }
            /// <summary>
            /// デストラクタ
            /// </summary>
            ~MoveCtrlWk()
            {
                // The finalizer and Dispose share the same guard.
                Dispose();
            }
           #endregion

           #region プロパティ
            /// <summary>実際の対象座標を返す</summary>
            public Point actualPosition
            {
                // Reads the transform, which during an animation gives the current animated value.
                get { return new Point(m_translateTf.X, m_translateTf.Y); }
            }
           #endregion

           #region パブリック関数
            /// <summary>
            /// 解放処理
            /// </summary>
            public void Dispose()
            {
                // Repeated calls return at once; afterwards every move and read fails because the
                // references are gone.
                if (m_isDispose)
                {
                    return;
                }
                m_isDispose = true;
                m_moveAnimationCompCB = null;
                m_storyboard = null;
                m_compTimeLine = null;
                m_dKeyFrame_X = null;
                m_dKeyFrame_Y = null;
                m_frameWkElement = null;
                m_translateTf = null;
                GC.SuppressFinalize(this);
            }
            /// <summary>
            /// ストーリーボードの設定
            /// </summary>
            /// <param name="storyboard"></param>
            /// <param name="animationCompCBR"></param>
            public void SetMoveStoryboard(Storyboard storyboard, AnimationCompCBR animationCompCBR)
            {
                // Without a storyboard, moves are always direct.
                if (storyboard == null)
                {
                    return;
                }
                // Only the first storyboard is kept; later calls are ignored.
                if (this.m_storyboard != null)
                {
                    return;
                }

                DoubleKeyFrame dKeyFrame_X = null;
                DoubleKeyFrame dKeyFrame_Y = null;
                Timeline compTimeLine = null;
                for (int index = 0; index < storyboard.Children.Count; index++)
                {
                    // The property names along the target path are joined, so a path through
                    // RenderTransform, Children and X reads as the X key; indexers are not part of
                    // the joined text.
                    PropertyPath propertyPath = Storyboard.GetTargetProperty(storyboard.Children[index]);
                    string getPath = "";
                    for (int pathIndex = 0; pathIndex < propertyPath.PathParameters.Count; pathIndex++)
                    {
                        getPath += propertyPath.PathParameters[pathIndex].ToString();
                    }
                    if (getPath == "RenderTransformChildrenX")
                    {
                        // Only the first key frame of each animation is used, and animations
                        // without key frames are skipped.
                        if ((storyboard.Children[index] as DoubleAnimationUsingKeyFrames).KeyFrames.Count == 0)
                        {
                            continue;
                        }
                        dKeyFrame_X = (storyboard.Children[index] as DoubleAnimationUsingKeyFrames).KeyFrames[0];
                        compTimeLine = storyboard.Children[index];
                    }
                    else if (getPath == "RenderTransformChildrenY")
                    {
                        if ((storyboard.Children[index] as DoubleAnimationUsingKeyFrames).KeyFrames.Count == 0)
                        {
                            continue;
                        }
                        dKeyFrame_Y = (storyboard.Children[index] as DoubleAnimationUsingKeyFrames).KeyFrames[0];
                        compTimeLine = storyboard.Children[index];
                    }

                    // The search stops once both axes are found.
                    if (dKeyFrame_X != null && dKeyFrame_Y != null)
                    {
                        break;
                    }
                }

                // A storyboard is kept only if at least one axis was found; the completion handler
                // goes on the last matching animation.
                if (dKeyFrame_X != null || dKeyFrame_Y != null)
                {
                    //末尾移動を反映させるので、これを制御可能にしておく
                    storyboard.FillBehavior = FillBehavior.HoldEnd;
                    this.m_storyboard = storyboard;
                    this.m_moveAnimationCompCB = animationCompCBR;
                    this.m_dKeyFrame_X = dKeyFrame_X;
                    this.m_dKeyFrame_Y = dKeyFrame_Y;
                    this.m_compTimeLine = compTimeLine;
                    m_compTimeLine.Completed += _MoveAnimation_Completed;
                }
            }
            /// <summary>
            /// 指定した位置に移動
            /// </summary>
            /// <param name="point"></param>
            public void SetPoint(Point point)
            {
                // A running animation is stopped first, otherwise its value would override the one
                // written here.
                if (this.m_storyboard != null)
                {
                    if (m_isDoAnimation)
                    {
                        m_storyboard.Stop(m_frameWkElement);
                    }
                }
                // After Dispose the transform is gone and nothing is written.
                if (this.m_translateTf == null)
                {
                    return;
                }
                this.m_translateTf.X = point.X;
                this.m_translateTf.Y = point.Y;
            }
            /// <summary>
            ///  指定した位置に移動のあとにアニメーション
            /// </summary>
            /// <param name="toPoint"></param>
            public void BeginMoveAnimation(Point toPoint)
            {
                // Without a storyboard the move is direct.
                if (this.m_storyboard == null)
                {
                    this.SetPoint(toPoint);
                    return;
                }
                // A running animation is stopped before its key frames are rewritten.
                if (m_isDoAnimation)
                {
                    m_storyboard.Stop(m_frameWkElement);
                }
                // The key frame values are changed in place, so each move reuses the same
                // storyboard with new end points.
                if (m_dKeyFrame_X != null)
                {
                    m_dKeyFrame_X.Value = toPoint.X;
                }
                if (m_dKeyFrame_Y != null)
                {
                    m_dKeyFrame_Y.Value = toPoint.Y;
                }
                // Begun as controllable, which lets Stop and SkipToFill act on it later.
                m_storyboard.Begin(m_frameWkElement, true);
                m_isDoAnimation = true;
            }
            /// <summary>
            /// 実行中のアニメーションを終了位置までスキップ
            /// </summary>
            public void SkipToFill()
            {
                // Without a storyboard there is nothing to skip.
                if (this.m_storyboard == null)
                {
                    return;
                }

                // Only a running animation is jumped to its end, which then raises completion.
                if (m_isDoAnimation)
                {
                    m_storyboard.SkipToFill(m_frameWkElement);
                }
            }
            #endregion

            #region イベント処理
            /// <summary>
            /// ムーブアニメーションがすべておわったとき
            /// </summary>
            /// <param name="sender">イベントソース</param>
            /// <param name="e">イベント パラメータ</param>
            private void _MoveAnimation_Completed(object sender, EventArgs e)
            {
                // After Dispose completion is ignored.
                if (m_isDispose)
                {
                    return;
                }
                // The end position is read before SetPoint stops the storyboard, so the final
                // animated value is written as the base value and nothing snaps back.
                SetPoint(actualPosition);
                m_isDoAnimation = false;
                // The controller's callback runs after the animation flag is cleared.
                if (m_moveAnimationCompCB != null)
                {
                    m_moveAnimationCompCB();
                }
            }
            #endregion
        }
        #endregion

        #region デリゲート メソッド
        /// <summary>
        /// アニメーションが終了した時に呼び出されるデリゲート
        /// </summary>
        private delegate void AnimationCompCBR();
        #endregion

        #region IViewPartitionWk
        /// <summary>
        /// IViewPartitionWkのインターフェース
        /// </summary>
        private interface IViewPartitionWk : IViewObjectWk
        {
            /// <summary>
            /// Partitionの文字列
            /// </summary>
            /// <param name="text">文書</param>
            void SetText(string text);
            /// <summary>
            /// Partitionの幅
            /// </summary>
            /// <param name="width">幅</param>
            void SetWidth(double width);
        }
        #endregion

        #region Interface IViewObjectWk
        /// <summary>
        /// コントロールの制御インターフェイス
        /// </summary>
        private interface IViewObjectWk
        {
            #region プロパティ
            /// <summary>コントロールのインスタンス</summary>
            FrameworkElement CtrlInstance { get; }
            /// <summary>描画オブジェクトの表示タイプ</summary>
            ViewObjType viewObjType { get; }
            /// <summary>インデックスの参照と変更</summary>
            int Index { get; set; }
            /// <summary>可視状態の参照と変更</summary>
            Visibility visibility { get; set; }
            /// <summary>有効状態の参照と変更</summary>
            bool IsEnabled { get; set; }
            /// <summary>コントロールの物理幅</summary>
            double actualWidth { get; }
            /// <summary>コントロールの物理高さ</summary>
            double actualHeight { get; }
            /// <summary>コントロールの物理位置</summary>
            Point actualPosition { get; }
            /// <summary>初期位置の参照と変更</summary>
            Point FirstPos { get; set; }
            /// <summary>移動位置の参照と変更</summary>
            Point GoalPos { get; set; }
            #endregion
            #region パブリック関数 -WorkEnvironment
            /// <summary>
            /// 解放処理
            /// </summary>
            void Dispose();
            /// <summary>
            /// コントロールを作製処理
            /// </summary>
            /// <param name="parentCanvas"></param>
            void CreateCtrl(Canvas parentCanvas);
            /// <summary>
            /// コントロールの破棄
            /// </summary>
            void DestroyCtrl();
            /// <summary>
            /// コントロール位置の移動
            /// </summary>
            /// <param name="toPoint">移動位置</param>
            /// <param name="isAnimation">アニメーション：true,瞬時：false</param>
            void MovePosition(Point toPoint, bool isAnimation);
            /// <summary>
            /// 削除メソッド
            /// </summary>
            /// <param name="removeCompleted"></param>
            /// <param name="isAnimation"></param>
            void RemoveAction(EventHandler removeCompleted, bool isAnimation);
            /// <summary>
            /// 保持値の初期化
            /// </summary>
            void Reset();
            #endregion
        }
        #endregion

        #region Interface IViewThumbWk
        /// <summary>
        /// IViewThumbWkのインターフェース
        /// </summary>
        private interface IViewThumbWk : IViewObjectWk
        {
            /// <summary>サムネイルイメージが設定されているかのステータス</summary>
            bool IsImage { get; }
            /// <summary>選択状態</summary>
            bool IsSelected { get; }
            /// <summary>サムネイルの実矩形</summary>
            Rect ThumbRect { get; }
            /// <summary>
            /// サムネイルの指定されたサイズ設定
            /// </summary>
            /// <param name="size">サイズ</param>
            void SetThumbSize(Size size);
            /// <summary>
            /// サムネイルのBitmapImage設定
            /// </summary>
            /// <param name="bmpImg"></param>
            void SetThumbImage(BitmapImage bmpImg);
            /// <summary>
            /// コントロールの文字列指定
            /// </summary>
            /// <param name="thmInfoText1"></param>
            /// <param name="thmInfoText2"></param>
            void SetThumbInfoText(string thmInfoText1, string thmInfoText2);
            /// <summary>
            /// UnSelected:false,Slected:true,SubSected;true
            /// </summary>
            /// <param name="isSelect"></param>
            /// <param name="isAnimation"></param>
            void SetSelect(bool isSelect, bool isAnimation);
            /// <summary>
            /// コントロールの情報表示の設定
            /// </summary>
            /// <param name="isVisibility">情報表示する　true:表示　false:表示しない</param>
            void ShowInfoText(bool isVisibility);
            /// <summary>
            /// サムネイルの右90度回転
            /// </summary>
            void RotateAngle2Right();
            /// <summary>
            /// サムネイルの左90度回転
            /// </summary>
            void RotateAngle2Left();

            /// <summary>サムネイルの角度を指定通りに変更</summary>
            void RotateAngle(double toAngle);
            /// <summary>
            /// サムネイルのアイコン設定
            /// </summary>
            /// <param name="isDpof"></param>
            /// <param name="isProtect"></param>
            /// <param name="isSoundMemo"></param>
            /// <param name="isUntrans"></param>
            /// <param name="objType"></param>
            void SetThumbIcon(bool isDpof, bool isProtect, bool isSoundMemo, bool isUntrans, ThumbDataWk.ObjectType objType);

            /// <summary>コントロールの文字列指定:Bundle枚数指定</summary>
            /// <param name="count"></param>
            void SetBundleCount(int count);

            /// <summary>バンドルＴＨＵ用特殊メニュー 非表示</summary>
            void SetEnabledSpecialMenu(bool isEnabled);
            

            #region サムネイルの描画
            /// <summary>
            /// 実際に描画されるサムネイルオブジェクトサイズの取得
            /// </summary>
            /// <param name="size"></param>
            void GetThumbAdjustSize(out Size size);
            /// <summary>
            /// 実際に描画は小さいサムネイルオブジェクトを決めるサイズを設定
            /// </summary>
            /// <param name="size"></param>
            void SetThumbAdjustSize(Size size);
            #endregion
        }
        #endregion

        #region インターフェースIViewStateWk
        /// <summary>
        /// 描画情報保持インターフェース
        /// </summary>
        private interface IViewStateWk
        {
            #region プロパティ
            /// <summary>描画タイプ</summary>
            ViewType viewType { get; }
            /// <summary>全サムネイル数</summary>
            int TotalThumbCount { get; }
            /// <summary>描画エリアのRect情報</summary>
            Rect ViewRect { get; }
            /// <summary>描画グリッドサイズ情報</summary>
            Size GridSize { get; }
            /// <summary>列の数</summary>
            int GridColumnCount { get; }
            /// <summary>計算や変換が出位⑨かどうか</summary>
            bool IsCalculate { get; }
            #endregion

            #region パブリック関数
            /// <summary>
            /// 解放処理
            /// </summary>
            void Dispose();
            /// <summary>
            /// スクロール値の更新
            /// </summary>
            /// <param name="newScrollValue"></param>
            void SetNewScrollValue(double newScrollValue);
            /// <summary>
            /// 総描画可能領域の高さを求める
            /// items.Countの値とthumbObjSize.Heightの値で計算
            /// </summary>
            /// <param name="height">返却用の高さ</param>
            void GetTotalHeight(out double height);
            /// <summary>
            /// viewObjTypeで指定されたオブジェクトを作製する
            /// </summary>
            /// <param name="viewObjType">オブジェクトタイプ</param>
            /// <param name="startIndex">作製するオブジェクトの開始インデックス</param>
            /// <param name="endIndex">作製するオブジェクトの終了インデックス</param>
            void GetIndexRange(ViewObjType viewObjType, out int startIndex, out int endIndex);
            /// <summary>
            /// 指定されたviewObjTypeオブジェクトの描画位置を求める
            /// </summary>
            /// <param name="viewObjType">求めるオブジェクトのタイプ</param>
            /// <param name="index">検索するインデックス</param>
            /// <param name="point">描画位置、意味がなければPoint(0.0,0.0)</param>
            void GetPosition(ViewObjType viewObjType, int index, out Point point);
            /// <summary>
            /// 指定位置にあるviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="point">取得する位置</param>
            /// <param name="viewObjType">オブジェクトタイプ</param>
            /// <param name="index">配列インデックス</param>
            void GetIndex(Point point, out ViewObjType viewObjType, out int index);
            /// <summary>
            /// 描画エリアの先頭位置にある管理中のviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="viewObjType">オブジェクトタイプ</param>
            /// <param name="index">配列インデックス</param>
            void GetAnchorIndex(out ViewObjType viewObjType, out int index);
            /// <summary>
            /// 描画エリアの先頭位置にある管理中のviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="viewObjType">オブジェクトタイプ</param>
            /// <param name="topIndex">一番先頭のインデックス</param>
            void GetTopIndex(ViewObjType viewObjType, out int topIndex);
            /// <summary>
            /// 指定位置がで被っているviewObjTypeオブジェクトを求める
            /// </summary>
            /// <param name="viewObjType">オブジェクトタイプ</param>
            /// <param name="selectRect">選択矩形</param>
            /// <param name="objRect">オブジェクト矩形</param>
            /// <param name="indexList">配列インデックスリスト</param>
            void GetSelectIndexList(ViewObjType viewObjType, Rect selectRect, Rect objRect, out List<int> indexList);
            /// <summary>
            /// 指定されたviewObjTypeオブジェクトの上または下の行にある一番近いインデックスを求める
            /// </summary>
            /// <param name="viewObjType">求めるオブジェクトのタイプ</param>
            /// <param name="index">開始インデックス</param>
            /// <param name="baseCol">基準インデックス</param>
            /// <param name="isUp">開始インデックスから上にさかのぼるか</param>
            /// <param name="nextRowIndex">上下のインデックス</param>
            void GetNextRowIndex(ViewObjType viewObjType, int index, int baseCol, bool isUp, out int nextRowIndex);
            #endregion
        }
        #endregion
    }
}
