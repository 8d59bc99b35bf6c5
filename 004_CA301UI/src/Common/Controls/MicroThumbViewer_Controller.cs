/*
 * Drives a one-row, horizontally scrolling strip of thumbnails drawn on a canvas inside a
 * PreviewThumbnailListBox. Only the thumbnail controls that fall within the visible range are
 * created, and they are recycled through a pool. Scroll-bar, size, wheel, click and key events
 * each rebuild an immutable MicroViewStateWk snapshot (thumb count, view rectangle, cell size). A
 * maintenance routine then moves thumb objects between an active list and a dead list, sets their
 * start and goal positions and moves them. The whole canvas slides through a TranslateTransform
 * driven by MoveCtrlWk, and a thumbnail's image, angle and size come from caller-registered
 * callbacks when it first appears. Callers set the count and the thumbnail size and then call
 * InvalidateView before anything is drawn; focus changes are reported through ThumbEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Input;

namespace CA301UI.Common.Controls
{
    public class MicroThumbViewer_Controller : IDisposable
    {
        #region Private Constants
        /// <summary>
        /// Divisor for the scroll bar's SmallChange: a 300-pixel page gives an arrow-click step of
        /// 30 pixels.
        /// </summary>
        private readonly double M_SMALL_SCROLL = 10;

        /// <summary>
        /// Cap, in view widths, on the span that _GetRectByScrollRange returns; with a value of 1
        /// that span always equals the target view rectangle.
        /// </summary>
        private readonly int M_SCROLLCUT = 1;
        #endregion

        #region Private Member
        #region Member - Default
        private bool m_isDispose = false;
        #endregion

        #region Member - WKParts
        /// <summary>
        /// Wrapped control; the canvases and scroll bar below are taken from it in the constructor.
        /// </summary>
        private PreviewThumbnailListBox m_microThumbViewer = null;
        /// <summary>
        /// Canvas whose rendered size defines the width and height of the visible area.
        /// </summary>
        private Canvas m_activeViewCtrl = null;
        /// <summary>
        /// Canvas that holds every thumbnail control and is slid sideways as a whole to scroll.
        /// </summary>
        private Canvas m_virtualViewCtrl = null;
        /// <summary>
        /// Its Value is the left edge of the visible area, in canvas pixels.
        /// </summary>
        private ScrollBar m_scrollBarCtrl = null;

        /// <summary>
        /// Creates, pools and positions the thumbnail objects on the virtual canvas.
        /// </summary>
        private ViewObjectManager m_viewObjectManager = null;
        #endregion

        #region Member - Information Value
        /// <summary>
        /// Visible area in canvas coordinates: X follows the scroll bar value, Size follows the
        /// active canvas size.
        /// </summary>
        private Rect m_viewRect = new Rect(0.0, 0.0, 0.0, 0.0);

        /// <summary>
        /// Layout snapshots for the current state and for the state before the last rebuild; both
        /// are null while layout can't be computed.
        /// </summary>
        private MicroViewStateWk m_viewStateWk = null;
        private MicroViewStateWk m_oldViewStateWk = null;

        /// <summary>
        /// Full strip width; Double.MinValue until the first successful size change or thumb-size
        /// change computes it.
        /// </summary>
        private double m_totalViewWidth = Double.MinValue;
        /// <summary>
        /// Caller callback that returns a thumbnail's image and angle for an index.
        /// </summary>
        private MicroThumbDataCBR m_microThmDataCBR = null;
        /// <summary>
        /// Caller callback that returns a thumbnail's display size for an index; when absent,
        /// ThumbSize is used for all.
        /// </summary>
        private MicroThumbSizeCBR m_microThmSizeCBR = null;
        /// <summary>
        /// Hidden thumbnail built by SetThumbSize; its measured size becomes the grid's cell size.
        /// </summary>
        private MicroThumbWk m_masterThmObj = null;
        /// <summary>
        /// Measured size of the master thumbnail; its width is the distance between neighbouring
        /// thumbnails.
        /// </summary>
        private Size m_thmObjSize = new Size(0.0, 0.0);
        /// <summary>
        /// Adjust size read from the master and copied to every thumbnail when sizes are applied.
        /// </summary>
        private Size m_masterThumbAdjustSize = new Size(0.0,0.0);
        /// <summary>
        /// Kept in a field so the same handler instance is attached to each master control.
        /// </summary>
        private SizeChangedEventHandler m_masterSizeChangedEvent = null;

        /// <summary>
        /// Number of thumbnails; Int32.MinValue until SetThumbCount, and any value of 0 or less
        /// makes every snapshot non-calculable.
        /// </summary>
        private int m_totalThmCount = Int32.MinValue;
        /// <summary>
        /// Backing value of IsAnimation.
        /// </summary>
        private bool m_isMasterAnimation = true;
        /// <summary>
        /// Requested thumbnail size; the size callback may override it per index.
        /// </summary>
        private Size m_thmSize = new Size(0.0, 0.0);
        #endregion

        #region Member - Operation Data
        /// <summary>
        /// Thumb objects for the indexes in the visible range, kept sorted by Index with no gaps.
        /// </summary>
        private List<MicroThumbWk> m_activeThmList = new List<MicroThumbWk>();
        /// <summary>
        /// Objects that left the visible range, sorted by Index; they stay drawn until
        /// CleanViewObjList stocks the ones outside the view, and can be reclaimed by index.
        /// </summary>
        private List<MicroThumbWk> m_deadThmList = new List<MicroThumbWk>();

        /// <summary>
        /// Moves the virtual canvas, animated or at once.
        /// </summary>
        private MoveCtrlWk m_viewMoveCtrlWk = null;
        /// <summary>
        /// True while a canvas scroll animation started by _MaintenanceViewByScrollChanged is
        /// running.
        /// </summary>
        private bool m_isDoScroll = false;

        /// <summary>
        /// Set when the scroll bar moves during a running scroll animation, so the completion
        /// handler re-runs the scroll maintenance.
        /// </summary>
        private bool m_isSkipScroll = false;
        /// <summary>
        /// Suppresses scroll maintenance while InvalidateView zeroes the scroll bar.
        /// </summary>
        private bool m_isInternalScroll = false;

        /// <summary>
        /// Focused index, Int32.MinValue when none; the FocusIndex getter clears it once it reaches
        /// the thumb count.
        /// </summary>
        private int m_focusIndex = Int32.MinValue;
        /// <summary>
        /// Indexes drawn as selected; the click and key handlers keep it as just the focused index.
        /// </summary>
        private List<Int32> m_selectIndexList = new List<Int32>();
        #endregion

        #region Member - Function ClassADL
        #endregion
        #endregion


        #region Constructor/Destructor
        /// <summary>
        /// Creates its own PreviewThumbnailListBox to wrap.
        /// </summary>
        public MicroThumbViewer_Controller()
            : this(null)
        {
        }

        /// <summary>
        /// Takes the canvases and scroll bar from the given control, or from a new one when null,
        /// and subscribes to their events. The virtual canvas must carry a TransformGroup render
        /// transform whose fourth child is a TranslateTransform, plus a _moveSb storyboard
        /// resource.
        /// </summary>
        public MicroThumbViewer_Controller(PreviewThumbnailListBox microThumbViewer)
        {
            if (microThumbViewer == null)
            {// コントロールインスタンスの生成
                m_microThumbViewer = new PreviewThumbnailListBox();
            }
            else
            {// コントロールインスタンスのラッピング
                m_microThumbViewer = microThumbViewer;
            }
            m_activeViewCtrl = m_microThumbViewer.v_MiniThumbnailListPane;
            m_virtualViewCtrl = m_microThumbViewer._viewVirtualCanvas;
            m_scrollBarCtrl = m_microThumbViewer.v_PreviewThumbnailScrollBar;

            m_scrollBarCtrl.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_scroll_ValueChanged);
            m_scrollBarCtrl.MouseWheel += new System.Windows.Input.MouseWheelEventHandler(_scrollBar_MouseWheel);
            m_activeViewCtrl.SizeChanged += new SizeChangedEventHandler(_viewCtrl_SizeChanged);
            m_activeViewCtrl.MouseWheel += new System.Windows.Input.MouseWheelEventHandler(_viewCtrl_MouseWheel);
            m_microThumbViewer.Loaded += new RoutedEventHandler(_view_Loaded);
            m_microThumbViewer.KeyDown += new System.Windows.Input.KeyEventHandler(_view_KeyDown);
            // Stored once so _SetMasterThmObj can attach the same delegate to each master control.
            m_masterSizeChangedEvent = new SizeChangedEventHandler(_masterThmObj_SizeChanged);
            m_viewObjectManager = new ViewObjectManager(m_virtualViewCtrl);

            // Children[3] is the transform that MoveCtrlWk writes to when scrolling the canvas;
            // any other type there is passed to ThrowException.Throw.
            TranslateTransform translateTf = ((TransformGroup)m_virtualViewCtrl.RenderTransform).Children[3] as TranslateTransform;
            if (translateTf == null)
            {
                ThrowException.Throw(String.Empty);
            }

            Storyboard moveSb = m_virtualViewCtrl.FindResource("_moveSb") as Storyboard;
            m_viewMoveCtrlWk = new MoveCtrlWk(m_virtualViewCtrl, translateTf);
            // _virtualView_MoveAnimation_Completed runs after each canvas move animation ends.
            m_viewMoveCtrlWk.SetMoveStoryboard(moveSb, _virtualView_MoveAnimation_Completed);

            // Clicks on any pooled thumbnail reach _ThumbEvent through the manager.
            m_viewObjectManager.ThumbEvent += new MicroThumbEventHandler(_ThumbEvent);
        }

        ~MicroThumbViewer_Controller()
        {
            this.Dispose();
        }

        /// <summary>
        /// Sets the disposed flag, detaches the handlers on the viewer and suppresses finalization;
        /// repeated calls return at once.
        /// </summary>
        public void Dispose()
        {
            if (m_isDispose)
            {
                return;
            }
            m_isDispose = true;
            // Handlers on the viewer and its parts are detached only on the UI thread.
            if (m_microThumbViewer != null && m_microThumbViewer.CheckAccess())
            {
                m_scrollBarCtrl.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(_scroll_ValueChanged);
                m_scrollBarCtrl.MouseWheel -= new System.Windows.Input.MouseWheelEventHandler(_scrollBar_MouseWheel);
                m_activeViewCtrl.SizeChanged -= new SizeChangedEventHandler(_viewCtrl_SizeChanged);
                m_activeViewCtrl.MouseWheel -= new System.Windows.Input.MouseWheelEventHandler(_viewCtrl_MouseWheel);
                m_microThumbViewer.Loaded -= new RoutedEventHandler(_view_Loaded);
                m_microThumbViewer.KeyDown -= new System.Windows.Input.KeyEventHandler(_view_KeyDown);
                if (m_masterThmObj != null)
                {
                    m_masterThmObj.CtrlInstance.SizeChanged -= m_masterSizeChangedEvent;
                }
            }
            GC.SuppressFinalize(this);
        }
        #endregion
        #region Private Event
        private void _view_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// スクロールバーがScroll操作された際の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _scroll_ValueChanged(object sender, RoutedEventArgs e)
        {
            // X is updated before any early return, so the visible rectangle follows the scroll
            // bar even during an internal reset.
            m_viewRect.X = ((ScrollBar)e.Source).Value;
            // InvalidateView raises this flag while it zeroes the scroll bar and lays the view out
            // itself afterwards.
            if (m_isInternalScroll == true)
            {
                return;
            }
            // Rotates snapshots: the current state becomes m_oldViewStateWk and a new one is built
            // from the updated rectangle; both end null when nothing can be laid out.
            _MaintenanceViewStateWk(ref m_viewStateWk, ref m_oldViewStateWk);
            if (m_viewStateWk == null)
            {
                return;
            }
            // A scroll animation is already running: jump it to its end, and let its completion
            // handler redo the maintenance for the newest position instead of starting a second
            // animation on top of it.
            if (m_isDoScroll == true)
            {
                m_viewMoveCtrlWk.SkipToFill();
                m_isSkipScroll = true;
                return;
            }

            _MaintenanceViewByScrollChanged();
        }

        /// <summary>
        /// ビューコントロールの表示サイズが変更になった際の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _viewCtrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The canvas size becomes the visible area's size; X stays with the scroll bar.
            m_viewRect.Size = e.NewSize;

            Boolean isSkip = false;
            // First sizing: the strip width is computed from a throwaway snapshot. A width of 0
            // means the snapshot is not calculable (no count, zero view or zero cell size), so the
            // layout is skipped and the width is tried again on the next size change.
            if (m_totalViewWidth == Double.MinValue)
            {
                MicroViewStateWk viewStateWk = null;
                _GetMicroViewStateWk(out viewStateWk);

                double totalWidth = 0.0;
                viewStateWk.GetTotalWidth(out totalWidth);

                viewStateWk.Dispose();
                viewStateWk = null;
                if (totalWidth == 0.0)
                {
                    isSkip = true;
                }
                else
                {
                    m_totalViewWidth = totalWidth;
                }
            }

            if (isSkip == false)
            {
                _MaintenanceViewStateWk(ref m_viewStateWk, ref m_oldViewStateWk);
                if (m_viewStateWk != null)
                {
                    // Any width change, alone or together with height, updates the scroll range
                    // and the visible set; a height-only change leaves them as they are.
                    if (e.WidthChanged == true || e.HeightChanged == false)
                    {
                        if (e.WidthChanged == true)
                        {
                            _UpdateScrollBar(Double.MinValue, m_viewStateWk.ViewRect.Width, m_totalViewWidth);
                            _MaintenanceViewByWidthChanged();
                        }
                    }
                }
            }

            // Stocks dead objects now outside the view; a null snapshot makes this a no-op.
            m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList);
        }

        /// <summary>
        /// サムネイル表示サイズが変更になった際の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _masterThmObj_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The master's measured size becomes the cell size, so layout can only be computed
            // after the master control has been measured.
            m_thmObjSize.Width = m_masterThmObj.actualWidth;
            m_thmObjSize.Height = m_masterThmObj.actualHeight;

            Size tempSize;
            m_masterThmObj.GetThumbAdjustSize(out tempSize);
            m_masterThumbAdjustSize.Width = tempSize.Width;
            m_masterThumbAdjustSize.Height = tempSize.Height;

            // Rebuilding keeps the pre-change snapshot as m_oldViewStateWk, which
            // _MaintenanceViewByThmSizeChanged uses as the start of the resize movement.
            _MaintenanceViewStateWk(ref m_viewStateWk, ref m_oldViewStateWk);
            if (m_viewStateWk != null)
            {
                // Total width depends on the cell width, so it is recomputed here; for example, 25
                // thumbnails in 120-pixel cells give 3000.
                m_viewStateWk.GetTotalWidth(out m_totalViewWidth);
                _UpdateScrollBar(Double.MinValue, m_viewStateWk.ViewRect.Width, m_totalViewWidth);
                _MaintenanceViewByThmSizeChanged();
            }
            m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList);
        }

        private void _viewCtrl_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // The wheel over the thumbnails scrolls exactly as it does over the scroll bar.
            _scrollBar_MouseWheel(sender, e);
        }

        /// <summary>
        /// スクロールバー上でマウスホイールが削られた際の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _scrollBar_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Delta is subtracted, so rolling the wheel forward (positive Delta, 120 per notch on
            // a standard mouse) moves the view 120 pixels left; the scroll bar clamps the result
            // to its range and raises ValueChanged.
            m_scrollBarCtrl.Value = m_scrollBarCtrl.Value - e.Delta;
        }

        #region Thumbnail Control Event
        /// <summary>
        /// Handles events forwarded from pooled thumbnails through ViewObjectManager.
        /// </summary>
        private void _ThumbEvent(Int32 index, MicroThumbEventType eventType, Object sender, EventArgs e)
        {
            MouseEventArgs mouseEvent = e as MouseEventArgs;
            if (mouseEvent != null)
            {
                // Marks mouse events handled so the click stops at the thumbnail.
                mouseEvent.Handled = true;
            }

            // Only a left-button press changes focus; every other thumbnail event ends here.
            if (MicroThumbEventType.MouseLeftButtonDown != eventType)
            {
                return;
            }

            Boolean isChanged = false;
            // A click on a new index makes it the only selected index.
            if (this.FocusIndex != index)
            {
                isChanged           = true;
                m_focusIndex        = index;
                m_selectIndexList.Clear();
                m_selectIndexList.Add(this.FocusIndex);
            }
            // Runs even when the focus is unchanged, so the clicked thumbnail is scrolled fully
            // into view.
            _MaintenanceViewByThmSelectChanged();

            if (ThumbEvent == null)
            {
                return;
            }

            // Subscribers hear about clicks only as FocusChanged, and only when the index actually
            // changed.
            if (isChanged == true)
            {
                ThumbEvent.Invoke(this.FocusIndex, MicroThumbEventType.FocusChanged, sender, e);
            }
        }
        #endregion
        #endregion
        #region Private Event
        private void _view_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Arrow keys and Tab are marked handled so the list box's own navigation doesn't act
            // on them; all other keys pass through untouched.
            switch (e.Key)
            {
                case System.Windows.Input.Key.Left:
                case System.Windows.Input.Key.Right:
                case System.Windows.Input.Key.Down:
                case System.Windows.Input.Key.Up:
                case System.Windows.Input.Key.Tab:
                    {
                        e.Handled = true;
                        break;
                    }
                default:
                    {
                        return;
                    }
            }

            if (e.Key == Key.Tab)
            {
                // Tab moves keyboard focus to the next element instead of to another thumbnail.
                this.m_microThumbViewer.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                return;
            }

            // There is nothing to move to when the count is zero or not yet set.
            if (TotalThumbCount <= 0)
            {
                return;
            }
            int index = this.FocusIndex;
            // Left and Right step by one and stop at the ends: from focus 0, Left stays at 0, and
            // with 10 thumbnails Right from 9 stays at 9.
            if (e.Key == Key.Left)
            {// 1つ前へ
                index = (index > 0) ? index - 1 : 0;
            }
            else if (e.Key == Key.Right)
            {// 1つ先へ
                index = (index >= 0) ? index + 1 : 0;
                if (index >= TotalThumbCount)
                {
                    index = TotalThumbCount - 1;
                }
            }
            else if (e.Key == Key.Up)
            {// 上のサムネイルへ
                // 最上段の場合
                return;
            }
            else if (e.Key == Key.Down)
            {// 1つ下のサムネイルへ
                // 最下段の場合
                return;
            }

            // The strip is a single row, so Up and Down already returned above; only Left and
            // Right reach here.
            Boolean isChanged = false;
            if (this.FocusIndex != index)
            {
                isChanged = true;
                m_focusIndex = index;
                m_selectIndexList.Clear();
                m_selectIndexList.Add(this.FocusIndex);
            }
            // Brings the new focus into view; setting the scroll bar value there triggers the
            // scroll maintenance.
            _MaintenanceViewByThmSelectChanged();


            if (ThumbEvent == null)
            {
                return;
            }

            if (isChanged == true)
            {
                ThumbEvent.Invoke(this.FocusIndex, MicroThumbEventType.FocusChanged, sender, e);
            }
        }
        #endregion

        #region Public Interface
        #region Get/Set
        /// <summary>
        /// コントロールインスタンス
        /// </summary>
        public FrameworkElement CtrlInstance
        {
            // The control to place in the UI: either the one passed to the constructor or the one
            // created there.
            get { return m_microThumbViewer; }
        }

        /// <summary>
        /// サムネイル総数
        /// </summary>
        public Int32 TotalThumbCount
        {
            // Int32.MinValue until SetThumbCount; changing the count doesn't redraw,
            // InvalidateView does.
            get { return m_totalThmCount; }
        }

        /// <summary>
        /// サムネイル操作イベント
        /// </summary>
        public event MicroThumbEventHandler ThumbEvent;

        /// <summary>
        /// サムネイル操作時にアニメーションさせるかの状態フラグ
        /// </summary>
        public Boolean IsAnimation
        {
            // When false, the canvas and the thumbnails jump to their targets, and selection and
            // position changes skip their animations.
            get { return m_isMasterAnimation; }
            set { m_isMasterAnimation = value; }
        }

        /// <summary>
        /// サムネイルのサイズ
        /// </summary>
        public Size ThumbSize
        {
            get { return m_thmSize; }
        }

        /// <summary>
        /// 現在選択されているサムネイルのインデックスリスト
        /// </summary>
        public List<Int32> SelectIndexList
        {
            // Returns the live list, not a copy, so changes made through it affect which
            // thumbnails are drawn selected at the next selection or activation pass.
            get { return m_selectIndexList; }
        }

        /// <summary>
        /// 現在フォーカスされているサムネイルのインデックス
        /// </summary>
        public Int32 FocusIndex
        {
            get 
            {
                // A focus at or past the count is cleared on read. While the count is unset
                // (Int32.MinValue) every focus value compares as too large, so the result is
                // always Int32.MinValue.
                if (m_focusIndex >= this.TotalThumbCount)
                {
                    m_focusIndex = Int32.MinValue;
                }
                return m_focusIndex; 
            }
        }
        #endregion

        /// <summary>
        /// サムネイルデータ要求コールバックを登録する
        /// </summary>
        /// <param name="microThmDataCBR">サムネイルデータ要求コールバック</param>
        /// <returns>True：成功 False：失敗</returns>
        public Boolean RegisterThumbnailCB(MicroThumbDataCBR microThmDataCBR)
        {
            // Only one data callback at a time: a second registration is refused until
            // UnregisterThumbnailCB.
            if (m_microThmDataCBR != null)
            {
                return false;
            }

            m_microThmDataCBR = microThmDataCBR;

            return true;
        }

        /// <summary>
        /// サムネイルデータ要求コールバックを登録解除する
        /// </summary>
        public void UnregisterThumbnailCB()
        {
            // Without a callback, thumbnails that appear afterwards get no image or angle.
            m_microThmDataCBR = null;
        }

        /// <summary>
        /// サムネイルサイズ要求コールバックを登録する
        /// </summary>
        /// <param name="microThmSizeCBR">サムネイルサイズ要求コールバック</param>
        /// <returns>True：成功 False：失敗</returns>
        public Boolean RegisterThumbSizeCB(MicroThumbSizeCBR microThmSizeCBR)
        {
            // Refused while a size callback is already registered.
            if (m_microThmSizeCBR != null)
            {
                return false;
            }

            m_microThmSizeCBR = microThmSizeCBR;

            return true;
        }

        /// <summary>
        /// サムネイルサイズ要求コールバックを登録解除する
        /// </summary>
        public void UnregisterThumbSizeCB()
        {
            // Without a size callback every thumbnail uses ThumbSize.
            m_microThmSizeCBR = null;
        }

        /// <summary>
        /// サムネイル総数をセットする
        /// </summary>
        /// <param name="thumbCount">サムネイル総数</param>
        public void SetThumbCount(Int32 thumbCount)
        {
            // Only stores the count; InvalidateView rebuilds the strip from it.
            m_totalThmCount = thumbCount;
        }

        /// <summary>
        /// サムネイル総数をクリアする
        /// </summary>
        public void ClearThumbCount()
        {
            // Also drops focus and selection, since their indexes no longer refer to anything.
            m_totalThmCount = Int32.MinValue;
            m_focusIndex = Int32.MinValue;
            m_selectIndexList.Clear();
        }

        /// <summary>
        /// Shrinks the count by the number of indexes given and rebuilds the whole strip without
        /// animation; IsAnimation is restored afterwards. Focus and
        /// selection are reset by InvalidateView, and every visible image is fetched again through
        /// the data callback under the new numbering.
        /// </summary>
        public void RemoveThumb(List<Int32> indexList)
        {
            List<Int32> tempList = new List<Int32>(indexList);
            tempList.Sort();

            m_totalThmCount -= indexList.Count;

            Boolean isAnimation = this.IsAnimation;
            this.IsAnimation = false;
            this.InvalidateView();
            this.IsAnimation = isAnimation;
        }

        private void _removeAction_Completed(object sender, EventArgs e)
        {
            ViewObjectWk viewObjectWk = sender as ViewObjectWk;
            viewObjectWk.Reset();
        }

        /// <summary>
        /// サムネイルのサイズをセットする
        /// </summary>
        /// <param name="thmSize">サムネイルのサイズ</param>
        public void SetThumbSize(Size thmSize)
        {
            m_thmSize = thmSize;

            // The new master is added hidden to the virtual canvas; Hidden, unlike Collapsed,
            // still takes part in layout, so WPF measures it and _masterThmObj_SizeChanged then
            // derives the cell size and lays the strip out.
            _SetMasterThmObj();
            m_masterThmObj.SetThumbSize(m_thmSize);
        }

        /// <summary>
        /// すべてのサムネイルデータを更新する
        /// </summary>
        public void InvalidateView()
        {
            // Returns every thumbnail object to the pool, reset and hidden, so each one is fetched
            // again from the callbacks.
            m_viewObjectManager.DestroyViewObjList(ref m_activeThmList);
            m_viewObjectManager.DestroyViewObjList(ref m_deadThmList);
            // The flag keeps _scroll_ValueChanged from laying out while the range is zeroed; a
            // zero page sets Maximum to 0, which pulls the value, and m_viewRect.X, back to 0.
            m_isInternalScroll = true;
            _UpdateScrollBar(0.0, 0.0, 0.0);
            m_isInternalScroll = false;
            // The canvas jumps back to the origin with no animation. That stops any scroll
            // animation without completion, so its flags are cleared here.
            _MoveVirtualView(0.0, false);
            m_isDoScroll = false;
            m_isSkipScroll = false;

            // Dropping both snapshots makes the next rebuild take the opening path in
            // _MaintenanceViewByThmSizeChanged, where thumbnails start from the left edge.
            if (m_oldViewStateWk != null)
            {
                m_oldViewStateWk.Dispose();
                m_oldViewStateWk = null;
            }
            if (m_viewStateWk != null)
            {
                m_viewStateWk.Dispose();
                m_viewStateWk = null;
            }

            // Index 0 is marked selected while the focus index stays unset.
            m_focusIndex = Int32.MinValue;
            m_selectIndexList.Clear();
            if (this.TotalThumbCount > 0)
            {
                m_selectIndexList.Add(0);
            }
            // Lays out the visible range from scratch with the current count and sizes.
            _InvalidateView();

            if (ThumbEvent == null)
            {
                return;
            }
            // Raises SetFocus on every call, carrying the focus index, which is Int32.MinValue at
            // this point.
            ThumbEvent.Invoke(this.FocusIndex ,MicroThumbEventType.SetFocus, null, null);
        }

        /// <summary>
        /// 選択状態にあるサムネイルを右方向に回転させる
        /// </summary>
        /// <param name="indexList">サムネイルのインデックスリスト</param>
        public void RightRotateBySelected(List<Int32> indexList)
        {
            // Turns every held thumbnail object whose index is in the list 90 degrees to the
            // right; thumbnails not held right now get their angle from the data callback when
            // they next appear.
            _RotateActiveThumb(indexList, true);
        }

        /// <summary>
        /// 選択状態にあるサムネイルを左方向に回転させる
        /// </summary>
        /// <param name="indexList">サムネイルのインデックスリスト</param>
        public void LeftRotateBySelected(List<Int32> indexList)
        {
            // Same as RightRotateBySelected, but 90 degrees to the left.
            _RotateActiveThumb(indexList, false);
        }

        /// <summary>
        /// 選択インデックスを変更する
        /// </summary>
        /// <param name="index">設定インデックス</param>
        public void SetSelectIndex(Int32 index)
        {
            m_focusIndex = index;
            m_selectIndexList.Clear();

            // An index below 0, or at or past the count, clears focus and selection, shows the
            // cleared selection and returns without scrolling or raising an event.
            if (index < 0)
            {
                m_focusIndex = Int32.MinValue;
                _UpdateViewObjList4Select(ref m_activeThmList, false);
                _UpdateViewObjList4Select(ref m_deadThmList, false);
                return;
            }
            else if (index >= this.TotalThumbCount)
            {
                m_focusIndex = Int32.MinValue;
                _UpdateViewObjList4Select(ref m_activeThmList, false);
                _UpdateViewObjList4Select(ref m_deadThmList, false);
                return;
            }
            else
            {
                // The selection becomes just this index.
                m_selectIndexList.Add(this.FocusIndex);
            }
            _MaintenanceViewByThmSelectChanged();

            if (ThumbEvent == null)
            {
                return;
            }

            // Raised on every valid call, even if the index was already focused.
            ThumbEvent.Invoke(this.FocusIndex, MicroThumbEventType.SetFocus, null, null);
        }
        #endregion

        #region Private Member Method
        /// <summary>
        /// Snapshot of the current count, visible rectangle and cell size.
        /// </summary>
        private void _GetMicroViewStateWk(out MicroViewStateWk microViewStateWk)
        {
            _GetMicroViewStateWk(Rect.Empty, out microViewStateWk);
        }

        /// <summary>
        /// Builds a new snapshot from TotalThumbCount, m_viewRect and m_thmObjSize; the caller
        /// disposes it when done.
        /// </summary>
        private void _GetMicroViewStateWk(Rect realRect, out MicroViewStateWk microViewStateWk)
        {
            microViewStateWk = null;
            Boolean isMinRect = (realRect == Rect.Empty);

            m_viewObjectManager.GetMicroViewStateWk(this.TotalThumbCount, m_viewRect, m_thmObjSize, out microViewStateWk);
        }

        /// <summary>
        /// スクロールに伴うメンテナンス処理
        /// </summary>
        private void _MaintenanceViewByScrollChanged()
        {
            // Without animation the strip is re-laid out as for a width change and the canvas
            // jumps; dead objects outside the view are stocked at once.
            if (this.IsAnimation == false)
            {
                _MaintenanceViewByWidthChanged();
                if (m_viewStateWk != null)
                {
                    m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList);
                }
            }
            else
            {
                // The canvas translate is the negative of the left edge currently on screen, so
                // negating it gives where the view is now, whether or not an animation is running.
                Double startPos = -m_viewMoveCtrlWk.actualPosition.X;
                Rect moveRect;

                _GetRectByScrollRange(startPos, m_viewStateWk.ViewRect, M_SCROLLCUT, out moveRect);

                MicroViewStateWk microViewStateWk = null;
                _GetMicroViewStateWk(moveRect, out microViewStateWk);

                // Brings the active list to the new visible range, reusing dead or pooled objects.
                // Start and goal both get each non-hidden object's slot under the same snapshot,
                // so thumbnails stay fixed on the canvas while the canvas itself moves.
                m_viewObjectManager.MaintenanceViewObjList(microViewStateWk, ref m_activeThmList, ref m_deadThmList);
                m_viewObjectManager.SetFirstPos(microViewStateWk, ref m_activeThmList, false);
                m_viewObjectManager.SetGoalPos(microViewStateWk, ref m_activeThmList, false);

                microViewStateWk.Dispose();
                microViewStateWk = null;

                // Thumbnails are placed without their own animation; new ones are filled and shown
                // by _ActivateViewObjCtrl.
                _InvalidateViewObjList(ref m_activeThmList, false, false);
                // Cleared by _virtualView_MoveAnimation_Completed; dead objects are stocked when
                // the animation ends, so thumbnails leaving the view stay drawn while the canvas
                // slides.
                m_isDoScroll = true;
            }

            // The canvas is translated by minus the view's left edge: scrolling to 600 moves it to
            // X = -600.
            _MoveVirtualView(-m_viewStateWk.ViewRect.X, this.IsAnimation);
        }

        /// <summary>
        /// ビューの幅が変更された際のメンテナンス処理
        /// </summary>
        private void _MaintenanceViewByWidthChanged()
        {
            // Positions depend only on index and cell width, so start and goal are the same slot
            // and nothing moves; a wider view just gains objects at its ends.
            m_viewObjectManager.MaintenanceViewObjList(m_viewStateWk, ref m_activeThmList, ref m_deadThmList);
            m_viewObjectManager.SetFirstPos(m_viewStateWk, ref m_activeThmList, false);
            m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_activeThmList, false);
            _InvalidateViewObjList(ref m_activeThmList, false, false);

            // Right-most valid left edge. Example: a strip 1000 wide and a view widened to 400
            // while its left was 700 give a maximum of 600, so the scroll bar is set to 600 and
            // its ValueChanged scrolls the view back.
            Double maxStartPos = m_totalViewWidth - m_viewStateWk.ViewRect.Width;

            if (m_viewStateWk.ViewRect.Left > maxStartPos)
            {
                _UpdateScrollBar(maxStartPos, m_viewStateWk.ViewRect.Width, m_totalViewWidth);
            }
        }

        /// <summary>
        /// サムネイルサイズ変更に伴うメンテナンス処理
        /// </summary>
        private void _MaintenanceViewByThmSizeChanged()
        {
            // The size callback may override ThumbSize per index; dead objects get the same
            // treatment because they can still be on screen.
            for (Int32 i = 0; i < m_activeThmList.Count; i++)
            {
                MicroThumbWk microThumbWk = m_activeThmList[i];
                Size thumbSize = this.ThumbSize;
                if (m_microThmSizeCBR != null)
                {
                    Size tempSize = m_microThmSizeCBR.Invoke(microThumbWk.Index);
                    if (thumbSize != tempSize)
                    {
                        thumbSize = tempSize;
                    }
                }
                microThumbWk.SetThumbSize(thumbSize);
                microThumbWk.SetThumbAdjustSize(m_masterThumbAdjustSize);
            }

            for (Int32 i = 0; i < m_deadThmList.Count; i++)
            {

                MicroThumbWk microThumbWk = m_deadThmList[i];
                Size thumbSize = this.ThumbSize;
                if (m_microThmSizeCBR != null)
                {
                    Size tempSize = m_microThmSizeCBR.Invoke(microThumbWk.Index);
                    if (thumbSize != tempSize)
                    {
                        thumbSize = tempSize;
                    }
                }
                microThumbWk.SetThumbSize(thumbSize);
                microThumbWk.SetThumbAdjustSize(m_masterThumbAdjustSize);
            }

            // The active list is matched to the visible range under the new cell size.
            m_viewObjectManager.MaintenanceViewObjList(m_viewStateWk, ref m_activeThmList, ref m_deadThmList);

            // No previous snapshot (first layout, or after InvalidateView): each thumbnail starts
            // at X 0, so the strip fans out from the left edge to its slots.
            if (m_oldViewStateWk == null)
            {// ビューアが開かれた直後の処理
                m_viewObjectManager.SetGoodFeelingFirstPosByOpening(m_viewStateWk, ref m_activeThmList);
                m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_activeThmList, false);
            }
            else
            {// サムネイルのサイズが変更された場合
                // Resize: each object starts at its slot under the old cell size and ends at its
                // slot under the new one; index 4 moves from 400 to 600 when the cell grows from
                // 100 to 150.
                m_viewObjectManager.SetFirstPos(m_oldViewStateWk, ref m_activeThmList, false);
                m_viewObjectManager.SetFirstPos(m_oldViewStateWk, ref m_deadThmList, false);
                m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_activeThmList, false);
                m_viewObjectManager.SetGoalPos(m_viewStateWk, ref m_deadThmList, false);
            }

            // isMove4Visible true moves every object to its goal, animated when IsAnimation
            // allows.
            _InvalidateViewObjList(ref m_activeThmList, true, true);
        }

        /// <summary>
        /// サムネイルの選択状態が変更された場合に伴うメンテナンス処理
        /// </summary>
        private void _MaintenanceViewByThmSelectChanged()
        {
            // Scrolls so the focused thumbnail is fully visible: its left edge is aligned when it
            // is at or left of the view's left edge, and its right edge when it reaches the view's
            // right edge.
            MicroViewStateWk microViewStateWk = null;
            _GetMicroViewStateWk(out microViewStateWk);

            Point thmPosition;
            // With no focus, GetPosition gives X 0, which is never right of the left edge, so the
            // strip scrolls to the start.
            microViewStateWk.GetPosition(this.FocusIndex, out thmPosition);

            Double setValue = Double.MinValue;
            if (microViewStateWk.ViewRect.Left >= thmPosition.X)
            {
                setValue = thmPosition.X;
            }
            else if (microViewStateWk.ViewRect.Right <= (thmPosition.X + m_thmObjSize.Width))
            {
                // Example: a view 300 wide at left 250 with 100-pixel cells. Focus 5 sits at
                // 500..600, past the right edge 550, so the value is 500 - 300 + 100 = 300 and the
                // view becomes 300..600. Focus 2 at 200 lies left of 250, so the value is 200.
                setValue = thmPosition.X - microViewStateWk.ViewRect.Width + m_thmObjSize.Width;
            }

            // Setting the value triggers _scroll_ValueChanged, which lays out and scrolls the
            // strip.
            if (setValue != Double.MinValue)
            {
                m_scrollBarCtrl.Value = setValue;
            }

            // Selection flags are applied without animation to every held object, dead ones
            // included.
            _UpdateViewObjList4Select(ref m_activeThmList, false);
            _UpdateViewObjList4Select(ref m_deadThmList, false);

            if (microViewStateWk != null)
            {
                microViewStateWk.Dispose();
                microViewStateWk = null;
            }
        }

        /// <summary>
        /// Full layout: new snapshot, total width, scroll range, then the size maintenance, which
        /// also maps the visible range to objects.
        /// </summary>
        private void _InvalidateView()
        {
            _MaintenanceViewStateWk(ref m_viewStateWk, ref m_oldViewStateWk);

            if (m_viewStateWk != null)
            {
                m_viewStateWk.GetTotalWidth(out m_totalViewWidth);
                _UpdateScrollBar(Double.MinValue, m_viewStateWk.ViewRect.Width, m_totalViewWidth);
                _MaintenanceViewByThmSizeChanged();
            }

            m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList);
        }

        /// <summary>
        /// Keeps one previous snapshot: the old one is disposed, the current one becomes old, and a
        /// fresh one is built. If the fresh one can't be laid out, both are disposed and set to
        /// null, so the next successful rebuild has no previous snapshot and takes the opening
        /// path.
        /// </summary>
        private void _MaintenanceViewStateWk(ref MicroViewStateWk newViewStateWk, ref MicroViewStateWk oldViewStateWk)
        {
            if (oldViewStateWk != null)
            {
                oldViewStateWk.Dispose();
            }
            oldViewStateWk = newViewStateWk;

            _GetMicroViewStateWk(out newViewStateWk);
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
        /// A Hidden object has just come from the pool and needs data; visible ones already show
        /// their thumbnail and are left alone.
        /// </summary>
        private void _ActivateViewObjCtrl(ref MicroThumbWk microThumbWk)
        {
            if (microThumbWk.visibility == Visibility.Hidden)
            {// 画面に新規に登場したので、データを更新
                _SetThumbData4CB(ref microThumbWk, false);
                Size thumbSize = this.ThumbSize;
                if (m_microThmSizeCBR != null)
                {
                    Size tempSize = m_microThmSizeCBR.Invoke(microThumbWk.Index);
                    if (thumbSize != tempSize)
                    {
                        thumbSize = tempSize;
                    }
                }
                microThumbWk.SetThumbSize(thumbSize);
                microThumbWk.SetThumbAdjustSize(m_masterThumbAdjustSize);

                // The selection state is applied at once, without animation.
                _SetSelectState(ref microThumbWk, m_selectIndexList, false);
            }

            // The object is placed at FirstPos with no animation before it is shown, so it doesn't
            // appear to slide in from where it was last used.
            if (microThumbWk.visibility == Visibility.Hidden)
            {// 画面に新規に登場したので、アニメーション無で描画できる位置に移動する
                Point position;
                position = new Point(microThumbWk.FirstPos.X, microThumbWk.FirstPos.Y);

                microThumbWk.MovePosition(position, false);
                microThumbWk.visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Fetches data by index. The image is set only when the object has none, which is the case
        /// after Reset, while the angle is always applied without animation.
        /// </summary>
        private void _SetThumbData4CB(ref MicroThumbWk microThumbWk, Boolean isAnimation)
        {
            if (m_microThmDataCBR == null)
            {
                return;
            }

            if (microThumbWk == null)
            {
                return;
            }

            MicroThumbDataWk microThumbDataWk = m_microThmDataCBR.Invoke(microThumbWk.Index);

            if (microThumbWk.IsImage != true)
            {
                microThumbWk.SetThumbImage(microThumbDataWk.BmpImage);
            }
            microThumbWk.RotateAngle(microThumbDataWk.ThumbAngle);
        }

        private void _InvalidateViewObjList(ref List<MicroThumbWk> viewObjList, Boolean isMove4Visible, Boolean isAnimation)
        {
            // Animation needs both the argument and IsAnimation to be true.
            Boolean wkIsAnimation = isAnimation;
            if (this.IsAnimation == false)
            {
                wkIsAnimation = false;
            }

            for (Int32 i = 0; i < viewObjList.Count; i++)
            {
                MicroThumbWk microThumbWk = viewObjList[i];
                _ActivateViewObjCtrl(ref microThumbWk);

                // With isMove4Visible false, only objects that are not Hidden move; objects whose
                // control was never created report Hidden and are skipped.
                if (isMove4Visible == true || microThumbWk.visibility != Visibility.Hidden)
                {
                    Point position;
                    position = new Point(microThumbWk.GoalPos.X, microThumbWk.GoalPos.Y);

                    microThumbWk.MovePosition(position, wkIsAnimation);
                }
            }
        }

        private void _UpdateViewObjList4Select(ref List<MicroThumbWk> viewObjList, Boolean isAnimation)
        {
            Boolean wkIsAnimation = isAnimation;
            if (this.IsAnimation == false)
            {
                wkIsAnimation = false;
            }

            for (Int32 i = 0; i < viewObjList.Count; i++)
            {
                MicroThumbWk microThumbWk = viewObjList[i];

                _SetSelectState(ref microThumbWk, m_selectIndexList, wkIsAnimation);
            }
        }

        /// <summary>
        /// Dead objects are turned too, since they can still be on screen.
        /// </summary>
        private void _RotateActiveThumb(List<Int32> indexList, Boolean isRight)
        {
            Boolean isAnimation = this.IsAnimation;
            for (Int32 i = 0; i < m_activeThmList.Count; i++)
            {
                MicroThumbWk microThumbWk = m_activeThmList[i];

                _SetRotateAngle(ref microThumbWk, indexList, isRight, isAnimation);
            }
            for (Int32 i = 0; i < m_deadThmList.Count; i++)
            {
                MicroThumbWk microThumbWk = m_deadThmList[i];
                _SetRotateAngle(ref microThumbWk, indexList, isRight, isAnimation);
            }
        }

        private void _SetRotateAngle(ref MicroThumbWk microThumbWk, List<Int32> selectIdxList, Boolean isRight, Boolean isAnimation)
        {
            // Only objects whose index is in the list turn; an index listed twice still turns
            // once.
            Boolean isRotate = selectIdxList.Contains(microThumbWk.Index);

            if (isRotate != true)
            {
                return;
            }
            if (isRight == true)
            {
                microThumbWk.RotateAngle2Right();
            }
            else
            {
                microThumbWk.RotateAngle2Left();
            }
        }

        private void _SetSelectState(ref MicroThumbWk microThumbWk, List<Int32> selectIdxList, Boolean isAnimation)
        {
            // SetSelect is called only when the state differs, so unchanged thumbnails get no
            // call.
            Boolean isSelect = selectIdxList.Contains(microThumbWk.Index);

            if (microThumbWk.IsSelected != isSelect)
            {
                microThumbWk.SetSelect(isSelect, isAnimation);
            }
        }

        /// <summary>
        /// Returns a rectangle covering from startPos to viewRect, limited to scrollCut view
        /// widths. Example with a view at 1000..1300: startPos 800 gives a difference of -200 and a
        /// span of 500, so scrollCut 2 yields 800..1300 and scrollCut 1 yields 1000..1300. startPos
        /// 1200 with scrollCut 2 yields 1000..1500. With scrollCut 1 the span always exceeds one
        /// width, so the result always equals viewRect.
        /// </summary>
        private void _GetRectByScrollRange(Double startPos, Rect viewRect, Int32 scrollCut, out Rect moveRect)
        {
            moveRect = viewRect;

            Double scrollDiff = startPos - viewRect.Left;
            if (scrollDiff == 0.0)
            {
                return;
            }

            Double scrollAbs = viewRect.Width + Math.Abs(scrollDiff);
            if (scrollDiff < 0.0)
            {
                if (scrollCut > 0 && scrollAbs > (viewRect.Width * scrollCut))
                {
                    moveRect.X = viewRect.Right - (viewRect.Width * scrollCut);
                    moveRect.Width = viewRect.Width * scrollCut;
                }
                else
                {
                    moveRect.X = startPos;
                    moveRect.Width = scrollAbs;
                }
            }
            else
            {
                if (scrollCut > 0 && scrollAbs > (viewRect.Width * scrollCut))
                {
                    moveRect.Width = viewRect.Width * scrollCut;
                }
                else
                {
                    moveRect.Width = scrollAbs;
                }
            }
        }

        /// <summary>
        /// The canvas shifts along X only; Y stays 0 because the strip is a single row.
        /// </summary>
        private void _MoveVirtualView(Double moveOffset, Boolean isAnimation)
        {
            Double posX = moveOffset;

            if (isAnimation == true)
            {
                m_viewMoveCtrlWk.BeginMoveAnimation(new Point(posX, 0.0));
            }
            else
            {
                m_viewMoveCtrlWk.SetPoint(new Point(posX, 0.0));
            }
        }

        private void _virtualView_MoveAnimation_Completed()
        {
            // A scroll arrived while animating: dead objects are stocked against the snapshot that
            // was replaced, then a fresh scroll to the latest position starts, which sets
            // m_isDoScroll again only when it animates.
            if (m_isSkipScroll == true)
            {
                m_viewObjectManager.CleanViewObjList(m_oldViewStateWk, ref m_deadThmList);
                m_isDoScroll = false;
                _MaintenanceViewByScrollChanged();
                m_isSkipScroll = false;
                return;
            }

            // Normal end: thumbnails that finished outside the view are stocked, and the next
            // scroll may animate.
            m_viewObjectManager.CleanViewObjList(m_viewStateWk, ref m_deadThmList);
            m_isDoScroll = false;
        }

        /// <summary>
        /// The parameters named height carry widths here. Example: page 300 and total 1000 give
        /// SmallChange 30, LargeChange 300 and Maximum 700. A page of 0, a total of 0, or a page
        /// wider than the strip (all thumbnails fit) gives Maximum 0. A scrollValue of
        /// Double.MinValue keeps the current value.
        /// </summary>
        private void _UpdateScrollBar(Double scrollValue, Double pageHeight, Double totalHeight)
        {
            if (pageHeight > 0.0)
            {
                m_scrollBarCtrl.SmallChange = pageHeight / M_SMALL_SCROLL;
                m_scrollBarCtrl.LargeChange = pageHeight;
            }

            if (pageHeight <= 0.0 || totalHeight <= 0.0 || pageHeight > totalHeight)
            {
                m_scrollBarCtrl.Maximum = 0.0;
            }
            else
            {
                m_scrollBarCtrl.Maximum = totalHeight - pageHeight;
                m_scrollBarCtrl.ViewportSize = pageHeight;

                if (scrollValue != Double.MinValue)
                {
                    m_scrollBarCtrl.Value = scrollValue;
                }
            }
        }

        /// <summary>
        /// Builds a thumbnail object outside both lists and listens to its size; it sits hidden on
        /// the virtual canvas, so it is measured but never shown.
        /// </summary>
        private void _SetMasterThmObj()
        {
            if (m_masterThmObj != null)
            {
                m_masterThmObj.CtrlInstance.SizeChanged -= m_masterSizeChangedEvent;
                m_masterThmObj.Dispose();
                m_masterThmObj = null;
            }
            MicroThumbWk microThumbWk = null;
            m_viewObjectManager.CreateMicroThumbWk(out microThumbWk);
            microThumbWk.CtrlInstance.SizeChanged += m_masterSizeChangedEvent;

            m_masterThmObj = microThumbWk;
        }
        #endregion


        #region Internal Class ADL
        #region ViewObjectManager Class
        /// <summary>
        /// Owns the pool of thumbnail objects for one canvas, maps index ranges to objects, writes
        /// their positions and forwards their events upward.
        /// </summary>
        private class ViewObjectManager : IDisposable
        {
            #region Public Event
            public event MicroThumbEventHandler ThumbEvent;
            #endregion

            private Boolean m_isDispose = false;

            private ViewObjType m_viewThmType;
            private Canvas m_canvas = null;

            /// <summary>
            /// Pool of reset, hidden objects waiting for reuse.
            /// </summary>
            private List<MicroThumbWk> m_stockThmList = new List<MicroThumbWk>();

            public ViewObjectManager(Canvas canvas)
            {
                m_canvas = canvas;
            }

            ~ViewObjectManager()
            {
                Dispose();
            }

            public void Dispose()
            {
                if (m_isDispose)
                {
                    return;
                }
                m_isDispose = true;
                GC.SuppressFinalize(this);
            }

            public void GetMicroViewStateWk(Int32 totalThmCount, Rect viewRect, Size thmGridSize, out MicroViewStateWk microViewStateWk)
            {
                microViewStateWk = new MicroViewStateWk(totalThmCount, viewRect, thmGridSize);
            }

            /// <summary>
            /// A null snapshot leaves both lists untouched.
            /// </summary>
            public void MaintenanceViewObjList(MicroViewStateWk microViewStateWk, ref List<MicroThumbWk> activeObjList, ref List<MicroThumbWk> deadObjList)
            {
                if (microViewStateWk == null)
                {
                    return;
                }

                Int32 startIndex, endIndex;
                // Both indexes are Int32.MinValue when the snapshot can't be laid out, which
                // empties the active list.
                microViewStateWk.GetIndexRange(out startIndex, out endIndex);

                _MaintenanceViewObjList4IndexRange(startIndex, endIndex, ref activeObjList, ref deadObjList);
            }

            /// <summary>
            /// Writes each object's slot under the snapshot; with isSetPos4Visible false, Hidden
            /// objects are skipped.
            /// </summary>
            public void SetFirstPos(MicroViewStateWk microViewStateWk, ref List<MicroThumbWk> viewObjList, Boolean isSetPos4Visible)
            {
                if (microViewStateWk == null)
                {
                    return;
                }

                for (Int32 i = 0; i < viewObjList.Count; i++)
                {
                    MicroThumbWk viewObjWk = viewObjList[i];
                    if (isSetPos4Visible == true || viewObjWk.visibility != Visibility.Hidden)
                    {
                        Point position;
                        microViewStateWk.GetPosition(viewObjWk.Index, out position);
                        viewObjWk.FirstPos = position;
                    }
                }
            }

            public void SetGoalPos(MicroViewStateWk microViewStateWk, ref List<MicroThumbWk> viewObjList, Boolean isSetPos4Visible)
            {
                if (microViewStateWk == null)
                {
                    return;
                }

                for (Int32 i = 0; i < viewObjList.Count; i++)
                {
                    MicroThumbWk viewObjWk = viewObjList[i];
                    if (isSetPos4Visible == true || viewObjWk.visibility != Visibility.Hidden)
                    {
                        Point position;
                        microViewStateWk.GetPosition(viewObjWk.Index, out position);
                        viewObjWk.GoalPos = position;
                    }
                }
            }

            /// <summary>
            /// Same slot as GetPosition but with X forced to 0, so every thumbnail starts at the
            /// strip's left edge.
            /// </summary>
            public void SetGoodFeelingFirstPosByOpening(MicroViewStateWk microViewStateWk, ref List<MicroThumbWk> viewObjList)
            {
                if (microViewStateWk == null)
                {
                    return;
                }

                for (Int32 i = 0; i < viewObjList.Count; i++)
                {
                    MicroThumbWk viewObjWk = viewObjList[i];
                    Point position;
                    microViewStateWk.GetPosition(viewObjWk.Index, out position);
                    position.X = 0.0;
                    viewObjWk.FirstPos = position;
                }
            }

            /// <summary>
            /// Stocks objects that are Hidden or lie wholly outside the view, judged by their
            /// current translated position, so one still moving through the view is kept. Example:
            /// with a view at 300..600, a thumbnail at 150 that is 100 wide ends at 250, left of
            /// 300, so it is reset and stocked.
            /// </summary>
            public void CleanViewObjList(MicroViewStateWk microViewStateWk, ref List<MicroThumbWk> viewObjList)
            {
                if (microViewStateWk == null)
                {
                    return;
                }
                Rect viewRect = microViewStateWk.ViewRect;
                List<MicroThumbWk> stockList = m_stockThmList;

                for (Int32 i = 0; i < viewObjList.Count; i++)
                {
                    MicroThumbWk viewObjWk = viewObjList[i];
                    if (viewObjWk.visibility == Visibility.Hidden ||
                        viewRect.Left > (viewObjWk.actualPosition.X + viewObjWk.actualWidth) ||
                        viewRect.Right < viewObjWk.actualPosition.X)
                    {
                        viewObjWk.Reset();
                        viewObjList.RemoveAt(i);
                        stockList.Add(viewObjWk);
                        // Steps back so the element that slid into slot i is checked next.
                        i--;

                        continue;
                    }
                }
            }

            public void CreateMicroThumbWk(out MicroThumbWk microThumbWk)
            {
                _CreateViewObjWk(out microThumbWk);
            }

            public void DestroyViewObjList(ref List<MicroThumbWk> viewObjList)
            {
                List<MicroThumbWk> stockList = m_stockThmList;
                // The increment i--, i++ leaves i at 0, so each pass takes the first element until
                // the list is empty.
                for (Int32 i = 0; i < viewObjList.Count; i--, i++)
                {
                    MicroThumbWk viewObjWk = viewObjList[i];
                    viewObjWk.Reset();
                    viewObjList.RemoveAt(i);
                    stockList.Add(viewObjWk);
                }
            }

            private void _ThumbEvent(Int32 index, MicroThumbEventType eventType, Object sender, EventArgs e)
            {
                if (ThumbEvent == null)
                {
                    return;
                }

                ThumbEvent.Invoke(index, eventType, sender, e);
            }

            /// <summary>
            /// Thumbnailオブジェクトリストの調整
            /// </summary>
            /// <param name="startIndex"></param>
            /// <param name="endIndex"></param>
            /// <param name="activeObjList"></param>
            /// <param name="deadObjList"></param>
            private void _MaintenanceViewObjList4IndexRange(Int32 startIndex, Int32 endIndex, ref List<MicroThumbWk> activeObjList, ref List<MicroThumbWk> deadObjList)
            {
                #region DeadリストへAdd
                #region 存在しない場合
                // No calculable range: every active object moves to the dead list; the i--, i++
                // increment keeps i at 0, so the head is taken each time.
                if (startIndex == Int32.MinValue || endIndex == Int32.MinValue)
                {
                    for (Int32 i = 0; i < activeObjList.Count; i--, i++)
                    {
                        _AddSort2ViewObjWkList(activeObjList[i], ref deadObjList);
                        activeObjList.RemoveAt(i);
                    }
                    return;
                }
                #endregion

                #region 最上位番号位置のものからBreak
                // Active objects below startIndex move to the dead list from the front, stopping
                // at the first one inside the range; with active 3..8 and range 5..10, objects 3
                // and 4 move.
                for (Int32 i = 0; i < activeObjList.Count; i--, i++)
                {
                    if (activeObjList[i].Index >= startIndex)
                    {
                        break;
                    }
                    _AddSort2ViewObjWkList(activeObjList[i], ref deadObjList);
                    activeObjList.RemoveAt(i);
                }
                #endregion

                #region 最下位番号位置のものからBreak
                // Active objects above endIndex move to the dead list from the back.
                for (Int32 i = activeObjList.Count - 1; i >= 0; i--)
                {
                    if (activeObjList[i].Index <= endIndex)
                    {
                        break;
                    }

                    _AddSort2ViewObjWkList(activeObjList[i], ref deadObjList);
                    activeObjList.RemoveAt(i);
                }
                #endregion
                #endregion

                #region ActiveリストへAdd
                MicroThumbWk viewObjWk = null;

                #region Activeリスト
                // 空リストの場合
                if (activeObjList.Count == 0)
                {
                    // Nothing survived (for example active 3..8 and range 12..15), so the whole
                    // range is filled in order.
                    for (Int32 i = startIndex; i <= endIndex; i++)
                    {
                        _GetMicroThumbWk(i, ref deadObjList, out viewObjWk);
                        activeObjList.Add(viewObjWk);
                    }
                    return;
                }
                #endregion

                #region 最上位のものから関しての処理
                {
                    // Survivors are contiguous and start at or after startIndex, so lower indexes
                    // are prepended one at a time until the head is startIndex; with active 5..8
                    // and range 5..10, nothing is added here.
                    do
                    {
                        Int32 topIndex = activeObjList[0].Index;
                        if (topIndex == startIndex)
                        {
                            break;
                        }

                        Int32 addIndex = topIndex - 1;
                        _GetMicroThumbWk(addIndex, ref deadObjList, out viewObjWk);
                        activeObjList.Insert(0, viewObjWk);
                    } while (true);
                }
                #endregion

                #region 最下位のものから関しての処理
                {
                    // Likewise, indexes are appended upward until the tail is endIndex, which adds
                    // 9 and 10 in that example.
                    do
                    {
                        Int32 bottomIndex = activeObjList[activeObjList.Count - 1].Index;
                        if (bottomIndex == endIndex)
                        {
                            break;
                        }

                        Int32 addIndex = bottomIndex + 1;
                        _GetMicroThumbWk(addIndex, ref deadObjList, out viewObjWk);
                        activeObjList.Add(viewObjWk);
                    } while (true);
                }
                #endregion
                #endregion
            }

            /// <summary>
            /// Prefers the dead object already holding this index, which keeps its image and
            /// position; otherwise it takes a pooled object, creating one when none is usable.
            /// </summary>
            private void _GetMicroThumbWk(Int32 index, ref List<MicroThumbWk> deadObjList, out MicroThumbWk microThumbWk)
            {
                microThumbWk = null;

                if (deadObjList.Count > 0)
                {
                    _CutMicroThumbWkByIndex(index, ref deadObjList, out microThumbWk);
                    if (microThumbWk != null)
                    {
                        return;
                    }
                }

                if (m_stockThmList.Count <= 0)
                {
                    _StockMicroThumbWk(1);
                    microThumbWk = m_stockThmList[0];
                    m_stockThmList.RemoveAt(0);
                }
                else
                {
                    for (Int32 i = 0; i < m_stockThmList.Count; i++)
                    {// キャッシュから探す
                        MicroThumbWk microThumbWkComp = m_stockThmList[i];
                        // A pooled object whose ActualHeight differs from its ActualWidth is
                        // disposed and dropped; one that was never measured reports 0 for both and
                        // is kept.
                        if (microThumbWkComp.actualHeight != microThumbWkComp.actualWidth)
                        {// サイズの異なるものは捨てる
                            microThumbWkComp.Dispose();
                            microThumbWkComp = null;
                            m_stockThmList.RemoveAt(i);
                            i--;
                            continue;
                        }

                        microThumbWk = microThumbWkComp;
                        m_stockThmList.RemoveAt(i);

                        break;
                    }

                    if (microThumbWk == null)
                    {// 不足の場合は新規に生成する
                        _StockMicroThumbWk(1);
                        microThumbWk = m_stockThmList[0];
                        m_stockThmList.RemoveAt(0);
                    }
                }

                // Assigned last so that every route returns an object tagged with the requested
                // index.
                microThumbWk.Index = index;
            }

            private void _StockMicroThumbWk(Int32 count)
            {
                List<MicroThumbWk> stockList = m_stockThmList;
                for (Int32 i = 0; i < count; i++)
                {
                    MicroThumbWk microThumbWk = null;
                    _CreateViewObjWk(out microThumbWk);
                    stockList.Add(microThumbWk);
                }
            }

            /// <summary>
            /// Relies on ascending order to stop early: in [2, 5, 9] a search for 4 stops at 5 and
            /// finds nothing.
            /// </summary>
            private void _CutMicroThumbWkByIndex(Int32 index, ref List<MicroThumbWk> viewObjList, out MicroThumbWk microThumbWk)
            {
                microThumbWk = null;
                for (Int32 i = 0; i < viewObjList.Count; i++)
                {
                    if(viewObjList[i].Index > index)
                    {
                        return;
                    }
                    if (viewObjList[i].Index == index)
                    {
                        microThumbWk = viewObjList[i];
                        viewObjList.RemoveAt(i);
                        return;
                    }
                }
            }

            /// <summary>
            /// Inserts before the first element with a larger index, keeping the list sorted; an
            /// index already present is passed to ThrowException.Throw. Inserting 6 into [2, 5, 9]
            /// gives [2, 5, 6, 9].
            /// </summary>
            private void _AddSort2ViewObjWkList(MicroThumbWk microThumbWk, ref List<MicroThumbWk> viewObjList)
            {
                Int32 i = 0;
                for (; i < viewObjList.Count; i++)
                {
                    if (viewObjList[i].Index >= microThumbWk.Index)
                    {
                        if (viewObjList[i].Index == microThumbWk.Index)
                        {
                            ThrowException.Throw(String.Empty);
                            break;
                        }
                        break;
                    }
                }
                if (i >= viewObjList.Count)
                {
                    viewObjList.Add(microThumbWk);
                }
                else
                {
                    viewObjList.Insert(i, microThumbWk);
                }
            }

            /// <summary>
            /// The new control is added hidden to the manager's canvas, and its clicks are routed
            /// through this manager.
            /// </summary>
            private void _CreateViewObjWk(out MicroThumbWk microThumbWk)
            {
                microThumbWk = new MicroThumbWk();
                microThumbWk.CreateCtrl(m_canvas);
                microThumbWk.ThumbEvent += new MicroThumbEventHandler(_ThumbEvent);
            }
        }
        #endregion

        #region ImageStateWk Class
        /// <summary>
        /// Immutable layout snapshot: thumbnail i sits in cell i of a single row, at X = i * cell
        /// width and Y = 0. Every query returns its empty value unless count, view size and cell
        /// size are all positive.
        /// </summary>
        private class MicroViewStateWk : IDisposable
        {
            private Boolean m_isDispose = false;

            private Int32 m_totalThmCount = Int32.MinValue;
            private Rect m_viewRect = new Rect(0.0, 0.0, 0.0, 0.0);
            private Size m_gridSize = new Size(0.0, 0.0);
            private Boolean m_isCalculate = false;

            public MicroViewStateWk(Int32 totalThmCount, Rect viewRect, Size gridSize)
            {
                m_totalThmCount = totalThmCount;
                m_viewRect = viewRect;
                m_gridSize = gridSize;

                m_isCalculate = _CheckMemberValue();
            }

            ~MicroViewStateWk()
            {
                Dispose();
            }

            public void Dispose()
            {
                if (m_isDispose)
                {
                    return;
                }
                m_isDispose = true;
                GC.SuppressFinalize(this);
            }

            public Int32 TotalThumbCount
            {
                get { return m_totalThmCount; }
            }

            public Rect ViewRect
            {
                get { return m_viewRect; }
            }

            public Size GridSize
            {
                get { return m_gridSize; }
            }

            public Boolean IsCalculate
            {
                get { return m_isCalculate; }
            }

            /// <summary>
            /// Example: 25 thumbnails in 120-pixel cells give 3000; 0 when the snapshot is not
            /// calculable.
            /// </summary>
            public void GetTotalWidth(out Double width)
            {
                width = 0.0;
                if (!this.IsCalculate)
                {
                    return;
                }

                Int32 totalCount = this.TotalThumbCount;
                Size gridSize = this.GridSize;

                width = totalCount * gridSize.Width;
            }

            public void GetIndexRange(out Int32 startIndex, out Int32 endIndex)
            {
                GetIndexRange(out startIndex, out endIndex, Rect.Empty);
            }

            /// <summary>
            /// Indexes of every cell that touches rect, or the view when rect is Rect.Empty, partly
            /// visible cells included. Example: a view at 250..550 with 100-pixel cells gives 2..5;
            /// with only 4 thumbnails the end is capped at 3.
            /// </summary>
            public void GetIndexRange(out Int32 startIndex, out Int32 endIndex, Rect rect)
            {
                startIndex = Int32.MinValue;
                endIndex = Int32.MinValue;
                Rect viewRect;

                if (!this.IsCalculate)
                {
                    return;
                }

                if (rect == Rect.Empty)
                {
                    viewRect = this.ViewRect;
                }
                else
                {
                    viewRect = rect;
                }

                Size gridSize = this.GridSize;
                Int32 totalCount = this.TotalThumbCount;


                startIndex = 0;

                if (viewRect.Left > 0.0)
                {
                    startIndex = (Int32)(viewRect.Left / gridSize.Width);
                }

                endIndex = 0;
                if (viewRect.Right > 0.0)
                {
                    endIndex = Math.Min((Int32)(viewRect.Right / gridSize.Width), totalCount - 1);
                }
            }

            /// <summary>
            /// X = index * cell width; an out-of-range index or a non-calculable snapshot leaves
            /// (0, 0).
            /// </summary>
            public void GetPosition(Int32 index, out Point point)
            {
                point = new Point(0.0, 0.0);
                if (!this.IsCalculate)
                {
                    return;
                }

                Size gridSize = this.GridSize;
                Int32 totalCount = this.TotalThumbCount;
                if (index < 0 || index >= totalCount)
                {
                    return;
                }

                point.X = index * gridSize.Width;
            }

            /// <summary>
            /// Inverse of GetPosition by truncation: X 250 with 100-pixel cells gives 2, and an
            /// index at or past the count gives Int32.MinValue. An X between -100 and 0 truncates
            /// toward zero and gives 0.
            /// </summary>
            public void GetIndex(Point point, out Int32 index)
            {
                index = Int32.MinValue;
                if (!this.IsCalculate)
                {
                    return;
                }

                Size gridSize = this.GridSize;
                Int32 totalCount = this.TotalThumbCount;

                index = (Int32)(point.X / gridSize.Width);
                if (index >= totalCount)
                {
                    index = Int32.MinValue;
                }
            }

            /// <summary>
            /// Same start index as GetIndexRange, for the view rectangle only.
            /// </summary>
            public void GetTopIndex(out Int32 topIndex)
            {
                topIndex = Int32.MinValue;
                if (!this.IsCalculate)
                {
                    return;
                }

                Rect viewRect = this.ViewRect;
                Size gridSize = this.GridSize;


                topIndex = 0;

                if (viewRect.Left > 0.0)
                {
                    topIndex = (Int32)(viewRect.Left / gridSize.Width);
                }
            }

            /// <summary>
            /// A count of 0, a zero-height view or an unmeasured 0 x 0 cell each make the snapshot
            /// non-calculable.
            /// </summary>
            private Boolean _CheckMemberValue()
            {
                Boolean isCalculate = false;

                if ((m_totalThmCount > 0) && (m_viewRect.Height > 0.0 && m_viewRect.Width > 0.0) &&
                    (m_gridSize.Height > 0.0 && m_gridSize.Width > 0.0))
                {
                    isCalculate = true;
                }

                return isCalculate;
            }
        }
        #endregion

        #region ViewObjectWk Class
        /// <summary>
        /// Wraps one FrameworkElement placed at the canvas origin and positioned only through the
        /// fourth child of its TransformGroup, which MoveCtrlWk writes. Until CreateCtrl runs, the
        /// getters return Hidden, false, Double.MinValue or the origin, and the setters do nothing.
        /// </summary>
        private class ViewObjectWk
        {
            #region Member - Default
            private Boolean m_isDispose = false;
            #endregion

            #region Member - WKParts
            private Canvas m_parentCanvas = null;
            private FrameworkElement m_frameWkElement = null;
            private Boolean m_isCreateCtrl = false;
            private ViewObjType m_viewObjType;

            private MoveCtrlWk m_moveCtrlWk = null;
            private Storyboard m_removeSb = null;
            private EventHandler m_removeCompleted = null;
            #endregion
            #region Member - Information Value
            private Int32 m_index = Int32.MinValue;
            #endregion
            #region Member - Operation Data
            /// <summary>
            /// FirstPos is where a newly shown object is placed at once; GoalPos is where it then
            /// moves, animated or not.
            /// </summary>
            private Point m_firstPos = new Point(0.0, 0.0);
            private Point m_goalPos = new Point(0.0, 0.0);
            #endregion
            #region Member - Function Class ADL
            #endregion
            #region Constructor/Destructor
            protected internal ViewObjectWk(ViewObjType viewObjType)
            {
                m_viewObjType = viewObjType;
            }



            /// <summary>
            /// Resets the object and removes its control from the canvas; repeated calls return at
            /// once.
            /// </summary>
            protected internal void Dispose()
            {
                if (m_isDispose)
                {
                    return;
                }
                m_isDispose = true;

                this.Reset();
                DestroyCtrl();
            }
            #endregion
            #region Public Method
            #region Get/Set
            public FrameworkElement CtrlInstance
            {
                get { return m_frameWkElement; }
            }

            public ViewObjType viewObjType
            {
                get { return m_viewObjType; }
            }

            public Int32 Index
            {
                get { return m_index; }
                set { m_index = value; }
            }

            public Visibility visibility
            {
                get 
                {
                    Visibility visibility = Visibility.Hidden;

                    if (m_isCreateCtrl == true)
                    {
                        visibility = this.CtrlInstance.Visibility;
                    }

                    return visibility; 
                }
                set
                {// 枠コントロールの表示設定
                    if (m_isCreateCtrl == true)
                    {
                        this.CtrlInstance.Visibility = value;
                    }
                }
            }

            public Boolean IsEnabled
            {
                get 
                {
                    Boolean isEnabled = false;

                    if (m_isCreateCtrl == true)
                    {
                        isEnabled = this.CtrlInstance.IsEnabled;
                    }

                    return isEnabled; 
                }
                set
                {
                    if (m_isCreateCtrl == true)
                    {
                        this.CtrlInstance.IsEnabled = value;
                    }
                }
            }

            public Double actualWidth
            {
                get 
                {
                    Double actualWidth = Double.MinValue;

                    if (m_isCreateCtrl == true)
                    {
                        actualWidth = this.CtrlInstance.ActualWidth;
                    }

                    return actualWidth; 
                }
            }

            public Double actualHeight
            {
                get 
                {
                    Double actualHeight = Double.MinValue;

                    if (m_isCreateCtrl == true)
                    {
                        actualHeight = this.CtrlInstance.ActualHeight;
                    }

                    return actualHeight; 
                }
            }

            /// <summary>
            /// Current translate offset, including any animated value.
            /// </summary>
            public Point actualPosition
            {
                get
                {
                    Point actualPosition = new Point();

                    if (m_isCreateCtrl == true)
                    {// 現在の位置の取得
                        actualPosition = m_moveCtrlWk.actualPosition;
                    }

                    return actualPosition;
                }
            }

            public Point FirstPos
            {
                get { return m_firstPos; }
                set { m_firstPos = value; }
            }

            public Point GoalPos
            {
                get { return m_goalPos; }
                set { m_goalPos = value; }
            }
            #endregion

            #region Move Method
            // Move For Coordinate
            public void MovePosition(Point toPoint, Boolean isAnimation)
            {
                if (m_isCreateCtrl == false)
                {
                    return;
                }

                if (isAnimation == true)
                {
                    m_moveCtrlWk.BeginMoveAnimation(toPoint);
                }
                else
                {
                    m_moveCtrlWk.SetPoint(toPoint);
                }
            }
            #endregion

            /// <summary>
            /// Plays the remove storyboard when one is set and animation is asked for; otherwise
            /// hides the control and calls removeCompleted at once, with this object as sender.
            /// </summary>
            public void RemoveAction(EventHandler removeCompleted, Boolean isAnimation)
            {
                if (m_isCreateCtrl == false)
                {
                    return;
                }

                m_removeCompleted = removeCompleted;

                if (m_removeSb != null)
                {
                    if (isAnimation == true)
                    {
                        m_removeSb.Begin(this.CtrlInstance);
                        return;
                    }
                }

                this.visibility = Visibility.Hidden;
                _removeAction_Completed(null, null);
            }

            /// <summary>
            /// Adds the element hidden at Canvas position (0, 0), so only its TranslateTransform
            /// decides where it appears; a second call is ignored.
            /// </summary>
            protected internal void CreateCtrl(Canvas parentCanvas, FrameworkElement frameWkElement, Storyboard moveSb)
            {
                if (m_isCreateCtrl == true)
                {
                    return;
                }
                m_parentCanvas = parentCanvas;

                m_frameWkElement = frameWkElement;
                TranslateTransform translateTf = ((TransformGroup)m_frameWkElement.RenderTransform).Children[3] as TranslateTransform;
                if (translateTf == null)
                {
                    ThrowException.Throw(String.Empty);
                }

                m_moveCtrlWk = new MoveCtrlWk(this.CtrlInstance, translateTf);
                m_moveCtrlWk.SetMoveStoryboard(moveSb, null);

                m_frameWkElement.Visibility = Visibility.Hidden;
                m_parentCanvas.Children.Add(CtrlInstance);

                Canvas.SetTop(this.CtrlInstance, 0.0);
                Canvas.SetLeft(this.CtrlInstance, 0.0);

                m_isCreateCtrl = true;
            }

            /// <summary>
            /// Drops the move controller and takes the element off its canvas so a later CreateCtrl
            /// can attach a new one.
            /// </summary>
            protected internal void DestroyCtrl()
            {
                if (m_isCreateCtrl == false)
                {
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
            /// Returns the object to its pooled state: no index, zero positions, hidden.
            /// </summary>
            protected internal void Reset()
            {

                this.Index = Int32.MinValue;

                this.FirstPos = new Point(0.0, 0.0);
                this.GoalPos = new Point(0.0, 0.0);
                this.visibility = Visibility.Hidden;
            }

            /// <summary>
            /// Builds a frozen BitmapImage from the stream; frozen images can be shared across
            /// threads. A null stream gives null.
            /// </summary>
            protected internal void GetImage(MemoryStream memStream, out BitmapImage bmpImg)
            {
                bmpImg = null;

                if (memStream == null)
                {
                    return;
                }

                BitmapImage wkBmpImg = new BitmapImage();
                wkBmpImg.BeginInit();
                wkBmpImg.StreamSource = memStream;
                wkBmpImg.StreamSource.Position = 0;  //再度使用する場合にこの値が変化しているため、不安定な動作していた
                wkBmpImg.EndInit();
                wkBmpImg.Freeze();
                bmpImg = wkBmpImg;
            }

            protected internal void SetCtrlWidth(Double width)
            {
                if (m_isCreateCtrl == false)
                {
                    return;
                }

                CtrlInstance.Width = width;
            }

            protected internal void SetCtrlHeight(Double height)
            {
                if (m_isCreateCtrl == false)
                {
                    return;
                }

                CtrlInstance.Height = height;
            }

            /// <summary>
            /// Ignored before CreateCtrl or for a null storyboard; the storyboard's Completed event
            /// reaches _removeAction_Completed.
            /// </summary>
            protected internal void SetRemoveAnimation(Storyboard storyboard)
            {
                if (m_isCreateCtrl == false)
                {
                    return;
                }

                if (storyboard == null)
                {
                    return;
                }

                m_removeSb = storyboard;
                m_removeSb.Completed += new EventHandler(_removeAction_Completed);
            }
            #endregion

            #region Private Event
            /// <summary>
            /// 移動アニメーション終了時の処理
            /// </summary>
            private void _MoveAnimation_Completed()
            {
            }

            /// <summary>
            /// Skipped after Dispose, so no callback runs on a torn-down object.
            /// </summary>
            private void _removeAction_Completed(object sender, EventArgs e)
            {
                if (m_isDispose == true)
                {
                    return;
                }

                if (m_removeCompleted != null)
                {
                    m_removeCompleted.Invoke(this, null);
                }
            }
            #endregion
        }
        #endregion

        #region MicroThumbWk Class
        /// <summary>
        /// Thumbnail object built on a MiniThumbnailPane: image source, size, rotation and
        /// selection look, plus left-button presses reported with its index.
        /// </summary>
        private class MicroThumbWk : ViewObjectWk, IDisposable
        {
            #region Public Event
            public event MicroThumbEventHandler ThumbEvent;
            #endregion

            #region Member - Default
            private Boolean m_isGCDispose = false;
            private Boolean m_isDispose = false;
            #endregion
            #region Member - WKParts
            private MiniThumbnailPane m_thmCtrl = null;
            private Image m_thmPane = null;
            /// <summary>
            /// Separate from the base class's flag of the same name, which the base class sets
            /// itself.
            /// </summary>
            private Boolean m_isCreateCtrl = false;
            #endregion
            #region Member - Information Value
            private Boolean m_isImage = false;
            private Boolean m_isSelected = false; 
            #endregion
            #region Member - Operation Data
            #region アニメーション
            // for Animation
            private Storyboard m_rotateStoryboard = null;
            #endregion

            private Double m_rotateAngle;
            #endregion
            #region Member - Function Class ADL
            #endregion

            #region Constructor/Destructor
            public MicroThumbWk() : base(ViewObjType.Thumbnail) 
            {
            }

            /// <summary>
            /// The finalizer marks itself so Dispose skips the control teardown, because WPF
            /// controls may only be touched from the thread that created them.
            /// </summary>
            ~MicroThumbWk()
            {
                m_isGCDispose = true;
                this.Dispose();
            }

            public new void Dispose()
            {
                if (m_isDispose)
                {
                    return;
                }
                m_isDispose = true;

                if (m_isGCDispose == false)
                {
                    this.Reset();
                    DestroyCtrl();
                }

                GC.SuppressFinalize(this);
            }
            #endregion
            #region Public Method
            #region Get/Set
            public Boolean IsImage
            {
                get { return m_isImage; }
            }

            public Boolean IsSelected
            {
                get { return m_isSelected; }
            }
            #endregion

            private void _MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                if (ThumbEvent == null)
                {
                    return;
                }

                // Reports the press with the index this object currently holds, which changes as
                // the object is reused.
                ThumbEvent(this.Index, MicroThumbEventType.MouseLeftButtonDown, this, e);
            }

            public void CreateCtrl(Canvas parentCanvas)
            {
                if (m_isCreateCtrl == true)
                {
                    return;
                }

                m_thmCtrl = new MiniThumbnailPane();
                m_thmPane = m_thmCtrl.v_ThumbnailImage;
                m_thmPane.MouseLeftButtonDown += new MouseButtonEventHandler(_MouseLeftButtonDown);
                // The pane's own move storyboard becomes the base class's move animation.
                Storyboard moveSb = m_thmCtrl.FindResource("movePositionMiniThumbnail_Storyboard") as Storyboard;
                base.CreateCtrl(parentCanvas, m_thmCtrl, moveSb);
                m_isCreateCtrl = true;
            }

            public new void DestroyCtrl()
            {
                if (m_isCreateCtrl == false)
                {
                    return;
                }

                SetThumbImage(null);
                m_thmPane = null;
                m_thmCtrl = null;
                base.DestroyCtrl();
                m_isCreateCtrl = false;
            }

            /// <summary>
            /// サムネイルのサイズをセットする
            /// </summary>
            /// <param name="size">サムネイルのサイズ</param>
            public void SetThumbSize(Size size)
            {
                if (m_isCreateCtrl == false)
                {
                    return;
                }
                // Portrait or square sizes show the height adjust rectangle and landscape sizes
                // the width one; 160 x 120 shows the width rectangle.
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
                m_thmPane.Width = size.Width;
                m_thmPane.Height = size.Height;
            }

            public void SetThumbImage(BitmapImage bmpImg)
            {
                if (m_isCreateCtrl == false)
                {
                    return;
                }

                // IsImage follows whether a source is set; Reset clears it so _SetThumbData4CB
                // fetches a new image.
                if (bmpImg == null)
                {
                    m_isImage = false;
                }
                else
                {
                    m_isImage = true;
                }

                m_thmPane.Source = bmpImg;
            }

            public void RotateAngle2Right()
            {
                if (m_isCreateCtrl == false)
                {
                    return;
                }

                // Angles accumulate without wrapping: four right turns from 0 reach 360, not 0.
                m_rotateAngle += 90.0;

                this.RotateThumbnail(m_rotateAngle, true);
            }

            public void RotateAngle2Left()
            {
                if (m_isCreateCtrl == false)
                {
                    return;
                }
                m_rotateAngle -= 90.0;

                this.RotateThumbnail(m_rotateAngle, true);
            }

            /// <summary>
            /// Sets an absolute angle taken from the data callback, without animation.
            /// </summary>
            public void RotateAngle(Double toAngle)
            {
                if (m_isCreateCtrl == false)
                {
                    return;
                }

                m_rotateAngle = toAngle;

                this.RotateThumbnail(toAngle, false);
            }


            /// <summary>
            /// サムネイルを回転させる。
            /// </summary>
            /// <param name="angle">回転させたい角度</param>
            /// <param name="animationFlg">アニメーションをさせるならTrue、させないならFalse</param>
            public void RotateThumbnail(Double angle, Boolean animationFlg)
            {
                // Writes the angle into the first key frame of the chosen storyboard and starts it
                // on the image pane.
                DoubleKeyFrame destAngle;

                if (animationFlg == true)
                {
                    m_rotateStoryboard = this.m_thmCtrl.FindResource("rotateThumbnailImage_Storyboard") as Storyboard;
                    destAngle = (m_rotateStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0];
                }
                else
                {
                    m_rotateStoryboard = this.m_thmCtrl.FindResource("rotateThumbnailImage_NoAnimation_Storyboard") as Storyboard;
                    destAngle = (m_rotateStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0];
                }
                if (m_rotateStoryboard != null)
                {
                    m_rotateAngle = angle;
                    destAngle.Value = angle;
                    m_rotateStoryboard.Begin(this.m_thmPane);
                }
            }

            /// <summary>
            /// Stores the flag that _SetSelectState compares against before calling here.
            /// </summary>
            public void SetSelect(Boolean isSelect, Boolean isAnimation)
            {
                if (m_isCreateCtrl == false)
                {
                    return;
                }
                m_isSelected = isSelect;
                m_thmCtrl.ShowThumbnailSelect(isSelect, isAnimation);
            }

            /// <summary>
            /// Clears the image before the base reset so the next use fetches it again.
            /// </summary>
            public new void Reset()
            {
                this.SetThumbImage(null);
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
            #endregion
        }
        #endregion

        #region MoveCtrlWk Class
        /// <summary>
        /// Moves one element through a TranslateTransform, either by writing X and Y directly or by
        /// running a storyboard whose first key frames are rewritten with the target.
        /// </summary>
        private class MoveCtrlWk : IDisposable
        {
            #region Member - Default
            private Boolean m_isDispose = false;
            #endregion
            #region Member - WKParts
            private FrameworkElement m_frameWkElement = null;
            private TranslateTransform m_translateTf = null;
            private Storyboard m_storyboard = null;
            private DoubleKeyFrame m_dKeyFrame_X = null;
            private DoubleKeyFrame m_dKeyFrame_Y = null;
            private Timeline m_compTimeLine = null;
            private AnimationCompCBR m_moveAnimationCompCB = null;
            #endregion
            #region Member - Information Value
            /// <summary>
            /// True from BeginMoveAnimation until the completion handler; SetPoint stops the
            /// storyboard only while it is set.
            /// </summary>
            private Boolean m_isDoAnimation = false;
            #endregion
            #region Member - Operation Data
            #endregion
            #region Member - Function Class ADL
            #endregion

            #region Constructor/Destructor
            public MoveCtrlWk(FrameworkElement frameWkElement, TranslateTransform translateTf)
            {
                m_frameWkElement = frameWkElement;
                m_translateTf = translateTf;
            }

            ~MoveCtrlWk()
            {
                this.Dispose();
            }

            public void Dispose()
            {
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
            #endregion
            #region Public Method
            #region Get/Set
            public Point actualPosition
            {
                get
                {
                    return new Point(m_translateTf.X, m_translateTf.Y);
                }
            }
            #endregion

            #region Move/Animation
            /// <summary>
            /// Accepts only the first non-null storyboard. It looks for key-frame animations whose
            /// target path parameters, joined as text, read RenderTransformChildrenX or
            /// RenderTransformChildrenY, and keeps their first key frames. The last match also
            /// supplies the timeline whose Completed event ends a move. A storyboard with neither
            /// is not kept.
            /// </summary>
            public void SetMoveStoryboard(Storyboard storyboard, AnimationCompCBR animationCompCBR)
            {
                if (storyboard == null)
                {
                    return;
                }

                if (m_storyboard != null)
                {
                    return;
                }

                DoubleKeyFrame dKeyFrame_X = null;
                DoubleKeyFrame dKeyFrame_Y = null;
                Timeline compTimeline = null;

                for (Int32 i = 0; i < storyboard.Children.Count; i++)
                {
                    PropertyPath pp = Storyboard.GetTargetProperty(storyboard.Children[i]);
                    String pathParam = String.Empty;
                    for (Int32 j = 0; j < pp.PathParameters.Count; j++)
                    {
                        pathParam += pp.PathParameters[j].ToString();
                    }

                    if (pathParam == "RenderTransformChildrenX")
                    {
                        if ((storyboard.Children[i] as DoubleAnimationUsingKeyFrames).KeyFrames.Count == 0)
                        {
                            continue;
                        }
                        dKeyFrame_X = (storyboard.Children[i] as DoubleAnimationUsingKeyFrames).KeyFrames[0];
                        compTimeline = storyboard.Children[i];
                    }
                    else if (pathParam == "RenderTransformChildrenY")
                    {
                        if ((storyboard.Children[i] as DoubleAnimationUsingKeyFrames).KeyFrames.Count == 0)
                        {
                            continue;
                        }
                        dKeyFrame_Y = (storyboard.Children[i] as DoubleAnimationUsingKeyFrames).KeyFrames[0];
                        compTimeline = storyboard.Children[i];
                    }

                    if (dKeyFrame_X != null && dKeyFrame_Y != null)
                    {
                        break;
                    }
                }

                if (dKeyFrame_X != null || dKeyFrame_Y != null)
                {
                    // HoldEnd keeps the final offset after the storyboard ends, until SetPoint
                    // stops it.
                    storyboard.FillBehavior = FillBehavior.HoldEnd;
                    m_storyboard = storyboard;
                    m_moveAnimationCompCB = animationCompCBR;
                    m_dKeyFrame_X = dKeyFrame_X;
                    m_dKeyFrame_Y = dKeyFrame_Y;
                    m_compTimeLine = compTimeline;
                    m_compTimeLine.Completed += new EventHandler(_MoveAnimation_Completed);
                }
            }

            /// <summary>
            /// Stopping the storyboard removes its held value, so the X and Y written next are what
            /// shows.
            /// </summary>
            public void SetPoint(Point point)
            {
                if (m_storyboard != null)
                {
                    if (m_isDoAnimation == true)
                    {
                        m_storyboard.Stop(m_frameWkElement);
                    }
                }

                if (m_translateTf == null)
                {
                    return;
                }

                m_translateTf.X = point.X;
                m_translateTf.Y = point.Y;
            }

            /// <summary>
            /// Without a storyboard the move is instant. Otherwise the key frames get the target,
            /// and the storyboard starts as controllable, which Stop and SkipToFill with the same
            /// element require.
            /// </summary>
            public void BeginMoveAnimation(Point toPoint)
            {
                if (m_storyboard == null)
                {
                    this.SetPoint(toPoint);
                    return;
                }

                if (m_isDoAnimation == true)
                {
                    m_storyboard.Stop(m_frameWkElement);
                }
                if (m_dKeyFrame_X != null)
                {
                    m_dKeyFrame_X.Value = toPoint.X;
                }
                if (m_dKeyFrame_Y != null)
                {
                    m_dKeyFrame_Y.Value = toPoint.Y;
                }

                m_storyboard.Begin(m_frameWkElement, true);
                m_isDoAnimation = true;
            }

            /// <summary>
            /// Jumps a running move to its end value.
            /// </summary>
            public void SkipToFill()
            {
                if (m_storyboard == null)
                {
                    return;
                }

                if (m_isDoAnimation == true)
                {
                    m_storyboard.SkipToFill(m_frameWkElement);
                }
            }
            #endregion
            #endregion
            #region Private Event
            private void _MoveAnimation_Completed(Object sender, EventArgs e)
            {
                if (m_isDispose == true)
                {
                    return;
                }

                // actualPosition is read before SetPoint stops the storyboard, so the animated end
                // value becomes the base value and the element stays where the animation left it.
                this.SetPoint(actualPosition);

                m_isDoAnimation = false;

                if (m_moveAnimationCompCB != null)
                {
                    m_moveAnimationCompCB.Invoke();
                }
            }
            #endregion
            #region Private Member Method
            #endregion
        }
        #endregion
        #endregion

        #region Inner Class ADL
        #region AnimationCompCBR Delegate
        /// <summary>
        /// Called by MoveCtrlWk when a move animation completes.
        /// </summary>
        private delegate void AnimationCompCBR();
        #endregion
        #endregion
    }
}
