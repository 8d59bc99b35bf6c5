/*
 * Displays UploadItemCtrl rows stacked vertically as a single-selection list that responds to
 * mouse clicks and the Up and Down keys. Each row sits directly below the one before it, so Add
 * and RemoveAt recompute positions. The selection is an index into Controls, and the previous
 * index is kept beside it so that the change callback fires only when the selection actually
 * moves. SetItemColor always recolors the row at the current index, which is why every path
 * unselects the old row before moving the index and selects the new row after. UpdateAutoScroll
 * and OnMouseWheel together keep scrolling tied to the rows' total height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MovieUploaderForYouTube.UserClass;

namespace MovieUploaderForYouTube
{
    /// <summary>
    /// アップロードリストボックスクラス
    /// </summary>
    public partial class UploadListBox : UserControl
    {
        #region [Const]
        /// <summary>
        /// Index value meaning no row is selected; it is also what GetIndex returns when a row is
        /// not found.
        /// </summary>
        private const int NOT_ITEM_SELECTED = -1;
        /// <summary>
        /// Scroll minimum height used while all rows fit in the view. OnMouseWheel ignores the
        /// wheel while the rows' total height is below this value.
        /// </summary>
        private const int AUTOSCROLL_DUMMY_NUM = 1000;
        #endregion

        /// <summary>
        /// Each of these two fields holds at most one callback, because the setters ignore every
        /// assignment after the first.
        /// </summary>
        private UploadListBox.ClickEvent _clickEvent;
        private UploadListBox.SelectItemChange _selectItemChangeEvent;
        private bool m_isMouseHover;
        private readonly Size SMALL_THUMB_SIZE = new Size(60, 60);
        /// <summary>
        /// Area in each row that the thumbnail panel is centered in.
        /// </summary>
        private readonly Rectangle SMALL_THUMB_VIEWAREA = new Rectangle(0, 0, 72, 66);
        /// <summary>
        /// Alpha 204 makes the selected row's back color partly transparent.
        /// </summary>
        private readonly Color COLOR_SELECT_BACK = Color.FromArgb(204, 170, 201, 221);
        private readonly Color COLOR_SELECT_FORE = Color.FromArgb(0, 0, 51);
        private readonly Color COLOR_NONSELECT_BACK = Color.FromArgb(56, 57, 58);
        private readonly Color COLOR_NONSELECT_FORE = Color.White;
        private readonly Color COLOR_DISENABLE_FORE = Color.FromArgb(131, 130, 130);

        #region [メリットメンバ]
        #region [内部クラス]
        private enum ItemSelectState
        {
            SELECT,
            NON_SELECT,
        }
        #endregion

        /// <summary>
        ///  アイテムクリックイベント
        /// </summary>
        public delegate void ClickEvent();

        /// <summary>
        /// リストボックスアイテム移動イベント
        /// </summary>
        public delegate void SelectItemChange();
        #endregion

        #region [変数]
        /// <summary>
        /// Index into Controls of the selected row, or NOT_ITEM_SELECTED.
        /// </summary>
        private int _selectedIndex = NOT_ITEM_SELECTED;
        private int _oldIndex = NOT_ITEM_SELECTED;
        #endregion

        #region [プロパティ]
        /// <summary>
        /// 選択されたアイテムのインデックス
        /// </summary>
        public int SelectedIndex
        {
            get { return this._selectedIndex; }
        }
        /// <summary>
        /// 1つ前に選択されたアイテムのインデックス
        /// </summary>
        public int OldIndex
        {
            get { return this._oldIndex; }
        }
        #endregion

        #region [ハンドラ]
        /// <summary>
        /// リストボックスクリックハンドラ
        /// </summary>
        public ClickEvent ListBoxClick
        {
            // Only the first callback assigned is kept; later assignments are ignored without any
            // error.
            set
            {
                if (this._clickEvent != null) return;
                this._clickEvent = new ClickEvent(value.Invoke);
            }
        }

        /// <summary>
        /// アイテム移動後イベントハンドラー
        /// </summary>
        public ClickEvent ListBoxSelectItemChange
        {
            // Accepts a ClickEvent and wraps it as a SelectItemChange. As with ListBoxClick, only
            // the first assignment takes effect.
            set
            {
                if (this._selectItemChangeEvent != null) return;
                this._selectItemChangeEvent = new SelectItemChange(value.Invoke);
            }
        }

        #endregion

        #region [メソッド]
        /// <summary>
        /// Row height is measured from a throwaway UploadItemCtrl, so all rows are assumed to share
        /// one height. Example with 70 px rows and a client height of 400: five rows take 350 px
        /// and fit, so the scrollbar is disabled and the minimum height is 1000. Seven rows take
        /// 490 px, which exceeds 400, so the scrollbar is enabled and the minimum height becomes
        /// 490.
        /// </summary>
        private void UpdateAutoScroll()
        {
            UploadItemCtrl ctrl = new UploadItemCtrl();

            if (ctrl.Height * this.Controls.Count <=
                this.ClientRectangle.Height)
            {
                this.AutoScroll = false;
                this.VerticalScroll.Enabled = false;
            
                this.AutoScroll = true;
                this.AutoScrollMinSize = new Size(0, AUTOSCROLL_DUMMY_NUM);
            }
            else
            {
                this.AutoScroll = false;
                this.VerticalScroll.Enabled = true;

                this.AutoScroll = true;
                this.AutoScrollMinSize = new Size(0, ctrl.Height * this.Controls.Count);
            }
            ctrl.Dispose();
        }

        /// <summary>
        /// Matches the row by reference. The cast assumes every child is an UploadItemCtrl.
        /// </summary>
        private int GetIndex(UploadItemCtrl ctrl)
        {
            int ret = NOT_ITEM_SELECTED;
            for (int i = 0; i < this.Controls.Count; i++)
            {
                if ((UploadItemCtrl)this.Controls[i] == ctrl)
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Recolors the row at the current selected index rather than a row passed in, so
        /// _selectedIndex must be a valid index when this is called. In the unselected state, a row
        /// whose IsEnable is false gets dim gray text instead of white.
        /// </summary>
        private void SetItemColor(ItemSelectState state)
        {
            Color backColor = this.COLOR_NONSELECT_BACK;
            Color txtColor = this.COLOR_NONSELECT_FORE;
            switch (state)
            {
                case ItemSelectState.SELECT:
                    backColor = this.COLOR_SELECT_BACK;
                    txtColor = this.COLOR_SELECT_FORE;
                    break;
                case ItemSelectState.NON_SELECT:
                    if (!((UploadItemCtrl)this.Controls[this._selectedIndex]).IsEnable)
                    {
                        txtColor = this.COLOR_DISENABLE_FORE;
                    }
                    else
                    {
                        txtColor = this.COLOR_NONSELECT_FORE;
                    }
                        backColor = this.COLOR_NONSELECT_BACK;
                    break;
            }
            ((UploadItemCtrl)this.Controls[this._selectedIndex]).Tiltle.ForeColor = txtColor;
            ((UploadItemCtrl)this.Controls[this._selectedIndex]).FileName.ForeColor = txtColor;
            ((UploadItemCtrl)this.Controls[this._selectedIndex]).PlayBackTime.ForeColor = txtColor;
            ((UploadItemCtrl)this.Controls[this._selectedIndex]).FileSize.ForeColor = txtColor;
            ((UploadItemCtrl)this.Controls[this._selectedIndex]).CaptureDate.ForeColor = txtColor;
            ((UploadItemCtrl)this.Controls[this._selectedIndex]).BackColor = backColor;
        }

        #region [基本メソッド]

        /// <summary>
        /// アイテムの追加
        /// </summary>
        /// <param name="item">UploadItemCtrlクラス</param>
        public void Add(UploadItemCtrl item)
        {
            Point pos;

            if (this.Controls.Count == 0)
            {
                pos = new Point(0, 0);
            }
            else
            {
                // Places the new row below the last one: if the last row sits at Y 140 and rows
                // are 70 px high, the new row goes to Y 210.
                pos = new Point(0, item.Height + this.Controls[this.Controls.Count - 1].Location.Y);
            }
            item.Location = pos;

            this.Controls.Add(item);

            item.ItemMouseDownEvent += new UploadItemCtrl.ItemMouseDownEventHandler(this.UploadItemListBox_MouseDown);
            item.ItemPreviewKeyDownEvent += new UploadItemCtrl.ItemPreviewKeyDownEventHandler(this.UploadListBox_PreviewKeyDown);
            item.ItemMouseHoverEvent += new UploadItemCtrl.ItemMouseHoverEventHandler(this.UploadListBox_MouseHover);
            item.ItemMouseLeaveEvent += new UploadItemCtrl.ItemMouseLeaveEventHandler(this.UploadListBox_MouseLeave);

            // Scales the thumbnail to fit 60x60 while keeping its aspect ratio. A 320x240 image
            // becomes 60x45 with a 62x47 panel; a 240x320 image becomes 45x60. The panel adds one
            // pixel on each side. Thumb.Image must be set before Add is called.
            if (item.Thumb.Image.Height < item.Thumb.Image.Width)
            {
                item.Thumb.Size = new System.Drawing.Size(
                    SMALL_THUMB_SIZE.Width,
                    (item.Thumb.Image.Height * SMALL_THUMB_SIZE.Width) / item.Thumb.Image.Width);
                item.ThumbPanel.Size = new Size(
                    item.Thumb.Size.Width + 2,
                    item.Thumb.Size.Height + 2);
            }
            else
            {
                item.Thumb.Size = new System.Drawing.Size(
                    (item.Thumb.Image.Width * SMALL_THUMB_SIZE.Height) / item.Thumb.Image.Height,
                    SMALL_THUMB_SIZE.Height);
                item.ThumbPanel.Size = new Size(
                    item.Thumb.Size.Width + 2,
                    item.Thumb.Size.Height + 2);
            }

            // Centers the panel in the 72x66 area: for a 62x47 panel, X is (72 - 62) / 2 = 5, and
            // Y moves down by (66 - 47) / 2 = 9 from the panel's current position.
            item.ThumbPanel.Location = new System.Drawing.Point(
                (this.SMALL_THUMB_VIEWAREA.Width - item.ThumbPanel.Size.Width ) / 2,
                item.ThumbPanel.Location.Y + (this.SMALL_THUMB_VIEWAREA.Height - item.ThumbPanel.Size.Height) / 2);

            // The old row must be unselected here, while the index still points to it.
            if (this._selectedIndex != NOT_ITEM_SELECTED)
            {
                this.SetItemColor(ItemSelectState.NON_SELECT);
            }

            this._oldIndex = _selectedIndex;
            // Every Add selects the newly added last row.
            this._selectedIndex = this.Controls.Count - 1;
            if (this._selectedIndex != NOT_ITEM_SELECTED)
            {
                this.SetItemColor(ItemSelectState.SELECT);
            }

            this.UpdateAutoScroll();

            // On the first Add, the index moves from -1 to 0, so the callback fires.
            if(this._selectItemChangeEvent != null && this._selectedIndex != this._oldIndex)
                this._selectItemChangeEvent();
        }
        
        /// <summary>
        /// アイテムの削除
        /// </summary>
        /// <param name="index">削除するアイテムのインデックス</param>
        public void RemoveAt(int index)
        {
            int incPoint = 0;
            if (this.Controls.Count == 0 ||
                index < 0 ||
                this.Controls.Count < index)
            {
                throw new System.ArgumentOutOfRangeException();
            }
            else
            {
                this.Controls.RemoveAt(index);
                if (this.Controls.Count != 0 || this.Controls.Count != index)
                {
                    this.SuspendLayout();
                    for (incPoint = 0; incPoint < this.Controls.Count ; incPoint++)
                    {
                        // Only rows that were below the removed one move, each shifting up one row
                        // height to close the gap.
                        if (index <= incPoint)
                        {
                            this.Controls[incPoint].Location =
                                new Point(0, this.Controls[incPoint].Location.Y - this.Controls[incPoint].Height);
                        }
                    }
                    this.ResumeLayout();
                }

                this.UpdateAutoScroll();
                // If the removed row was not the first and the rows still overflow the view, the
                // view scrolls to the row just above the removed one.
                if (0 != index)
                {
                    UploadItemCtrl item = new UploadItemCtrl();
                    if (this.ClientRectangle.Height <
                        (item.Height * Controls.Count))
                    {
                        this.AutoScrollPosition = new Point(0, Controls[index - 1].Location.Y);
                    }
                    item.Dispose();
                }
            }

            // Removal always clears the selection. The change callback fires only if a row was
            // selected beforehand.
            this._oldIndex = _selectedIndex;
            if (this._selectedIndex != NOT_ITEM_SELECTED && this._selectedIndex != index)
            {
                if (index < this._selectedIndex) this._selectedIndex--;
                this.SetItemColor(ItemSelectState.NON_SELECT);
            }
            this._selectedIndex = NOT_ITEM_SELECTED;
            if (this._selectItemChangeEvent != null && this._selectedIndex != this._oldIndex)
                this._selectItemChangeEvent();
        }
        #endregion

        /// <summary>
        /// Clears the selection and recolors the row, but unlike the other paths it does not invoke
        /// the selection-change callback.
        /// </summary>
        public void LeaveSelectionItem()
        {
            if (0 <= this._selectedIndex)
            {
                this.SetItemColor(ItemSelectState.NON_SELECT);

                this._oldIndex = _selectedIndex;
                this._selectedIndex = -1;
            }
        }
        #endregion

        #region [コンストラクタ]
        /// <summary>
        /// 構築
        /// </summary>
        public UploadListBox()
        {
            this.InitializeComponent();

            // The scrollbar is shown but disabled until UpdateAutoScroll decides whether the rows
            // overflow.
            this.VerticalScroll.Visible = true;
            this.VerticalScroll.Enabled = false;

            // Double buffering, with all painting done in WM_PAINT, reduces flicker while rows are
            // added, moved and recolored.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
       }
        #endregion

        #region [リスナ]
        #region [マウスアクション系]
        /// <summary>
        /// アイテムボックスがクリックされた時のハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UploadItemListBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is UploadItemCtrl)
            {
                UploadItemCtrl item = (UploadItemCtrl)sender;

                if (0 <= this._selectedIndex)
                {
                    this.SetItemColor(ItemSelectState.NON_SELECT);
                }

                this._oldIndex = this._selectedIndex;
                this._selectedIndex = GetIndex(item);
                // If the sender is not a child of this list, the previous selection is kept.
                if (this._selectedIndex < 0)
                {
                    this._selectedIndex = this._oldIndex;
                }

                if (0 <= this._selectedIndex)
                {
                    // Focus moves to the row so that its preview key event, wired in Add, receives
                    // the arrow keys.
                    this.Controls[this._selectedIndex].Focus();

                    this.SetItemColor(ItemSelectState.SELECT);
                }

                //アイテムクリックのイベントリスナ呼び出し
                if(this._clickEvent != null)
                   this._clickEvent.Invoke();

                // The click callback above runs on every mouse-down, including a click on the row
                // that is already selected. This callback runs only when the index changed.
                if (this._selectItemChangeEvent != null && this._selectedIndex != this._oldIndex)
                    this._selectItemChangeEvent.Invoke();
            }
        }
        #endregion
        #region [キーボードアクション系]
        private void UploadListBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Only Up and Down are handled, and only while a row is selected; other keys pass
            // through untouched.
            if (this._selectedIndex < 0)
            {
                return;
            }
            else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
            }
            else {
                return;
            }

            if (0 <= this._selectedIndex)
            {
                this.SetItemColor(ItemSelectState.NON_SELECT);
            }

            switch (e.KeyCode)
            {
                case Keys.Up:
                    this._oldIndex = _selectedIndex;
                    this._selectedIndex--;
                    // The index is clamped at both ends. Pressing Up on row 0 stays at 0, and
                    // because the old and new index match, no change callback fires.
                    if (this._selectedIndex < 0)
                    {
                        this._selectedIndex = 0;
                    }
                    break;
                case Keys.Down:
                    this._oldIndex = _selectedIndex;
                    this._selectedIndex++;
                    if ((this.Controls.Count - 1) < this._selectedIndex)
                    {
                        this._selectedIndex = this.Controls.Count - 1;
                    }
                    break;
            }

            this.Controls[this._selectedIndex].Focus();
            this.SetItemColor(ItemSelectState.SELECT);
            // Marks the arrow key as an input key so it reaches this control instead of moving
            // focus to another control.
            e.IsInputKey = true;

            if (this._selectItemChangeEvent != null && this._oldIndex != this._selectedIndex)
                this._selectItemChangeEvent.Invoke();
        }

        private void UploadListBox_Leave(object sender, EventArgs e)
        {
            if (this._selectedIndex < 0)
            {
                return;
            }
        }
        #endregion

        #region [マウスホバー]
        /// <summary>
        /// Every row raises these events, so IsMouseHover reports whether the pointer is over any
        /// row.
        /// </summary>
        void UploadListBox_MouseHover(object sender, EventArgs e)
        {
            this.m_isMouseHover = true;
        }

        void UploadListBox_MouseLeave(object sender, EventArgs e)
        {
            this.m_isMouseHover = false;
        }

        public bool IsMouseHover
        {
            get { return this.m_isMouseHover; }
        }
        #endregion

            #endregion
        /// <summary>
        /// マウスホイールイベント
        /// </summary>
        /// <param name="e">マウスイベント引数</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // With no rows, the wheel is ignored entirely.
            if (0 < this.Controls.Count)
            {
                // While the rows fit, the minimum height is the 1000 placeholder and the total row
                // height is below it, so the wheel does nothing. Once the rows overflow, the
                // minimum equals the total height and scrolling passes to the base class.
                if (this.Controls[0].Height * this.Controls.Count < this.AutoScrollMinSize.Height)
                {
                    return;
                }
                else
                {
                    base.OnMouseWheel(e);
                }
            }
        }
    }
}
