/*
 * Drives a scrollable thumbnail grid that only builds controls for what is on screen. The scroll
 * bar sets the top of a view rectangle. A layout snapshot, either a plain grid or a grid split by
 * group headers, turns that rectangle into index ranges and pixel positions. A pool then creates,
 * recycles or retires the controls inside it. Scroll, resize and cell-size events each rebuild the
 * snapshot and keep the previous one, so the top item stays in place; then they move controls and
 * translate the virtual canvas, animated or not. Selection is a sorted index list changed by
 * clicks, modifier keys, arrow keys and a drag rectangle with timer auto-scroll.
 */
using System;
using System.Collections.Generic;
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
    /// Signature shared by the pooled thumb controls and by outside listeners. The index is the
    /// item's position in the whole list, counted across all groups. For header controls, the index
    /// is the group number instead.
    /// </summary>
    public delegate void ThumbEventHandler(int index, ThumbEventType eventType, object sender, EventArgs e);

    /// <summary>
    /// Owns the viewer, the pooled controls and all selection and scroll state. Every handler runs
    /// on the UI thread: WPF input and layout events are raised there, and a DispatcherTimer ticks
    /// on the dispatcher it was created on.
    /// </summary>
    public class ThumbViewer_Controller : IDisposable
    {
        #region Private Members
        /// <summary>
        /// Divisor for the scroll bar's small step. A 600-pixel page gives 60-pixel steps for the
        /// arrow buttons (see _UpdateScrollBar).
        /// </summary>
        private readonly double M_SMALL_SCROLL = 10.0d;
        /// <summary>
        /// Multiple of the page height that caps the band computed in _GetRectByScrollRange. With
        /// 1, any non-zero scroll gives exactly the new page.
        /// </summary>
        private readonly int M_SCROLLCUT = (int)1;
        /// <summary>
        /// No practical cap on columns. It is handed to the pool and used by _GetColumnCount as the
        /// upper clamp.
        /// </summary>
        private readonly int M_MAX_COLUMN_COUNT = Int32.MaxValue;
        /// <summary>
        /// Auto-scroll tick interval in milliseconds, used while a drag rectangle is held above or
        /// below the viewport.
        /// </summary>
        private readonly int M_SCROLLTIMER = 200;
        /// <summary>
        /// Cap in pixels on one auto-scroll step. The step equals how far the pointer is past the
        /// top or bottom edge, so 350 px below the bottom still scrolls only 200 per tick.
        /// </summary>
        private readonly int M_MAX_TIMERSCROLL = 200;

        private bool m_isDispose = false;
        ThumbViewer m_thumbViewer = null; // 入力された場合と生成した場合がある
        ViewObjType m_thumbType = ViewObjType.CommonThumbnail;
        ViewObjType m_partitionType = ViewObjType.CommonPartition;
        Canvas m_activeViewCtrl = null; // 表示領域
        Canvas m_virtualViewCtrl = null; // 上のActiveViewCtrlに対して平行移動する仮想領域
        ScrollBar m_scrollBarCtrl = null; // 縦スクロールバー
        /// <summary>
        /// Viewport in content coordinates. Y follows the scroll bar value and Size follows the
        /// active canvas. Every layout snapshot is built from it.
        /// </summary>
        Rect m_viewRect = new Rect(0, 0, 0, 0);
        /// <summary>
        /// Height of all laid-out content. It stays double.MinValue until a size change finds a
        /// non-zero layout, and it is refreshed on every column re-flow.
        /// </summary>
        double m_totalViewHeight = double.MinValue;
        ViewObjectManager m_viewObjectManager = null;
        ViewType m_viewType = ViewType.Normal;
        /// <summary>
        /// Cached sum of the group item counts. int.MinValue means stale and makes TotalThumbCount
        /// add the counts up again.
        /// </summary>
        int m_totalThmCount = int.MinValue;
        /// <summary>
        /// Cell size measured from the hidden master thumb. It stays 0 until that control has been
        /// laid out, and while it is 0 no snapshot is calculable.
        /// </summary>
        Size m_thmObjSize = new Size(0, 0);
        /// <summary>
        /// Adjust size read from the master thumb. It is copied into every live thumb whenever
        /// sizes are applied, so all thumbs use the master's value.
        /// </summary>
        Size m_masterThumbAdjustSize = new Size(0, 0);
        /// <summary>
        /// Header size measured once from a hidden dummy header when it loads. A grouped layout
        /// needs a positive height here before anything can be calculated.
        /// </summary>
        Size m_partitionSize = new Size(0, 0);
        /// <summary>
        /// Current and previous layout snapshots. The previous one lets a column change keep the
        /// same item at the top, and lets new controls start from the side of the old top row.
        /// </summary>
        IViewStateWk m_viewStateWk = null;
        IViewStateWk m_oldViewStateWk = null;
        /// <summary>
        /// Master animation switch read through IsAnimation. Every per-call animation flag is ANDed
        /// with it.
        /// </summary>
        bool m_isMasterAnimation = true;
        Size m_thmSize = new Size(0, 0);
        bool m_isVisibilityThumbInfo = false;
        bool m_isVisibilityThumbIcon = true;
        /// <summary>
        /// At most one data callback and one size callback may be registered. While the data
        /// callback is null, shown thumbs get no image, text, angle or icons.
        /// </summary>
        ThumbDataCBR m_thumbDataCBR = null;
        ThumbSizeCBR m_thumbSizeCBR = null;
        /// <summary>
        /// Hidden measuring thumb, created on the first SetThumbSize or SetVisibilityThumbInfo. Its
        /// SizeChanged reports the real cell size. Both fields end up referencing the same object.
        /// </summary>
        IViewThumbWk m_masterThmObj = null;
        IViewThumbWk m_dummyThmObj = null;
        SizeChangedEventHandler m_masterSizeChangedEvent = null;
        /// <summary>
        /// Ordered groups. A thumbnail's global index counts through them in order, so the items of
        /// group 0 come first, then those of group 1, and so on.
        /// </summary>
        List<ViewPartitionGroupWk> m_partitionGrpWkList = new List<ViewPartitionGroupWk>();
        IViewPartitionWk m_dummyPartition = null;
        /// <summary>
        /// True only during a full rebuild. In that case new controls take the opening start
        /// position rather than one based on the previous top index.
        /// </summary>
        bool m_isFirstPartition = false;
        /// <summary>
        /// Moves the virtual canvas through its translate transform. The canvas's Y translate is
        /// the negated scroll value minus m_adjustOffset.
        /// </summary>
        MoveCtrlWk m_viewMoveCtrlWk = null;
        /// <summary>
        /// True while the canvas animates toward a scroll position. It is set in
        /// _MaintenanceViewByScrollChanged and cleared by the animation's completion handler.
        /// </summary>
        bool m_isDoScroll = false;
        /// <summary>
        /// Set when a new scroll value arrives while the canvas is still animating. The completion
        /// handler then runs a fresh layout pass for the latest value.
        /// </summary>
        bool m_isSkipScroll = false;
        /// <summary>
        /// Set around scroll bar changes made by the controller itself. _scroll_ValueChanged then
        /// only records the value and does no layout.
        /// </summary>
        bool m_isInternalScroll = false;
        /// <summary>
        /// Active lists hold controls for exactly the indices of the current range, sorted
        /// ascending and contiguous. The pool's range maintenance relies on both properties.
        /// </summary>
        List<IViewObjectWk> m_activeThmList = new List<IViewObjectWk>();
        /// <summary>
        /// Dead lists hold controls that left the range, sorted by index. They stay until they are
        /// fully outside the viewport, so animations can finish. A dead control is reused first
        /// when its index comes back.
        /// </summary>
        List<IViewObjectWk> m_deadThmList = new List<IViewObjectWk>();
        List<IViewObjectWk> m_activePartitionList = new List<IViewObjectWk>();
        List<IViewObjectWk> m_deadPartitionList = new List<IViewObjectWk>();
        /// <summary>
        /// The item at the top-left of the view after the last user scroll; it may be a header. A
        /// column re-flow moves the scroll so this item keeps its distance from the view top.
        /// </summary>
        ViewObjType m_anchorViewObjType = ViewObjType.Non;
        int m_anchorIndex = int.MinValue;
        /// <summary>
        /// Running sum of how far anchor items moved up across re-flows. It is added to control
        /// positions and subtracted from the canvas translate. The two cancel on screen, so a
        /// control appears at its goal Y minus the scroll value. InvalidateView resets it to 0.
        /// </summary>
        double m_adjustOffset = 0;
        /// <summary>
        /// Selected global indices, kept sorted ascending. The field may be replaced by a new list
        /// object, so a reference taken from SelectIndexList can go stale.
        /// </summary>
        List<int> m_selectIndexList = new List<int>();
        SelectRectWk m_selectRectWk = null;
        /// <summary>
        /// m_lockOnFocus keeps the focused item in view when the cell size changes. A user scroll
        /// clears it, unless that scroll is the re-centring itself, which is flagged by
        /// m_lockOnFocusDoing.
        /// </summary>
        bool m_lockOnFocus = false;
        bool m_lockOnFocusDoing = false;
        /// <summary>
        /// Last focused index. When it is int.MinValue or out of range, it reads as 0 through
        /// FocusIndex.
        /// </summary>
        int m_focusIndex = int.MinValue;
        /// <summary>
        /// Fixed end of a Shift+click range. It is kept across consecutive Shift clicks and cleared
        /// by plain or Ctrl clicks.
        /// </summary>
        int m_shiftFocusIndex = int.MinValue;
        int m_baseIndex = int.MinValue; // 上下カーソルで検索する時、左カーソルまたは右カーソルで移動した先
        /// <summary>
        /// Selection as it was when the drag began. A Ctrl+drag toggles the rectangle's items
        /// against this copy, not against the live list.
        /// </summary>
        List<int> m_bkSelIndexList = null;
        /// <summary>
        /// Indices the drag rectangle covered on the previous move. An identical result on the next
        /// move skips the selection update.
        /// </summary>
        List<int> m_keepDragIndexList = null;
        DispatcherTimer m_scrollTimer = null;
        /// <summary>
        /// Pixels added to the scroll value on each auto-scroll tick. It is negative above the
        /// viewport and positive below it.
        /// </summary>
        double m_addScrollValue = 0;
        /// <summary>
        /// Device of the button press that started the drag. Timer ticks poll it for the pointer
        /// position, because no mouse event arrives while the content scrolls under a still
        /// pointer.
        /// </summary>
        MouseDevice m_mouseDevice = null;
        /// <summary>
        /// Index of the thumb pressed to start the current gesture. If the pointer then drags, that
        /// thumb is toggled once in the drag's base selection and this field is cleared.
        /// </summary>
        int m_thmClickIndex_Ctrl = int.MinValue;
        /// <summary>
        /// True when the press began on a thumb. The thumb's handler sets it before the bubbling
        /// press reaches the viewer, which stops the viewer from clearing the selection.
        /// </summary>
        bool m_isThmClick = false;
        #endregion Private Members

        #region Events
        /// <summary>
        /// Re-raises every event from the pooled thumb controls. For left presses, the controller
        /// has already updated the selection by then.
        /// </summary>
        public event ThumbEventHandler ThumbEvent;
     
        #endregion Events

        #region Constructors
        /// <summary>
        /// Creates its own ThumbViewer; CtrlInstance exposes it so the host can add it to a visual
        /// tree.
        /// </summary>
        public ThumbViewer_Controller(ViewObjType thumbType, ViewObjType partitionType):this(null, thumbType, partitionType)
        {
            
        }

        /// <summary>
        /// Wires the viewer's events, builds the pool and the canvas mover, and starts measuring
        /// the header size. The viewer's virtual canvas needs a TransformGroup whose fourth child
        /// is a TranslateTransform, plus a storyboard resource for moving it.
        /// </summary>
        public ThumbViewer_Controller(ThumbViewer thumbViewer, ViewObjType thumbType, ViewObjType partitionType)
        {
            m_thumbType = thumbType;
            m_partitionType = partitionType;

            if (null == thumbViewer) {
                m_thumbViewer = new ThumbViewer();
            }
            else {
                m_thumbViewer = thumbViewer;
            }

            m_activeViewCtrl = m_thumbViewer._viewActiveCanvas;
            m_virtualViewCtrl = m_thumbViewer._viewVirtualCanvas;
            m_scrollBarCtrl = m_thumbViewer._scrollBar;
            // The bar's value is the pixel offset of the view top within the content. Changing it,
            // from the user or from code, lands in _scroll_ValueChanged.
            m_scrollBarCtrl.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_scroll_ValueChanged);
            m_scrollBarCtrl.MouseWheel += new MouseWheelEventHandler(_scrollBar_MouseWheel);
            m_activeViewCtrl.SizeChanged += new SizeChangedEventHandler(_viewCtrl_SizeChanged);
            m_activeViewCtrl.MouseWheel += new MouseWheelEventHandler(_viewCtrl_MouseWheel);
            m_thumbViewer.Loaded += new RoutedEventHandler(_view_Loaded);
            // These viewer-level mouse handlers run after a thumb's own handlers. Mouse button
            // events bubble from the thumb, through the canvas, up to the viewer.
            m_thumbViewer.MouseLeftButtonDown += new MouseButtonEventHandler(_view_MouseLeftButtonDown);
            m_thumbViewer.MouseLeftButtonUp += new MouseButtonEventHandler(_view_MouseLeftButtonUp);
            m_thumbViewer.MouseMove += new MouseEventHandler(_view_MouseMove);
            m_thumbViewer.MouseLeave += new MouseEventHandler(_view_MouseLeave);
            m_thumbViewer.KeyDown += new KeyEventHandler(_view_KeyDown);
            // Kept in a field so that the same delegate instance is attached to the master thumb
            // when it is created.
            m_masterSizeChangedEvent = new SizeChangedEventHandler(_masterThmObj_SizeChanged);

            // The pool gets both object types in one value and splits them again by masking with
            // Partition and Thumbnail.
            m_viewObjectManager = new ViewObjectManager((m_partitionType | m_thumbType), m_virtualViewCtrl);
            m_viewObjectManager.MaxColumnCount = M_MAX_COLUMN_COUNT;
            // The order matters: multicast delegates run in subscription order. The selection
            // handler runs before the outward relay, so listeners already see the updated
            // SelectIndexList.
            m_viewObjectManager.ThumbEvent += new ThumbEventHandler(_MouseDown_ThumbEvent);
            m_viewObjectManager.ThumbEvent += new ThumbEventHandler(_ThumbEvent);

            // Child 3 of the group is the translate that scrolling moves. Any other TransformGroup
            // layout makes this cast fail or yield null.
            TranslateTransform translateTf = (m_virtualViewCtrl.RenderTransform as TransformGroup).Children[3] as TranslateTransform;
            if (null == translateTf) {
                ThrowException.Throw(string.Empty);
            }

            Storyboard moveSb = m_virtualViewCtrl.FindResource("_moveThumbView_Storyboard") as Storyboard;
            m_viewMoveCtrlWk = new MoveCtrlWk(m_virtualViewCtrl, translateTf);
            // The completion callback does the clean-up and any pending re-layout after each
            // canvas animation.
            m_viewMoveCtrlWk.SetMoveStoryboard(moveSb, _virtualView_MoveAnimation_Completed);

            // Creates a hidden header control. When it loads, its measured size becomes
            // m_partitionSize and the control is disposed.
            _SetDummyPartition();

            // The drag rectangle lives on the virtual canvas, so its coordinates are content
            // coordinates shifted by m_adjustOffset.
            m_selectRectWk = new SelectRectWk();
            m_selectRectWk.CreateCtrl(m_virtualViewCtrl);
        }
        #endregion Constructors

        #region Destructor
        ~ThumbViewer_Controller()
        {
            Dispose();
        }
        #endregion Destructor

        #region IDisposable
        /// <summary>
        /// Sets the disposed flag, detaches the handlers on the viewer and suppresses
        /// finalization. Pooled controls stay in place.
        /// </summary>
        public void Dispose()
        {
            if (true == m_isDispose) {
                return;
            }

            m_isDispose = true;
            // Handlers on the viewer and its parts are detached only on the UI thread.
            if (null != m_thumbViewer && true == m_thumbViewer.CheckAccess()) {
                m_scrollBarCtrl.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(_scroll_ValueChanged);
                m_scrollBarCtrl.MouseWheel -= new MouseWheelEventHandler(_scrollBar_MouseWheel);
                m_activeViewCtrl.SizeChanged -= new SizeChangedEventHandler(_viewCtrl_SizeChanged);
                m_activeViewCtrl.MouseWheel -= new MouseWheelEventHandler(_viewCtrl_MouseWheel);
                m_thumbViewer.Loaded -= new RoutedEventHandler(_view_Loaded);
                m_thumbViewer.MouseLeftButtonDown -= new MouseButtonEventHandler(_view_MouseLeftButtonDown);
                m_thumbViewer.MouseLeftButtonUp -= new MouseButtonEventHandler(_view_MouseLeftButtonUp);
                m_thumbViewer.MouseMove -= new MouseEventHandler(_view_MouseMove);
                m_thumbViewer.MouseLeave -= new MouseEventHandler(_view_MouseLeave);
                m_thumbViewer.KeyDown -= new KeyEventHandler(_view_KeyDown);
                if (null != m_dummyThmObj && null != m_dummyThmObj.CtrlInstance) {
                    m_dummyThmObj.CtrlInstance.SizeChanged -= m_masterSizeChangedEvent;
                }
            }
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable

        #region Event Handlers
        /// <summary>
        /// 初めて表示された時に発生
        /// このイベントが発生してから最初に_viewCtrl_SizeChangedが反応する
        /// OpenCloseAnimationをつけていた場合この時点では表示できない
        /// </summary>
        private void _view_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// ビュー制御クラスにスクロールバーの状態を通知
        /// </summary>
        private void _scroll_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Recorded first, even for controller-made changes, so the view rectangle always
            // matches the bar.
            m_viewRect.Y = (e.Source as ScrollBar).Value;
            // Controller-made changes stop here: the caller has already laid out for this value,
            // or is about to.
            if (true == m_isInternalScroll) {
                return;
            }

            // Builds a fresh snapshot for the new Y and keeps the old one. A null result means
            // nothing can be laid out yet: no items, no viewport size or unmeasured cells.
            _MaintenanceViewStateWk(ref m_viewStateWk, ref m_oldViewStateWk);
            if (null == m_viewStateWk) {
                return;
            }

            // A user scroll ends lock-on-focus. The scroll that re-centres the locked item is
            // flagged and keeps the lock.
            if (false == m_lockOnFocusDoing) {
                m_lockOnFocus = false;
            }

            // Remembers what sits at the new top-left, so a later column change can put it back at
            // the same distance from the top.
            m_viewStateWk.GetAnchorIndex(out m_anchorViewObjType, out m_anchorIndex);

            // If the canvas is still animating toward a previous value, that animation is jumped
            // to its end. The completion handler, when it sees m_isSkipScroll, lays out for the
            // latest value.
            if (true == m_isDoScroll) {
                m_viewMoveCtrlWk.SkipToFill();
                m_isSkipScroll = true;
                return;
            }

            _MaintenanceViewByScrollChanged();
        }

        /// <summary>
        /// ビューエリアに変化があると発生
        ///  Windowのリサイズが発生した時
        ///  サムネールの大きさを変更したとき
        ///  ビューやぐるぐるを開くとき
        ///  ビューエリアは広くなることができる
        ///  最初からビューエリアは真っ黒ではなく_selectRectWkが置かれているが
        ///  これは初期Visibilityがhiddenになっているので見えない
        /// </summary>
        private void _viewCtrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // New viewport size, in the same units as the virtual canvas.
            m_viewRect.Size = e.NewSize;
            bool isUpdateScroll = false;
            double newScrollValue = double.MinValue;
            // Runs until a layout has once been possible. A throwaway snapshot probes the content
            // height.
            if (double.MinValue == m_totalViewHeight) {
                IViewStateWk nullViewStateWk = null;
                _GetIViewStateWk(out nullViewStateWk);
                double tmpHeight = 0.0d;
                nullViewStateWk.GetTotalHeight(out tmpHeight);
                nullViewStateWk.Dispose();
                nullViewStateWk = null;
                // Nothing to lay out yet: m_totalViewHeight stays unset, so the next size change
                // probes again. Header widths and clean-up still run below.
                if (0 == tmpHeight) {
                    goto VIEW_VISUAL;
                }
                m_totalViewHeight = tmpHeight;
            }

            // Rotates snapshots. From here on m_oldViewStateWk is the layout before this resize,
            // or null if that one was not calculable.
            _MaintenanceViewStateWk(ref m_viewStateWk, ref m_oldViewStateWk);
            if (null != m_viewStateWk) {
                // Only the height changed: columns can't change, so only the visible range grows
                // or shrinks.
                if ((false == e.WidthChanged && true == e.HeightChanged)) {
                    // 表示範囲の縦の大きさだけ変更された時
                    _MaintenanceViewByHeightChanged(ref isUpdateScroll);
                }
                else if ((true == e.WidthChanged && false == e.HeightChanged)) {
                    // 表示範囲の横の大きさだけ変更された時
                    if (null == m_oldViewStateWk || m_oldViewStateWk.GridColumnCount != m_viewStateWk.GridColumnCount) {
                        // A new column count invalidates the column remembered for Up/Down
                        // navigation.
                        m_baseIndex = int.MinValue;
                        _MaintenanceViewByColmunChanged(out newScrollValue, ref isUpdateScroll);
                    }
                }
                else {
                    // Both sizes changed but the column count stayed: this is handled like a
                    // height change. With no previous snapshot, or different columns, a full
                    // re-flow runs instead.
                    if (null != m_oldViewStateWk && m_oldViewStateWk.GridColumnCount == m_viewStateWk.GridColumnCount) {
                        _MaintenanceViewByHeightChanged(ref isUpdateScroll);
                    }
                    else {
                        m_baseIndex = int.MinValue;
                        _MaintenanceViewByColmunChanged(out newScrollValue, ref isUpdateScroll);
                    }
                }
            }

            // Header widths follow the viewport, even when no layout was possible. Dead headers
            // are updated too because they may still be on screen.
            VIEW_VISUAL:
            if (true == e.WidthChanged) {
                if (ViewType.Partition == DisplayType) { //子窓でViewType.Normalで横幅が変わる時はこの値を修正するほどではない
                    for (int indexCount = 0; indexCount < m_activePartitionList.Count; indexCount++) {
                        (m_activePartitionList[indexCount] as IViewPartitionWk).SetWidth(m_viewRect.Width);
                    }

                    for (int indexCount = 0; indexCount < m_deadPartitionList.Count; indexCount++) {
                        (m_deadPartitionList[indexCount] as IViewPartitionWk).SetWidth(m_viewRect.Width);
                    }
                }
            }

            // The re-flow asked for the bar to be updated. The flag keeps _scroll_ValueChanged
            // from starting a second layout for the same value.
            if (true == isUpdateScroll) {
                if (null != m_viewStateWk) {
                    m_isInternalScroll = true;
                    _UpdateScrollBar(newScrollValue, m_viewStateWk.ViewRect.Height, m_totalViewHeight);
                    m_isInternalScroll = false;
                }
            }

            // Retires dead controls that are now fully outside the view to the stock pool.
            // CleanViewObjList does nothing when the snapshot is null.
            m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList, m_adjustOffset);
            if (ViewType.Partition == DisplayType) {
                m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadPartitionList, m_adjustOffset);
            }
        }


        /// <summary>
        /// 基準サムネールの変更があると発生
        /// 子窓の画像が来た場合。 OrganizeImagesViewで起動約90回呼ばれる
        /// 部分ごとに別れた画像を組み付けた場合
        /// displaedImage close openを23回呼ばれる
        /// </summary>
        private void _masterThmObj_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //_viewStateWkの表示領域の更新は不要
            m_thmObjSize.Width = m_masterThmObj.actualWidth;
            // The cell size for every layout snapshot comes from the hidden master thumb's actual
            // size.
            m_thmObjSize.Height = m_masterThmObj.actualHeight;

            Size masterThumbAdjustSize;
            // contextPreviewのサムネールへの画像表示。画像合成において大きい画像のうつあとの画像の時にはActualHeightが小さくなる
            m_masterThmObj.GetThumbAdjustSize(out masterThumbAdjustSize);
            // Copied into every live thumb by _MaintenanceViewByThmSizeChanged and
            // _ActivateViewObjCtrl.
            m_masterThumbAdjustSize.Width = masterThumbAdjustSize.Width;
            m_masterThumbAdjustSize.Height = masterThumbAdjustSize.Height;
            bool isUpdateScroll = false;
            double newScrollValue = double.MinValue;
            double jumpScrollValue = double.MinValue;

            // Rotates snapshots so the re-flow can compare the old layout with the one for the new
            // cell size.
            _MaintenanceViewStateWk(ref m_viewStateWk, ref m_oldViewStateWk);
            if (null != m_viewStateWk) {
                // _viewObjectManager管理領域設定
                //画像合成において大きい画像のうつあとの画像の時にはActualHeightが小さくなる_viewObjectWkのJumpPosは不要 
                if (null != m_oldViewStateWk && m_oldViewStateWk.GridColumnCount != m_viewStateWk.GridColumnCount) {
                    // The column count changed, so the Up/Down base column is reset.
                    m_baseIndex = int.MinValue;
                }

                // Applies the new size to all live controls and re-flows, keeping the anchor item
                // at its distance from the view top.
                _MaintenanceViewByThmSizeChanged(out newScrollValue, ref isUpdateScroll);
                // When locked on a focus item, this computes the scroll that brings it into view
                // but does not scroll yet.
                if (true == m_lockOnFocus) {
                    _MaintenanceViewByThmSelectChanged(false, out jumpScrollValue);
                }
            }

            // Normal case: the re-flow's scroll value is pushed to the bar with the change handler
            // suppressed.
            if (true == isUpdateScroll && null != m_viewStateWk && false == m_lockOnFocus) {
                m_isInternalScroll = true;
                _UpdateScrollBar(newScrollValue, m_viewStateWk.ViewRect.Height, m_totalViewHeight);
                m_isInternalScroll = false;
            }
            else if (null != m_viewStateWk && true == m_lockOnFocus && double.MinValue != jumpScrollValue) {
                m_lockOnFocusDoing = true;
                _UpdateScrollBar(jumpScrollValue, m_viewStateWk.ViewRect.Height, m_totalViewHeight);
                m_lockOnFocusDoing = false;
            }

            m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList, m_adjustOffset);
            if (ViewType.Partition == DisplayType) {
                m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadPartitionList, m_adjustOffset);
            }
        }

        private void _dummyPartition_Loaded(object sender, RoutedEventArgs e)
        {
            // The header size is measured only here, once. The dummy control is then disposed and
            // the reference dropped.
            m_partitionSize.Width = m_dummyPartition.actualWidth;
            m_partitionSize.Height = m_dummyPartition.actualHeight;

            m_dummyPartition.Dispose();
            m_dummyPartition = null;
        }

        private void _viewCtrl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel over the viewport scrolls exactly as wheel over the bar does.
            _scrollBar_MouseWheel(sender, e);
        }

        private void _scrollBar_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel delta is used directly as pixels. One standard notch of 120 scrolls 120
            // pixels, and turning down gives a negative delta, so the value grows. The bar clamps
            // the result to its range.
            m_scrollBarCtrl.Value -= e.Delta;
        }

        private void _MouseDown_ThumbEvent(int index, ThumbEventType eventType, object sender, EventArgs e)
        {
            // Only left presses change the selection here.
            if (ThumbEventType.MouseLeftButtonDown != eventType) {
                return;
            }

            if (ThumbEventType.MouseLeftButtonDown == eventType) {
                // Tells the viewer's bubbling press handler, which runs after this one, not to
                // clear the selection.
                m_isThmClick = true;
            }

            // The work happens on a copy, which is committed through _SetSelectIndexList. That
            // call sorts, validates and scrolls the focus into view.
            List<int> baseIndexList = new List<int>(SelectIndexList);

            // Shift replaces the selection with the inclusive range between the Shift anchor and
            // this item. The anchor is taken from FocusIndex on the first Shift click and kept for
            // later ones. Example: anchor 7, click 3 gives 3, 4, 5, 6, 7.
            if (true == IsShiftKey) {
                // 前フォーカス位置から今回クリック位置の間をすべて選択状態にする
                baseIndexList.Clear();
                if (int.MinValue == m_shiftFocusIndex) {
                    m_shiftFocusIndex = FocusIndex;
                }
                int startIndex;
                int endIndex;
                if (m_shiftFocusIndex < index) {
                    startIndex = m_shiftFocusIndex;
                    endIndex = index;
                }
                else {
                    startIndex = index;
                    endIndex = m_shiftFocusIndex;
                }
                List<int> mergeList = new List<int>();
                for (int addIndex = startIndex; addIndex <= endIndex; addIndex++) {
                    mergeList.Add(addIndex);
                }
                // The copy was cleared above, so this merge simply becomes the sorted range.
                _MergeList(ref baseIndexList, mergeList, false, false);
            }
            else if (true == IsCtrlKey) {
                if (ThumbEventType.MouseRightButtonDown == eventType) {
                    _MergeList(ref baseIndexList, index, false, false);
                }
                else {
                    // Ctrl toggles the clicked item: it is removed if already selected and added
                    // otherwise.
                    _MergeList(ref baseIndexList, index, true, false);
                }
                // A Ctrl click ends any Shift range, so the next Shift click anchors at the new
                // focus.
                m_shiftFocusIndex = int.MinValue;
            }
            else {
                // 単品右クリック対策
                if (ThumbEventType.MouseRightButtonDown == eventType) {
                    bool isContainIndex = baseIndexList.Contains(index);
                    if (false == isContainIndex) {
                        baseIndexList.Clear();
                    }
                }
                else {
                    // A plain left click starts from an empty selection.
                    baseIndexList.Clear();
                }
                // Adds the clicked item, which leaves exactly one item selected after a plain
                // click.
                _MergeList(ref baseIndexList, index, false, false);
                m_shiftFocusIndex = int.MinValue;
            }

            // Focus follows the clicked item; true also resets the Up/Down base column.
            _SetSelectIndexList(baseIndexList, index, true);
            // Remembered so that a drag starting from this press can toggle the item once in the
            // drag's base selection.
            m_thmClickIndex_Ctrl = index;

            // Preview, full-screen and info menu items on the clicked thumb are disabled when more
            // than one item is selected, and enabled otherwise.
            if (1 < SelectIndexList.Count) {
                (sender as IViewThumbWk).SetEnabledSpecialMenu(false);
            }
            else {
                (sender as IViewThumbWk).SetEnabledSpecialMenu(true);
            }
        }

        private void _ThumbEvent(int index, ThumbEventType eventType, object sender, EventArgs e)
        {
            // イベントハンドラがnullの場合は何もしない
            if (ThumbEvent == null) return;
            // 本体に投げる
            ThumbEvent(index, eventType, sender, e);
        }

        /// <summary>
        /// マウス開始:表示領域イベント
        /// </summary>
        private void _view_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing routes later moves and the release to the viewer while the drag lasts.
            ThumbViewer viewer = sender as ThumbViewer;
            if (null != viewer && false == viewer.IsMouseCaptured) {
                viewer.CaptureMouse();
            }

            // Kept so that timer ticks can read the pointer position without a mouse event.
            m_mouseDevice = e.MouseDevice;
            // A press on empty space with no modifier clears the selection. For a press on a
            // thumb, the thumb's handler has already set m_isThmClick.
            if (false == IsShiftKey && false == IsCtrlKey && false == m_isThmClick) {
                ClearSelectIndex();
            }
            // Every press starts a rectangle, even a press on a thumb. It stays zero-sized until
            // the pointer moves.
            Point startPos = m_mouseDevice.GetPosition(m_virtualViewCtrl);
            m_selectRectWk.DragStart(startPos);

            // Snapshot of the selection at press time. Ctrl+drag toggles against it, so sweeping
            // over an item and back restores that item's state.
            m_bkSelIndexList = new List<int>(SelectIndexList);
        }

        /// <summary>
        /// マウス終了:表示領域イベント
        /// </summary>
        private void _view_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The release and the pointer leaving the viewer both end the gesture the same way.
            _MouseDragRelease(sender, e);
        }

        /// <summary>
        /// マウス終了:表示領域イベント
        /// </summary>
        private void _view_MouseLeave(object sender, MouseEventArgs e)
        {
            _MouseDragRelease(sender, e);
        }

        /// <summary>
        /// Resets click state, stops auto-scroll and drops the drag lists. The selection reached
        /// during the drag stays.
        /// </summary>
        private void _MouseDragRelease(object sender, MouseEventArgs e)
        {
            ThumbViewer viewer = sender as ThumbViewer;
            if (null != viewer && true == viewer.IsMouseCaptured) {
                viewer.ReleaseMouseCapture();
            }

            // Clearing these makes the next press on empty space able to clear the selection
            // again.
            m_isThmClick = false;
            m_thmClickIndex_Ctrl = int.MinValue;
            m_mouseDevice = null;

            // Only a drag started by a press has lists and a timer to dispose of. A leave without
            // a press just resets the click fields above.
            if (true == m_selectRectWk.IsDrag) {
                m_selectRectWk.DragEnd();

                _ScrollTimerStop();

                if (null != m_bkSelIndexList) {
                    m_bkSelIndexList.Clear();
                    m_bkSelIndexList = null;
                }
                if (null != m_keepDragIndexList) {
                    m_keepDragIndexList.Clear();
                    m_keepDragIndexList = null;
                }
            }
        }

        /// <summary>
        /// マウス移動:表示領域イベント
        /// </summary>
        private void _view_MouseMove(object sender, MouseEventArgs e)
        {
            // マウスがキャプチャされてなくても、ドラック操作でマウスが左ボタンが押されてればDargMoveをする
            if (MouseButtonState.Pressed == e.LeftButton && true == m_selectRectWk.IsDrag) {

                // First move of a drag that began on a thumb: that thumb is toggled once in the
                // base copy. With Ctrl, the press already toggled it into the live list and the
                // copy. Removing it from the copy lets the rectangle, which starts on it, toggle
                // it back in only once.
                if (int.MinValue != m_thmClickIndex_Ctrl) {

                    _MergeList(ref m_bkSelIndexList, m_thmClickIndex_Ctrl, true, false);
                    m_thmClickIndex_Ctrl = int.MinValue;
                }

                // The viewport position decides auto-scroll. The virtual-canvas position sizes the
                // rectangle in content coordinates.
                Point activeViewPos = m_mouseDevice.GetPosition(m_activeViewCtrl);
                Point virtualViewPos = m_mouseDevice.GetPosition(m_virtualViewCtrl);
                // Above the top, the step equals the negative overshoot, capped at -200. For
                // example, 30 px above the top gives -30 per tick.
                if (activeViewPos.Y < 0) {
                    if (activeViewPos.Y >= -M_MAX_TIMERSCROLL) {
                        m_addScrollValue = activeViewPos.Y;
                    }
                    else {
                        m_addScrollValue = -M_MAX_TIMERSCROLL;
                    }
                    _ScrollTimerStart();
                }
                else if (activeViewPos.Y > m_activeViewCtrl.ActualHeight) {
                    // Below the bottom, the step equals the overshoot, capped at +200.
                    double virtualScroolMargin = activeViewPos.Y - m_activeViewCtrl.ActualHeight;
                    if (virtualScroolMargin <= M_MAX_TIMERSCROLL) {
                        m_addScrollValue = virtualScroolMargin;
                    }
                    else {
                        m_addScrollValue = M_MAX_TIMERSCROLL;
                    } _ScrollTimerStart();

                }
                else {
                    // Back inside the viewport, auto-scroll stops.
                    _ScrollTimerStop();
                }
                // Stretches the rectangle from its start point to the pointer.
                m_selectRectWk.DragMove(virtualViewPos);

                // Recomputes the rectangle's items and applies them without scrolling to the
                // focus.
                _MaintenanceViewByThmSelectChanged(false);
            }
        }

        /// <summary>
        /// テンキー制御
        /// </summary>
        private void _view_KeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            IViewStateWk viewStateWk = null;
            // With an empty list the keys do nothing.
            if (0 < TotalThumbCount) {
                if (true == IsCtrlKey && true == Keyboard.IsKeyDown(Key.A)) {
                }
                else if (Key.Up == key) {
                    // Up keeps the column of m_baseIndex. The base is set from the focus on the
                    // first vertical move and kept across further Up/Down presses, so passing
                    // through a short row doesn't lose the column.
                    _GetIViewStateWk(out viewStateWk);
                    if (int.MinValue == m_baseIndex) {
                        m_baseIndex = FocusIndex;
                    }
                    int nextRowIndex = 0;
                    // m_baseIndex supplies the column and FocusIndex the row; see each snapshot's
                    // GetNextRowIndex.
                    viewStateWk.GetNextRowIndex(ViewObjType.Thumbnail, FocusIndex, m_baseIndex, true, out nextRowIndex);
                    // If there is no row above, or nothing is selected yet, the press just selects
                    // the focused item.
                    if (int.MinValue == nextRowIndex || 0 == SelectIndexList.Count) {
                        nextRowIndex = FocusIndex;
                    }
                    // false keeps m_baseIndex so that the next vertical move uses the same column.
                    _SetSelectIndex(nextRowIndex, false);
                }
                else if (Key.Down == key) {
                    _GetIViewStateWk(out viewStateWk);
                    if (int.MinValue == m_baseIndex) {
                        m_baseIndex = FocusIndex;
                    }
                    int nextRowIndex = 0;
                    // In the plain grid, a target past the short last row is clamped to the final
                    // item. Example: 10 items in 4 columns, focus 7 (column 3): Down gives 11,
                    // clamped to 9.
                    viewStateWk.GetNextRowIndex(ViewObjType.Thumbnail, FocusIndex, m_baseIndex, false, out nextRowIndex);
                    if (int.MinValue == nextRowIndex || 0 == SelectIndexList.Count) {
                        nextRowIndex = FocusIndex;
                    }
                    _SetSelectIndex(nextRowIndex, false);
                }
                else if (Key.Left == key) {
                    // Left stops at index 0.
                    int index = FocusIndex;
                    index--;
                    if (0 > index) {
                        index = 0;
                    }
                    // With nothing selected, the first press only selects the focused item.
                    if (0 == SelectIndexList.Count) {
                        index = FocusIndex;
                    }
                    _SetSelectIndex(index, true);
                }
                else if (Key.Right == key) {
                    // Right stops at the last item; the first press with nothing selected selects
                    // the focus.
                    int index = FocusIndex;
                    index++;
                    if (index >= TotalThumbCount || 0 == SelectIndexList.Count) {
                        index = FocusIndex;
                    }
                    _SetSelectIndex(index, true);
                }
            }

            // Snapshots from _GetIViewStateWk are owned by the caller.
            if (null != viewStateWk) {
                viewStateWk.Dispose();
                viewStateWk = null;
            }
        }
        #endregion Event Handlers

        #region Public Properties
        /// <summary>
        /// The control the host places in its visual tree.
        /// </summary>
        public FrameworkElement CtrlInstance
        {
            get
            {
                return m_thumbViewer;
            }
        }

        public ViewType DisplayType
        {
            get
            {
                return m_viewType;
            }
        }

        /// <summary>
        /// Summed lazily from the groups. AddPartitionGroup, ClearPartitionGroup and RemoveThumb
        /// mark the cached value stale.
        /// </summary>
        public int TotalThumbCount
        {
            get
            {
                if (int.MinValue == m_totalThmCount) {
                    m_totalThmCount = 0;
                    for (int indexCount = 0; indexCount < m_partitionGrpWkList.Count; indexCount++) {
                        m_totalThmCount = m_totalThmCount + m_partitionGrpWkList[indexCount].ItemCount;
                    }
                }
                return m_totalThmCount;
            }
        }

        /// <summary>
        /// Master switch. When false, every move, rotation and selection change is applied at once,
        /// and scroll layout takes the non-animated path.
        /// </summary>
        public bool IsAnimation
        {
            set
            {
                m_isMasterAnimation = value;
            }
            get
            {
                return m_isMasterAnimation;
            }
        }

        // サムネールエリアのサイズ
        public Size ThumbSize
        {
            get
            {
                return m_thmSize;
            }
        }

        public bool IsVisibilityThumbInfo
        {
            get
            {
                return m_isVisibilityThumbInfo;
            }
        }

        public bool IsVisibilityThumbIcon
        {
            get
            {
                return m_isVisibilityThumbIcon;
            }
        }

        public List<int> SelectIndexList
        {
            get
            {
                return m_selectIndexList;
            }
        }

        /// <summary>
        /// The getter normalises and writes back: out of range, for example after items are
        /// removed, or unset becomes 0. Example: 12 items, focus 15 reads as 0.
        /// </summary>
        public int FocusIndex
        {
            get
            {
                if (m_focusIndex >= TotalThumbCount) {
                    m_focusIndex = int.MinValue;
                }

                if (int.MinValue == m_focusIndex) {
                    m_focusIndex = 0;
                }

                return m_focusIndex;
            }
        }
        /// <summary>
        /// Setting it goes through _scroll_ValueChanged like a user scroll, including layout.
        /// </summary>
        public double Scroll_Value
        {
            get { return m_scrollBarCtrl.Value; }
            set { m_scrollBarCtrl.Value = value; }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Returns false and keeps the existing callback if one is already registered; unregister
        /// first to replace it.
        /// </summary>
        public bool RegisterThumbnailCB(ThumbDataCBR thumbDataCBR)
        {
            if (null != m_thumbDataCBR) {
                return false;
            }

            m_thumbDataCBR = thumbDataCBR;
            return true;
        }

        public void UnregisterThumbnailCB()
        {
            m_thumbDataCBR = null;
        }

        /// <summary>
        /// Same rule as RegisterThumbnailCB. While set, the callback's size overrides ThumbSize for
        /// each index.
        /// </summary>
        public bool RegisterThumbSizeCB(ThumbSizeCBR thumbSizeCBR)
        {
            if (null != m_thumbSizeCBR) {
                return false;
            }

            m_thumbSizeCBR = thumbSizeCBR;
            return true;
        }

        public void UnregisterThumbSizeCB()
        {
            m_thumbSizeCBR = null;
        }
        /// <summary>
        /// パーティション情報の登録
        /// </summary>
        /// <param name="partitionName">パーティション名を表示する為の文字列:"2008/01/01"等</param>
        /// <param name="itemCount">このパーティションに属しているサムネール数:3等 0個でも可</param>
        public void AddPartitionGroup(string partitionName, int itemCount)
        {
            // Marks the total count stale. No control moves here; the next layout pass picks up
            // the new count.
            m_totalThmCount = int.MinValue;
            m_partitionGrpWkList.Add(new ViewPartitionGroupWk(partitionName, itemCount));
        }

        /// <summary>
        /// Resets selection and navigation state along with the groups. Controls stay on the canvas
        /// until the next InvalidateView.
        /// </summary>
        public void ClearPartitionGroup()
        {
            m_totalThmCount = int.MinValue;
            m_partitionGrpWkList.Clear();
            m_lockOnFocus = false;
            m_focusIndex = int.MinValue;
            m_shiftFocusIndex = int.MinValue;
            m_anchorIndex = int.MinValue;
            m_baseIndex = int.MinValue;
            m_selectIndexList.Clear();
        }

        /// <summary>
        /// Turns a list of global indices into per-group removal counts, shrinks the groups, drops
        /// groups that reach zero, then rebuilds the view without animation. Example: groups of 3,
        /// 4 and 2 items, indices {5, 1, 3}: group 0 loses 1 and group 1 loses 2, giving counts 2,
        /// 2, 2.
        /// </summary>
        public void RemoveThumb(List<int> indexList)
        {
            List<int> tmpIdxList = new List<int>(indexList);
            // Sorted on a copy, so each group can take indices from the front and the caller's
            // list is untouched.
            tmpIdxList.Sort();
            int offsetIdx = 0;

            List<int> partithnIndexCountList = new List<int>(m_partitionGrpWkList.Count);
            int partitionIndex = 0;
            int partithnIndexCount = 0;
            bool isImmediatelyBreak = false;
            for (partitionIndex = 0; partitionIndex < m_partitionGrpWkList.Count; partitionIndex++) {
                partithnIndexCount = 0;
                // offsetIdx becomes the first global index after this group, so every index below
                // it belongs to this or an earlier group.
                offsetIdx = offsetIdx + m_partitionGrpWkList[partitionIndex].ItemCount;
                isImmediatelyBreak = false;
                while (true) {
                    // List used up: this group's count is recorded, then a sentinel so that the
                    // second loop stops at the next group.
                    if (0 == tmpIdxList.Count) {
                        isImmediatelyBreak = true;
                        break;
                    }

                    if (tmpIdxList[0] >= offsetIdx) {
                        break;
                    }

                    partithnIndexCount++;
                    tmpIdxList.RemoveAt(0);
                }
                // One count per group visited, in group order, including zeros for groups that
                // lose nothing.
                partithnIndexCountList.Add(partithnIndexCount);

                if (true == isImmediatelyBreak) {
                    partithnIndexCountList.Add(int.MinValue);
                    break;
                }
            }

            int listAddr = 0;
            // listAddr walks the counts in group order. When a group is removed, partitionCount
            // steps back so the next group is read at the same position, while listAddr still
            // advances.
            for (int partitionCount = 0; partitionCount < m_partitionGrpWkList.Count; partitionCount++) {
                if (int.MinValue == partithnIndexCountList[listAddr]) {
                    break;
                }
                m_partitionGrpWkList[partitionCount].RemoveItemCount(partithnIndexCountList[listAddr]);

                // Groups emptied by the removal disappear, so no header is shown for them.
                if (0 == m_partitionGrpWkList[partitionCount].ItemCount) {
                    m_partitionGrpWkList.RemoveAt(partitionCount);
                    partitionCount--;
                }
                listAddr++;
            }

            // Counts changed, so TotalThumbCount must add them up again.
            m_totalThmCount = int.MinValue;

            // Full rebuild without animation. IsAnimation is restored afterwards.
            bool isAnimation = IsAnimation;
            IsAnimation = false;
            InvalidateView();
            IsAnimation = isAnimation;
        }

        private void _removeAction_Completed(object sender, EventArgs e)
        {
            (sender as IViewObjectWk).Reset();
        }

        /// <summary>
        /// Switches between the plain grid and the grouped layout and re-flows every control from
        /// opening positions.
        /// </summary>
        public void SetViewDisplayType(ViewType viewType)
        {
            m_viewType = viewType;
            // Makes the re-flow use opening start positions, because the previous snapshot has a
            // different geometry.
            m_isFirstPartition = true;
            _InvalidateView_StateChanged();
            m_isFirstPartition = false;

            // On switching to groups, if the view top lies exactly one header height down, the
            // scroll goes back to 0 so that the first header shows.
            if (null != m_oldViewStateWk && null != m_viewStateWk
                && ViewType.Normal == m_oldViewStateWk.viewType
                    && ViewType.Partition == m_viewStateWk.viewType) {
                Size partitionSize = (m_viewStateWk as PartitionViewStateWk).PartitionSize;
                if (partitionSize.Height == m_viewRect.Y) {
                    m_scrollBarCtrl.Value = 0.0d;
                }
            }
        }


        /// <summary>
        /// サムネールの大きさとコピーの種類と比較サムネールの大きさの制御
        /// </summary>
        public void SetThumbSize(Size thmSize)
        {
            // A zero width or height is ignored.
            if (0 == thmSize.Width || 0 == thmSize.Height) {
                return;
            }

            // Resizing the hidden master thumb is what triggers layout. Its SizeChanged handler
            // reads the new cell size and re-flows.
            m_thmSize = thmSize;
            _SetMasterThmObj();
            m_masterThmObj.SetThumbSize(m_thmSize);
        }

        /// <summary>
        /// If showing the text changes the master thumb's size, its SizeChanged handler passes the
        /// new mode to every live thumb and re-flows.
        /// </summary>
        public void SetVisibilityThumbInfo(bool isVisibility)
        {
            m_isVisibilityThumbInfo = isVisibility;
            _SetMasterThmObj();
            m_masterThmObj.ShowInfoText(IsVisibilityThumbInfo);
        }

        /// <summary>
        /// Icons are re-read for all live controls through the data callback.
        /// </summary>
        public void SetVisibilityThumbIcon(bool isVisibility)
        {
            m_isVisibilityThumbIcon = isVisibility;
            UpdateView();
        }

        /// <summary>
        /// Re-reads every live thumb's data, including angle and icons. Dead thumbs are refreshed
        /// too because they may still be on screen.
        /// </summary>
        public void UpdateView()
        {
            _UpdateViewObjList(ref m_activeThmList, true);
            _UpdateViewObjList(ref m_deadThmList, true);
        }

        /// <summary>
        /// Like UpdateView but keeps each control's current angle, for example after
        /// RightRotateBySelected turned it locally.
        /// </summary>
        public void UpdateViewWithoutRotate()
        {
            _UpdateViewWithoutRotateObjList(ref m_activeThmList, true);
            _UpdateViewWithoutRotateObjList(ref m_deadThmList, true);
        }

        /// <summary>
        /// Full rebuild. All controls go back to stock, the scroll and canvas offset go to 0, both
        /// snapshots are dropped, and selection, focus and navigation are cleared. The layout is
        /// then built again from opening positions.
        /// </summary>
        public void InvalidateView()
        {
            // Returns every control to stock; they stay on the canvas, hidden, for reuse.
            m_viewObjectManager.DestroyViewObjList(ref m_activeThmList);
            m_viewObjectManager.DestroyViewObjList(ref m_deadThmList);
            m_viewObjectManager.DestroyViewObjList(ref m_activePartitionList);
            m_viewObjectManager.DestroyViewObjList(ref m_deadPartitionList);

            m_isInternalScroll = true;
            // Maximum 0 pins the bar at 0. The flag keeps the change handler from laying out for
            // it.
            _UpdateScrollBar(0, 0, 0);
            m_isInternalScroll = false;
            // Puts the canvas back at the origin without animation. That stops any scroll animation
            // without completion, so its flags are cleared here.
            _MoveVirtualView(0, false, 0);
            m_isDoScroll = false;
            m_isSkipScroll = false;
            m_adjustOffset = 0;

            if (null != m_oldViewStateWk) {
                m_oldViewStateWk.Dispose();
                m_oldViewStateWk = null;
            }

            if (null != m_viewStateWk) {
                m_viewStateWk.Dispose();
                m_viewStateWk = null;
            }

            m_lockOnFocus = false;
            m_focusIndex = int.MinValue;
            m_shiftFocusIndex = int.MinValue;
            m_anchorIndex = int.MinValue;
            m_baseIndex = int.MinValue;
            m_selectIndexList.Clear();
            // The following re-flow has no previous snapshot, so controls take opening start
            // positions.
            m_isFirstPartition = true;
            _InvalidateView_StateChanged();
            m_isFirstPartition = false;
        }

        /// <summary>
        /// Rotates only controls that exist now. Other items get their angle from the data callback
        /// when they are next shown.
        /// </summary>
        public void RightRotateBySelected(List<int> indexList)
        {
            _RotateActiveThumb(indexList, true);
        }

        public void LeftRotateBySelected(List<int> indexList)
        {
            _RotateActiveThumb(indexList, false);
        }

        /// <summary>
        /// Selects one item, focuses it and scrolls it into view.
        /// </summary>
        public void SetSelectIndex(int index)
        {
            _SetSelectIndex(index, true);
        }

        /// <summary>
        /// Replaces the selection and focus, then scrolls the focus into view. See
        /// _SetSelectIndexList for the out-of-range rule.
        /// </summary>
        public void SetSelectIndexList(List<int> indexList, int focus)
        {
            _SetSelectIndexList(indexList, focus, true);
        }

        /// <summary>
        /// Selects 0 through TotalThumbCount-1 without moving the focus or scrolling.
        /// </summary>
        public void SetAllSelectIndex()
        {
            m_selectIndexList.Clear();
            for (int allIt = 0; allIt < TotalThumbCount; allIt++) {
                m_selectIndexList.Add(allIt);
            }

            _MaintenanceViewByThmSelectChanged(false);
        }

        /// <summary>
        /// The focus is kept, so arrow keys and Shift clicks still start from it.
        /// </summary>
        public void ClearSelectIndex()
        {
            m_selectIndexList.Clear();
            _MaintenanceViewByThmSelectChanged(false);
        }

        /// <summary>
        /// Focuses an item without selecting it and scrolls it into view. It stays in view through
        /// later cell-size changes until a user scroll or a new selection.
        /// </summary>
        public void LockOnFocus(int index)
        {
            m_lockOnFocus = true;
            m_selectIndexList.Clear();
            m_focusIndex = index;
            m_baseIndex = int.MinValue;
            _MaintenanceViewByThmSelectChanged(true);
        }
        #endregion Public Methods

        #region Private Properties
        /// <summary>
        /// True when either Shift key is down at the moment the handler runs, read from the
        /// keyboard device rather than from event arguments.
        /// </summary>
        private bool IsShiftKey
        {
            get
            {
                bool tmpIsKey = false;
                KeyStates resultKeyState = KeyStates.None;
                KeyStates leftState = Keyboard.GetKeyStates(Key.LeftShift);
                KeyStates rightState = Keyboard.GetKeyStates(Key.RightShift);
                resultKeyState = leftState | rightState;

                if (KeyStates.None != (resultKeyState & KeyStates.Down)) {
                    tmpIsKey = true;
                }

                return tmpIsKey;
            }
        }

        /// <summary>
        /// True when either Ctrl key is down at the moment the handler runs.
        /// </summary>
        private bool IsCtrlKey
        {
            get
            {
                bool tmpIsKey = false;
                KeyStates resultKeyState = KeyStates.None;
                KeyStates leftState = Keyboard.GetKeyStates(Key.LeftCtrl);
                KeyStates rightState = Keyboard.GetKeyStates(Key.RightCtrl);
                resultKeyState = leftState | rightState;

                if (KeyStates.None != (resultKeyState & KeyStates.Down)) {
                    tmpIsKey = true;
                }
                return tmpIsKey;
            }
        }
        #endregion Private Properties

        #region Private Methods
        /// <summary>
        /// Returns a new snapshot owned by the caller, who must Dispose it.
        /// </summary>
        private void _GetIViewStateWk(out IViewStateWk iViewStateWk)
        {
            _GetIViewStateWk(Rect.Empty, out iViewStateWk);
        }

        /// <summary>
        /// Picks the snapshot class by display type. Both capture the current count, viewport, cell
        /// size and header size, so later changes to these fields don't alter an existing snapshot.
        /// </summary>
        private void _GetIViewStateWk(Rect realRect, out IViewStateWk iViewStateWk)
        {
            iViewStateWk = null;

            if (ViewType.Normal == m_viewType) {
                m_viewObjectManager.GetIViewStateWk4NomalType(TotalThumbCount, m_viewRect, m_thmObjSize, out iViewStateWk);
            }
            else if (ViewType.Partition == m_viewType) {
                m_viewObjectManager.GetIViewStateWk4PatitionType(TotalThumbCount, m_partitionGrpWkList, m_viewRect, m_thmObjSize, m_partitionSize, out iViewStateWk);
            }
        }

        /// <summary>
        /// Single-item form of _SetSelectIndexList, with that item as the focus.
        /// </summary>
        private void _SetSelectIndex(int index, bool isResetBaseIdx)
        {
            List<int> selList = new List<int>();
            selList.Add(index);
            _SetSelectIndexList(selList, index, isResetBaseIdx);
        }

        /// <summary>
        /// Replaces the selection, unlocks the focus and sets it. An empty or null list changes
        /// nothing, but one out-of-range entry clears the selection and the focus. Example: 10
        /// items, list {2, 10}: nothing is selected and FocusIndex reads 0.
        /// </summary>
        private void _SetSelectIndexList(List<int> indexList, int focus, bool isResetBaseIdx)
        {
            if (null == indexList) {
                return;
            }
            if (0 == indexList.Count) {
                return;
            }

            //サムネール数より大きい値、または0より小さい値が入っている場合はフォーカスは無い状態にする
            bool isFocusOutside = false;
            // One negative or too-large index is enough to reject the whole list.
            for (int listAddr = 0; listAddr < indexList.Count; listAddr++) {
                if (0 > indexList[listAddr]) {
                    isFocusOutside = true;
                    break;
                }
                else if (indexList[listAddr] >= TotalThumbCount) {
                    isFocusOutside = true;
                    break;
                }
            }
            m_selectIndexList.Clear();
            m_lockOnFocus = false;
            m_focusIndex = focus;

            // Left/Right and clicks reset the Up/Down base column; Up/Down keep it.
            if (true == isResetBaseIdx) {
                m_baseIndex = int.MinValue;
            }

            if (true == isFocusOutside) {
                m_focusIndex = int.MinValue;
                _MaintenanceViewByThmSelectChanged(false);
                return;
            }

            // A sorted copy, so later changes to the caller's list don't reach the selection.
            m_selectIndexList = new List<int>(indexList);
            m_selectIndexList.Sort();
            // true scrolls the focus into view once the selected looks are applied.
            _MaintenanceViewByThmSelectChanged(true);
        }

        /// <summary>
        /// Lays out for a new scroll value. Without animation it works like a height change and
        /// then moves the canvas at once. With animation it updates the lists and control positions
        /// for the new range, animates the canvas, and leaves clean-up to the completion handler.
        /// </summary>
        private void _MaintenanceViewByScrollChanged()
        {
            if (false == IsAnimation) {
                // The height-change path sets its flag, but the bar already has the value, so the
                // flag is not used here.
                bool isUpdateScroll = true;
                _MaintenanceViewByHeightChanged(ref isUpdateScroll);

                if (null != m_viewStateWk) {
                    m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList, m_adjustOffset);
                    m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadPartitionList, m_adjustOffset);
                }
            }
            else {
                // The canvas translate is the negated scroll position the canvas is at right now,
                // mid-animation included.
                double inputScrollValue = -(m_viewMoveCtrlWk.actualPosition.Y);

                Rect moveRect;

                _GetRectByScrollRange(inputScrollValue, m_viewStateWk.ViewRect, M_SCROLLCUT, out moveRect, m_adjustOffset);
                IViewStateWk workViewStateWk = null;
                _GetIViewStateWk(moveRect, out workViewStateWk);
                // The lists follow the new range, so controls for the rows about to appear exist
                // before the canvas starts moving.
                m_viewObjectManager.MaintenanceViewObjList(m_thumbType, workViewStateWk, ref m_activeThmList, ref m_deadThmList);
                if (ViewType.Partition == DisplayType) {
                    m_viewObjectManager.MaintenanceViewObjList(m_partitionType, workViewStateWk, ref m_activePartitionList, ref m_deadPartitionList);

                    // Only controls that are already visible get positions from the snapshot here
                    // (false).
                    m_viewObjectManager.SetFirstPos(workViewStateWk, ref m_activePartitionList, false);
                    m_viewObjectManager.SetGoalPos(workViewStateWk, ref m_activePartitionList, false);

                    _InvalidateViewObjList(ref m_activePartitionList, false, false, m_adjustOffset);
                }

                m_viewObjectManager.SetFirstPos(workViewStateWk, ref m_activeThmList, false);
                m_viewObjectManager.SetGoalPos(workViewStateWk, ref m_activeThmList, false);
                workViewStateWk.Dispose();
                workViewStateWk = null;

                _InvalidateViewObjList(ref m_activeThmList, false, false, m_adjustOffset);
                // Set until the canvas animation completes. A scroll arriving before that takes
                // the skip path in _scroll_ValueChanged.
                m_isDoScroll = true;
            }
            // The canvas goes to minus the new scroll value, minus the adjust offset. Example:
            // scroll 800, offset 40 gives translate Y -840.
            _MoveVirtualView(-(m_viewStateWk.ViewRect.Y), IsAnimation, m_adjustOffset);
        }

        /// <summary>
        /// Same columns, different visible range. Controls that enter or leave the range move
        /// between the lists, and visible ones are placed at once at their snapshot positions.
        /// </summary>
        private void _MaintenanceViewByHeightChanged(ref bool isUpdateScroll)
        {
            // Tells the caller to push the current scroll value to the bar, unless the clamp below
            // already did.
            isUpdateScroll = true;

            m_viewObjectManager.MaintenanceViewObjList(m_thumbType, m_viewStateWk, ref m_activeThmList, ref m_deadThmList);

            if (ViewType.Partition == DisplayType) {
                m_viewObjectManager.MaintenanceViewObjList(m_partitionType, m_viewStateWk, ref m_activePartitionList, ref m_deadPartitionList);

                m_viewObjectManager.SetFirstPos(m_viewStateWk, ref m_activePartitionList, false);
                m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_activePartitionList, false);

                _InvalidateViewObjList(ref m_activePartitionList, false, false, m_adjustOffset);
            }

            m_viewObjectManager.SetFirstPos(m_viewStateWk, ref m_activeThmList, false);
            m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_activeThmList, false);

            _InvalidateViewObjList(ref m_activeThmList, false, false, m_adjustOffset);

            //スクロールバー例外対応（臨時対応)高さを減らしてもバーは上がっていない時 adjustOffsetが正しく入っていないことが原因
            double maximum = m_totalViewHeight - m_viewStateWk.ViewRect.Height;
            // When a taller viewport leaves the top below the new maximum, the scroll is pulled up
            // to the maximum. Example: content 2000, view 600 gives maximum 1400, so a top of 1500
            // moves to 1400.
            Rect viewRect = m_viewStateWk.ViewRect;
            if (viewRect.Top > maximum) {
                isUpdateScroll = false;
                _UpdateScrollBar(maximum, m_viewStateWk.ViewRect.Height, m_totalViewHeight);
            }
        }

        /// <summary>
        /// Full re-flow after the column count or cell size may have changed. It recomputes the
        /// total height, re-anchors the scroll so the remembered top item keeps its offset,
        /// rebuilds the lists, gives each control a start position, then moves all of them, dead
        /// ones included, to their goals.
        /// </summary>
        private void _MaintenanceViewByColmunChanged(out double newScrollValue, ref bool isUpdateScroll)
        {
            isUpdateScroll = true;

            // The content height for the new column count; _UpdateScrollBar later uses it as the
            // range.
            m_viewStateWk.GetTotalHeight(out m_totalViewHeight);
            double maximum = m_totalViewHeight - m_viewStateWk.ViewRect.Height;
            // Works out the re-anchored scroll value and grows m_adjustOffset by the anchor's
            // shift.
            _MaintenanceAdjustOffset(
                m_anchorViewObjType,
                m_anchorIndex,
                ref m_oldViewStateWk,
                ref m_viewStateWk,
                out newScrollValue,
                ref m_adjustOffset);
            Rect viewRect = m_viewStateWk.ViewRect;
            // double.MinValue from _MaintenanceAdjustOffset means there was no anchor. Otherwise the
            // snapshot's view moves to the re-anchored top before ranges are taken.
            if (viewRect.Y != newScrollValue && double.MinValue != newScrollValue) {
                m_viewStateWk.SetNewScrollValue(newScrollValue);
            }

            m_viewObjectManager.MaintenanceViewObjList(m_thumbType, m_viewStateWk, ref m_activeThmList, ref m_deadThmList);
            if (ViewType.Partition == DisplayType) {
                m_viewObjectManager.MaintenanceViewObjList(m_partitionType, m_viewStateWk, ref m_activePartitionList, ref m_deadPartitionList);
            }

            int topIndex = int.MinValue;
            // Opening: controls start at X 0 on their own row and slide sideways into their
            // columns. Otherwise they start above or below the view, depending on whether they
            // come before the old top item.
            if (null == m_oldViewStateWk || true == m_isFirstPartition) {
                m_viewObjectManager.SetGoodFeelingFirstPosByOpening(m_viewStateWk, ref m_activeThmList);
                if (ViewType.Partition == DisplayType) {
                    m_viewObjectManager.SetGoodFeelingFirstPosByOpening(m_viewStateWk, ref m_activePartitionList);
                }
            }
            else {
                // The first item at the old view top divides the items that enter from above from
                // those that enter from below.
                m_oldViewStateWk.GetTopIndex(m_thumbType, out topIndex);
                m_viewObjectManager.SetGoodFeelingFirstPos(m_viewStateWk, ref m_activeThmList, topIndex, false);
                if (ViewType.Partition == DisplayType) {
                    m_oldViewStateWk.GetTopIndex(m_partitionType, out topIndex);
                    m_viewObjectManager.SetGoodFeelingFirstPos(m_viewStateWk, ref m_activePartitionList, topIndex, false);
                }
            }
            // Goal positions are set for every control, hidden or not (true), dead ones included,
            // so that items leaving the range also move to their new places.
            m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_activeThmList, true);
            m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_deadThmList, true);
            if (ViewType.Partition == DisplayType) {
                m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_activePartitionList, true);
                m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_deadPartitionList, true);
            }

            // Animated moves to the goals, shifted by the updated adjust offset. Hidden controls
            // are first placed at their start position by _ActivateViewObjCtrl.
            _InvalidateViewObjList(ref m_activeThmList, true, true, m_adjustOffset);
            _InvalidateViewObjList(ref m_deadThmList, true, true, m_adjustOffset);
            if (ViewType.Partition == DisplayType) {
                _InvalidateViewObjList(ref m_activePartitionList, true, true, m_adjustOffset);
                _InvalidateViewObjList(ref m_deadPartitionList, true, true, m_adjustOffset);
            }

            // A scroll past the new maximum is clamped here, and the caller is told not to push
            // newScrollValue.
            if (newScrollValue > maximum) {
                isUpdateScroll = false;
                _UpdateScrollBar(maximum, m_viewStateWk.ViewRect.Height, m_totalViewHeight);
            }
        }

        /// <summary>
        /// Applies the current cell size to every live control, letting the size callback override
        /// it per item, then runs the full column re-flow.
        /// </summary>
        private void _MaintenanceViewByThmSizeChanged(out double newScrollValue, ref bool isUpdateScroll)
        {
            // View上のObjectを大小変更する
            for (int activeThmCount = 0; activeThmCount < m_activeThmList.Count; activeThmCount++) {
                IViewThumbWk viewThmWk = m_activeThmList[activeThmCount] as IViewThumbWk;
                Size thmSize = ThumbSize;
                // The callback may give each index its own size; the common ThumbSize applies when
                // no callback is registered.
                if (null != m_thumbSizeCBR) {
                    Size cbrThmSize = m_thumbSizeCBR(viewThmWk.Index);
                    if (thmSize != cbrThmSize) {
                        thmSize = cbrThmSize;
                    }
                }
                viewThmWk.SetThumbSize(thmSize);
                viewThmWk.SetThumbAdjustSize(m_masterThumbAdjustSize);
                viewThmWk.ShowInfoText(IsVisibilityThumbInfo);
            }

            // View上のObjectを大小変更する
            for (int deadThmCount = 0; deadThmCount < m_deadThmList.Count; deadThmCount++) {
                IViewThumbWk viewThmWk = m_deadThmList[deadThmCount] as IViewThumbWk;
                Size thmSize = ThumbSize;
                if (null != m_thumbSizeCBR) {
                    Size cbrThmSize = m_thumbSizeCBR(viewThmWk.Index);
                    if (thmSize != cbrThmSize) {
                        thmSize = cbrThmSize;
                    }
                }
                viewThmWk.SetThumbSize(thmSize);
                viewThmWk.SetThumbAdjustSize(m_masterThumbAdjustSize);
                viewThmWk.ShowInfoText(IsVisibilityThumbInfo);
            }

            // A size change can change the column count, so the full re-flow with re-anchoring
            // follows.
            _MaintenanceViewByColmunChanged(out newScrollValue, ref isUpdateScroll);
        }

        /// <summary>
        /// Keeps the anchor item at the same distance from the view top across a layout change.
        /// Example: anchor at Y 1200 before and 900 after, old view top 1150 (offset -50): the new
        /// scroll is 850 and adjustOffset grows by 300.
        /// </summary>
        private void _MaintenanceAdjustOffset(ViewObjType anchorObjType, int anchorIndex, ref IViewStateWk oldViewStateWk, ref IViewStateWk nowViewStateWk, out double newScrollValue, ref double adjustOffset)
        {
            // double.MinValue tells the callers that no re-anchoring happened.
            newScrollValue = double.MinValue;
            if (int.MinValue == anchorIndex) {
                return;
            }

            if (null == oldViewStateWk || null == nowViewStateWk) {
                return;
            }

            Point oldPos;
            oldViewStateWk.GetPosition(anchorObjType, anchorIndex, out oldPos);
            Rect oldViewRect = oldViewStateWk.ViewRect;
            double oldViewOffset = (oldViewRect.Y) - oldPos.Y;

            Point nowPos;
            nowViewStateWk.GetPosition(anchorObjType, anchorIndex, out nowPos);
            // The new scroll places the anchor at its old distance from the view top.
            newScrollValue = nowPos.Y + oldViewOffset;

            adjustOffset = adjustOffset + (oldPos.Y - nowPos.Y);
        }

        /// <summary>
        /// Drops the jump value; callers that only need the selected looks refreshed use this form.
        /// </summary>
        private void _MaintenanceViewByThmSelectChanged(bool isJumpScroll)
        {
            double jumpScrollValue = 0;
            _MaintenanceViewByThmSelectChanged(isJumpScroll, out jumpScrollValue);
        }

        /// <summary>
        /// Re-applies selection to live controls. During a drag, the selection is first derived
        /// from the rectangle. Otherwise it computes the scroll that brings the focus item into
        /// view and, if asked, applies it.
        /// </summary>
        private void _MaintenanceViewByThmSelectChanged(bool isJumpScroll, out double jumpScrollValue)
        {
            IViewStateWk viewStateWk = null;
            _GetIViewStateWk(out viewStateWk);

            List<int> tmpSelectIndexList = null;

            jumpScrollValue = double.MinValue;
            // The drag path ignores isJumpScroll; the view moves only through auto-scroll.
            if (true == m_selectRectWk.IsDrag) {
                Rect selectRect = m_selectRectWk.SelectRect;
                // The rectangle lives on the shifted canvas, so the adjust offset is removed to
                // get snapshot coordinates.
                selectRect.Y = selectRect.Y - m_adjustOffset;
                // With the whole cell as the object rectangle, an item counts as soon as the
                // rectangle reaches into its cell.
                viewStateWk.GetSelectIndexList(m_thumbType, selectRect, new Rect(m_thmObjSize), out tmpSelectIndexList);

                // The same items as on the last move, in the same ascending order, skip every
                // update below.
                if (null != m_keepDragIndexList && tmpSelectIndexList.Count == m_keepDragIndexList.Count) {
                    bool dragChanged = false;
                    for (int addr = 0; addr < tmpSelectIndexList.Count; addr++) {
                        if (tmpSelectIndexList[addr] != m_keepDragIndexList[addr]) {
                            dragChanged = true;
                            break;
                        }
                    }
                    if (false == dragChanged) {
                        goto SKIP_MAINTAINCE;
                    }
                }

                if (null != m_keepDragIndexList) {
                    m_keepDragIndexList.Clear();
                    m_keepDragIndexList = null;
                }
                // Kept for the comparison on the next move.
                m_keepDragIndexList = tmpSelectIndexList;

                // Shift adds the rectangle's items to the live selection, so items swept over and
                // left again stay selected.
                if (true == IsShiftKey) {
                    _MergeList(ref m_selectIndexList, tmpSelectIndexList, false, false);
                }
                else if (true == IsCtrlKey) {
                    if (null != m_selectIndexList) {
                        m_selectIndexList.Clear();
                        m_selectIndexList = null;
                    }
                    m_selectIndexList = new List<int>(m_bkSelIndexList);
                    _MergeList(ref m_selectIndexList, tmpSelectIndexList, true, false);
                }
                else {
                    if (null != m_selectIndexList) {
                        m_selectIndexList.Clear();
                        m_selectIndexList = null;
                    }
                    m_selectIndexList = new List<int>(tmpSelectIndexList);
                }
            }
            else {
                Point pos;
                // Content position of the focused item's cell.
                viewStateWk.GetPosition(ViewObjType.Thumbnail, FocusIndex, out pos);
                Rect viewRect = viewStateWk.ViewRect;
                // A focus at or above the top scrolls so its row starts the view. A focus whose
                // cell reaches the bottom scrolls so the cell ends at the view bottom. Example:
                // view 0–600, cells 150 high, focus at Y 600: 600 - 600 + 150 = 150.
                if (viewRect.Top >= pos.Y) {
                    jumpScrollValue = pos.Y;
                }
                else if (viewRect.Bottom <= pos.Y + viewStateWk.GridSize.Height) {
                    jumpScrollValue = pos.Y - viewStateWk.ViewRect.Height + viewStateWk.GridSize.Height;
                }

                if (double.MinValue != jumpScrollValue) {
                    if (true == isJumpScroll) {
                        // フォーカスのみ操作では基本的にFocusIndexの位置がビューエリアにあるようにスクロールする。基本的にはクリックを前提とする
                        m_scrollBarCtrl.Value = jumpScrollValue;
                    }
                }
            }

            // Dead controls are updated too, because they may still be visible while they move
            // away.
            _UpdateViewObjList4Select(ref m_activeThmList, true);
            _UpdateViewObjList4Select(ref m_deadThmList, true);

            // Jump target for an unchanged drag result: the snapshot is disposed and nothing else
            // runs.
            SKIP_MAINTAINCE:
            if (null != viewStateWk) {
                viewStateWk.Dispose();
                viewStateWk = null;
            }
        }

        private void _MaintenanceViewByThmRemove(int removeIndex, out double newScrollValue, ref bool isUpdateScroll)
        {
            newScrollValue = 0;
        }

        /// <summary>
        /// Rotates snapshots: the current one becomes the previous, disposing the one before that,
        /// and a new one is built. If the new one can't be calculated, both are disposed and
        /// nulled. Callers test the new one for null; the previous may be null after a
        /// non-calculable state.
        /// </summary>
        private void _MaintenanceViewStateWk(ref IViewStateWk newViewStateWk, ref IViewStateWk oldViewStateWk)
        {
            if (null != oldViewStateWk) {
                oldViewStateWk.Dispose();
            }
            // From here the previous snapshot is the one that was current when this call began.
            oldViewStateWk = newViewStateWk;
            _GetIViewStateWk(out newViewStateWk);

            // No items, no viewport or no cell size: both references are cleared so that no stale
            // layout is used.
            if (false == newViewStateWk.IsCalculate) {
                if (null != oldViewStateWk) {
                    oldViewStateWk.Dispose();
                }

                if (null != newViewStateWk) {
                    newViewStateWk.Dispose();
                }

                oldViewStateWk = null;
                newViewStateWk = null;
            }
        }

        /// <summary>
        /// Full re-flow used by InvalidateView and SetViewDisplayType. In the plain grid it also
        /// sends every header control back to stock.
        /// </summary>
        private void _InvalidateView_StateChanged()
        {
            bool isUpdateScroll = false;
            double newScrollValue = double.MinValue;

            _MaintenanceViewStateWk(ref m_viewStateWk, ref m_oldViewStateWk);
            if (null != m_viewStateWk) {
                _MaintenanceViewByThmSizeChanged(out newScrollValue, ref isUpdateScroll);
            }

            if (true == isUpdateScroll) {
                if (null != m_viewStateWk) {
                    m_isInternalScroll = true;
                    _UpdateScrollBar(newScrollValue, m_viewRect.Height, m_totalViewHeight);
                    m_isInternalScroll = false;
                }
            }

            m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList, m_adjustOffset);
            if (ViewType.Partition == DisplayType) {
                m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadPartitionList, m_adjustOffset);
            }
            else {
                // The plain grid has no headers, so all header controls are retired.
                m_viewObjectManager.DestroyViewObjList(ref m_activePartitionList);
                m_viewObjectManager.DestroyViewObjList(ref m_deadPartitionList);
            }
        }

        /// <summary>
        /// Prepares a control on its first showing after it comes from stock. Headers get their
        /// group name and width; thumbs get data, size, info mode and selected look. The control
        /// then jumps, without animation, to its start position plus the adjust offset and becomes
        /// visible. A control taken back from the dead list is still visible and is left as it is.
        /// </summary>
        private void _ActivateViewObjCtrl(ref IViewObjectWk iViewObjWk, double adjustOffset)
        {
            if (ViewObjType.Non != (iViewObjWk.viewObjType & ViewObjType.Partition)) {
                IViewPartitionWk viewPtWk = iViewObjWk as IViewPartitionWk;
                if (Visibility.Hidden == viewPtWk.visibility) {
                    // For headers, Index is the group number, so it picks that group's name.
                    string partttionName = m_partitionGrpWkList[viewPtWk.Index].PartitionName;
                    viewPtWk.SetText(partttionName);
                    viewPtWk.SetWidth(m_viewRect.Width);
                }
            }
            else if (ViewObjType.Non != (iViewObjWk.viewObjType & ViewObjType.Thumbnail)) {
                IViewThumbWk viewThmWk = iViewObjWk as IViewThumbWk;
                if (Visibility.Hidden == viewThmWk.visibility) {
                    // Pulls image, text, angle and icons through the data callback.
                    _SetThumbData4CB(ref viewThmWk, false, true);
                    Size thmSize = ThumbSize;
                    if (null != m_thumbSizeCBR) {
                        Size cbrThmSize = m_thumbSizeCBR(viewThmWk.Index);
                        if (thmSize != cbrThmSize) {
                            thmSize = cbrThmSize;
                        }
                    }
                    viewThmWk.SetThumbSize(thmSize);
                    viewThmWk.SetThumbAdjustSize(m_masterThumbAdjustSize);
                    viewThmWk.ShowInfoText(IsVisibilityThumbInfo);
                    _SetSelectState(ref iViewObjWk, SelectIndexList, false);
                }
            }
            else {
                ThrowException.Throw(string.Empty);
            }

            // Stock controls are hidden after Reset. This places them at the start of their move,
            // so the following move animates from there.
            if (Visibility.Hidden == iViewObjWk.visibility) {
                Point firstAdjust = (iViewObjWk.FirstPos);
                Point toPoint = new Point(firstAdjust.X, iViewObjWk.FirstPos.Y + adjustOffset);
                iViewObjWk.MovePosition(toPoint, false);
                iViewObjWk.visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Activates each control, then moves it to its goal plus the adjust offset. Animation
        /// needs both the argument and IsAnimation.
        /// </summary>
        private void _InvalidateViewObjList(ref List<IViewObjectWk> viewObjList, bool isMove4Visible, bool isAnimation, double adjustOffset)
        {
            // The per-call flag is ANDed with the master switch.
            bool isInvAnimation = isAnimation;
            if (false == IsAnimation) {
                isInvAnimation = false;
            }

            for (int objCount = 0; objCount < viewObjList.Count; objCount++) {
                IViewObjectWk iViewObjWk = viewObjList[objCount];
                _ActivateViewObjCtrl(ref iViewObjWk, adjustOffset);
                // After activation every control is visible, so this moves each of them to its
                // goal.
                if (true == isMove4Visible || Visibility.Hidden != iViewObjWk.visibility) {
                    Point goalAdjust = (iViewObjWk.GoalPos);
                    Point toPoint = new Point(goalAdjust.X, iViewObjWk.GoalPos.Y + adjustOffset);
                    iViewObjWk.MovePosition(toPoint, isInvAnimation);
                }
            }
        }

        /// <summary>
        /// Headers are skipped. A thumb's selected look changes only when it differs from
        /// SelectIndexList.
        /// </summary>
        private void _UpdateViewObjList4Select(ref List<IViewObjectWk> viewObjList, bool isAnimation)
        {
            bool isSlcAnimation = isAnimation;
            if (false == IsAnimation) {
                isSlcAnimation = false;
            }

            for (int listAddr = 0; listAddr < viewObjList.Count; listAddr++) {
                IViewObjectWk viewObjWk = viewObjList[listAddr];

                if (ViewObjType.Non != (viewObjWk.viewObjType & ViewObjType.Thumbnail)) {
                    _SetSelectState(ref viewObjWk, SelectIndexList, isSlcAnimation);
                }
            }
        }

        /// <summary>
        /// Turns live controls whose index is in the list. Animation follows IsAnimation, while the
        /// actual turning is left to the control.
        /// </summary>
        private void _RotateActiveThumb(List<int> indexList, bool isRight)
        {
            bool isChangeRotateAnimation = IsAnimation;
            for (int listAddr = 0; listAddr < m_activeThmList.Count; listAddr++) {
                IViewThumbWk viewThmWk = m_activeThmList[listAddr] as IViewThumbWk;
                _SetRotateAngle(ref viewThmWk, indexList, isRight, isChangeRotateAnimation);
            }

            for (int listAddr = 0; listAddr < m_deadThmList.Count; listAddr++) {
                IViewThumbWk viewThmWk = m_deadThmList[listAddr] as IViewThumbWk;
                _SetRotateAngle(ref viewThmWk, indexList, isRight, isChangeRotateAnimation);
            }
        }

        /// <summary>
        /// Refreshes every thumb in the list from the data callback, including its angle.
        /// </summary>
        private void _UpdateViewObjList(ref List<IViewObjectWk> viewObjList, bool isAnimation)
        {
            bool isChangeRotateAnimation = isAnimation;
            if (false == IsAnimation) {
                isChangeRotateAnimation = false;
            }

            for (int objCount = 0; objCount < viewObjList.Count; objCount++) {
                IViewObjectWk iViewObjWk = viewObjList[objCount];
                // Headers are skipped; anything that is neither a header nor a thumb goes to
                // ThrowException.Throw.
                if (ViewObjType.Non == (iViewObjWk.viewObjType & ViewObjType.Partition)) {
                    if (ViewObjType.Non != (iViewObjWk.viewObjType & ViewObjType.Thumbnail)) {
                        IViewThumbWk viewThmWk = iViewObjWk as IViewThumbWk;
                        _SetThumbData4CB(ref viewThmWk, isChangeRotateAnimation, true);
                    }
                    else {
                        ThrowException.Throw(string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Same as _UpdateViewObjList but passes isRotate false, so angles stay as they are.
        /// </summary>
        private void _UpdateViewWithoutRotateObjList(ref List<IViewObjectWk> viewObjList, bool isAnimation)
        {
            bool isChangeRotateAnimation = isAnimation;
            if (false == IsAnimation) {
                isChangeRotateAnimation = false;
            }

            for (int objCount = 0; objCount < viewObjList.Count; objCount++) {
                IViewObjectWk iViewObjWk = viewObjList[objCount];
                if (ViewObjType.Non == (iViewObjWk.viewObjType & ViewObjType.Partition)) {
                    if (ViewObjType.Non != (iViewObjWk.viewObjType & ViewObjType.Thumbnail)) {
                        IViewThumbWk viewThmWk = iViewObjWk as IViewThumbWk;
                        _SetThumbData4CB(ref viewThmWk, isChangeRotateAnimation, false);
                    }
                    else {
                        ThrowException.Throw(string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Pulls one item's data through the callback and pushes it into the control. The image is
        /// set only when the control has none, so a refresh keeps a loaded picture. Text, icons
        /// and, when isRotate is true, the angle are always rewritten.
        /// </summary>
        private void _SetThumbData4CB(ref IViewThumbWk iViewThmWk, bool isAnimation, bool isRotate)
        {
            if (null == m_thumbDataCBR) {
                return;
            }

            if (null == iViewThmWk) {
                return;
            }

            // The callback is asked by global index every time a control is prepared or refreshed.
            ThumbDataWk thmDataWk = m_thumbDataCBR(iViewThmWk.Index);
            // Recycled controls come out of Reset with no image, so they always load one here.
            if (false == iViewThmWk.IsImage) {
                iViewThmWk.SetThumbImage(thmDataWk.BmpImage);
            }
            iViewThmWk.SetThumbInfoText(thmDataWk.ThumbDateTime.ToString(), thmDataWk.ThumbName);

            // Passing false keeps any local rotation done through RightRotateBySelected or
            // LeftRotateBySelected.
            if (true == isRotate) {
                iViewThmWk.RotateAngle(thmDataWk.ThumbAngle);
            }

            // With icons turned off, every flag is passed as false and the type as Non, which
            // hides all of them.
            if (false == IsVisibilityThumbIcon) {
                iViewThmWk.SetThumbIcon(false, false, false, false, false, false, ThumbDataWk.ObjectType.Non);
            }
            else {


                iViewThmWk.SetThumbIcon(thmDataWk.IsDpof, thmDataWk.IsProtect, thmDataWk.IsSoundMemo, thmDataWk.IsUntrans, thmDataWk.IsStitch, thmDataWk.IsShow_Cannot, thmDataWk.objType);
            }
        }

        /// <summary>
        /// Only a change calls SetSelect, so controls whose state is already right get no call.
        /// </summary>
        private void _SetSelectState(ref IViewObjectWk iViewObjWk, List<int> selectIdxList, bool isAnimation)
        {
            bool isSelected = selectIdxList.Contains(iViewObjWk.Index);

            // This parses as (false == IsSelected) == isSelected, which is true exactly when the
            // stored state differs from the wanted one. Example: stored false, wanted true gives
            // true == true.
            if (false == (iViewObjWk as IViewThumbWk).IsSelected == isSelected) {
                (iViewObjWk as IViewThumbWk).SetSelect(isSelected, isAnimation);
            }
        }

        /// <summary>
        /// Controls whose index is not in the list are left alone.
        /// </summary>
        private void _SetRotateAngle(ref IViewThumbWk iViewThmWk, List<int> selectIdxList, bool isRight, bool isAnimation)
        {
            bool isWillRotate = selectIdxList.Contains(iViewThmWk.Index);
            if (false == isWillRotate) {
                return;
            }

            if (true == isRight) {
                iViewThmWk.RotateAngle2Right();
            }
            else {
                iViewThmWk.RotateAngle2Left();
            }
        }

        /// <summary>
        /// Builds the band between the position the canvas is at and the new view, capped at
        /// scrollCut page heights. Example: page 600 with new top 1200, canvas at 600, offset 0:
        /// the difference is -600, the band height 1200 exceeds 600, so with scrollCut 1 the band
        /// is the new page, 1200–1800.
        /// </summary>
        private void _GetRectByScrollRange(double startPos, Rect viewRect, int scrollCut, out Rect moveRect, double adjustOffset)
        {
            moveRect = viewRect;

            // Old position (less the adjust offset) minus the new top: negative when scrolling
            // down, positive when scrolling up.
            double defineScroll = startPos - adjustOffset - (viewRect.Top);
            // The canvas is already at the target, so the band is the view itself.
            if (0 == defineScroll) {
                return;
            }

            // The page plus the distance travelled covers both the old and the new position.
            double defineViewHeight = (viewRect.Height + Math.Abs(defineScroll));
            if (0 > defineScroll) {
                // Scrolling down: a capped band ends at the new view's bottom; an uncapped one
                // starts at the canvas position.
                if (0 < scrollCut && defineViewHeight > (viewRect.Height * scrollCut)) {
                    moveRect.Y = viewRect.Bottom - (viewRect.Height * scrollCut);
                    moveRect.Height = viewRect.Height * scrollCut;
                }
                else {
                    moveRect.Y = startPos;
                    moveRect.Height = defineViewHeight;
                }
            }
            else {
                // Scrolling up: the band starts at the new top and reaches down toward the old
                // position, up to the cap.
                if (0 < scrollCut && defineViewHeight > (viewRect.Height * scrollCut)) {
                    moveRect.Height = viewRect.Height * scrollCut;
                }
                else {
                    moveRect.Height = defineViewHeight;
                }
            }
        }

        /// <summary>
        /// Translate Y = moveOffset - adjustOffset. Callers pass the negated scroll value.
        /// </summary>
        private void _MoveVirtualView(double moveOffset, bool isAnimation, double adjustOffset)
        {
            // Subtracting the offset cancels the same offset added to every control's Y.
            double toMovePos = moveOffset - adjustOffset;
            if (true == isAnimation) {
                m_viewMoveCtrlWk.BeginMoveAnimation(new Point(0, toMovePos));
            }
            else {
                m_viewMoveCtrlWk.SetPoint(new Point(0, toMovePos));
            }
        }

        /// <summary>
        /// Runs when a canvas animation finishes. If a scroll arrived meanwhile, dead controls are
        /// cleaned against the previous snapshot and a new pass starts for the latest value, which
        /// leaves m_isDoScroll set for the new animation. Otherwise clean-up uses the current
        /// snapshot and scrolling is marked finished.
        /// </summary>
        private void _virtualView_MoveAnimation_Completed()
        {
            // m_viewStateWk is already the snapshot for the newer value, so the previous one
            // matches where the canvas just stopped.
            if (true == m_isSkipScroll) {
                m_viewObjectManager.CleanViewObjList(m_oldViewStateWk, ref m_deadThmList, m_adjustOffset);
                if (ViewType.Partition == DisplayType) {
                    m_viewObjectManager.CleanViewObjList(m_oldViewStateWk, ref m_deadPartitionList, m_adjustOffset);
                }

                m_isDoScroll = false;
                _MaintenanceViewByScrollChanged();
                m_isSkipScroll = false;
            }
            else {
                // Controls that ended fully outside the view go back to stock now that nothing is
                // moving.
                m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList, m_adjustOffset);
                if (ViewType.Partition == DisplayType) {
                    m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadPartitionList, m_adjustOffset);
                }
                m_isDoScroll = false;
            }
        }

        /// <summary>
        /// The small step is a tenth of the page and the large step a full page. If there is no
        /// page, no content or the content fits, Maximum becomes 0 and the value is left alone.
        /// Otherwise Maximum is content minus page; example: 2400 content with a 600 page gives a
        /// range of 0–1800 and a thumb a quarter of the track.
        /// </summary>
        private void _UpdateScrollBar(double scrollValue, double pageHeight, double totalHeight)
        {
            // Steps are kept from the previous call when the page height is 0.
            if (0 < pageHeight) {
                m_scrollBarCtrl.SmallChange = pageHeight / M_SMALL_SCROLL;
                m_scrollBarCtrl.LargeChange = pageHeight;
            }

            // A range maximum of 0 also forces the value to 0, because the bar clamps its value to
            // its range.
            if (true == (0 >= pageHeight) || true == (0 >= totalHeight) || totalHeight < pageHeight) {
                m_scrollBarCtrl.Maximum = 0;
                return;
            }
            m_scrollBarCtrl.Maximum = (totalHeight - pageHeight);
            m_scrollBarCtrl.ViewportSize = (pageHeight);
            // double.MinValue means keep the current value.
            if (double.MinValue != scrollValue) {
                m_scrollBarCtrl.Value = scrollValue;
            }
        }

        /// <summary>
        /// Creates the hidden measuring thumb once, through the pool's factory, so it is the grid's
        /// thumb type. It stays hidden on the canvas because it never goes through
        /// _ActivateViewObjCtrl.
        /// </summary>
        private void _SetMasterThmObj()
        {
            if (null == m_dummyThmObj) {
                IViewObjectWk iDummyThmObj = null;
                m_viewObjectManager.CreateViewObjWk(m_thumbType, out iDummyThmObj);
                // The shared handler from the constructor; each size change of this control
                // re-flows the grid.
                iDummyThmObj.CtrlInstance.SizeChanged += m_masterSizeChangedEvent;
                m_dummyThmObj = iDummyThmObj as IViewThumbWk;
                m_masterThmObj = m_dummyThmObj;
            }
        }

        /// <summary>
        /// Creates the hidden header used to measure m_partitionSize. Once it has been measured,
        /// the reference is null again, so a second call would create another one.
        /// </summary>
        private void _SetDummyPartition()
        {
            if (null == m_dummyPartition) {
                IViewObjectWk iDummyPartition = null;
                m_viewObjectManager.CreateViewObjWk(m_partitionType, out iDummyPartition);
                // Loaded fires after the control's first layout, so its actual size is known by
                // then.
                iDummyPartition.CtrlInstance.Loaded += new RoutedEventHandler(_dummyPartition_Loaded);
                m_dummyPartition = iDummyPartition as IViewPartitionWk;
            }
        }

        /// <summary>
        /// Single-value form of the list merge below.
        /// </summary>
        private void _MergeList(ref List<int> baseList, int mergeInt, bool isXOR, bool isReverse)
        {
            List<int> mergeList = new List<int>(1);
            mergeList.Add(mergeInt);
            _MergeList(ref baseList, mergeList, isXOR, isReverse);
        }

        /// <summary>
        /// Adds each missing value. Existing values are removed when isXOR and kept otherwise. The
        /// result is sorted, descending if isReverse. Example: base {1, 4}, merge {4, 6}: XOR gives
        /// {1, 6}; without XOR, {1, 4, 6}.
        /// </summary>
        private void _MergeList(ref List<int> baseList, List<int> mergeList, bool isXOR, bool isReverse)
        {
            // あらたに加わる要素は設定
            for (int mergeAddr = 0; mergeAddr < mergeList.Count; mergeAddr++) {
                // A linear search for each value, so the cost grows with both list sizes.
                int findAddr = baseList.IndexOf(mergeList[mergeAddr]);
                if (-1 == findAddr) {
                    baseList.Add(mergeList[mergeAddr]);
                }
                else if (true == isXOR) {
                    baseList.RemoveAt(findAddr);
                }
            }

            // Sorting keeps the selection list's ascending-order rule after merging.
            baseList.Sort();

            if (true == isReverse) {
                baseList.Reverse();
            }
        }

        /// <summary>
        /// Starts a timer only if none is running, so repeated calls from mouse moves keep the
        /// existing one. m_addScrollValue is read on every tick, so later moves change the speed.
        /// </summary>
        private void _ScrollTimerStart()
        {
            if (null == m_scrollTimer) {
                m_scrollTimer = new DispatcherTimer();
                m_scrollTimer.Tick += new EventHandler(_scrollTimer_Tick);
                m_scrollTimer.Interval = TimeSpan.FromMilliseconds(M_SCROLLTIMER);
                m_scrollTimer.Start();
            }
        }

        /// <summary>
        /// Dropping the reference lets the next start create a fresh timer.
        /// </summary>
        private void _ScrollTimerStop()
        {
            if (null == m_scrollTimer) {
                return;
            }

            m_scrollTimer.Stop();
            // The field is nulled so that _ScrollTimerStart sees no running timer.
            m_scrollTimer = null;
        }

        /// <summary>
        /// Each tick scrolls by the step, re-stretches the rectangle to the pointer because the
        /// content moved under it, and updates the selection from the new rectangle.
        /// </summary>
        private void _scrollTimer_Tick(object sender, EventArgs e)
        {
            // The bar clamps the result to its range, and the change runs a normal scroll layout.
            m_scrollBarCtrl.Value = m_scrollBarCtrl.Value + m_addScrollValue;
            if (null != m_mouseDevice) {
                // The pointer is polled, because the content moved under a pointer that may not
                // have moved.
                Point virtualViewPos = m_mouseDevice.GetPosition(m_virtualViewCtrl);
                m_selectRectWk.DragMove(virtualViewPos);
            }

            // No jump: during a drag the selection follows the rectangle only.
            _MaintenanceViewByThmSelectChanged(false);

            //限界まで上下していたら、タイマー止める
            if (0 >= m_scrollBarCtrl.Value || m_scrollBarCtrl.Value >= m_scrollBarCtrl.Maximum) {
                _ScrollTimerStop();
            }
        }
        #endregion Private Methods

        #region Private Classes
        /// <summary>
        /// Pool of view controls. It holds stock headers and thumbs (reset, hidden, reusable),
        /// creates controls of the configured type, and keeps the caller's active and dead lists in
        /// step with a snapshot's index range. The controls stay children of the canvas while they
        /// are pooled.
        /// </summary>
        private class ViewObjectManager : IDisposable
        {
            #region Private Members
            private bool m_isDispose = false;
            private ViewObjType m_partitionType = ViewObjType.CommonPartition;
            private ViewObjType m_viewThmType = ViewObjType.CommonThumbnail;
            private int m_maxColumnCount = Int32.MaxValue;
            private Canvas m_canvas = null;
            private List<IViewObjectWk> m_stockPartitionList = new List<IViewObjectWk>();
            private List<IViewObjectWk> m_stockThmList = new List<IViewObjectWk>();
            #endregion Private Members

            #region Events
            public event ThumbEventHandler ThumbEvent;
            #endregion Events

            #region Constructors
            /// <summary>
            /// The combined type value is split into its header part and its thumb part by masking.
            /// </summary>
            public ViewObjectManager(ViewObjType viewObjType, Canvas canvas)
            {
                // The masked values are kept but all creation below uses the type passed per call.
                m_partitionType = (viewObjType & ViewObjType.Partition);
                m_viewThmType = (viewObjType & ViewObjType.Thumbnail);
                m_canvas = canvas;
            }
            #endregion Constructors

            #region Destructor
            ~ViewObjectManager()
            {
                Dispose();
            }
            #endregion Destructor

            #region IDisposable
            public void Dispose()
            {
                if (true == m_isDispose) {
                    return;
                }

                m_isDispose = true;
                GC.SuppressFinalize(this);
            }
            #endregion IDisposable

            #region Public Properties
            public int MaxColumnCount
            {
                get
                {
                    return m_maxColumnCount;
                }
                set
                {
                    m_maxColumnCount = value;
                }
            }
            #endregion Public Properties

            #region Private Methods
            // イベントを呼び出すメソッド
            private void _ThumbEvent(int index, ThumbEventType eventType, object sender, EventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(index, eventType, sender, e);
            }
            #endregion Private Methods

            #region Public Methods
            /// <summary>
            /// Returns a new snapshot owned by the caller.
            /// </summary>
            public void GetIViewStateWk4NomalType(int totalThmCount, Rect viewRect, Size thmObjSize, out IViewStateWk iViewStateWk)
            {
                iViewStateWk = new NormalViewStateWk(totalThmCount, viewRect, thmObjSize, MaxColumnCount);
            }

            public void GetIViewStateWk4PatitionType(int totalThmCount, List<ViewPartitionGroupWk> partitionGrpWkList, Rect viewRect, Size thmObjSize, Size partitionSize, out IViewStateWk iViewStateWk)
            {
                iViewStateWk = new PartitionViewStateWk(totalThmCount, partitionGrpWkList, viewRect, thmObjSize, partitionSize, MaxColumnCount);
            }

            /// <summary>
            /// Does nothing with a null snapshot. Otherwise it takes the snapshot's range for this
            /// type and reconciles the lists with it.
            /// </summary>
            public void MaintenanceViewObjList(ViewObjType viewObjType, IViewStateWk iViewStateWk, ref List<IViewObjectWk> activeViewObjList, ref List<IViewObjectWk> deadViewObjList)
            {
                if (null == iViewStateWk) {
                    return;
                }

                int startIndex = int.MinValue;
                int endIndex = int.MinValue;

                // Both ends are int.MinValue when nothing of this type is in the view.
                iViewStateWk.GetIndexRange(viewObjType, out startIndex, out endIndex);
                _MaintenanceViewObjList4IndexRange(viewObjType, startIndex, endIndex, ref activeViewObjList, ref deadViewObjList);
            }

            /// <summary>
            /// With isSetPos4Visible false, hidden controls keep their previous start position.
            /// </summary>
            public void SetFirstPos(IViewStateWk iViewStateWk, ref List<IViewObjectWk> viewObjWkList, bool isSetPos4Visible)
            {
                if (null == iViewStateWk) {
                    return;
                }

                for (int objCount = 0; objCount < viewObjWkList.Count; objCount++) {
                    IViewObjectWk iViewObjWk = viewObjWkList[objCount];
                    if (true == isSetPos4Visible || Visibility.Hidden != iViewObjWk.visibility) {
                        Point tmpPos;
                        iViewStateWk.GetPosition(iViewObjWk.viewObjType, iViewObjWk.Index, out tmpPos);
                        iViewObjWk.FirstPos = (tmpPos);
                    }
                }
            }

            /// <summary>
            /// Sets where each control should end up. With isSetPos4Visible false, only visible
            /// controls are updated.
            /// </summary>
            public void SetGoalPos(IViewStateWk iViewStateWk, ref List<IViewObjectWk> viewObjWkList, bool isSetPos4Visible)
            {
                if (null == iViewStateWk) {
                    return;
                }

                for (int objCount = 0; objCount < viewObjWkList.Count; objCount++) {
                    IViewObjectWk iViewObjWk = viewObjWkList[objCount];
                    if (true == isSetPos4Visible || Visibility.Hidden != iViewObjWk.visibility) {
                        Point tmpPos;
                        iViewStateWk.GetPosition(iViewObjWk.viewObjType, iViewObjWk.Index, out tmpPos);
                        iViewObjWk.GoalPos = (tmpPos);
                    }
                }
            }

            /// <summary>
            /// Start on the item's own row at X 0, so an opening or mode switch animates each
            /// control sideways into its column. Example: item at (480, 300) starts at (0, 300).
            /// </summary>
            public void SetGoodFeelingFirstPosByOpening(IViewStateWk iViewStateWk, ref List<IViewObjectWk> viewObjWkList)
            {
                if (null == iViewStateWk) {
                    return;
                }

                for (int objCount = 0; objCount < viewObjWkList.Count; objCount++) {
                    IViewObjectWk iViewObjWk = viewObjWkList[objCount];
                    Point tmpPos;
                    iViewStateWk.GetPosition(iViewObjWk.viewObjType, iViewObjWk.Index, out tmpPos);
                    // Only X is reset; Y is already the final row.
                    tmpPos.X = 0;

                    iViewObjWk.FirstPos = (tmpPos);
                }
            }

            /// <summary>
            /// Start positions keep the final X, but Y is one cell above the view for items before
            /// the old top index and at the view bottom for the rest, so each slides in from the
            /// side it was on. Example: view 1000–1600 with cells 200: earlier items start at Y 800
            /// and later ones at 1600.
            /// </summary>
            public void SetGoodFeelingFirstPos(IViewStateWk iViewStateWk, ref List<IViewObjectWk> viewObjWkList, int topIndex, bool isSetPos4Visible)
            {
                if (null == iViewStateWk) {
                    return;
                }

                Rect viewRect = iViewStateWk.ViewRect;
                Size gridSize = iViewStateWk.GridSize;

                // One full cell above the view top, so these controls start just out of sight.
                double topAdjust = (viewRect.Top - gridSize.Height);
                double bottomAdjust = viewRect.Bottom;
                for (int objCount = 0; objCount < viewObjWkList.Count; objCount++) {
                    IViewObjectWk iViewObjWk = viewObjWkList[objCount];
                    if (true == isSetPos4Visible || Visibility.Hidden != iViewObjWk.visibility) {
                        Point tmpPos;
                        iViewStateWk.GetPosition(iViewObjWk.viewObjType, iViewObjWk.Index, out tmpPos);
                        // Only the index decides the side; the control's current position doesn't.
                        if (iViewObjWk.Index < topIndex) {
                            tmpPos.Y = topAdjust;
                        }
                        else {
                            tmpPos.Y = bottomAdjust;
                        }

                        iViewObjWk.FirstPos = (tmpPos);
                    }
                }
            }

            /// <summary>
            /// Keeps a visible control whose box, shifted back by the adjust offset, overlaps the
            /// view vertically; hidden or fully outside ones are reset and moved to stock. Example:
            /// view 1000–1600, offset 0: a control at 780 with height 200 ends at 980, below 1000
            /// is false, so it goes to stock.
            /// </summary>
            public void CleanViewObjList(IViewStateWk iViewStateWk, ref List<IViewObjectWk> viewObjWkList, double adjustOffset)
            {
                if (null == iViewStateWk) {
                    return;
                }

                Rect viewRect = iViewStateWk.ViewRect;

                List<IViewObjectWk> dustViewObjList = null;

                for (int objCount = 0; objCount < viewObjWkList.Count; objCount++) {
                    IViewObjectWk iViewObjWk = viewObjWkList[objCount];
                    // Reading actualPosition takes the animated value mid-move, so a control still
                    // sliding through the view is kept.
                    if (Visibility.Hidden != iViewObjWk.visibility) {
                        if (viewRect.Top <= (iViewObjWk.actualPosition.Y + iViewObjWk.actualHeight - adjustOffset)) {
                            if (viewRect.Bottom >= (iViewObjWk.actualPosition.Y - adjustOffset)) {
                                continue;
                            }
                        }
                    }

                    // Reset hides the control and clears its index and data, ready for reuse.
                    iViewObjWk.Reset();
                    viewObjWkList.RemoveAt(objCount);

                    if (ViewObjType.Non != (iViewObjWk.viewObjType & ViewObjType.Partition)) {
                        dustViewObjList = m_stockPartitionList;
                    }
                    else if (ViewObjType.Non != (iViewObjWk.viewObjType & ViewObjType.Thumbnail)) {
                        dustViewObjList = m_stockThmList;
                    }
                    else {
                        ThrowException.Throw(string.Empty);
                    }
                    dustViewObjList.Add(iViewObjWk);
                    // Step back because the next control has shifted into this slot.
                    objCount--;
                }
            }

            public void CreateViewObjWk(ViewObjType viewObjType, out IViewObjectWk iViewObjWk)
            {
                _CreateViewObjWk(viewObjType, out iViewObjWk);
            }

            /// <summary>
            /// Resets every control and moves it to stock, emptying the list. The controls stay on
            /// the canvas for reuse.
            /// </summary>
            public void DestroyViewObjList(ref List<IViewObjectWk> viewObjWkList)
            {

                List<IViewObjectWk> dustViewObjList = null;

                // The decrement and increment cancel, so each pass takes element 0 until the list
                // is empty.
                for (int objCount = 0; objCount < viewObjWkList.Count; objCount--, objCount++) {
                    IViewObjectWk iViewObjWk = viewObjWkList[objCount];
                    iViewObjWk.Reset();
                    viewObjWkList.RemoveAt(objCount);

                    if (ViewObjType.Non != (iViewObjWk.viewObjType & ViewObjType.Partition)) {
                        dustViewObjList = m_stockPartitionList;
                    }
                    else if (ViewObjType.Non != (iViewObjWk.viewObjType & ViewObjType.Thumbnail)) {
                        dustViewObjList = m_stockThmList;
                    }
                    else {
                        ThrowException.Throw(string.Empty);
                    }
                    dustViewObjList.Add(iViewObjWk);
                }
            }
            #endregion Public Methods

            #region Private Methods
            /// <summary>
            /// Brings the active list to exactly startIndex..endIndex in order. It trims from the
            /// front and back into the dead list, then fills missing indices at either end: first a
            /// dead control with the same index, then stock, else a new one. Example: active 8–15,
            /// range 12–19: 8–11 go dead and 16–19 are appended.
            /// </summary>
            private void _MaintenanceViewObjList4IndexRange(ViewObjType viewObjType, int startIndex, int endIndex, ref List<IViewObjectWk> activeViewObjList, ref List<IViewObjectWk> deadViewObjList)
            {
                // No range (not calculable, or nothing of this type visible): every active control
                // becomes dead.
                if (int.MinValue == startIndex || int.MinValue == endIndex) {
                    for (int objCount = 0; objCount < activeViewObjList.Count; objCount--, objCount++) {
                        _AddSort2ViewObjWkList(activeViewObjList[objCount], ref deadViewObjList);
                        activeViewObjList.RemoveAt(objCount);
                    }
                    return;
                }

                // Same cancelling idiom: element 0 is moved while its index lies below the range.
                for (int objCount = 0; objCount < activeViewObjList.Count; objCount--, objCount++) {
                    if (activeViewObjList[objCount].Index >= startIndex) {
                        break;
                    }
                    _AddSort2ViewObjWkList(activeViewObjList[objCount], ref deadViewObjList);
                    activeViewObjList.RemoveAt(objCount);
                }

                // Trims from the end while the last index lies above the range.
                for (int objCount = activeViewObjList.Count - 1; objCount >= 0; objCount--) {
                    if (activeViewObjList[objCount].Index <= endIndex) {
                        break;
                    }
                    _AddSort2ViewObjWkList(activeViewObjList[objCount], ref deadViewObjList);
                    activeViewObjList.RemoveAt(objCount);
                }

                IViewObjectWk iViewObjWk = null;
                // Nothing overlapped the new range, so the whole range is built in order.
                if (0 == activeViewObjList.Count) {
                    for (int insertIndex = startIndex; insertIndex <= endIndex; insertIndex++) {
                        _GetViewObjWk(viewObjType, insertIndex, ref deadViewObjList, out iViewObjWk);
                        activeViewObjList.Add(iViewObjWk);
                    }
                    return;
                }

                int beforeIndex = 0;
                // Prepends one index at a time, counting down, until the front equals startIndex.
                while (true) {
                    int topIndex = activeViewObjList[0].Index;
                    if (topIndex == startIndex) {
                        break;
                    }
                    beforeIndex = topIndex - 1;
                    _GetViewObjWk(viewObjType, beforeIndex, ref deadViewObjList, out iViewObjWk);
                    activeViewObjList.Insert(0, iViewObjWk);
                }

                // Appends one index at a time, counting up, until the end equals endIndex.
                while (true) {
                    int bottomIndex = activeViewObjList[activeViewObjList.Count - 1].Index;
                    if (bottomIndex == endIndex) {
                        break;
                    }
                    beforeIndex = bottomIndex + 1;
                    _GetViewObjWk(viewObjType, beforeIndex, ref deadViewObjList, out iViewObjWk);
                    activeViewObjList.Add(iViewObjWk);
                }
            }

            /// <summary>
            /// Order of preference: first the dead control for this exact index, since it still
            /// shows the right item; then stock. Stock thumbs whose IsRightForm is false are
            /// disposed on the way; if none fits, a new one is made.
            /// </summary>
            private void _GetViewObjWk(ViewObjType viewObjType, int index, ref List<IViewObjectWk> deadViewObjList, out IViewObjectWk iViewObjWk)
            {
                iViewObjWk = null;
                // The dead list is searched only for this index; other dead controls are left for
                // later reuse or clean-up.
                if (0 < deadViewObjList.Count) {
                    _CutViewObjWkByIndex(index, ref deadViewObjList, out iViewObjWk);
                    if (null != iViewObjWk) {
                        return;
                    }
                }

                // Headers have no shape check: the stock list is topped up with one if empty, then
                // its first entry is taken.
                if (ViewObjType.Non != (viewObjType & ViewObjType.Partition)) {
                    if (0 >= m_stockPartitionList.Count) {
                        _StockViewObjWk(viewObjType, 1);
                    }
                    iViewObjWk = m_stockPartitionList[0];
                    m_stockPartitionList.RemoveAt(0);
                }
                else if (ViewObjType.Non != (viewObjType & ViewObjType.Thumbnail)) {
                    // An empty thumb stock gets one freshly created control.
                    if (0 >= m_stockThmList.Count) {
                        _StockViewObjWk(viewObjType, 1);
                        iViewObjWk = m_stockThmList[0];
                        m_stockThmList.RemoveAt(0);
                    }
                    else {
                        for (int stockThmCount = 0; stockThmCount < m_stockThmList.Count; stockThmCount++) {
                            IViewObjectWk workIViewObjWk = m_stockThmList[stockThmCount];
                            IViewThumbWk viewPtWk = workIViewObjWk as IViewThumbWk;
                            // A stock thumb whose shape no longer matches its mode is disposed,
                            // which removes it from the canvas.
                            if (false == viewPtWk.IsRightForm) {
                                workIViewObjWk.Dispose();
                                workIViewObjWk = null;
                                m_stockThmList.RemoveAt(stockThmCount);
                                stockThmCount--;
                            }
                            else {
                                iViewObjWk = workIViewObjWk;
                                m_stockThmList.RemoveAt(stockThmCount);
                                break;
                            }
                        }

                        if (null == iViewObjWk) {
                            _StockViewObjWk(viewObjType, 1);
                            iViewObjWk = m_stockThmList[0];
                            m_stockThmList.RemoveAt(0);
                        }
                    }
                }
                else {
                    ThrowException.Throw(string.Empty);
                }

                // The index is assigned last, for reused and new controls alike.
                iViewObjWk.Index = index;
            }

            /// <summary>
            /// Adds count newly created controls to the stock list for this type.
            /// </summary>
            private void _StockViewObjWk(ViewObjType viewObjType, int count)
            {
                List<IViewObjectWk> stockViewObjList = null;

                if (ViewObjType.Non != (viewObjType & ViewObjType.Partition)) {
                    stockViewObjList = m_stockPartitionList;
                }
                else if (ViewObjType.Non != (viewObjType & ViewObjType.Thumbnail)) {
                    stockViewObjList = m_stockThmList;
                }
                else {
                    ThrowException.Throw(string.Empty);
                }

                for (int objCount = 0; objCount < count; objCount++) {
                    IViewObjectWk iViewObjWk = null;
                    _CreateViewObjWk(viewObjType, out iViewObjWk);
                    stockViewObjList.Add(iViewObjWk);
                }
            }

            /// <summary>
            /// Relies on the list being sorted ascending: the search stops at the first larger
            /// index.
            /// </summary>
            private void _CutViewObjWkByIndex(int index, ref List<IViewObjectWk> viewObjWkList, out IViewObjectWk iViewObjWk)
            {
                iViewObjWk = null;
                for (int objCount = 0; objCount < viewObjWkList.Count; objCount++) {
                    // Past the wanted index: it is not in the list.
                    if (viewObjWkList[objCount].Index > index) {
                        return;
                    }
                    else if (viewObjWkList[objCount].Index == index) {
                        iViewObjWk = viewObjWkList[objCount];
                        viewObjWkList.RemoveAt(objCount);
                        return;
                    }
                }
            }

            /// <summary>
            /// Inserts while keeping ascending order. An equal index already present goes to
            /// ThrowException.Throw.
            /// </summary>
            private void _AddSort2ViewObjWkList(IViewObjectWk iViewObjWk, ref List<IViewObjectWk> iViewObjWkList)
            {
                int objCount;
                for (objCount = 0; objCount < iViewObjWkList.Count; objCount++) {
                    // The first entry at or above the new index marks the insertion point.
                    if (iViewObjWkList[objCount].Index >= iViewObjWk.Index) {
                        if (iViewObjWkList[objCount].Index == iViewObjWk.Index) {
                            ThrowException.Throw(string.Empty);
                        }
                        break;
                    }
                }

                if (objCount >= iViewObjWkList.Count) {
                    iViewObjWkList.Add(iViewObjWk);
                }
                else {
                    iViewObjWkList.Insert(objCount, iViewObjWk);
                }
            }

            /// <summary>
            /// Factory by exact type. Thumb types forward their events through the pool's
            /// ThumbEvent to the controller. A combined or unknown type goes to
            /// ThrowException.Throw.
            /// </summary>
            private void _CreateViewObjWk(ViewObjType viewObjType, out IViewObjectWk iViewObjWk)
            {
                iViewObjWk = null;
                // Each case creates the control and adds it, hidden, to the canvas through
                // CreateCtrl.
                switch (viewObjType) {
                    case ViewObjType.CommonThumbnail:
                        CommonThumbWk commThmWk = new CommonThumbWk();
                        iViewObjWk = commThmWk;
                        iViewObjWk.CreateCtrl(m_canvas);
                        commThmWk.ThumbEvent += new ThumbEventHandler(_ThumbEvent);
                        break;
                    case ViewObjType.CommonPartition:
                        CommonPartitionWk commPartitionWk = new CommonPartitionWk();
                        iViewObjWk = commPartitionWk;
                        iViewObjWk.CreateCtrl(m_canvas);
                        break;
                    case ViewObjType.CameraToPCThumbnail:
                        CameraToPCThumbWk cToPCThmWk = new CameraToPCThumbWk();
                        iViewObjWk = cToPCThmWk;
                        iViewObjWk.CreateCtrl(m_canvas);
                        cToPCThmWk.ThumbEvent += new ThumbEventHandler(_ThumbEvent);
                        break;
                    case ViewObjType.PrintThumbnail:
                        PrintThumbWk printThmWk = new PrintThumbWk();
                        iViewObjWk = printThmWk;
                        iViewObjWk.CreateCtrl(m_canvas);
                        printThmWk.ThumbEvent += new ThumbEventHandler(_ThumbEvent);
                        break;
                    default:
                        ThrowException.Throw(string.Empty);
                        break;
                }
            }
            #endregion Private Methods
        }

        /// <summary>
        /// Layout snapshot: maps indices to content positions and back, gives index ranges for a
        /// rectangle, the total height and row navigation. Apart from SetNewScrollValue it doesn't
        /// change after construction. When it isn't calculable, methods return int.MinValue, empty
        /// lists or zero points.
        /// </summary>
        private interface IViewStateWk
        {
            ViewType viewType { get; }
            int TotalThumbCount { get; }
            Rect ViewRect { get; }
            Size GridSize { get; }
            int GridColumnCount { get; }
            bool IsCalculate { get; }

            void Dispose();
            void SetNewScrollValue(double newScrollValue);
            void GetTotalHeight(out double height);
            void GetIndexRange(ViewObjType viewObjType, out int startIndex, out int endIndex);
            void GetPosition(ViewObjType viewObjType, int index, out Point point);
            void GetIndex(Point point, out ViewObjType viewObjType, out int index);
            void GetAnchorIndex(out ViewObjType viewObjType, out int index);
            void GetTopIndex(ViewObjType viewObjType, out int topIndex);
            void GetSelectIndexList(ViewObjType viewObjType, Rect selectRect, Rect objRect, out List<int> indexList);
            void GetNextRowIndex(ViewObjType viewObjType, int index, int baseCol, bool isUp, out int nextRowIndex);
        }

        /// <summary>
        /// Data shared by both snapshot kinds. The column count is the number of whole cells
        /// across, at least 1, and it is computed only when count, viewport and cell size are all
        /// positive.
        /// </summary>
        private class ViewStateWk
        {
            #region Private Members
            private bool m_isDispose = false;
            private ViewType m_viewType = ViewType.Non;
            private int m_totalThmCount = 0;
            private Rect m_viewRect = new Rect(0, 0, 0, 0);
            private Size m_gridSize = new Size(0, 0);
            private int m_gridColumnCount = 0;
            private bool m_isCalculate = false;
            #endregion Private Members

            #region Constructors
            /// <summary>
            /// Called only by the two snapshot classes below.
            /// </summary>
            protected internal ViewStateWk(ViewType viewType, int totalThmCount, Rect viewRect, Size gridSize, int maxColumnCount)
            {
                m_viewType = viewType;
                m_totalThmCount = totalThmCount;
                m_viewRect = viewRect;
                m_gridSize = gridSize;
                // The base check: items, viewport and cell must all be positive.
                m_isCalculate = _CheckMemberValue();
                // Without a calculable base, GridColumnCount stays 0.
                if (true == IsCalculate) {
                    _GetColumnCount(viewRect.Width, gridSize.Width, maxColumnCount, out m_gridColumnCount);
                }
            }
            #endregion Constructors

            #region Protected Methods
            protected internal void Dispose()
            {
                if (true == m_isDispose) {
                    return;
                }

                m_isDispose = true;
            }
            #endregion Protected Methods

            #region Public Properties
            public ViewType viewType
            {
                get
                {
                    return m_viewType;
                }
            }

            public int TotalThumbCount
            {
                get
                {
                    return m_totalThmCount;
                }
            }

            public Rect ViewRect
            {
                get
                {
                    return m_viewRect;
                }
            }

            public Size GridSize
            {
                get
                {
                    return m_gridSize;
                }
            }

            public int GridColumnCount
            {
                get
                {
                    return m_gridColumnCount;
                }
            }
            #endregion Public Properties

            #region Protected Properties
            protected internal bool IsCalculate
            {
                get
                {
                    return m_isCalculate;
                }
            }
            #endregion Protected Properties

            #region Public Methods
            /// <summary>
            /// Moves the snapshot's view to a re-anchored top before ranges and positions are
            /// taken.
            /// </summary>
            public void SetNewScrollValue(double newScrollValue)
            {
                m_viewRect.Y = newScrollValue;
            }
            #endregion Public Methods

            #region Private Methods
            /// <summary>
            /// Whole cells across the viewport, at least 1 and at most maxColumnCount. Example:
            /// width 1000 with 240-wide cells gives 4 columns; width 200 gives 0, raised to 1.
            /// </summary>
            private void _GetColumnCount(double parentWidth, double childWidth, int maxColumnCount, out int columnCount)
            {
                columnCount = 0;
                if (0 < parentWidth && 0 < childWidth) {
                    // The cast truncates, so a partly fitting last cell doesn't count as a column.
                    columnCount = (int)(parentWidth / childWidth);
                    if (columnCount > maxColumnCount) {
                        columnCount = maxColumnCount;
                    }
                }

                // Always at least one column, even when a cell is wider than the view.
                if (1 > columnCount) {
                    columnCount = 1;
                }
            }

            /// <summary>
            /// True only when item count, view width and height, and cell width and height are all
            /// positive.
            /// </summary>
            private bool _CheckMemberValue()
            {
                bool isCalc = false;
                if (0 < m_totalThmCount &&
                    0 < m_viewRect.Height && 0 < m_viewRect.Width &&
                    0 < m_gridSize.Height && 0 < m_gridSize.Width) {
                    isCalc = true;
                }
                return isCalc;
            }
            #endregion Private Methods
        }

        /// <summary>
        /// Plain grid: item i sits at row i / columns and column i % columns, each cell GridSize in
        /// size.
        /// </summary>
        private class NormalViewStateWk : ViewStateWk, IViewStateWk, IDisposable
        {
            #region Private Members
            private bool m_isDispose = false;
            private bool m_isCalculate = false;
            #endregion Private Members

            #region Constructors
            public NormalViewStateWk(int totalThmCount, Rect viewRect, Size gridSize, int maxColumnCount)
                : base(ViewType.Normal, totalThmCount, viewRect, gridSize, maxColumnCount)
            {
                // Its own flag hides the base IsCalculate; calls through IViewStateWk reach this
                // one. It equals the base check.
                m_isCalculate = _CheckMemberValue();
            }
            #endregion Constructors

            #region Destructor
            ~NormalViewStateWk()
            {
                Dispose();
            }
            #endregion Destructor

            #region IDisposable
            public void Dispose()
            {
                if (true == m_isDispose) {
                    return;
                }

                m_isDispose = true;
                base.Dispose();
                GC.SuppressFinalize(this);
            }
            #endregion IDisposable

            #region Public Properties
            public bool IsCalculate
            {
                get
                {
                    return m_isCalculate;
                }
            }
            #endregion Public Properties

            #region Public Methods
            /// <summary>
            /// Rows, rounded up, times the cell height. Example: 10 items in 4 columns with
            /// 150-high cells gives 3 rows, so 450.
            /// </summary>
            public void GetTotalHeight(out double height)
            {
                height = 0;
                if (false == IsCalculate) {
                    return;
                }

                int totalThmCount = TotalThumbCount;
                int columnCount = GridColumnCount;
                Size thmObjSize = GridSize;
                // Integer division plus one for a partial last row.
                int rowCount = totalThmCount / columnCount;
                if (0 != totalThmCount % columnCount) {
                    rowCount++;
                }

                height = rowCount * thmObjSize.Height;
            }

            public void GetIndexRange(ViewObjType viewObjType, out int startIndex, out int endIndex)
            {
                GetIndexRange(viewObjType, out startIndex, out endIndex, Rect.Empty);
            }

            /// <summary>
            /// Whole rows touched by the rectangle. Example: rectangle 100–700, cells 150, 4
            /// columns, 30 items: the start row is 0, so index 0; 700 / 150 is 4 with a remainder,
            /// so row 5, giving min(20, 30) - 1 = 19.
            /// </summary>
            public void GetIndexRange(ViewObjType viewObjType, out int startIndex, out int endIndex, Rect rect)
            {
                startIndex = int.MinValue;
                endIndex = int.MinValue;

                if (false == IsCalculate) {
                    return;
                }

                if (ViewObjType.Non == (viewObjType & ViewObjType.Thumbnail)) {
                    return;
                }

                Rect workRect;
                // Rect.Empty selects the snapshot's own view rectangle.
                if (Rect.Empty == rect) {
                    workRect = ViewRect;
                }
                else {
                    workRect = rect;
                }
                Size gridSize = GridSize;
                int columnCount = GridColumnCount;
                int totalThmCount = TotalThumbCount;

                int rowIndex = 0;
                // A negative top counts as row 0.
                if (0 < workRect.Top) {
                    rowIndex = (int)(workRect.Top / gridSize.Height);
                }
                startIndex = rowIndex * columnCount;

                // Any part-row at the bottom rounds up, so a row showing just a few pixels is
                // still included.
                rowIndex = (int)(workRect.Bottom / gridSize.Height);
                if (0 != (workRect.Bottom % gridSize.Height)) {
                    rowIndex++;
                }
                // The end is clamped to the last item.
                endIndex = Math.Min((rowIndex * columnCount), totalThmCount) - 1;
            }

            /// <summary>
            /// Out-of-range indices and non-thumb types give (0, 0). Example: index 9 with 4
            /// columns and cells 240×150 is row 2, column 1, so (240, 300).
            /// </summary>
            public void GetPosition(ViewObjType viewObjType, int index, out Point point)
            {
                point = new Point(0, 0);
                if (false == IsCalculate) {
                    return;
                }

                if (ViewObjType.Non == (viewObjType & ViewObjType.Thumbnail)) {
                    return;
                }

                Size gridSize = GridSize;
                int columnCount = GridColumnCount;
                int totalThmCount = TotalThumbCount;
                if (0 > index || index >= totalThmCount) {
                    return;
                }

                int rowIndex = 0;
                int colIndex = 0;
                // Index 0 is simply row 0, column 0.
                if (0 < index) {
                    rowIndex = index / columnCount;
                    colIndex = index % columnCount;
                }

                point.Y = rowIndex * gridSize.Height;
                point.X = colIndex * gridSize.Width;
            }

            /// <summary>
            /// Returns int.MinValue past the last item; a negative X adds nothing. Example: point
            /// (500, 320) with cells 240×150 and 4 columns: row 2 gives 8, plus column 2, so 10.
            /// </summary>
            public void GetIndex(Point point, out ViewObjType viewObjType, out int index)
            {
                viewObjType = ViewObjType.Non;
                index = int.MinValue;
                if (false == IsCalculate) {
                    return;
                }

                Size gridSize = GridSize;
                int columnCount = GridColumnCount;
                int totalThmCount = TotalThumbCount;

                viewObjType = ViewObjType.Thumbnail;
                // Truncating division picks the row under the point.
                index = ((int)(point.Y / gridSize.Height)) * columnCount;
                if (0 < point.X) {
                    index = index + ((int)(point.X / gridSize.Width));
                }
                if (index >= totalThmCount) {
                    index = int.MinValue;
                }
            }

            /// <summary>
            /// The item at the left end of the top row; used to keep that row at the top after
            /// re-flows.
            /// </summary>
            public void GetAnchorIndex(out ViewObjType viewObjType, out int index)
            {
                viewObjType = ViewObjType.Non;
                index = int.MinValue;
                if (false == IsCalculate) {
                    return;
                }
                Rect viewRect = ViewRect;
                GetIndex(new Point(0, viewRect.Top), out viewObjType, out index);
            }

            /// <summary>
            /// First index of the row containing the view top; a negative top counts as row 0.
            /// </summary>
            public void GetTopIndex(ViewObjType viewObjType, out int topIndex)
            {
                topIndex = int.MinValue;
                if (false == IsCalculate) {
                    return;
                }

                if (ViewObjType.Non == (viewObjType & ViewObjType.Thumbnail)) {
                    return;
                }

                Rect viewRect = ViewRect;
                Size gridSize = GridSize;
                int columnCount = GridColumnCount;

                int rowIndex = 0;
                if (0 < viewRect.Top) {
                    rowIndex = (int)(viewRect.Top / gridSize.Height);
                }
                topIndex = rowIndex * columnCount;
            }

            /// <summary>
            /// Turns the rectangle into a column span and a row span and lists every index in them,
            /// row by row, stopping at the last item. Example: X 100–500, Y 50–200, cells 240×150,
            /// 4 columns, 30 items: columns 0–2 and rows 0–1, so 0, 1, 2, 4, 5, 6.
            /// </summary>
            public void GetSelectIndexList(ViewObjType viewObjType, Rect selectRect, Rect objRect, out List<int> indexList)
            {
                indexList = new List<int>();
                if (false == IsCalculate) {
                    return;
                }

                if (ViewObjType.Non == (viewObjType & ViewObjType.Thumbnail)) {
                    return;
                }

                Size gridSize = GridSize;
                int columnCount = GridColumnCount;
                int totalThmCount = TotalThumbCount;
                // With fewer items than columns, the span is capped at the item count.
                if (columnCount > totalThmCount) {
                    columnCount = totalThmCount;
                }

                int inheadIdx;
                // The left edge's column: a cell counts once the rectangle reaches past
                // objRect.Right within it. With objRect equal to the cell, any overlap counts.
                if (0 >= selectRect.Left) {
                    inheadIdx = 0;
                }
                else inheadIdx = (int)(selectRect.Left / gridSize.Width);
                // Moves to the next column only when the left edge is past the object's right
                // side.
                if (selectRect.Left > (gridSize.Width * inheadIdx) + objRect.Right) {
                    inheadIdx++;
                }
                // A rectangle that starts right of the last column selects nothing.
                if (columnCount <= inheadIdx) {
                    return;
                }

                int tailIdx;
                if (0 >= selectRect.Right) {
                    tailIdx = 0;
                }
                else tailIdx = (int)(selectRect.Right / gridSize.Width);
                // Drops the last column when the right edge stops short of the object's left side.
                if (selectRect.Right < (gridSize.Width * tailIdx) + objRect.Left) {
                    tailIdx--;
                }
                // A right edge beyond the grid is clamped to the last column.
                if (columnCount <= tailIdx) {
                    tailIdx = columnCount - 1;
                }

                if (inheadIdx > tailIdx) {
                    return;
                }

                int toplineIdx;
                if (0 >= selectRect.Top) {
                    toplineIdx = 0;
                }
                else toplineIdx = (int)(selectRect.Top / gridSize.Height);
                // The same rule vertically, using objRect.Bottom and objRect.Top.
                if (selectRect.Top > (gridSize.Height * toplineIdx) + objRect.Bottom) {
                    toplineIdx++;
                }

                int bottomlineIdx;
                if (0 >= selectRect.Bottom) {
                    bottomlineIdx = 0;
                }
                else bottomlineIdx = (int)(selectRect.Bottom / gridSize.Height);
                // Drops the bottom row when the edge stops short of the object's top.
                if (selectRect.Bottom < (gridSize.Height * bottomlineIdx) + objRect.Top) {
                    bottomlineIdx--;
                }

                if (toplineIdx > bottomlineIdx) {
                    return;
                }

                // Row-major order keeps the result sorted ascending, which the drag comparison
                // relies on.
                for (int rowIndex = toplineIdx; rowIndex <= bottomlineIdx; rowIndex++) {
                    for (int colIndex = inheadIdx; colIndex <= tailIdx; colIndex++) {
                        int thmIndex = columnCount * rowIndex + colIndex;
                        // The first index past the end stops the whole scan, because later ones
                        // can only be larger.
                        if (thmIndex >= totalThmCount) {
                            return;
                        }
                        indexList.Add(thmIndex);
                    }
                }
            }

            /// <summary>
            /// The row comes from index and the column from baseIndex. Up from row 0 and Down from
            /// the last row give int.MinValue; a target past the end of a short last row is clamped
            /// to the last item.
            /// </summary>
            public void GetNextRowIndex(ViewObjType viewObjType, int index, int baseIndex, bool isUp, out int nextRowIndex)
            {
                nextRowIndex = int.MinValue;
                if (false == IsCalculate) {
                    return;
                }

                if (ViewObjType.Non == (viewObjType & ViewObjType.Thumbnail)) {
                    return;
                }

                //Normal時においては基準となるのはBaseIndexではなくIndexをもとにして探索する
                int columnCount = GridColumnCount;
                int totalThmCount = TotalThumbCount;
                // Row of the current focus.
                int rowIndex = (index / columnCount);
                // Column of the remembered base, so vertical moves keep the original column.
                int colIndex = (baseIndex % columnCount);
                if (true == isUp) {
                    rowIndex--;
                    if (0 > rowIndex) {
                        return;
                    }
                    nextRowIndex = rowIndex * columnCount + colIndex;
                }
                else {
                    rowIndex++;
                    // Beyond the last row, no move.
                    if (rowIndex > (totalThmCount - 1) / columnCount) {
                        return;
                    }
                    nextRowIndex = rowIndex * columnCount + colIndex;
                    // The last row may be shorter than the others; the move stops at the final
                    // item.
                    if (nextRowIndex >= totalThmCount) {
                        nextRowIndex = totalThmCount - 1;
                    }
                }
            }
            #endregion Public Methods

            #region Private Methods
            private bool _CheckMemberValue()
            {
                bool isCalc = false;
                if (true == base.IsCalculate) {
                    isCalc = true;
                }
                return isCalc;
            }
            #endregion Private Methods
        }

        /// <summary>
        /// Grouped layout: each group is a header of PartitionSize height followed by its items in
        /// rows of GridColumnCount, and the groups stack downwards. Thumb indices are global;
        /// header indices are group numbers. Example: groups of 5 and 3, header 40, cells 150, 4
        /// columns: group 0 is 340 high, and item 5 sits at Y 380.
        /// </summary>
        private class PartitionViewStateWk : ViewStateWk, IViewStateWk, IDisposable
        {
            #region Private Members
            private bool m_isDispose = false;
            private List<ViewPartitionGroupWk> m_partitionGrpWkList;
            private Size m_partitionSize;
            private bool m_isCalculate = false;

            #endregion Private Members

            #region Constructors
            public PartitionViewStateWk(int totalThmCount, List<ViewPartitionGroupWk> partitionGrpWkList, Rect viewRect, Size gridSize, Size partitionSize, int maxColumnCount)
                : base(ViewType.Partition, totalThmCount, viewRect, gridSize, maxColumnCount)
            {
                // The groups are copied so that later edits to the controller's list can't change
                // this snapshot, and each copy caches its own height for this column count.
                m_partitionGrpWkList = new List<ViewPartitionGroupWk>(partitionGrpWkList.Count);
                for (int partitionCount = 0; partitionCount < partitionGrpWkList.Count; partitionCount++) {
                    ViewPartitionGroupWk partitionGrpWk =
                        new ViewPartitionGroupWk(partitionGrpWkList[partitionCount].PartitionName, partitionGrpWkList[partitionCount].ItemCount);
                    m_partitionGrpWkList.Add(partitionGrpWk);
                }
                m_partitionSize = partitionSize;
                // On top of the base checks, it needs at least one group and a positive header
                // height.
                m_isCalculate = _CheckMemberValue();
            }
            #endregion Constructors

            #region Destructor
            ~PartitionViewStateWk()
            {
                Dispose();
            }
            #endregion Destructor

            #region IDisposable
            public void Dispose()
            {
                if (true == m_isDispose) {
                    return;
                }

                m_isDispose = true;

                if (null != m_partitionGrpWkList) {
                    m_partitionGrpWkList.Clear();
                    m_partitionGrpWkList = null;
                }

                base.Dispose();
                GC.SuppressFinalize(this);
            }
            #endregion IDisposable

            #region Public Properties
            public bool IsCalculate
            {
                get
                {
                    return m_isCalculate;
                }
            }

            public Size PartitionSize
            {
                get
                {
                    return m_partitionSize;
                }
            }
            #endregion Public Properties

            #region Public Methods
            /// <summary>
            /// Sum of every group's header plus rows, each rounded up to whole rows.
            /// </summary>
            public void GetTotalHeight(out double height)
            {
                height = 0;
                if (false == IsCalculate) {
                    return;
                }

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = GridSize;
                Size partitionSize = m_partitionSize;
                int columnCount = GridColumnCount;

                for (int partitionCount = 0; partitionCount < partitionGrpWkList.Count; partitionCount++) {
                    double pitchHeight = 0;
                    partitionGrpWkList[partitionCount].GetHeight(partitionSize.Height, gridSize.Height, columnCount, out pitchHeight);
                    height = height + pitchHeight;
                }
            }

            public void GetIndexRange(ViewObjType viewObjType, out int startIndex, out int endIndex)
            {
                GetIndexRange(viewObjType, out startIndex, out endIndex, Rect.Empty);
            }

            /// <summary>
            /// Headers get group numbers and thumbs get global indices; other types give
            /// int.MinValue.
            /// </summary>
            public void GetIndexRange(ViewObjType viewObjType, out int startIndex, out int endIndex, Rect rect)
            {
                startIndex = int.MinValue;
                endIndex = int.MinValue;

                if (ViewObjType.Non != (viewObjType & ViewObjType.Partition)) {
                    _GetIndexRange4Partition(out startIndex, out endIndex, rect);
                }
                else if (ViewObjType.Non != (viewObjType & ViewObjType.Thumbnail)) {
                    _GetIndexRange4Thumb(out startIndex, out endIndex, rect);
                }
            }

            /// <summary>
            /// Walks the groups, adding each group's height until the target is found. A header
            /// sits at its group's start; a thumb sits below the header at its row and column
            /// within the group. Example as for the class: item 6 gives (240, 380).
            /// </summary>
            public void GetPosition(ViewObjType viewObjType, int index, out Point point)
            {
                point = new Point(0, 0);
                if (false == base.IsCalculate) {
                    return;
                }

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = GridSize;
                Size partitionSize = m_partitionSize;
                int columnCount = GridColumnCount;

                double yAdjust = 0;
                int indexOffset = 0;
                for (int partitionCount = 0; partitionCount < partitionGrpWkList.Count; partitionCount++) {
                    bool isHit = false;
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[partitionCount];

                    // A thumb is hit when its index lies in this group's span; a header is hit
                    // when the group number matches.
                    if (ViewObjType.Non != (viewObjType & ViewObjType.Thumbnail) && index < indexOffset + partitionGrpWk.ItemCount) {
                        isHit = true;
                    }
                    else if (ViewObjType.Non != (viewObjType & ViewObjType.Partition) && index == partitionCount) {
                        isHit = true;
                    }

                    if (false == isHit) {
                        double pitchHeight = 0;
                        partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, columnCount, out pitchHeight);
                        yAdjust = yAdjust + pitchHeight;
                        // Only thumbs need the running index count.
                        if (ViewObjType.Non != (viewObjType & ViewObjType.Thumbnail)) {
                            indexOffset = indexOffset + partitionGrpWk.ItemCount;
                        }
                    }
                    else {
                        // A header sits at the top of its group, at X 0.
                        if (ViewObjType.Non != (viewObjType & ViewObjType.Partition)) {
                            point.Y = yAdjust;
                            return;
                        }
                        else {
                            // Skips the header, then places the item by its offset inside the
                            // group.
                            yAdjust = yAdjust + partitionSize.Height;
                            int offsetFromIndexOffset = index - indexOffset;
                            point.Y = yAdjust + (offsetFromIndexOffset / columnCount) * gridSize.Height;
                            point.X = (offsetFromIndexOffset % columnCount) * gridSize.Width;
                            return;
                        }
                    }
                }
            }

            /// <summary>
            /// A point in a header band, down to and including its bottom edge, gives that group
            /// number as a Partition hit. Below it, the row and column within the group give a
            /// global index.
            /// </summary>
            public void GetIndex(Point point, out ViewObjType viewObjType, out int index)
            {
                viewObjType = ViewObjType.Non;
                index = int.MinValue;
                if (false == IsCalculate) {
                    return;
                }

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = GridSize;
                Size partitionSize = m_partitionSize;
                int columnCount = GridColumnCount;

                int indexOffset = 0;
                double yAdjust = 0;
                for (int partitionCount = 0; partitionCount < partitionGrpWkList.Count; partitionCount++) {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[partitionCount];

                    double pitchHeight = 0;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, columnCount, out pitchHeight);
                    // Points at or below this group's bottom belong to a later group.
                    if (point.Y >= yAdjust + pitchHeight) {
                        yAdjust = yAdjust + pitchHeight;
                        indexOffset = indexOffset + partitionGrpWk.ItemCount;
                    }
                    else {
                        double thmYAdjust = yAdjust + partitionSize.Height;
                        // Inside the header band: the result is the header itself.
                        if (point.Y <= thmYAdjust) {
                            viewObjType = ViewObjType.Partition;
                            index = partitionCount;
                            return;
                        }
                        else {
                            int offsetFromIndexOffset = 0;
                            int rowIndex = (int)((point.Y - thmYAdjust) / gridSize.Height);
                            offsetFromIndexOffset = offsetFromIndexOffset + (rowIndex * columnCount);
                            offsetFromIndexOffset = offsetFromIndexOffset + (int)(point.X / gridSize.Width);
                            if (offsetFromIndexOffset > partitionGrpWk.ItemCount) {
                                return;
                            }

                            viewObjType = ViewObjType.Thumbnail;
                            index = indexOffset + offsetFromIndexOffset;
                            return;
                        }
                    }
                }
            }

            /// <summary>
            /// At the top of the view this can be a header, so the anchor may be of Partition type.
            /// </summary>
            public void GetAnchorIndex(out ViewObjType viewObjType, out int index)
            {
                viewObjType = ViewObjType.Non;
                index = int.MinValue;
                if (false == IsCalculate) {
                    return;
                }
                Rect viewRect = ViewRect;
                GetIndex(new Point(0, viewRect.Top), out viewObjType, out index);
            }

            /// <summary>
            /// Headers: the first group whose header overlaps the view. Thumbs: the first item of
            /// the row at the view top.
            /// </summary>
            public void GetTopIndex(ViewObjType viewObjType, out int topIndex)
            {
                topIndex = int.MinValue;
                if (ViewObjType.Non != (viewObjType & ViewObjType.Partition)) {
                    _GetTopIndex4Partition(out topIndex);
                }
                else if (ViewObjType.Non != (viewObjType & ViewObjType.Thumbnail)) {
                    _GetTopIndex4Thumb(out topIndex);
                }
            }

            /// <summary>
            /// Same column span as the plain grid. The rows are worked out per group, relative to
            /// the group's first thumb row and clipped to the group, and the results are collected
            /// for every group the rectangle reaches, in ascending order.
            /// </summary>
            public void GetSelectIndexList(ViewObjType viewObjType, Rect selectRect, Rect objRect, out List<int> indexList)
            {
                indexList = new List<int>();

                if (false == IsCalculate) {
                    return;
                }

                if (ViewObjType.Non == (viewObjType & ViewObjType.Thumbnail)) {
                    return;
                }

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size partitionSize = m_partitionSize;
                Size gridSize = GridSize;
                int columnCount = GridColumnCount;

                int inheadIdx;
                if (0 >= selectRect.Left) {
                    inheadIdx = 0;
                }
                else inheadIdx = (int)(selectRect.Left / gridSize.Width);
                if (selectRect.Left > (gridSize.Width * inheadIdx) + objRect.Right) {
                    inheadIdx++;
                }
                if (columnCount <= inheadIdx) {
                    return;
                }

                int tailIdx;
                if (0 >= selectRect.Right) {
                    tailIdx = 0;
                }
                else tailIdx = (int)(selectRect.Right / gridSize.Width);
                if (selectRect.Right < (gridSize.Width * tailIdx) + objRect.Left) {
                    tailIdx--;
                }
                if (columnCount <= tailIdx) {
                    tailIdx = columnCount - 1;
                }

                if (inheadIdx > tailIdx) {
                    return;
                }

                // Running sums of group heights and item counts, so each group's rows can be
                // measured from its own start.
                int indexOffset = 0;
                double yAdjust = 0;
                for (int partitionCount = 0; partitionCount < partitionGrpWkList.Count; partitionCount++) {
                    double partitionHeight = 0;
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[partitionCount];
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, columnCount, out partitionHeight);
                    // Groups ending at or above the rectangle top are skipped.
                    if (selectRect.Top >= yAdjust + partitionHeight) {
                        yAdjust = yAdjust + partitionHeight;
                        indexOffset = indexOffset + partitionGrpWk.ItemCount;
                        continue;
                    }
                    else {
                        // Y of this group's first thumb row.
                        double paleligramm = yAdjust + partitionSize.Height;
                        // The rectangle top relative to that row, floored at 0 so that a top
                        // inside the header starts at row 0.
                        double consistidx = selectRect.Top - paleligramm;
                        if (0 > consistidx) {
                            consistidx = 0;
                        }
                        // The rectangle ends above this group's thumbs, so no later group can be
                        // reached either.
                        double transsistidx = selectRect.Bottom - paleligramm;
                        if (0 >= transsistidx) {
                            return;
                        }
                        // The bottom is clipped to this group's height; the next group is handled
                        // on its own pass.
                        if (transsistidx > partitionHeight) {
                            transsistidx = partitionHeight;
                        }

                        int toplineIdx;
                        if (0 >= consistidx) {
                            toplineIdx = 0;
                        }
                        else toplineIdx = (int)(consistidx / gridSize.Height);
                        // Moves down a row when the top edge is past the object's bottom, as in
                        // the plain grid.
                        if (consistidx > (gridSize.Height * toplineIdx) + objRect.Bottom) {
                            toplineIdx++;
                        }

                        int bottomlineIdx;
                        if (0 >= transsistidx) {
                            bottomlineIdx = 0;
                        }
                        else bottomlineIdx = (int)(transsistidx / gridSize.Height);
                        if (transsistidx < (gridSize.Height * bottomlineIdx) + objRect.Top) {
                            bottomlineIdx--;
                        }

                        if (toplineIdx > bottomlineIdx) {
                            return;
                        }

                        bool isFinished = false;
                        for (int rowIndex = toplineIdx; rowIndex <= bottomlineIdx; rowIndex++) {
                            for (int colIndex = inheadIdx; colIndex <= tailIdx; colIndex++) {
                                int indexOffsetFromPt = columnCount * rowIndex + colIndex;
                                // Positions past the group's last item end this group; its short
                                // last row adds nothing more.
                                if (indexOffsetFromPt >= partitionGrpWk.ItemCount) {
                                    isFinished = true;
                                    break;
                                }
                                indexList.Add(indexOffsetFromPt + indexOffset);
                            }

                            if (true == isFinished) {
                                break;
                            }
                        }

                        // Advances to the next group so that the next pass measures from its
                        // start.
                        yAdjust = yAdjust + partitionHeight;
                        indexOffset = indexOffset + partitionGrpWk.ItemCount;
                    }
                }
            }

            /// <summary>
            /// Rows are counted across groups with headers ignored, so Up/Down crosses group
            /// boundaries. Down past the last row gives int.MinValue through GetIndex4RowCol_Thumb.
            /// A column past a short row's end is clamped to that row's last item.
            /// </summary>
            public void GetNextRowIndex(ViewObjType viewObjType, int index, int baseIndex, bool isUp, out int nextRowIndex)
            {
                nextRowIndex = int.MinValue;

                if (false == IsCalculate) {
                    return;
                }

                if (ViewObjType.Non == (viewObjType & ViewObjType.Thumbnail)) {
                    return;
                }

                int bsRowIndex, bsColIndex;
                // The base index gives the column to keep.
                GetRowCol4Index_Thumb(baseIndex, out bsRowIndex, out bsColIndex);
                if (int.MinValue != bsRowIndex) {
                    if (int.MinValue == bsColIndex) {
                        return;
                    }

                    int rowIndex, colIndex;
                    GetRowCol4Index_Thumb(index, out rowIndex, out colIndex);
                    if (int.MinValue != rowIndex) {
                        if (int.MinValue == colIndex) {
                            return;
                        }

                        if (true == isUp) {
                            rowIndex--;
                            if (0 > rowIndex) {
                                return;
                            }
                            // The target uses this row and the base column.
                            GetIndex4RowCol_Thumb(rowIndex, bsColIndex, out nextRowIndex);
                        }
                        else {
                            rowIndex++;
                            // The row is not checked here; a row past the end makes
                            // GetIndex4RowCol_Thumb return int.MinValue.
                            GetIndex4RowCol_Thumb(rowIndex, bsColIndex, out nextRowIndex);
                        }
                    }
                }
            }
            #endregion Public Methods

            #region Private Methods
            /// <summary>
            /// The base checks plus at least one group and a positive header height.
            /// </summary>
            private bool _CheckMemberValue()
            {
                bool isCalc = false;
                if (true == base.IsCalculate && 0 < m_partitionGrpWkList.Count && 0 < m_partitionSize.Height) {
                    isCalc = true;
                }
                return isCalc;
            }

            /// <summary>
            /// Group numbers whose header band overlaps the rectangle: a header fully above the top
            /// or starting at or below the bottom is left out.
            /// </summary>
            private void _GetIndexRange4Partition(out int startIndex, out int endIndex, Rect rect)
            {
                startIndex = int.MinValue;
                endIndex = int.MinValue;

                if (false == IsCalculate) {
                    return;
                }

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = GridSize;
                Size partitionSize = m_partitionSize;
                int columnCount = GridColumnCount;

                Rect workRect;
                if (Rect.Empty == rect) {
                    workRect = ViewRect;
                }
                else {
                    workRect = rect;
                }

                int partitionCount;
                double yAdjust = 0;
                for (partitionCount = 0; partitionCount < partitionGrpWkList.Count; partitionCount++) {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[partitionCount];

                    double pitchHeight = 0;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, columnCount, out pitchHeight);
                    // Skips groups whose header ends at or above the top, even when their thumbs
                    // reach into the view.
                    if (workRect.Top >= yAdjust + partitionSize.Height) {
                        yAdjust = yAdjust + pitchHeight;
                        continue;
                    }
                    else {
                        // Groups starting at or below the bottom end the scan.
                        if (workRect.Bottom <= yAdjust) {
                            return;
                        }
                        if (int.MinValue == startIndex) {
                            startIndex = partitionCount;
                        }
                        endIndex = partitionCount;
                        yAdjust = yAdjust + pitchHeight;
                    }
                }
            }

            /// <summary>
            /// Start: whole groups above the top are skipped; in the group reached, it is the first
            /// item of the row at the top, or the group's first item if the top is in its header.
            /// End: rows are counted up to the bottom. Example: groups 5 and 3, header 40, cells
            /// 150, 4 columns, rectangle 200–500 gives 4–7.
            /// </summary>
            private void _GetIndexRange4Thumb(out int startIndex, out int endIndex, Rect rect)
            {
                startIndex = int.MinValue;
                endIndex = int.MinValue;
                if (false == IsCalculate) {
                    return;
                }

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = GridSize;
                Size partitionSize = m_partitionSize;
                int columnCount = GridColumnCount;

                Rect workRect;
                if (Rect.Empty == rect) {
                    workRect = ViewRect;
                }
                else {
                    workRect = rect;
                }

                int partitionCount;
                int indexOffset = 0;
                double yAdjust = 0;
                for (partitionCount = 0; partitionCount < partitionGrpWkList.Count; partitionCount++) {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[partitionCount];

                    double pitchHeight = 0;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, columnCount, out pitchHeight);
                    // This group ends at or above the top: its items are counted and skipped.
                    if (workRect.Top >= yAdjust + pitchHeight) {
                        yAdjust = yAdjust + pitchHeight;
                        indexOffset = indexOffset + partitionGrpWk.ItemCount;
                    }
                    else {
                        // The rectangle ends inside this group's header, so no thumb is in range.
                        if (workRect.Bottom <= yAdjust + partitionSize.Height) {
                            break;
                        }
                        else {
                            int offsetFromIndexOffset = 0;
                            double startYAdjust = yAdjust + partitionSize.Height;
                            // A top below the header starts at the row under it; otherwise the
                            // group's first item is used.
                            if (workRect.Top > startYAdjust) {
                                int rowIndex = (int)((workRect.Top - startYAdjust) / gridSize.Height);
                                offsetFromIndexOffset = rowIndex * columnCount;
                            }
                            startIndex = indexOffset + offsetFromIndexOffset;
                            break;
                        }
                    }
                }
                // No group reached the top: there is no range.
                if (int.MinValue == startIndex) {
                    return;
                }

                // Continues from the start group, with its running height and item count intact.
                for (; partitionCount < partitionGrpWkList.Count; partitionCount++) {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[partitionCount];
                    double pitchHeight = 0;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, columnCount, out pitchHeight);

                    // The bottom is beyond this group: all of its items are in range.
                    if (workRect.Bottom > yAdjust + pitchHeight) {
                        yAdjust = yAdjust + pitchHeight;
                        indexOffset = indexOffset + partitionGrpWk.ItemCount;
                        continue;
                    }
                    else {
                        int diffPitch = 0;
                        double thmYAdjust = yAdjust + partitionSize.Height;
                        // The bottom falls in this group's rows: rows are rounded up and capped at
                        // the group's item count. A bottom inside the header adds nothing from
                        // this group.
                        if (workRect.Bottom > thmYAdjust) {
                            int rowIndex = (int)((workRect.Bottom - thmYAdjust) / gridSize.Height);
                            if (0 != ((workRect.Bottom - thmYAdjust) % gridSize.Height)) {
                                rowIndex++;
                            }
                            // The cap keeps a part-filled last row from counting items that don't
                            // exist.
                            diffPitch = Math.Min((rowIndex * columnCount), partitionGrpWk.ItemCount);
                        }
                        indexOffset = indexOffset + diffPitch;
                        break;
                    }
                }
                // indexOffset is one past the last item in range.
                endIndex = indexOffset - 1;
            }

            /// <summary>
            /// First group whose header overlaps the view, or int.MinValue.
            /// </summary>
            private void _GetTopIndex4Partition(out int topIndex)
            {
                topIndex = int.MinValue;
                if (false == IsCalculate) {
                    return;
                }

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = GridSize;
                Size partitionSize = m_partitionSize;
                int columnCount = GridColumnCount;
                Rect viewRect = ViewRect;

                double yAdjust = 0;
                for (int partitionCount = 0; partitionCount < partitionGrpWkList.Count; partitionCount++) {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[partitionCount];

                    double pitchHeight = 0;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, columnCount, out pitchHeight);
                    // Same header-band test as _GetIndexRange4Partition.
                    if (viewRect.Top >= yAdjust + partitionSize.Height) {
                        yAdjust = yAdjust + pitchHeight;
                        continue;
                    }
                    else {
                        // The view ends before this header: there is no top header.
                        if (viewRect.Bottom <= yAdjust) {
                            return;
                        }
                        topIndex = partitionCount;
                        return;
                    }
                }
            }

            /// <summary>
            /// First item of the row at the view top, or int.MinValue if the view ends inside the
            /// header of the group it starts in.
            /// </summary>
            private void _GetTopIndex4Thumb(out int topIndex)
            {
                topIndex = int.MinValue;
                if (false == IsCalculate) {
                    return;
                }

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                Size gridSize = GridSize;
                Size partitionSize = m_partitionSize;
                int columnCount = GridColumnCount;
                Rect viewRect = ViewRect;

                int indexOffset = 0;
                double yAdjust = 0;
                for (int partitionCount = 0; partitionCount < partitionGrpWkList.Count; partitionCount++) {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[partitionCount];

                    double pitchHeight = 0;
                    partitionGrpWk.GetHeight(partitionSize.Height, gridSize.Height, columnCount, out pitchHeight);
                    if (viewRect.Top >= yAdjust + pitchHeight) {
                        yAdjust = yAdjust + pitchHeight;
                        indexOffset = indexOffset + partitionGrpWk.ItemCount;
                    }
                    else {
                        // The view ends inside this group's header, so there is no top thumb.
                        if (viewRect.Bottom <= yAdjust + partitionSize.Height) {
                            return;
                        }
                        else {
                            int offsetFromIndexOffset = 0;
                            double startYAdjust = yAdjust + partitionSize.Height;
                            if (viewRect.Top > startYAdjust) {
                                int rowIndex = (int)((viewRect.Top - startYAdjust) / gridSize.Height);
                                offsetFromIndexOffset = rowIndex * columnCount;
                            }
                            topIndex = indexOffset + offsetFromIndexOffset;
                            return;
                        }
                    }
                }
            }

            /// <summary>
            /// indexから行と列の値を求める：行と列は0を始点とする
            /// </summary>
            /// <param name="index"></param>
            /// <param name="row"></param>
            /// <param name="col"></param>
            public void GetRowCol4Index_Thumb(int index, out int row, out int col)
            {
                // Rows here are thumb rows counted across all groups, headers ignored, each group
                // starting on a new row. Example: groups of 5 and 3 with 4 columns: group 0 takes
                // rows 0–1, so index 6 is row 2, column 1.
                row = int.MinValue;
                col = int.MinValue;

                if (false == IsCalculate) {
                    return;
                }

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                int columnCount = GridColumnCount;

                //ここは1枚もないのとかも考えられるので所々に引っかかる場所を用意しておく。
                if (0 == partitionGrpWkList.Count) {
                    return;
                }
                int indexOffset = 0;
                int rowIndex = 0;
                int colIndex = 0;
                for (int partitionCount = 0; partitionCount < partitionGrpWkList.Count; partitionCount++) {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[partitionCount];
                    // Empty groups add no rows.
                    if (0 == partitionGrpWk.ItemCount) {
                        continue;
                    }

                    // The index lies after this group: its rows, rounded up, are added.
                    if (indexOffset + partitionGrpWk.ItemCount <= index) {
                        indexOffset += partitionGrpWk.ItemCount;
                        rowIndex += (partitionGrpWk.ItemCount / columnCount);
                        if (0 != partitionGrpWk.ItemCount % columnCount) {
                            rowIndex++;
                        }
                    }
                    else {
                        int diffIdx = index - indexOffset;
                        // The first item of a group is at column 0 of the row reached so far.
                        if (0 >= diffIdx) {
                            break;
                        }
                        rowIndex += diffIdx / columnCount;
                        colIndex = diffIdx % columnCount;
                        break;
                    }
                }
                row = rowIndex;
                col = colIndex;
            }

            /// <summary>
            /// Inverse of GetRowCol4Index_Thumb. A column past the end of a group's last row gives
            /// that group's last item; a row past all groups gives int.MinValue. Example: groups 5
            /// and 3 with 4 columns: row 1, column 3 would be 7, beyond group 0, so 4.
            /// </summary>
            public void GetIndex4RowCol_Thumb(int row, int col, out int index)
            {
                index = int.MinValue;

                if (false == IsCalculate) {
                    return;
                }

                List<ViewPartitionGroupWk> partitionGrpWkList = m_partitionGrpWkList;
                int columnCount = GridColumnCount;

                //ここは1枚もないのとかも考えられるので所々に引っかかる場所を用意しておく。
                if (0 == partitionGrpWkList.Count) {
                    return;
                }

                int indexOffset = 0;
                int rowIndex = 0;
                int retIndex = int.MinValue;
                for (int partitionCount = 0; partitionCount < partitionGrpWkList.Count; partitionCount++) {
                    ViewPartitionGroupWk partitionGrpWk = partitionGrpWkList[partitionCount];
                    if (0 == partitionGrpWk.ItemCount) {
                        continue;
                    }
                    int addRowIdx = partitionGrpWk.ItemCount / columnCount;
                    if (0 != partitionGrpWk.ItemCount % columnCount) {
                        addRowIdx++;
                    }
                    // The row lies after this group: its rows and items are skipped.
                    if (rowIndex + addRowIdx <= row) {
                        rowIndex += (partitionGrpWk.ItemCount / columnCount);
                        if (0 != partitionGrpWk.ItemCount % columnCount) {
                            rowIndex++;
                        }
                        indexOffset += partitionGrpWk.ItemCount;
                    }
                    else {
                        retIndex = indexOffset + (row - rowIndex) * columnCount + col;
                        // The target exists inside this group.
                        if (retIndex < indexOffset + partitionGrpWk.ItemCount) {
                            break;
                        }
                        else {
                            // Clamped to the last item of the group that owns this row.
                            retIndex = indexOffset + partitionGrpWk.ItemCount - 1;
                            break;
                        }
                    }
                }

                index = retIndex;
            }
            #endregion Private Methods
        }

        /// <summary>
        /// Common surface of pooled controls. Position is held by a translate transform
        /// (actualPosition), FirstPos and GoalPos are the start and end of the next move, and Index
        /// is int.MinValue while the control sits in stock.
        /// </summary>
        private interface IViewObjectWk
        {
            FrameworkElement CtrlInstance { get; }
            ViewObjType viewObjType { get; }
            int Index { get; set; }
            Visibility visibility { set; get; }
            bool IsEnabled { set; get; }
            double actualWidth { get; }
            double actualHeight { get; }
            Point actualPosition { get; }
            Point FirstPos { set; get; }
            Point GoalPos { set; get; }

            void Dispose();
            void CreateCtrl(Canvas parentCanvas);
            void DestroyCtrl();
            void MovePosition(Point toPoint, bool isAnimation);
            void RemoveAction(EventHandler removeCompleted, bool isAnimation);
            void Reset();
        }

        /// <summary>
        /// Base for pooled controls. It owns the WPF element, adds it hidden to the canvas at (0,
        /// 0) and moves it only through its translate transform. Members that touch the element do
        /// nothing before CreateCtrl.
        /// </summary>
        private class ViewObjectWk
        {
            #region Private Members
            private bool m_isDispose = false;
            private Canvas m_parentCanvas = null;
            private FrameworkElement m_frameWkElement = null;
            private bool m_isCreateCtrl = false;
            private ViewObjType m_viewObjType;
            private MoveCtrlWk m_moveCtrlWk = null;
            private int m_index = int.MinValue;
            private Point m_firstPos = new Point(0, 0);
            private Point m_goalPos = new Point(0, 0);
            private Storyboard m_removeSb = null;
            private EventHandler m_removeCompleted = null;
            #endregion Private Members

            #region Constructors
            /// <summary>
            /// Called only by the derived control classes, which pass their own type.
            /// </summary>
            protected internal ViewObjectWk(ViewObjType viewObjType)
            {
                m_viewObjType = viewObjType;
            }
            #endregion Constructors

            #region Protected Methods
            /// <summary>
            /// Runs Reset and DestroyCtrl once; later calls return at once.
            /// </summary>
            protected internal void Dispose()
            {
                if (true == m_isDispose) {
                    return;
                }

                m_isDispose = true;
                Reset();
                DestroyCtrl();
            }
            #endregion Protected Methods

            #region Public Properties
            public FrameworkElement CtrlInstance
            {
                get
                {
                    return m_frameWkElement;
                }
            }

            public ViewObjType viewObjType
            {
                get
                {
                    return m_viewObjType;
                }
            }

            public int Index
            {
                get
                {
                    return m_index;
                }
                set
                {
                    m_index = value;
                }
            }

            /// <summary>
            /// Reads Hidden before creation, so an uncreated control looks like a stock one.
            /// </summary>
            public Visibility visibility
            {
                get
                {
                    Visibility visible = Visibility.Hidden;
                    // Only a created control has an element whose Visibility can be read or set.
                    if (true == m_isCreateCtrl) {
                        visible = CtrlInstance.Visibility;
                    }

                    return visible;
                }
                set
                {
                    if (true == m_isCreateCtrl) {
                        CtrlInstance.Visibility = value;
                    }
                }
            }

            public bool IsEnabled
            {
                get
                {
                    bool tmpIsEnabled = false;
                    if (true == m_isCreateCtrl) {
                        tmpIsEnabled = CtrlInstance.IsEnabled;
                    }

                    return tmpIsEnabled;
                }
                set
                {
                    if (true == m_isCreateCtrl) {
                        CtrlInstance.IsEnabled = value;
                    }
                }
            }

            /// <summary>
            /// double.MinValue before creation; afterwards the element's laid-out size.
            /// </summary>
            public double actualWidth
            {
                get
                {
                    double actWidth = double.MinValue;
                    if (true == m_isCreateCtrl) {
                        actWidth = CtrlInstance.ActualWidth;
                    }

                    return actWidth;
                }
            }

            public double actualHeight
            {
                get
                {
                    double actHeight = double.MinValue;
                    if (true == m_isCreateCtrl) {
                        actHeight = CtrlInstance.ActualHeight;
                    }

                    return actHeight;
                }
            }

            /// <summary>
            /// The translate's current value, animated or not, which is where the control is drawn.
            /// </summary>
            public Point actualPosition
            {
                get
                {
                    Point actPos = new Point();
                    if (true == m_isCreateCtrl) {
                        actPos = m_moveCtrlWk.actualPosition;
                    }

                    return actPos;
                }
            }

            public Point FirstPos
            {
                get
                {
                    return m_firstPos;
                }
                set
                {
                    m_firstPos = value;
                }
            }

            public Point GoalPos
            {
                get
                {
                    return m_goalPos;
                }
                set
                {
                    m_goalPos = value;
                }
            }
            #endregion Public Properties

            #region Public Methods
            /// <summary>
            /// Animated moves go through the control's storyboard, instant ones set the translate
            /// directly; both do nothing before creation.
            /// </summary>
            public void MovePosition(Point toPoint, bool isAnimation)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                if (true == isAnimation) {
                    m_moveCtrlWk.BeginMoveAnimation(toPoint);
                }
                else {
                    m_moveCtrlWk.SetPoint(toPoint);
                }
            }

            /// <summary>
            /// With a remove storyboard and animation, the callback runs when the storyboard
            /// completes. Otherwise the control is hidden and the callback runs at once.
            /// </summary>
            public void RemoveAction(EventHandler removeCompleted, bool isAnimation)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_removeCompleted = removeCompleted;

                // The storyboard runs on this control's element; _removeAction_Completed is
                // already subscribed to its completion.
                if (null != m_removeSb) {
                    if (true == isAnimation) {
                        m_removeSb.Begin(CtrlInstance);
                        return;
                    }
                }

                visibility = Visibility.Hidden;
                _removeAction_Completed(null, null);
            }
            #endregion Public Methods

            #region Protevted Methods
            /// <summary>
            /// The element needs a TransformGroup whose fourth child is a TranslateTransform.
            /// Canvas Top and Left stay 0, and all placement is done by the transform.
            /// </summary>
            protected internal void CreateCtrl(Canvas parentCanvas, FrameworkElement frameWkElement, Storyboard moveSb)
            {
                if (true == m_isCreateCtrl) {
                    return;
                }

                m_parentCanvas = parentCanvas;
                m_frameWkElement = frameWkElement;
                // Same transform layout rule as for the virtual canvas in the controller's
                // constructor.
                TranslateTransform translateTf = (CtrlInstance.RenderTransform as TransformGroup).Children[3] as TranslateTransform;
                if (null == translateTf) {
                    ThrowException.Throw(string.Empty);
                }
                m_moveCtrlWk = new MoveCtrlWk(CtrlInstance, translateTf);
                m_moveCtrlWk.SetMoveStoryboard(moveSb, null);

                // Added hidden, so it stays invisible until activation places it.
                m_frameWkElement.Visibility = Visibility.Hidden;
                m_parentCanvas.Children.Add(CtrlInstance);
                Canvas.SetTop(CtrlInstance, 0);
                Canvas.SetLeft(CtrlInstance, 0);
                m_isCreateCtrl = true;
            }

            /// <summary>
            /// Removes the element from the canvas and drops the mover; does nothing if never
            /// created.
            /// </summary>
            protected internal void DestroyCtrl()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_moveCtrlWk.Dispose();
                m_moveCtrlWk = null;
                m_parentCanvas.Children.Remove(CtrlInstance);
                m_parentCanvas = null;
                m_frameWkElement = null;
                m_isCreateCtrl = false;
            }

            /// <summary>
            /// 要素が破棄される時にしかReset処理をしない
            /// 削除する時にReset処理をすると削除予約中に移動を開始して、削除するとすぐ死んでしまい
            /// 消えてしまうので
            /// </summary>
            protected internal void Reset()
            {
                // Marks the control as unassigned and hides it. The transform isn't touched, so
                // the control stays where it was until the next activation moves it.
                Index = int.MinValue;
                FirstPos = new Point(0, 0);
                GoalPos = new Point(0, 0);
                visibility = Visibility.Hidden;
            }

            /// <summary>
            /// Sets the element's layout width; used by the drag rectangle.
            /// </summary>
            protected internal void SetCtrlWidth(double width)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                CtrlInstance.Width = width;
            }

            protected internal void SetCtrlHeight(double height)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                CtrlInstance.Height = height;
            }


            /// <summary>
            /// removeSbはMoveSbが終了した後で動かさなければ意味がない
            /// </summary>
            /// <param name="storyboard"></param>
            protected internal void SetRemoveAnimation(Storyboard storyboard)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                if (null == storyboard) {
                    return;
                }

                // The completion handler forwards to whatever callback RemoveAction stored.
                m_removeSb = storyboard;
                m_removeSb.Completed += new EventHandler(_removeAction_Completed);
            }
            #endregion Protevted Methods

            #region Private Methods
            private void _MoveAnimation_Completed()
            {
                return;
            }

            /// <summary>
            /// Ignored after Dispose, so a late storyboard completion doesn't call back into a dead
            /// owner.
            /// </summary>
            private void _removeAction_Completed(object sender, EventArgs e)
            {
                if (true == m_isDispose) {
                    return;
                }

                if (null != m_removeCompleted) {
                    m_removeCompleted(this, null);
                }
            }
            #endregion Private Methods

        }

        #region CommonPartition
        /// <summary>
        /// Header controls add a text and a width that follows the viewport.
        /// </summary>
        private interface IViewPartitionWk : IViewObjectWk
        {
            void SetText(string text);
            void SetWidth(double width);
        }

        /// <summary>
        /// Header control: a PartitionLabel whose text is the group name and whose width follows
        /// the viewport. It has no events and no remove animation.
        /// </summary>
        private class CommonPartitionWk : ViewObjectWk, IViewPartitionWk, IViewObjectWk, IDisposable
        {
            #region Private Members
            private bool m_isGCDispose = false;
            private bool m_isDispose = false;
            private PartitionLabel m_commonPartitionCtrl = null;
            private TextBlock m_textBlock = null;
            private bool m_isCreateCtrl = false;
            #endregion Private Members

            #region Constructors
            public CommonPartitionWk()
                : base(ViewObjType.CommonPartition)
            {
            }
            #endregion Constructors

            #region Destructor
            /// <summary>
            /// From the finalizer only the flag is set, so the WPF cleanup in Dispose is skipped:
            /// WPF elements may only be touched on their own thread.
            /// </summary>
            ~CommonPartitionWk()
            {
                m_isGCDispose = true;
                Dispose();
            }
            #endregion Destructor

            #region IDisposable
            /// <summary>
            /// For an explicit Dispose, the text is cleared, the element hidden and removed from
            /// the canvas.
            /// </summary>
            public void Dispose()
            {
                if (true == m_isDispose) {
                    return;
                }

                m_isDispose = true;

                // Skipped when called from the finalizer; see the destructor.
                if (!m_isGCDispose) {
                    Reset();
                    DestroyCtrl();
                }

                GC.SuppressFinalize(this);
            }
            #endregion IDisposable

            #region Public Methods
            /// <summary>
            /// Its own flag guards a second call; the base overload does the canvas and transform
            /// work.
            /// </summary>
            public void CreateCtrl(Canvas parentCanvas)
            {
                if (true == m_isCreateCtrl) {
                    return;
                }

                m_commonPartitionCtrl = new PartitionLabel();
                m_textBlock = m_commonPartitionCtrl.v_PartitionDateLabel;
                Storyboard sb = m_commonPartitionCtrl.FindResource("movePartitionLabel_Storyboard") as Storyboard;
                CreateCtrl(parentCanvas, m_commonPartitionCtrl, sb);
                m_isCreateCtrl = true;
            }

            public void DestroyCtrl()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_commonPartitionCtrl = null;
                base.DestroyCtrl();
                m_isCreateCtrl = false;
            }

            /// <summary>
            /// Clears the text before the base reset. Calls through the interface reach this Reset,
            /// which hides the base one.
            /// </summary>
            public void Reset()
            {
                SetText(string.Empty);
                base.Reset();
            }

            public void SetText(string text)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_textBlock.Text = text;
            }

            public void SetWidth(double width)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_commonPartitionCtrl.Width = width;
            }
            #endregion Public Methods
        }
        #endregion CommonPartition

        #region CommonThumb
        /// <summary>
        /// Thumb controls add image, info text, selected state, rotation, icons and the adjust
        /// size.
        /// </summary>
        private interface IViewThumbWk : IViewObjectWk
        {
            bool IsImage { get; }
            bool IsSelected { get; }
            Rect ThumbRect { get; } // 取得したら値が動的に変更しているかもしれない
            bool IsRightForm { get; } // 正常であればプロパティ名はIsChangedForm

            void SetThumbSize(Size size);
            void SetThumbImage(BitmapImage bmpImg);
            void SetThumbInfoText(string thmInfoText1, string thmInfoText2);
            void SetSelect(bool isSelect, bool isAnimation);
            void ShowInfoText(bool isVisibility);
            void RotateAngle2Right();
            void RotateAngle2Left();
            void RotateAngle(double toAngle);
            void SetThumbIcon(bool isDpof, bool isProtect, bool isSoundMemo, bool isUntrans, bool Stitch, bool IsShow_Cannot, ThumbDataWk.ObjectType objType);
            void SetEnabledSpecialMenu(bool isEnabled);
            void GetThumbAdjustSize(out Size size);
            void SetThumbAdjustSize(Size size);
        }

        /// <summary>
        /// Thumb for the main image grid. It wraps an OrganizeImagesThumbnail, forwards its mouse
        /// and context-menu events as ThumbEvent with its current Index, and has a remove
        /// storyboard.
        /// </summary>
        private class CommonThumbWk : ViewObjectWk, IViewThumbWk, IViewObjectWk, IDisposable
        {
            #region Private Members
            private bool m_isGCDispose = false;
            private bool m_isDispose = false;
            private OrganizeImagesThumbnail m_thmCtrl = null;
            private ThumbnailPane m_thmPane = null;
            private ThumbnailDetailPane m_detailPane = null;
            private bool m_isCreateCtrl = false;
            private bool m_isImage = false;
            private bool m_isSelected = false;
            #endregion Private Members

            #region Events
            public event ThumbEventHandler ThumbEvent;
            #endregion Events

            #region Constructors
            public CommonThumbWk()
                : base(ViewObjType.CommonThumbnail)
            {
            }
            #endregion Constructors

            #region Destructor
            ~CommonThumbWk()
            {
                m_isGCDispose = true;
                Dispose();
            }
            #endregion Destructor

            #region IDisposable
            public void Dispose()
            {
                if (true == m_isDispose) {
                    return;
                }

                m_isDispose = true;

                if (!m_isGCDispose) {
                    Reset();
                    DestroyCtrl();
                }

                GC.SuppressFinalize(this);
            }
            #endregion IDisposable

            #region Public Properties
            public bool IsImage
            {
                get
                {
                    return m_isImage;
                }
            }

            public bool IsSelected
            {
                get
                {
                    return m_isSelected;
                }
            }

            /// <summary>
            /// The image pane's margin offset and laid-out size inside the control.
            /// </summary>
            public Rect ThumbRect
            {
                get
                {
                    Rect thmRect = new Rect();
                    if (false == m_isCreateCtrl) {
                        return thmRect;
                    }

                    Thickness thmMargin = m_thmPane.Margin;
                    thmRect.X = thmMargin.Left;
                    thmRect.Y = m_thmPane.Margin.Top;
                    thmRect.Width = m_thmPane.ActualWidth;
                    thmRect.Height = m_thmPane.ActualHeight;

                    return thmRect;
                }
            }

            /// <summary>
            /// True when the control's shape matches its mode: square without the detail pane, or,
            /// with it, width equal to height minus the pane and its margins. Example: width 160,
            /// pane 30, margins 5 and 5: the height must be 200.
            /// </summary>
            public bool IsRightForm
            {
                get
                {
                    bool tmpIsRightForm = true;
                    // A collapsed detail pane takes no height, so the control must be square.
                    if (Visibility.Collapsed == m_detailPane.Visibility) {
                        if (m_thmCtrl.ActualWidth != m_thmCtrl.ActualHeight) {
                            tmpIsRightForm = false;
                        }
                    }
                    else {
                        if (m_thmCtrl.ActualWidth != (m_thmCtrl.ActualHeight - m_detailPane.ActualHeight - m_detailPane.Margin.Top - m_detailPane.Margin.Bottom)) {
                            tmpIsRightForm = false;
                        }
                    }
                    return tmpIsRightForm;
                }
            }
            #endregion Public Properties

            #region Event Handlers
            /// <summary>
            /// Index is read at event time, so a recycled control reports the item it shows now.
            /// </summary>
            private void _MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.MouseLeftButtonDown, this, e);
            }

            private void _MouseRightButtonDown(object sender, MouseButtonEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.MouseRightButtonDown, this, e);
            }

            /// <summary>
            /// Only a double click with the left button pressed is forwarded.
            /// </summary>
            private void _MouseDoubleClick(object sender, MouseButtonEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // Double clicks from other buttons are dropped here.
                if (MouseButtonState.Pressed != e.LeftButton) {
                    return;
                }
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.MouseDoubleClick, this, e);
            }

            private void _ShowPreview_MenuClick(object sender, RoutedEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.ShowPreview_MenuClick, this, e);
            }

            private void _FullScreen_MenuClick(object sender, RoutedEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.FullScreen_MenuClick, this, e);
            }

            private void _RightRotation_MenuClick(object sender, RoutedEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.RightRotation_MenuClick, this, e);
            }

            private void _LeftRotation_MenuClick(object sender, RoutedEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.LeftRotation_MenuClick, this, e);
            }

            private void _Protect_MenuClick(object sender, RoutedEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.Protect_MenuClick, this, e);
            }

            private void _Delete_MenuClick(object sender, RoutedEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.Delete_MenuClick, this, e);
            }

            private void _GetInfo_MenuClick(object sender, RoutedEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.GetInfo_MenuClick, this, e);
            }
            #endregion Event Handlers

            #region Public Methods
            /// <summary>
            /// Builds the control once, hooks its mouse and menu events, then hands it to the base
            /// with its move storyboard.
            /// </summary>
            public void CreateCtrl(Canvas parentCanvas)
            {
                if (true == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl = new OrganizeImagesThumbnail();
                m_thmPane = m_thmCtrl.v_ThumbnailPane;
                m_detailPane = m_thmCtrl.v_DetailPane;
                // These events carry the control's current Index, so one handler serves every item
                // the control shows over time.
                m_thmCtrl.MouseLeftButtonDown += new MouseButtonEventHandler(_MouseLeftButtonDown);
                m_thmCtrl.MouseRightButtonDown += new MouseButtonEventHandler(_MouseRightButtonDown);
                m_thmCtrl.MouseDoubleClick += new MouseButtonEventHandler(_MouseDoubleClick);
                m_thmCtrl.ShowPreviewContextMenu.Click += new RoutedEventHandler(_ShowPreview_MenuClick);
                m_thmCtrl.FullScreenContextMenu.Click += new RoutedEventHandler(_FullScreen_MenuClick);
                m_thmCtrl.RightRotationContextMenu.Click += new RoutedEventHandler(_RightRotation_MenuClick);
                m_thmCtrl.LeftRotationContextMenu.Click += new RoutedEventHandler(_LeftRotation_MenuClick);
                m_thmCtrl.ProtectContextMenu.Click += new RoutedEventHandler(_Protect_MenuClick);
                m_thmCtrl.DeleteContextMenu.Click += new RoutedEventHandler(_Delete_MenuClick);
                m_thmCtrl.GetInfoContextMenu.Click += new RoutedEventHandler(_GetInfo_MenuClick);
                Storyboard sb = m_thmCtrl.FindResource("v1100_movePositionThumbnail_Storyboard") as Storyboard;
                CreateCtrl(parentCanvas, m_thmCtrl, sb);

                // SetRemoveAnimation needs the control created first, so it comes after the base
                // CreateCtrl.
                Storyboard removeSb = m_thmCtrl.FindResource("v1100_deleteThumbnail_Storyboard") as Storyboard;
                SetRemoveAnimation(removeSb);
                m_isCreateCtrl = true;
            }

            /// <summary>
            /// The image source is cleared before the element is dropped.
            /// </summary>
            public void DestroyCtrl()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                // Also clears IsImage.
                SetThumbImage(null);

                m_thmPane = null;
                m_thmCtrl = null;
                m_detailPane = null;
                base.DestroyCtrl();
                m_isCreateCtrl = false;
            }

            /// <summary>
            /// 表示枠サイズの変更
            /// </summary>
            /// <param name="size"></param>
            public void SetThumbSize(Size size)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                // Portrait or square frames show the height-adjust rectangle and landscape frames
                // the width-adjust one; the scale then follows width and height.
                if (size.Height >= size.Width) {
                    m_thmCtrl.v_ThumbnailPane.v_ThumbnailImageWidthAdjustRectangle.Visibility = Visibility.Collapsed;
                    m_thmCtrl.v_ThumbnailPane.v_ThumbnailImageHeightAdjustRectangle.Visibility = Visibility.Visible;
                }
                else {
                    m_thmCtrl.v_ThumbnailPane.v_ThumbnailImageWidthAdjustRectangle.Visibility = Visibility.Visible;
                    m_thmCtrl.v_ThumbnailPane.v_ThumbnailImageHeightAdjustRectangle.Visibility = Visibility.Collapsed;
                }
                // The control rescales its image area to the requested frame.
                m_thmCtrl.SetThumbnailImageScale(size.Width, size.Height);
            }

            /// <summary>
            /// 画像の貼り付け
            /// </summary>
            /// <param name="bmpImg"></param>
            public void SetThumbImage(BitmapImage bmpImg)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                // IsImage tracks whether a source is set; _SetThumbData4CB uses it to load an
                // image only once.
                if (null == bmpImg) {
                    m_isImage = false;
                }
                else {
                    m_isImage = true;
                }
                m_thmPane.v_ThumbnailImage.Source = bmpImg;
            }

            /// <summary>
            /// サムネール領域に表示するテキスト
            /// </summary>
            /// <param name="thmInfoText1"></param>
            /// <param name="thmInfoText2"></param>
            public void SetThumbInfoText(string thmInfoText1, string thmInfoText2)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_detailPane.v_PhotographDateLabel.Text = thmInfoText1;
                m_detailPane.v_FileNameLabel.Text = thmInfoText2;
            }

            public void RotateAngle2Right()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl.RotateRightThumbnail();
            }

            public void RotateAngle2Left()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl.RotateLeftThumbnail();
            }

            public void RotateAngle(double toAngle)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl.RotateThumbnail(toAngle);
            }

            /// <summary>
            /// Each flag shows or hides its icon. Then all type icons are hidden and at most one is
            /// shown for objType; other types, Non included, leave all five hidden.
            /// </summary>
            public void SetThumbIcon(bool isDpof, bool isProtect, bool isSoundMemo, bool isUntrans, bool Stitch, bool IsShow_Cannot, ThumbDataWk.ObjectType objType)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                if (true == isDpof) {
                    m_thmPane.v_DPOFThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_DPOFThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == isProtect) {
                    m_thmPane.v_ProtectThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_ProtectThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == isSoundMemo) {
                    m_thmPane.v_MusicThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_MusicThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == isUntrans) {
                    m_thmPane.v_UntransferImageThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_UntransferImageThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == Stitch) {
                    m_thmPane.v_StitchThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_StitchThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == IsShow_Cannot) {
                    m_thmPane.v_CannotImageThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {

                    m_thmPane.v_CannotImageThumbnailIcon.Visibility = Visibility.Hidden;
                }

                // All type icons are cleared first, so a recycled control never keeps the previous
                // item's type icon.
                m_thmPane.v_MovieThumbnailIcon.Visibility = Visibility.Hidden;
                m_thmPane.v_RAWThumbnailIcon.Visibility = Visibility.Hidden;
                m_thmPane.v_RAWJPEGThumbnailIcon.Visibility = Visibility.Hidden;
                m_thmPane.v_HighspeedThumbnailIcon.Visibility = Visibility.Hidden;
                m_thmPane.v_MovieDigestThumbnailIcon.Visibility = Visibility.Hidden; ;

                // Only one type icon can be visible at a time.
                switch (objType) {
                    case ThumbDataWk.ObjectType.Movie:
                        m_thmPane.v_MovieThumbnailIcon.Visibility = Visibility.Visible;
                        break;

                    case ThumbDataWk.ObjectType.Raw:
                        m_thmPane.v_RAWThumbnailIcon.Visibility = Visibility.Visible;
                        break;

                    case ThumbDataWk.ObjectType.RawJpg:
                        m_thmPane.v_RAWJPEGThumbnailIcon.Visibility = Visibility.Visible;
                        break;

                    case ThumbDataWk.ObjectType.HighSpeedMovie:
                        m_thmPane.v_HighspeedThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case ThumbDataWk.ObjectType.MovieDigest:
                        m_thmPane.v_MovieDigestThumbnailIcon.Visibility = Visibility.Visible;
                        break;

                    // Types without an icon return with all five hidden.
                    default:
                        return;
                }
            }

            /// <summary>
            /// サムネールの選択状態の変更
            /// </summary>
            public void SetSelect(bool isSelect, bool isAnimation)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                // Stores the state that _SetSelectState compares against.
                m_isSelected = isSelect;
                m_thmCtrl.ShowThumbnailSelect(isSelect, isAnimation);
            }

            /// <summary>
            /// サムネール下領域の表示
            /// </summary>
            public void ShowInfoText(bool isVisibility)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }
                
                // DETAIL shows the info text below the image; NORMAL hides it.
                if (true == isVisibility) {
                    m_thmCtrl.ChangeThumbnailView(OrganizeImagesThumbnail.MODE.DETAIL, false);
                }
                else {
                    m_thmCtrl.ChangeThumbnailView(OrganizeImagesThumbnail.MODE.NORMAL, false);
                }
            }

            /// <summary>
            /// Affects only the preview, full-screen and info items; rotation, protect and delete
            /// stay as they are.
            /// </summary>
            public void SetEnabledSpecialMenu(bool isEnabled)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl.ShowPreviewContextMenu.IsEnabled = isEnabled;
                m_thmCtrl.FullScreenContextMenu.IsEnabled = isEnabled;
                m_thmCtrl.GetInfoContextMenu.IsEnabled = isEnabled;
            }

            /// <summary>
            /// Clears image and text so a recycled control can't show the previous item's picture.
            /// </summary>
            public void Reset()
            {
                SetThumbImage(null);
                SetThumbInfoText(string.Empty, string.Empty);
                base.Reset();
            }

            /// <summary>
            /// Reads the control's adjust size; the controller reads it from the master thumb after
            /// each resize.
            /// </summary>
            public void GetThumbAdjustSize(out Size size)
            {
                m_thmCtrl.GetThumbAdjustSize(out size);
            }

            public void SetThumbAdjustSize(Size size)
            {
                m_thmCtrl.SetThumbAdjustSize(size);
            }
            #endregion Public Methods
        }
        #endregion CommonThumb

        /// <summary>
        /// One group: display name and item count. Its height is the header plus the rows, rounded
        /// up, and it is cached after the first call. One object therefore serves one layout, which
        /// is how PartitionViewStateWk's copies use it.
        /// </summary>
        private class ViewPartitionGroupWk : IDisposable
        {
            #region Private Members
            private bool m_isDispose = false;
            private string m_partitionName = null;
            private int m_itemCount = 0;
            /// <summary>
            /// double.MinValue means not yet computed; set by the first successful GetHeight.
            /// </summary>
            private double m_totalHeight = double.MinValue;
            #endregion Private Members

            #region Constructors
            public ViewPartitionGroupWk(string partitionName, int itemCount)
            {
                m_partitionName = partitionName;
                m_itemCount = itemCount;
            }
            #endregion Constructors

            #region Destructor
            ~ViewPartitionGroupWk()
            {
                Dispose();
            }
            #endregion Destructor

            #region IDisposable
            public void Dispose()
            {
                if (true == m_isDispose) {
                    return;
                }

                m_isDispose = true;

                GC.SuppressFinalize(this);
            }
            #endregion IDisposable

            #region Public Properties
            public string PartitionName
            {
                get
                {
                    return m_partitionName;
                }
            }

            public int ItemCount
            {
                get
                {
                    return m_itemCount;
                }
            }
            #endregion Public Properties

            #region Public Methods
            /// <summary>
            /// Example: 5 items in 4 columns with header 40 and cells 150 gives 40 + 2·150 = 340. A
            /// zero cell height or column count gives 0 and leaves the cache empty; a group with 0
            /// items is just its header.
            /// </summary>
            public void GetHeight(double partitionHeight, double thmObjHeight, int columnCount, out double height)
            {
                height = 0;
                // Once cached, the arguments are ignored, so the value reflects the first call's
                // column count.
                if (double.MinValue != m_totalHeight) {
                    height = m_totalHeight;
                    return;
                }
                // Invalid sizes give 0 without caching, so a later call with valid sizes still
                // computes.
                if (0 >= thmObjHeight || 0 >= columnCount) {
                    return;
                }

                // Every group starts with its header.
                height = height + partitionHeight;
                int thmCnt = ItemCount;
                if (0 < thmCnt) {
                    int rowCnt = thmCnt / columnCount;
                    if (0 != thmCnt % columnCount) {
                        rowCnt++;
                    }
                    height = height + rowCnt * thmObjHeight;
                }

                // 計算したら計算結果を保持しておく。
                m_totalHeight = height;
            }

            public void AddItemCount(int count)
            {
                m_itemCount = m_itemCount + count;

            }

            /// <summary>
            /// Lowers the count, but never below 0.
            /// </summary>
            public void RemoveItemCount(int count)
            {
                m_itemCount = m_itemCount - count;

                // Removing more items than the group has leaves it at 0.
                if (0 > m_itemCount) {
                    m_itemCount = 0;
                }
            }
            #endregion Public Methods
        }

        #region CameraToPCThumb
        /// <summary>
        /// Thumb for the camera-to-PC view, around a CameraToPCThumbnail. It behaves like
        /// CommonThumbWk but has no remove storyboard and no protect or delete menu events, and any
        /// double click is forwarded, not only a left one.
        /// </summary>
        private class CameraToPCThumbWk : ViewObjectWk, IViewThumbWk, IViewObjectWk, IDisposable
        {
            #region Private Members
            private bool m_isGCDispose = false;
            private bool m_isDispose = false;
            private CameraToPCThumbnail m_thmCtrl = null;
            private ThumbnailPane m_thmPane = null;
            private ThumbnailDetailPane m_detailPane = null;
            private bool m_isCreateCtrl = false;
            private bool m_isImage = false;
            private bool m_isSelected = false;
            #endregion Private Members

            #region Events
            public event ThumbEventHandler ThumbEvent;
            #endregion Events

            #region Constructors
            public CameraToPCThumbWk()
                : base(ViewObjType.CameraToPCThumbnail)
            {
            }
            #endregion Constructors

            #region Destructor
            ~CameraToPCThumbWk()
            {
                m_isGCDispose = true;
                Dispose();
            }
            #endregion Destructor

            #region IDisposable
            public void Dispose()
            {
                if (true == m_isDispose) {
                    return;
                }

                m_isDispose = true;

                if (!m_isGCDispose) {
                    Reset();
                    DestroyCtrl();
                }

                GC.SuppressFinalize(this);
            }
            #endregion IDisposable

            #region Public Properties
            public bool IsImage
            {
                get
                {
                    return m_isImage;
                }
            }

            public bool IsSelected
            {
                get
                {
                    return m_isSelected;
                }
            }

            public Rect ThumbRect
            {
                get
                {
                    Rect thmRect = new Rect();
                    if (false == m_isCreateCtrl) {
                        return thmRect;
                    }

                    Thickness thmMargin = m_thmPane.Margin;
                    thmRect.X = thmMargin.Left;
                    thmRect.Y = m_thmPane.Margin.Top;
                    thmRect.Width = m_thmPane.ActualWidth;
                    thmRect.Height = m_thmPane.ActualHeight;

                    return thmRect;
                }
            }

            /// <summary>
            /// Same shape rule as CommonThumbWk: square without the detail pane, otherwise width
            /// equal to height minus the pane and its margins.
            /// </summary>
            public bool IsRightForm
            {
                get
                {
                    bool tmpIsRightForm = true;
                    if (Visibility.Collapsed == m_detailPane.Visibility) {
                        if (m_thmCtrl.ActualWidth != m_thmCtrl.ActualHeight) {
                            tmpIsRightForm = false;
                        }
                    }
                    else {
                        if (m_thmCtrl.ActualWidth != (m_thmCtrl.ActualHeight - m_detailPane.ActualHeight - m_detailPane.Margin.Top - m_detailPane.Margin.Bottom)) {
                            tmpIsRightForm = false;
                        }
                    }
                    return tmpIsRightForm;
                }
            }
            #endregion Public Properties

            #region Event Handlers
            private void _MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.MouseLeftButtonDown, this, e);
            }

            private void _MouseRightButtonDown(object sender, MouseButtonEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.MouseRightButtonDown, this, e);
            }

            /// <summary>
            /// Unlike CommonThumbWk, this forwards double clicks without checking the left button.
            /// </summary>
            private void _MouseDoubleClick(object sender, MouseButtonEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.MouseDoubleClick, this, e);
            }

            private void _ShowPreview_MenuClick(object sender, RoutedEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.ShowPreview_MenuClick, this, e);
            }

            private void _FullScreen_MenuClick(object sender, RoutedEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.FullScreen_MenuClick, this, e);
            }

            private void _RightRotation_MenuClick(object sender, RoutedEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.RightRotation_MenuClick, this, e);
            }

            private void _LeftRotation_MenuClick(object sender, RoutedEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.LeftRotation_MenuClick, this, e);
            }

            private void _GetInfo_MenuClick(object sender, RoutedEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.GetInfo_MenuClick, this, e);
            }
            #endregion Event Handlers

            #region Public Methods
            /// <summary>
            /// Same setup as CommonThumbWk with its own storyboard; no remove animation is
            /// attached.
            /// </summary>
            public void CreateCtrl(Canvas parentCanvas)
            {
                if (true == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl = new CameraToPCThumbnail();
                m_thmPane = m_thmCtrl.v_ThumbnailPane;
                m_detailPane = m_thmCtrl.v_DetailPane;
                m_thmCtrl.MouseLeftButtonDown += new MouseButtonEventHandler(_MouseLeftButtonDown);
                m_thmCtrl.MouseRightButtonDown += new MouseButtonEventHandler(_MouseRightButtonDown);
                m_thmCtrl.MouseDoubleClick += new MouseButtonEventHandler(_MouseDoubleClick);
                m_thmCtrl.ShowPreviewContextMenu.Click += new RoutedEventHandler(_ShowPreview_MenuClick);
                m_thmCtrl.FullScreenContextMenu.Click += new RoutedEventHandler(_FullScreen_MenuClick);
                m_thmCtrl.RightRotationContextMenu.Click += new RoutedEventHandler(_RightRotation_MenuClick);
                m_thmCtrl.LeftRotationContextMenu.Click += new RoutedEventHandler(_LeftRotation_MenuClick);
                m_thmCtrl.GetInfoContextMenu.Click += new RoutedEventHandler(_GetInfo_MenuClick);
                Storyboard sb = m_thmCtrl.FindResource("v2110_movePositionThumbnail_Storyboard") as Storyboard;
                CreateCtrl(parentCanvas, m_thmCtrl, sb);

                m_isCreateCtrl = true;
            }

            public void DestroyCtrl()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                SetThumbImage(null);

                m_thmPane = null;
                m_thmCtrl = null;
                m_detailPane = null;
                base.DestroyCtrl();
                m_isCreateCtrl = false;
            }

            /// <summary>
            /// 表示枠サイズの変更
            /// </summary>
            /// <param name="size"></param>
            public void SetThumbSize(Size size)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                if (size.Height >= size.Width) {
                    m_thmCtrl.v_ThumbnailPane.v_ThumbnailImageWidthAdjustRectangle.Visibility = Visibility.Collapsed;
                    m_thmCtrl.v_ThumbnailPane.v_ThumbnailImageHeightAdjustRectangle.Visibility = Visibility.Visible;
                }
                else {
                    m_thmCtrl.v_ThumbnailPane.v_ThumbnailImageWidthAdjustRectangle.Visibility = Visibility.Visible;
                    m_thmCtrl.v_ThumbnailPane.v_ThumbnailImageHeightAdjustRectangle.Visibility = Visibility.Collapsed;
                }
                m_thmCtrl.SetThumbnailImageScale(size.Width, size.Height);
            }

            /// <summary>
            /// 画像の貼り付け
            /// </summary>
            /// <param name="bmpImg"></param>
            public void SetThumbImage(BitmapImage bmpImg)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                if (null == bmpImg) {
                    m_isImage = false;
                }
                else {
                    m_isImage = true;
                }
                m_thmPane.v_ThumbnailImage.Source = bmpImg;
            }

            /// <summary>
            /// サムネール領域に表示するテキスト
            /// </summary>
            /// <param name="thmInfoText1"></param>
            /// <param name="thmInfoText2"></param>
            public void SetThumbInfoText(string thmInfoText1, string thmInfoText2)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_detailPane.v_PhotographDateLabel.Text = thmInfoText1;
                m_detailPane.v_FileNameLabel.Text = thmInfoText2;
            }

            public void RotateAngle2Right()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl.RotateRightThumbnail();
            }

            public void RotateAngle2Left()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl.RotateLeftThumbnail();
            }

            public void RotateAngle(double toAngle)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl.RotateThumbnail(toAngle);
            }

            public void SetThumbIcon(bool isDpof, bool isProtect, bool isSoundMemo, bool isUntrans, bool Stitch, bool IsShow_Cannot, ThumbDataWk.ObjectType objType)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                if (true == isDpof) {
                    m_thmPane.v_DPOFThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_DPOFThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == isProtect) {
                    m_thmPane.v_ProtectThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_ProtectThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == isSoundMemo) {
                    m_thmPane.v_MusicThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_MusicThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == isUntrans) {
                    m_thmPane.v_UntransferImageThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_UntransferImageThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == Stitch) {
                    m_thmPane.v_StitchThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_StitchThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == IsShow_Cannot) {
                    m_thmPane.v_CannotImageThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_CannotImageThumbnailIcon.Visibility = Visibility.Hidden;
                }

                m_thmPane.v_MovieThumbnailIcon.Visibility = Visibility.Hidden;
                m_thmPane.v_RAWThumbnailIcon.Visibility = Visibility.Hidden;
                m_thmPane.v_RAWJPEGThumbnailIcon.Visibility = Visibility.Hidden;
                m_thmPane.v_HighspeedThumbnailIcon.Visibility = Visibility.Hidden;
                m_thmPane.v_MovieDigestThumbnailIcon.Visibility = Visibility.Hidden; ;

                switch (objType) {
                    case ThumbDataWk.ObjectType.Movie:
                        m_thmPane.v_MovieThumbnailIcon.Visibility = Visibility.Visible;
                        break;

                    case ThumbDataWk.ObjectType.Raw:
                        m_thmPane.v_RAWThumbnailIcon.Visibility = Visibility.Visible;
                        break;

                    case ThumbDataWk.ObjectType.RawJpg:
                        m_thmPane.v_RAWJPEGThumbnailIcon.Visibility = Visibility.Visible;
                        break;

                    case ThumbDataWk.ObjectType.HighSpeedMovie:
                        m_thmPane.v_HighspeedThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case ThumbDataWk.ObjectType.MovieDigest:
                        m_thmPane.v_MovieDigestThumbnailIcon.Visibility = Visibility.Visible;
                        break;

                    default:
                        return;
                }
            }

            /// <summary>
            /// サムネールの選択状態の変更
            /// </summary>
            public void SetSelect(bool isSelect, bool isAnimation)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_isSelected = isSelect;
                m_thmCtrl.ShowThumbnailSelect(isSelect, isAnimation);
            }

            /// <summary>
            /// サムネール下領域の表示
            /// </summary>
            public void ShowInfoText(bool isVisibility)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                if (true == isVisibility) {
                    m_thmCtrl.ChangeThumbnailView(CameraToPCThumbnail.MODE.DETAIL, false);
                }
                else {
                    m_thmCtrl.ChangeThumbnailView(CameraToPCThumbnail.MODE.NORMAL, false);
                }
            }

            public void SetEnabledSpecialMenu(bool isEnabled)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl.ShowPreviewContextMenu.IsEnabled = isEnabled;
                m_thmCtrl.FullScreenContextMenu.IsEnabled = isEnabled;
                m_thmCtrl.GetInfoContextMenu.IsEnabled = isEnabled;
            }

            public void Reset()
            {
                SetThumbImage(null);
                SetThumbInfoText(string.Empty, string.Empty);
                base.Reset();
            }

            public void GetThumbAdjustSize(out Size size)
            {
                m_thmCtrl.GetThumbAdjustSize(out size);
            }

            public void SetThumbAdjustSize(Size size)
            {
                m_thmCtrl.SetThumbAdjustSize(size);
            }
            #endregion Public Methods
        }
        #endregion CameraToPCThumb

        #region PrintThumb
        /// <summary>
        /// Thumb for the print view, around a PrintThumbnail. Only mouse events are forwarded,
        /// IsRightForm is always true so its stock is never discarded for shape, and the info
        /// setting switches between both panes and the print count only.
        /// </summary>
        private class PrintThumbWk : ViewObjectWk, IViewThumbWk, IViewObjectWk, IDisposable
        {
            #region Private Members
            private bool m_isGCDispose = false;
            private bool m_isDispose = false;
            private PrintThumbnail m_thmCtrl = null;
            private ThumbnailPane m_thmPane = null;
            private ThumbnailDetailPane m_detailPane = null;
            private PrintCountPane m_printCounter = null;
            private bool m_isCreateCtrl = false;
            private bool m_isImage = false;
            private bool m_isSelected = false;
            #endregion Private Members

            #region Events
            public event ThumbEventHandler ThumbEvent;
            #endregion Events

            #region Constructors
            public PrintThumbWk()
                : base(ViewObjType.PrintThumbnail)
            {
            }
            #endregion Constructors

            #region Destructor
            ~PrintThumbWk()
            {
                m_isGCDispose = true;
                Dispose();
            }
            #endregion Destructor

            #region IDisposable
            public void Dispose()
            {
                if (true == m_isDispose) {
                    return;
                }

                m_isDispose = true;

                if (!m_isGCDispose) {
                    Reset();
                    DestroyCtrl();
                }

                GC.SuppressFinalize(this);
            }
            #endregion IDisposable

            #region Event Handlers
            private void _MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.MouseLeftButtonDown, this, e);
            }

            private void _MouseRightButtonDown(object sender, MouseButtonEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.MouseRightButtonDown, this, e);
            }

            private void _MouseDoubleClick(object sender, MouseButtonEventArgs e)
            {
                // イベントハンドラがnullの場合は何もしない
                if (null == ThumbEvent) return;
                // 本体に投げる
                ThumbEvent(Index, ThumbEventType.MouseDoubleClick, this, e);
            }
            #endregion Event Handlers

            #region Public Properties
            public bool IsImage
            {
                get
                {
                    return m_isImage;
                }
            }

            public bool IsSelected
            {
                get
                {
                    return m_isSelected;
                }
            }

            public Rect ThumbRect
            {
                get
                {
                    Rect thmRect = new Rect();
                    if (false == m_isCreateCtrl) {
                        return thmRect;
                    }

                    Thickness thmMargin = m_thmPane.Margin;
                    thmRect.X = thmMargin.Left;
                    thmRect.Y = m_thmPane.Margin.Top;
                    thmRect.Width = m_thmPane.ActualWidth;
                    thmRect.Height = m_thmPane.ActualHeight;

                    return thmRect;
                }
            }

            /// <summary>
            /// Always true, so _GetViewObjWk reuses any stock print thumb.
            /// </summary>
            public bool IsRightForm
            {
                get
                {
                    bool tmpIsRightForm = true;
                    return tmpIsRightForm;
                }
            }
            #endregion Public Properties

            #region Public Methods
            /// <summary>
            /// Hooks only the mouse events; this control has no context menu items.
            /// </summary>
            public void CreateCtrl(Canvas parentCanvas)
            {
                if (true == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl = new PrintThumbnail();
                m_thmPane = m_thmCtrl.v_ThumbnailPane;
                m_detailPane = m_thmCtrl.v_DetailPane;
                m_printCounter = m_thmCtrl.v_PrintCountPane;
                m_thmCtrl.MouseLeftButtonDown += new MouseButtonEventHandler(_MouseLeftButtonDown);
                m_thmCtrl.MouseRightButtonDown += new MouseButtonEventHandler(_MouseRightButtonDown);
                m_thmCtrl.MouseDoubleClick += new MouseButtonEventHandler(_MouseDoubleClick);

                Storyboard sb = m_thmCtrl.FindResource("v3100_movePositionThumbnail_Storyboard") as Storyboard;
                CreateCtrl(parentCanvas, m_thmCtrl, sb);
                m_isCreateCtrl = true;
            }

            public void DestroyCtrl()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                SetThumbImage(null);

                m_thmPane = null;
                m_thmCtrl = null;
                m_detailPane = null;
                m_printCounter = null;
                base.DestroyCtrl();
                m_isCreateCtrl = false;
            }

            /// <summary>
            /// Sets only the scale; print thumbs have no adjust rectangles.
            /// </summary>
            public void SetThumbSize(Size size)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }
                m_thmCtrl.SetThumbnailImageScale(size.Width, size.Height);
            }

            public void SetThumbImage(BitmapImage bmpImg)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                if (null == bmpImg) {
                    m_isImage = false;
                }
                else {
                    m_isImage = true;
                }
                m_thmPane.v_ThumbnailImage.Source = bmpImg;
            }

            public void SetThumbInfoText(string thmInfoText1, string thmInfoText2)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_detailPane.v_PhotographDateLabel.Text = thmInfoText1;
                m_detailPane.v_FileNameLabel.Text = thmInfoText2;
            }

            public void RotateAngle2Right()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl.RotateRightThumbnail();
            }

            public void RotateAngle2Left()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl.RotateLeftThumbnail();
            }

            public void RotateAngle(double toAngle)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_thmCtrl.RotateThumbnail(toAngle);
            }

            public void SetThumbIcon(bool isDpof, bool isProtect, bool isSoundMemo, bool isUntrans, bool Stitch, bool IsShow_Cannot, ThumbDataWk.ObjectType objType)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                if (true == isDpof) {
                    m_thmPane.v_DPOFThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_DPOFThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == isProtect) {
                    m_thmPane.v_ProtectThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_ProtectThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == isSoundMemo) {
                    m_thmPane.v_MusicThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_MusicThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == isUntrans) {
                    m_thmPane.v_UntransferImageThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_UntransferImageThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == Stitch) {
                    m_thmPane.v_StitchThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {
                    m_thmPane.v_StitchThumbnailIcon.Visibility = Visibility.Hidden;
                }

                if (true == IsShow_Cannot) {
                    m_thmPane.v_CannotImageThumbnailIcon.Visibility = Visibility.Visible;
                }
                else {

                    m_thmPane.v_CannotImageThumbnailIcon.Visibility = Visibility.Hidden;
                }

                m_thmPane.v_MovieThumbnailIcon.Visibility = Visibility.Hidden;
                m_thmPane.v_RAWThumbnailIcon.Visibility = Visibility.Hidden;
                m_thmPane.v_RAWJPEGThumbnailIcon.Visibility = Visibility.Hidden;
                m_thmPane.v_HighspeedThumbnailIcon.Visibility = Visibility.Hidden;
                m_thmPane.v_MovieDigestThumbnailIcon.Visibility = Visibility.Hidden; ;

                switch (objType) {
                    case ThumbDataWk.ObjectType.Movie:
                        m_thmPane.v_MovieThumbnailIcon.Visibility = Visibility.Visible;
                        break;

                    case ThumbDataWk.ObjectType.Raw:
                        m_thmPane.v_RAWThumbnailIcon.Visibility = Visibility.Visible;
                        break;

                    case ThumbDataWk.ObjectType.RawJpg:
                        m_thmPane.v_RAWJPEGThumbnailIcon.Visibility = Visibility.Visible;
                        break;

                    case ThumbDataWk.ObjectType.HighSpeedMovie:
                        m_thmPane.v_HighspeedThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case ThumbDataWk.ObjectType.MovieDigest:
                        m_thmPane.v_MovieDigestThumbnailIcon.Visibility = Visibility.Visible;
                        break;

                    default:
                        return;
                }
            }

            /// <summary>
            /// サムネールの選択状態の変更
            /// </summary>
            public void SetSelect(bool isSelect, bool isAnimation)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_isSelected = isSelect;
                m_thmCtrl.ShowThumbnailSelect(isSelect, isAnimation);
            }

            /// <summary>
            /// サムネール下領域の表示
            /// </summary>
            public void ShowInfoText(bool isVisibility)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                // BOTH shows the info text together with the print count; PRINTCOUNT shows the
                // count alone.
                if (true == isVisibility) {
                    m_thmCtrl.ChangeThumbnailView(PrintThumbnail.MODE.BOTH, false);
                }
                else {
                    m_thmCtrl.ChangeThumbnailView(PrintThumbnail.MODE.PRINTCOUNT, false);
                }
            }

            public void SetEnabledSpecialMenu(bool isEnabled)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                // 印刷ウィンドウは特殊メニュー無し
            }

            public void Reset()
            {
                SetThumbImage(null);
                SetThumbInfoText(string.Empty, string.Empty);
                base.Reset();
            }

            public void GetThumbAdjustSize(out Size size)
            {
                m_thmCtrl.GetThumbAdjustSize(out size);
            }

            public void SetThumbAdjustSize(Size size)
            {
                m_thmCtrl.SetThumbAdjustSize(size);
            }
            #endregion Public Methods
        }
        #endregion PrintThumb

        #region SelectRect
        /// <summary>
        /// Drag rectangle on the virtual canvas, drawn above the thumbs (z-index 1). Its origin is
        /// the press point; width and height grow toward the pointer, and the origin moves when the
        /// pointer crosses to the left of or above it.
        /// </summary>
        private class SelectRectWk : ViewObjectWk, IDisposable
        {
            #region Private Members
            private bool m_isGCDispose = false;
            private bool m_isDispose = false;
            private PluralSelectRectangle m_selectRect = null;
            private bool m_isCreateCtrl = false;
            /// <summary>
            /// The controller reads this to tell a drag in progress from plain pointer movement.
            /// </summary>
            private bool m_isDrag = false;
            private Point m_startPos = new Point();
            #endregion Private Members

            #region Constructors
            public SelectRectWk()
                : base(ViewObjType.OtherCtrl)
            {
            }
            #endregion Constructors

            #region Destructor
            ~SelectRectWk()
            {
                m_isGCDispose = true;
                Dispose();
            }
            #endregion Destructor

            #region IDisposable
            public void Dispose()
            {
                if (true == m_isDispose) {
                    return;
                }

                m_isDispose = true;

                if (!m_isGCDispose) {
                    Reset();
                    DestroyCtrl();
                }

                GC.SuppressFinalize(this);
            }
            #endregion IDisposable

            #region Public Properties
            /// <summary>
            /// Position from the translate transform, size from the element's Width and Height,
            /// both in virtual-canvas coordinates.
            /// </summary>
            public Rect SelectRect
            {
                get
                {
                    Rect selectRect = new Rect();
                    if (false == m_isCreateCtrl) {
                        return selectRect;
                    }

                    Point pos = actualPosition;
                    selectRect.X = pos.X;
                    selectRect.Y = actualPosition.Y;
                    selectRect.Width = CtrlInstance.Width;
                    selectRect.Height = CtrlInstance.Height;

                    return selectRect;
                }
            }

            public bool IsDrag
            {
                get
                {
                    return m_isDrag;
                }
            }
            #endregion Public Properties

            #region Public Methods
            /// <summary>
            /// Created once per controller and reused for every drag.
            /// </summary>
            public void CreateCtrl(Canvas parentCanvas)
            {
                if (true == m_isCreateCtrl) {
                    return;
                }

                m_selectRect = new PluralSelectRectangle();
                // A z-index of 1 draws it above thumbs, which keep the default of 0.
                Panel.SetZIndex(m_selectRect, 1);
                CreateCtrl(parentCanvas, m_selectRect, null);
                m_isCreateCtrl = true;
            }

            public void DestroyCtrl()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                m_selectRect = null;

                base.DestroyCtrl();
                m_isCreateCtrl = false;
            }

            // ドラッグ開始
            public void DragStart(Point dragPos)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                // A second start during a drag is ignored.
                if (true == m_isDrag) {
                    return;
                }

                // Placed at the press point with zero size before it is shown.
                MovePosition(dragPos, false);
                visibility = Visibility.Visible;
                m_startPos = dragPos;
                m_isDrag = true;
            }

            // ドラッグ中
            public void DragMove(Point movePos)
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                if (false == m_isDrag) {
                    return;
                }

                // Example: start (300, 200), pointer (120, 260): width 180, height 60, origin
                // (120, 200).
                Point toPos = m_startPos;
                double width = 0.0d;
                double height = 0.0d;
                // Dragging right or down keeps the press point as the origin.
                if (m_startPos.X <= movePos.X) {
                    width = movePos.X - m_startPos.X;
                }
                else {
                    width = Math.Abs(movePos.X - m_startPos.X);
                    toPos.X = movePos.X;
                }

                if (m_startPos.Y <= movePos.Y) {
                    height = movePos.Y - m_startPos.Y;
                }
                else {
                    height = Math.Abs(movePos.Y - m_startPos.Y);
                    toPos.Y = movePos.Y;
                }

                // 開始位置が変わるなら開始位置を変更する
                if (m_startPos != toPos) {
                    MovePosition(toPos, false);
                }

                // Width and height are always non-negative distances from the press point.
                SetCtrlWidth(width);
                SetCtrlHeight(height);
            }

            // ドラッグ終了
            public void DragEnd()
            {
                if (false == m_isCreateCtrl) {
                    return;
                }

                // An end without a start is ignored.
                if (false == m_isDrag) {
                    return;
                }

                // Zero size and hidden again, ready for the next press.
                Reset();
                m_isDrag = false;
            }

            public void Reset()
            {
                // Clears the size before the base reset hides it.
                SetCtrlWidth(0);
                SetCtrlHeight(0);
                base.Reset();
            }
            #endregion Public Methods
        }
        #endregion SelectRect

        /// <summary>
        /// Called when a MoveCtrlWk animation completes.
        /// </summary>
        private delegate void AnimationCompCBR();

        /// <summary>
        /// Moves an element through one TranslateTransform, either at once or by retargeting the
        /// first key frame of an X and/or Y animation in a storyboard. Completion copies the end
        /// value into the transform and notifies the owner.
        /// </summary>
        private class MoveCtrlWk : IDisposable
        {
            #region Private Members
            private bool m_isDispose = false;
            private FrameworkElement m_frameWkElement = null;
            private TranslateTransform m_translateTf = null;
            private Storyboard m_storyboard = null;
            private DoubleKeyFrame m_dKeyFrame_X = null;
            private DoubleKeyFrame m_dKeyFrame_Y = null;
            private Timeline m_compTimeLine = null;
            private AnimationCompCBR m_moveAnimationCompCB = null;
            /// <summary>
            /// True from Begin until completion; SetPoint and SkipToFill only act on the storyboard
            /// while it is set.
            /// </summary>
            private bool m_isDoAnimation = false;
            #endregion Private Members

            #region Constructors
            public MoveCtrlWk(FrameworkElement frameWkElement, TranslateTransform translateTf)
            {
                m_frameWkElement = frameWkElement;
                m_translateTf = translateTf;
            }
            #endregion Constructors

            #region Destructor
            ~MoveCtrlWk()
            {
                Dispose();
            }
            #endregion Destructor

            #region IDisposable
            public void Dispose()
            {
                if (true == m_isDispose) {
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
            #endregion IDisposable

            #region Public Properties
            public Point actualPosition
            {
                get
                {
                    return new Point(m_translateTf.X, m_translateTf.Y);
                }
            }
            #endregion Public Properties

            #region Public Methods
            /// <summary>
            /// Accepts a storyboard once. It finds the child animations whose target property path
            /// parameters, concatenated as strings, equal the two literals below, takes the first
            /// key frame of each, and subscribes to the Completed of the last one found. If neither
            /// is found, nothing is stored and every move becomes instant.
            /// </summary>
            public void SetMoveStoryboard(Storyboard storyboard, AnimationCompCBR animationCompCBR)
            {
                if (null == storyboard) {
                    return;
                }

                if (null != m_storyboard) {
                    return;
                }

                DoubleKeyFrame dKeyFrame_X = null;
                DoubleKeyFrame dKeyFrame_Y = null;
                Timeline compTimeLine = null;

                // Stops early once both key frames are found.
                for (int childCount = 0; childCount < storyboard.Children.Count; childCount++) {
                    // The target property of each child is compared by its path parameters only.
                    PropertyPath pPath = Storyboard.GetTargetProperty(storyboard.Children[childCount]);
                    string sPath = "";
                    for (int pathCount = 0; pathCount < pPath.PathParameters.Count; pathCount++) {
                        sPath = sPath + pPath.PathParameters[pathCount].ToString();
                    }

                    // Children without key frames are skipped, so the search continues.
                    if ("RenderTransformChildrenX" == sPath) {
                        if (0 == (storyboard.Children[childCount] as DoubleAnimationUsingKeyFrames).KeyFrames.Count) {
                            continue;
                        }
                        dKeyFrame_X = (storyboard.Children[childCount] as DoubleAnimationUsingKeyFrames).KeyFrames[0];
                        compTimeLine = storyboard.Children[childCount];
                    }
                    else if ("RenderTransformChildrenY" == sPath) {
                        if (0 == (storyboard.Children[childCount] as DoubleAnimationUsingKeyFrames).KeyFrames.Count) {
                            continue;
                        }
                        dKeyFrame_Y = (storyboard.Children[childCount] as DoubleAnimationUsingKeyFrames).KeyFrames[0];
                        compTimeLine = storyboard.Children[childCount];
                    }

                    // Both found: the rest of the children are not looked at.
                    if (null != dKeyFrame_X && null != dKeyFrame_Y) {
                        break;
                    }
                }

                // One axis is enough; the other simply isn't animated.
                if (null != dKeyFrame_X || null != dKeyFrame_Y) {
                    // Holds the final value after the storyboard ends, so the element doesn't snap
                    // back before Completed copies that value into the transform.
                    storyboard.FillBehavior = FillBehavior.HoldEnd;
                    m_storyboard = storyboard;
                    m_moveAnimationCompCB = animationCompCBR;
                    m_dKeyFrame_X = dKeyFrame_X;
                    m_dKeyFrame_Y = dKeyFrame_Y;
                    m_compTimeLine = compTimeLine;
                    // Only this child's completion is watched; the storyboard as a whole is not.
                    m_compTimeLine.Completed += new EventHandler(_MoveAnimation_Completed);
                }
            }

            /// <summary>
            /// Stops a running storyboard first, because an active animation overrides the local X
            /// and Y set here.
            /// </summary>
            public void SetPoint(Point point)
            {
                // The storyboard is stopped only while one of our animations is running.
                if (null != m_storyboard && true == m_isDoAnimation) {
                    m_storyboard.Stop(m_frameWkElement);
                }

                if (null == m_translateTf) {
                    return;
                }

                m_translateTf.X = point.X;
                m_translateTf.Y = point.Y;
            }

            /// <summary>
            /// With no storyboard the move is instant. Otherwise any running animation is stopped,
            /// the key frames retargeted, and the storyboard started as controllable (true), which
            /// Stop and SkipToFill on the element require.
            /// </summary>
            public void BeginMoveAnimation(Point toPoint)
            {
                if (null == m_storyboard) {
                    SetPoint(toPoint);
                    return;
                }

                // Stopping first lets the retargeted key frames start a clean run.
                if (true == m_isDoAnimation) {
                    m_storyboard.Stop(m_frameWkElement);
                }

                if (null != m_dKeyFrame_X) {
                    m_dKeyFrame_X.Value = toPoint.X;
                }

                if (null != m_dKeyFrame_Y) {
                    m_dKeyFrame_Y.Value = toPoint.Y;
                }

                // The element is the storyboard's target, so one storyboard instance can move
                // different elements.
                m_storyboard.Begin(m_frameWkElement, true);
                m_isDoAnimation = true;
            }

            /// <summary>
            /// Jumps a running animation to its end value; does nothing if none is running.
            /// </summary>
            public void SkipToFill()
            {
                if (null == m_storyboard) {
                    return;
                }

                if (true == m_isDoAnimation) {
                    m_storyboard.SkipToFill(m_frameWkElement);
                }
            }
            #endregion Public Methods

            #region Private Methods
            /// <summary>
            /// Copies the held end position into the transform's local values, marks the animation
            /// done and tells the owner.
            /// </summary>
            private void _MoveAnimation_Completed(object sender, EventArgs e)
            {
                if (true == m_isDispose) {
                    return;
                }

                // actualPosition is read before SetPoint stops the storyboard, so the held end
                // value survives as the local value.
                SetPoint(actualPosition);
                m_isDoAnimation = false;
                if (null != m_moveAnimationCompCB) {
                    m_moveAnimationCompCB();
                }
            }
            #endregion Private Methods
        }
        #endregion Private Classes
    }
}
