/*
 * A WPF user control that shows one photo thumbnail with a detail pane and a print-count pane, and
 * changes its look by starting named storyboards looked up from its own resources. Callers pick
 * which panes are visible through a view mode, switch focus and selection highlights, play add,
 * delete, show and hide animations, and rotate or resize the image through the inner thumbnail
 * pane. Each animation method attaches a private completion handler before it starts its
 * storyboard, and that handler re-raises a public Completed event so the owner can chain the next
 * step. Clicks, count-button presses and the child panes' rotation and accent completions are
 * likewise re-raised outward, mostly with this control as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Input.StylusPlugIns;


namespace CA301UI.Common.Controls
{
    /// <summary>サムネイル表示用コントロール</summary>
    public partial class PrintThumbnail : UserControl, IView
    {
        #region フィールド

        /// <summary>モード</summary>
        public enum MODE
        {
            /// <summary>
            /// ChangeThumbnailView maps each member to a show or hide of each pane: NORMAL hides
            /// both panes, DETAIL shows only the detail pane, PRINTCOUNT shows only the print-count
            /// pane, and BOTH shows the two together.
            /// </summary>
            NORMAL,
            DETAIL,
            PRINTCOUNT,
            BOTH,
        }

        #endregion

        /// <summary>
        /// 回転アニメーション完了
        /// </summary>
        public event EventHandler CompletedRotateThumbnail = null;
        /// <summary>
        /// フォーカス表示アニメーション完了
        /// </summary>
        public event EventHandler CompletedShowThumbnailFocus = null;
        /// <summary>
        /// 選択表示アニメーション完了
        /// </summary>
        public event EventHandler CompletedShowThumbnailSelect = null;
        /// <summary>
        /// 詳細表示アニメーション完了
        /// </summary>
        public event EventHandler CompletedShowDetailPane = null;
        /// <summary>
        /// プリント数表示アニメーション完了
        /// </summary>
        public event EventHandler CompletedShowPrintCountPane = null;
        /// <summary>
        /// プリント数アクセント表示表示アニメーション完了
        /// </summary>
        public event EventHandler CompletedShowThumbnailPrintCountAccentuate = null;
        /// <summary>
        /// サムネイル追加アニメーション完了
        /// </summary>
        public event EventHandler CompletedAddThumbnail = null;
        /// <summary>
        /// サムネイル削除アニメーション完了
        /// </summary>
        public event EventHandler CompletedDeleteThumbnail = null;      
        /// <summary>
        /// 選択イベントを伝搬する
        /// </summary>
        public event EventHandler Selected = null;
        /// <summary>
        /// 写真枚数を増やすボタン押下イベントを伝搬する
        /// </summary>
        public event EventHandler SelectedPrintCountUpButton = null;
        /// <summary>
        /// 写真枚数を減らすボタン押下イベントを伝搬する
        /// </summary>
        public event EventHandler SelectedPrintCountDownButton = null;

        /// <summary>写真の撮影日時</summary>
        public string PhotographDate { get { return v_DetailPane.v_PhotographDateLabel.Text; } }

        /// <summary>ファイル名文字列</summary>
        public string FileName { get { return v_DetailPane.v_FileNameLabel.Text; } }

        /// <summary>モード</summary>
        private MODE m_viewMode = MODE.NORMAL;

        /// <summary>画像データ</summary>
        private PictureData m_imageData = null;


        /// <summary>コンストラクタ</summary>
        public PrintThumbnail()
        {
            // Must run before the subscriptions below, because the named child elements such as
            // v_PrintCountPane and v_ThumbnailPane are only created by InitializeComponent;
            // touching them earlier would throw a NullReferenceException.
            this.InitializeComponent();


            // 写真選択（印刷対象）
            this.MouseEnter += new MouseEventHandler(PrintThumbnail_MouseEnter);

            // A left press on the control is only reported outward as Selected; the handler
            // changes no selection state itself, so any highlight has to be requested back through
            // ShowThumbnailSelect.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(OrganizeImagesThumbnail_MouseLeftButtonDown);

            // The count buttons only notify the owner; nothing in this control changes a print
            // count, so any change of the shown number has to come from a subscriber.
            v_PrintCountPane.v_PrintCountUpButton.Click += new RoutedEventHandler(v_PrintCountUpButton_Click);
            v_PrintCountPane.v_PrintCountDownButton.Click += new RoutedEventHandler(v_PrintCountDownButton_Click);

            // The rotation itself is done by the inner pane; its completion is relayed through
            // CompletedRotateThumbnail so callers do not need to subscribe to the child.
            v_ThumbnailPane.CompletedRotateThumbnail += new EventHandler(v_ThumbnailPane_CompletedRotateThumbnail);
        }

        /// <summary>右方向にサムネイル回転</summary>
        public void RotateRightThumbnail()
        {
            v_ThumbnailPane.RotateRightThumbnail();
        }

        /// <summary>左方向にサムネイル回転</summary>
        public void RotateLeftThumbnail()
        {
            v_ThumbnailPane.RotateLeftThumbnail();
        }

        /// <summary>thumbnail rotate</summary>
        public void RotateThumbnail(double angle)
        {
            // The angle is handed over unchanged, with a fixed false as the second argument.
            v_ThumbnailPane.RotateThumbnail(angle, false);
        }

        /// <summary>vThumbnailpaneの画像回転アニメーションの完了</summary>
        private void v_ThumbnailPane_CompletedRotateThumbnail(object sender, EventArgs e)
        {
            // Relays with this control as sender rather than the inner pane, so subscribers can
            // tell which thumbnail finished rotating.
            if (this.CompletedRotateThumbnail != null)
            {
                this.CompletedRotateThumbnail(this, e);
            }
        }

        #region 利用者操作・外部操作

        /// <summary> フォーカス画像表示の開始・停止 </summary>
        /// <param name="showFlg">制御するアニメーションの種類 (true: 表示 / false: 非表示)</param>
        /// <param name="animationFlg">アニメーションの有無 (true: アニメーションを行う / false: アニメーションを行わない)</param>
        public void ShowThumbnailFocus(bool showFlg, bool animationFlg)
        {
            // The two flags pick one of four storyboard keys, show or hide, each in an animated
            // and a NoAnimation variant; for example showFlg false with animationFlg true selects
            // the hide animation.
            Storyboard targetStoryboard = null;
            if (showFlg)
            {
                if (animationFlg)
                {
                    // 表示アニメーション開始
                    targetStoryboard = this.FindResource("v3100_showThumbnailFocus_Storyboard") as Storyboard;
                }
                else
                {
                    // 非アニメーション表示
                    targetStoryboard = this.FindResource("v3100_showThumbnailFocus_NoAnimation_Storyboard") as Storyboard;
                }
            }
            else
            {
                if (animationFlg)
                {
                    // 非表示アニメーション開始
                    targetStoryboard = this.FindResource("v3100_hideThumbnailFocus_Storyboard") as Storyboard;
                }
                else
                {
                    // 非アニメーション非表示
                    targetStoryboard = this.FindResource("v3100_hideThumbnailFocus_NoAnimation_Storyboard") as Storyboard;
                }
            }

            // アニメーションを開始する
            if (targetStoryboard != null)
            {
                // FindResource can return the same storyboard instance on each call, so removing
                // the handler first keeps at most one subscription of it, and the completion event
                // fires once per run instead of once for every call made so far.
                targetStoryboard.Completed -= new EventHandler(ShowThumbnailFocus_Completed);
                targetStoryboard.Completed += new EventHandler(ShowThumbnailFocus_Completed);
                // Begin(this) resolves the storyboard's target names inside this control, so the
                // animation acts on this thumbnail's own elements.
                targetStoryboard.Begin(this);
            }

        }

        /// <summary>アニメーション終了時処理</summary>
        private void ShowThumbnailFocus_Completed(object sender, EventArgs e)
        {
            // Raised for the animated and the NoAnimation variants alike, since both are started
            // as storyboards and both complete.
            if (this.CompletedShowThumbnailFocus != null)
            {
                this.CompletedShowThumbnailFocus(this, e);
            }
        }

        /// <summary> 選択画像表示の開始・停止 </summary>
        /// <param name="showFlg">制御するアニメーションの種類 (true: 表示 / false: 非表示)</param>
        /// <param name="animationFlg">アニメーションの有無 (true: アニメーションを行う / false: アニメーションを行わない)</param>
        public void ShowThumbnailSelect(bool showFlg, bool animationFlg)
        {
            // Same four-way choice as ShowThumbnailFocus, using the select storyboards instead.
            Storyboard targetStoryboard = null;
            if (showFlg)
            {
                if (animationFlg)
                {
                    // 表示アニメーション開始
                    targetStoryboard = this.FindResource("v3100_showThumbnailSelect_Storyboard") as Storyboard;
                }
                else
                {
                    // 非アニメーション表示
                    targetStoryboard = this.FindResource("v3100_showThumbnailSelect_NoAnimation_Storyboard") as Storyboard;
                }
            }
            else
            {
                if (animationFlg)
                {
                    // 非表示アニメーション開始
                    targetStoryboard = this.FindResource("v3100_hideThumbnailSelect_Storyboard") as Storyboard;
                }
                else
                {
                    // 非アニメーション非表示
                    targetStoryboard = this.FindResource("v3100_hideThumbnailSelect_NoAnimation_Storyboard") as Storyboard;
                }
            }

            // アニメーションを開始する
            if (targetStoryboard != null)
            {
                targetStoryboard.Completed -= new EventHandler(ShowThumbnailSelect_Completed);
                targetStoryboard.Completed += new EventHandler(ShowThumbnailSelect_Completed);
                targetStoryboard.Begin(this);
                // The detail pane's own selection look is switched with the same flags, but only
                // when a select storyboard was found; its completion is not reported here, because
                // CompletedShowThumbnailSelect follows only this control's storyboard.
                v_DetailPane.ShowThumbnailDetailSelect(showFlg, animationFlg);
            }

        }

        /// <summary>アニメーション終了時処理</summary>
        private void ShowThumbnailSelect_Completed(object sender, EventArgs e)
        {
            // Fires when this control's select storyboard ends, regardless of where the detail
            // pane's animation is.
            if (this.CompletedShowThumbnailSelect != null)
            {
                this.CompletedShowThumbnailSelect(this, e);
            }
        }

        /// <summary> 詳細ペイン表示の開始・停止 </summary>
        /// <param name="showFlg">制御するアニメーションの種類 (true: 表示 / false: 非表示)</param>
        /// <param name="animationFlg">アニメーションの有無 (true: アニメーションを行う / false: アニメーションを行わない)</param>
        private void ShowDetailPane(bool showFlg, bool animationFlg)
        {
            // Private, and reached only through ChangeThumbnailView, which derives showFlg from
            // the view mode.
            Storyboard targetStoryboard = null;
            if (showFlg)
            {
                if (animationFlg)
                {
                    // 表示アニメーション開始
                    targetStoryboard = this.FindResource("v3100_showThumbnailDetail_Storyboard") as Storyboard;
                }
                else
                {
                    // 非アニメーション表示
                    targetStoryboard = this.FindResource("v3100_showThumbnailDetail_NoAnimation_Storyboard") as Storyboard;
                }
            }
            else
            {
                if (animationFlg)
                {
                    // 非表示アニメーション開始
                    targetStoryboard = this.FindResource("v3100_hideThumbnailDetail_Storyboard") as Storyboard;
                }
                else
                {
                    // 非アニメーション非表示
                    targetStoryboard = this.FindResource("v3100_hideThumbnailDetail_NoAnimation_Storyboard") as Storyboard;
                }
            }

            // アニメーションを開始する
            if (targetStoryboard != null)
            {
                targetStoryboard.Completed -= new EventHandler(ShowDetailPane_Completed);
                targetStoryboard.Completed += new EventHandler(ShowDetailPane_Completed);
                targetStoryboard.Begin(this);
            }
        }

        /// <summary>アニメーションの処理</summary>
        private void ShowDetailPane_Completed(object sender, EventArgs e)
        {
            // Raised on hide as well as show, so every mode change fires it, even when the pane
            // was already hidden and is hidden again.
            if (this.CompletedShowDetailPane != null)
            {
                this.CompletedShowDetailPane(this, e);
            }
        }

        /// <summary> プリント数表示の開始・停止 </summary>
        /// <param name="showFlg">制御するアニメーションの種類 (true: 表示 / false: 非表示)</param>
        /// <param name="animationFlg">アニメーションの有無 (true: アニメーションを行う / false: アニメーションを行わない)</param>
        private void ShowPrintCountPane(bool showFlg, bool animationFlg)
        {
            // Same pattern as ShowDetailPane for the print-count pane, and likewise reached only
            // from ChangeThumbnailView.
            Storyboard targetStoryboard = null;
            if (showFlg)
            {
                if (animationFlg)
                {
                    // 表示アニメーション開始
                    targetStoryboard = this.FindResource("v3100_showThumbnailPrintCount_Storyboard") as Storyboard;
                }
                else
                {
                    // 非アニメーション表示
                    targetStoryboard = this.FindResource("v3100_showThumbnailPrintCount_NoAnimation_Storyboard") as Storyboard;
                }
            }
            else
            {
                if (animationFlg)
                {
                    // 非表示アニメーション開始
                    targetStoryboard = this.FindResource("v3100_hideThumbnailPrintCount_Storyboard") as Storyboard;
                }
                else
                {
                    // 非アニメーション非表示
                    targetStoryboard = this.FindResource("v3100_hideThumbnailPrintCount_NoAnimation_Storyboard") as Storyboard;
                }
            }

            // アニメーションを開始する
            if (targetStoryboard != null)
            {
                targetStoryboard.Completed -= new EventHandler(ShowPrintCountPane_Completed);
                targetStoryboard.Completed += new EventHandler(ShowPrintCountPane_Completed);
                targetStoryboard.Begin(this);
            }
        }

        /// <summary>アニメーションの処理</summary>
        private void ShowPrintCountPane_Completed(object sender, EventArgs e)
        {
            // Like CompletedShowDetailPane, this fires on every mode change, because every defined
            // mode either shows or hides this pane.
            if (this.CompletedShowPrintCountPane != null)
            {
                this.CompletedShowPrintCountPane(this, e);
            }
        }

        /// <summary>プリント数アクセント表示表示の開始・停止</summary>
        /// <param name="showFlg">注目対象を増やすトリガー (true: 表示 / false: 非表示)</param>
        /// <param name="animationFlg">アニメーションの有無 (true: アニメーションを行う / false: アニメーションを行わない)</param>
        public void ShowThumbnailPrintCountAccentuate(bool showFlg, bool animationFlg)
        {
            // The accent animation lives in the print-count pane; removing and re-adding the relay
            // keeps a single handler on it however often this method is called.
            v_PrintCountPane.CompletedShowThumbnailPrintCountAccentuate -= new EventHandler(v_PrintCountPane_CompletedShowThumbnailPrintCountAccentuate);
            v_PrintCountPane.CompletedShowThumbnailPrintCountAccentuate += new EventHandler(v_PrintCountPane_CompletedShowThumbnailPrintCountAccentuate);
            // Both flags are forwarded unchanged; which storyboard runs is decided inside the
            // pane.
            v_PrintCountPane.ShowThumbnailPrintCountAccentuate(showFlg, animationFlg);
        }

        /// <summary>プリント数アクセント表示表示アニメーション完了時処理</summary>
        /// <param name="sender">画像表示グリッド</param>
        /// <param name="e">イベントパラメーター</param>
        private void v_PrintCountPane_CompletedShowThumbnailPrintCountAccentuate(object sender, EventArgs e)
        {
            // Relayed with this control as sender instead of the print-count pane.
            if (this.CompletedShowThumbnailPrintCountAccentuate != null)
            {
                this.CompletedShowThumbnailPrintCountAccentuate(this, e);
            }
        }

        /// <summary>プリント対象選択時の表示</summary>
        public void AddThumbnail()
        {
            // FindResource throws when the key is missing, so this null check only skips a
            // resource that exists but is not a Storyboard.
            Storyboard targetStoryboard = this.FindResource("v3100_addThumbnail_Storyboard") as Storyboard;
            if (targetStoryboard != null)
            {
                targetStoryboard.Completed -= new EventHandler(AddThumbnail_Completed);
                targetStoryboard.Completed += new EventHandler(AddThumbnail_Completed);
                targetStoryboard.Begin(this);
            }
        }

        /// <summary>プリント対象選択時の表示完了</summary>
        private void AddThumbnail_Completed(object sender, EventArgs e)
        {
            // Sent with this control as sender once the add storyboard has finished playing.
            if (this.CompletedAddThumbnail != null)
            {
                this.CompletedAddThumbnail(this, e);
            }
        }

        /// <summary>プリント対象削除時の表示</summary>
        public void DeleteThumbnail()
        {
            // Unlike the pane methods, there is no non-animated variant here; the delete
            // storyboard is always played.
            Storyboard targetStoryboard = this.FindResource("v3100_deleteThumbnail_Storyboard") as Storyboard;
            if (targetStoryboard != null)
            {
                targetStoryboard.Completed -= new EventHandler(DeleteThumbnail_Completed);
                targetStoryboard.Completed += new EventHandler(DeleteThumbnail_Completed);
                targetStoryboard.Begin(this);
            }
        }

        /// <summary>プリント対象削除時の表示完了</summary>
        private void DeleteThumbnail_Completed(object sender, EventArgs e)
        {
            if (this.CompletedDeleteThumbnail != null)
            {
                this.CompletedDeleteThumbnail(this, e);
            }
        }


        /// <summary>サムネイル表示スケール</summary>
        public void SetThumbnailImageScale(double thumbnailWidth, double thumbnailHeight)
        {
            // Width and height are set directly on the image element in device-independent units;
            // no aspect ratio is kept here, so any proportion has to be worked out by the caller.
            v_ThumbnailPane.v_ThumbnailImage.Width = thumbnailWidth;
            v_ThumbnailPane.v_ThumbnailImage.Height = thumbnailHeight;
        }

        #endregion



        #region 利用者操作

        /// <summary>サムネイルにカーソルを重ねた時の処理</summary>
        /// <param name="sender">サムネイル表示グリッド</param>
        /// <param name="e">イベントパラメーター</param>
        private void PrintThumbnail_MouseEnter(object sender, MouseEventArgs e)
        {
            // ツールチップ情報の更新
            this.RefreshTooltip();
        }

        /// <summary>写真の印刷指定対象をクリックしたときの処理</summary>
        private void OrganizeImagesThumbnail_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The mouse event args are forwarded as the EventArgs, so a subscriber can cast them
            // back to MouseButtonEventArgs to read the position.
            if (this.Selected != null)
            {
                this.Selected(this, e);
            }
        }



        /// <summary>印刷指定を増やすボタンの処理</summary>
        /// <param name="sender">サムネイル表示グリッド</param>
        /// <param name="e">イベントパラメーター</param>
        private void v_PrintCountUpButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's RoutedEventArgs are passed through, while the sender is replaced by
            // this control, so the button itself is not exposed.
            if (this.SelectedPrintCountUpButton != null)
            {
                this.SelectedPrintCountUpButton(this, e);
            }
        }

        /// <summary>印刷指定を減らすボタンの処理</summary>
        /// <param name="sender">サムネイル表示グリッド</param>
        /// <param name="e">イベントパラメーター</param>
        private void v_PrintCountDownButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedPrintCountDownButton != null)
            {
                this.SelectedPrintCountDownButton(this, e);
            }
        }

        #endregion

        #region 画面遷移

        /// <summary>画像データを登録する</summary>
        /// <param name="imageData">画像データクラスのインスタンス</param>
        public void SetImageData(PictureData imageData)
        {
            m_imageData = imageData;
        }

        /// <summary>サムネイル表示モードを変更する</summary>
        /// <param name="viewMode">サムネイルのモード</param>
        /// <param name="animationFlg">アニメーションの有無 (true: アニメーションを行う / false: アニメーションを行わない)</param>
        public void ChangeThumbnailView(MODE viewMode, bool animationFlg)
        {
            // The mode is stored before the switch, so even a value outside the enum is kept,
            // although it then changes nothing on screen.
            m_viewMode = viewMode;

            // Every defined mode sets both panes explicitly, so the result never depends on the
            // previous mode; for example going from BOTH to DETAIL hides the print-count pane and
            // plays the detail show storyboard again.
            switch (m_viewMode)
            {
                case PrintThumbnail.MODE.NORMAL:
                    {
                        // モードを解除する
                        ShowDetailPane(false, animationFlg);
                        ShowPrintCountPane(false, animationFlg);
                        break;
                    }

                case PrintThumbnail.MODE.DETAIL:
                    {
                        // 情報表示モードにする
                        ShowDetailPane(true, animationFlg);
                        ShowPrintCountPane(false, animationFlg);
                        break;
                    }

                case PrintThumbnail.MODE.PRINTCOUNT:
                    {
                        // 印刷指定モードにする
                        ShowDetailPane(false, animationFlg);
                        ShowPrintCountPane(true, animationFlg);
                        break;
                    }

                case PrintThumbnail.MODE.BOTH:
                    {
                        // 情報表示と印刷指定モードにする
                        ShowDetailPane(true, animationFlg);
                        ShowPrintCountPane(true, animationFlg);
                        break;
                    }

                // Reached only by an undefined enum value cast from an integer; no storyboard runs
                // and no completion event is raised.
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>ファイル名と撮影日時をツールチップへ反映する</summary>
        private void RefreshTooltip()
        {
            // Copies the labels' current text at the moment the pointer enters, so the tooltip
            // data matches what the detail pane shows at that time.
            v_ThumbnailPane.FileName = this.v_DetailPane.v_FileNameLabel.Text;
            v_ThumbnailPane.PhotographDate = this.v_DetailPane.v_PhotographDateLabel.Text;
        }

        /// <summary>表示する</summary>
        public void Show()
        {
            Storyboard targetStoryboard = this.FindResource("v3100_showThumbnail_Storyboard") as Storyboard;
            if (targetStoryboard != null)
            {
                // The completion handler is attached only if ShowCompleted has a subscriber when
                // Show is called; a subscriber added afterwards does not hear about this run.
                if (this.ShowCompleted != null)
                {
                    targetStoryboard.Completed -= new EventHandler(ShowStoryboard_Completed);
                    targetStoryboard.Completed += new EventHandler(ShowStoryboard_Completed);
                }

                // The storyboard starts whether or not anyone listens for its completion.
                targetStoryboard.Begin(this);
            }
        }

        /// <summary>非表示にする</summary>
        public void Hide()
        {
            Storyboard targetStoryboard = this.FindResource("v3100_hideThumbnail_Storyboard") as Storyboard;
            if (targetStoryboard != null)
            {
                // Same rule as Show: HideCompleted must already have a subscriber for this run's
                // completion to be relayed.
                if (this.HideCompleted != null)
                {
                    targetStoryboard.Completed -= new EventHandler(HideStoryboard_Completed);
                    targetStoryboard.Completed += new EventHandler(HideStoryboard_Completed);
                }

                targetStoryboard.Begin(this);
            }
        }

        /// <summary>表示アニメーション完了通知</summary>
        public event EventHandler ShowCompleted = null;

        /// <summary>非表示アニメーション完了通知</summary>
        public event EventHandler HideCompleted = null;

        /// <summary>表示アニメーション完了時処理</summary>
        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.ShowCompleted != null)
            {
                // Unlike the other relays, this passes on the storyboard's own sender rather than
                // this control.
                this.ShowCompleted(sender, e);
            }
        }

        /// <summary>非表示アニメーション完了時処理</summary>
        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.HideCompleted != null)
            {
                this.HideCompleted(sender, e);
            }
        }

        /// <summary>
        /// Part of the view contract; its body is empty, so calling it changes nothing.
        /// </summary>
        public void SetData()
        {
        }

        /// <summary>
        /// Returns the control itself, so a host working only through IView can place it in the
        /// visual tree.
        /// </summary>
        public UserControl GetControl()
        {
            return this;
        }

        #endregion
        /// <summary>サムネイルの調整サイズを取得する</summary>
        public void GetThumbAdjustSize(out Size size)
        {
            // Delegates to the thumbnail pane; the size is read there and not cached in this
            // control.
            v_ThumbnailPane.GetThumbAdjustSize(out size);
        }

        /// <summary>サムネイルの調整サイズを設定する</summary>
        public void SetThumbAdjustSize(Size size)
        {
            // Hands the size to the thumbnail pane, which holds the adjustment; this control keeps
            // no copy of it.
            v_ThumbnailPane.SetThumbAdjustSize(size);
        }
    }
}
