/*
 * Drives one thumbnail of the camera-to-PC list. It plays storyboards from its own resources for
 * focus, selection, detail pane, add, delete, show and hide, and re-raises each storyboard's
 * completion as an event of its own. Rotation and size calls pass straight through to the inner
 * thumbnail pane, whose rotation-finished event is forwarded too. A left press raises Selected,
 * and on load and on each mouse entry the file name and photograph date shown in the detail pane
 * are copied into the thumbnail pane. The display mode and picture data are only stored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Converters;
using CA301UI.Common.Converters;
using CommonServiceFramework;
namespace CA301UI.Common.Controls
{
    /// <summary>
    /// サムネイルペインを管理するクラス
    /// </summary>
    public partial class CameraToPCThumbnail
    {
        #region イベント



        /// <summary>
        /// サムネイル回転アニメーション完了時発生するイベント
        /// </summary>
        public event EventHandler CompletedRotateThumbnail;

        /// <summary>
        /// サムネイル外側ビジュアル表示アニメーション完了時発生するイベント
        /// </summary>
        public event EventHandler CompletedShowThumbnailFocus;

        /// <summary>
        /// サムネイル選択ビジュアル表示アニメーション完了時発生するイベント
        /// </summary>
        public event EventHandler CompletedShowThumbnailSelect;

        /// <summary>
        /// 詳細ペイン表示アニメーション完了時発生するイベント
        /// </summary>
        public event EventHandler CompletedShowDetailPane;
        /// <summary>
        /// サムネイル追加アニメーション完了時発生するイベント
        /// </summary>
        public event EventHandler CompletedAddThumbnail;

        /// <summary>
        /// サムネイル削除アニメーション完了時発生するイベント
        /// </summary>
        public event EventHandler CompletedDeleteThumbnail;

        /// <summary>
        /// サムネイル上でマウスを左クリックしたときに発生するイベント
        /// </summary>
        public event EventHandler Selected;
        #endregion
        /// <summary>
        /// NORMAL hides the detail pane and DETAIL shows it; see ChangeThumbnailView.
        /// </summary>
        public enum MODE
        {
            NORMAL = 0,
            DETAIL
        };
        #region メンバ変数
        // 表示モード
        private MODE m_viewMode;
        /// <summary>
        /// Picture data handed in through SetImageData.
        /// </summary>
        private PictureData m_imageData;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CameraToPCThumbnail()
        {
            // Child panes from the XAML exist only after InitializeComponent, so the handler
            // wiring below must follow it.
            this.InitializeComponent();
            // A left press anywhere on the control becomes the Selected event.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(OrganizeImagesThumbnail_MouseLeftButtonDown);
            // Entering the control refreshes the pane's name and date; see RefreshTooltip.
            this.MouseEnter += new MouseEventHandler(CameraToPCThumbnail_MouseEnter);
            // The inner pane's rotation end is re-raised with this control as sender; see
            // v_ThumbnailPane_CompletedRotateThumbnail.
            this.v_ThumbnailPane.CompletedRotateThumbnail += new EventHandler(v_ThumbnailPane_CompletedRotateThumbnail);
            // The context menu starts hidden, and nothing in this class shows it again.
            this.CameraToPCContextMenu.Visibility = System.Windows.Visibility.Hidden;
        }
        #endregion

        #region [ハンドラ] サムネイルオーバーレイ関連
        /// <summary>
        /// マウスがオーバーレイ領域に入ったときに発生するイベント
        /// (マウス左ボタンのクリックイベントは、発火しないことに注意すること)
        /// </summary>
        /// <param name="sender">送信元オブジェクト(このサムネイル)</param>
        /// <param name="e">イベント引数</param>
        private void CameraToPCThumbnail_MouseEnter(object sender, MouseEventArgs e)
        {
            // Runs each time the pointer enters, so the pane's file name and date follow any
            // change to the detail labels since load.
            RefreshTooltip();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 撮影日取得アクセサ
        /// </summary>
        public string PhotographDate { get { return this.v_DetailPane.v_PhotographDateLabel.Text; } }

        /// <summary>
        /// ファイル名取得アクセサ
        /// </summary>
        public string FileName { get { return this.v_DetailPane.v_FileNameLabel.Text; } }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// サムネイルを右回転させる
        /// </summary>
        public void RotateRightThumbnail()
        {
            // Rotation is delegated, and its end arrives through CompletedRotateThumbnail.
            this.v_ThumbnailPane.RotateRightThumbnail();
        }

        /// <summary>
        /// サムネイルを左回転させる
        /// </summary>
        public void RotateLeftThumbnail()
        {
            // Left rotation goes through the same pane and ends in the same
            // CompletedRotateThumbnail.
            this.v_ThumbnailPane.RotateLeftThumbnail();
        }

        /// <summary>
        /// サムネイルを回転させる
        /// </summary>
        /// <param name="angle">角度</param>
        public void RotateThumbnail(double angle)
        {
            // Passes the angle on, with false as the pane's second argument.
            this.v_ThumbnailPane.RotateThumbnail(angle,false);
        }
        #endregion

        #region [ハンドラ] サムネイル関連
        /// <summary>
        /// サムネイル回転アニメーション完了時発生するイベント
        /// </summary>
        /// <param name="sender">送信元オブジェクト(サムネイルペイン)</param>
        /// <param name="e">イベント引数</param>
        private void v_ThumbnailPane_CompletedRotateThumbnail(object sender, EventArgs e)
        {
            // Raised only when someone listens. It is re-raised with this control as sender,
            // keeping the pane's event arguments.
            if (this.CompletedRotateThumbnail != null)
            {
                this.CompletedRotateThumbnail(this, e);
            }
        }
        #endregion

        #region [責務] サムネイル外側ビジュアル表示アニメーション
        /// <summary>
        /// サムネイル外側ビジュアル表示アニメーション開始
        /// </summary>
        /// <param name="showFlg">
        /// true: サムネイル外側ビジュアル表示開始
        /// false: サムネイル外側ビジュアル非表示開始
        /// </param>
        /// <param name="animationFlg">
        /// true: サムネイル外側ビジュアルアニメーションあり
        /// false: サムネイル外側ビジュアルアニメーションなし
        /// </param>
        public void ShowThumbnailFocus(Boolean showFlg, Boolean animationFlg)
        {
            Storyboard storyboard;
            if (showFlg) {
                if (animationFlg) {
                    storyboard = this.FindResource("v2110_showThumbnailFocus_Storyboard") as Storyboard;
                } else {
                    storyboard = this.FindResource("v2110_showThumbnailFocus_NoAnimation_Storyboard") as Storyboard;
                }
            } else {
                if (animationFlg) {
                    storyboard = this.FindResource("v2110_hideThumbnailFocus_Storyboard") as Storyboard;
                } else {
                    storyboard = this.FindResource("v2110_hideThumbnailFocus_NoAnimation_Storyboard") as Storyboard;
                }
            }

            // The as cast gives null only when the resource is not a Storyboard; then nothing
            // plays and no completion event follows. A missing key makes FindResource throw
            // instead.
            if (storyboard != null) {
                // Removing before adding leaves one handler from this control on the storyboard
                // however often this method runs, so each finished run raises
                // CompletedShowThumbnailFocus once.
                storyboard.Completed -= new EventHandler(this.ShowThumbnailFocus_Completed);
                storyboard.Completed += new EventHandler(this.ShowThumbnailFocus_Completed);
                // Begins with this control as the containing object, so the storyboard's target
                // names resolve within this control.
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// サムネイル外側ビジュアル表示アニメーション完了
        /// </summary>
        /// <param name="sender">送信元オブジェクト(this)</param>
        /// <param name="e">イベント引数</param>
        private void ShowThumbnailFocus_Completed(object sender, EventArgs e)
        {
            // Re-raises with this control as sender rather than the storyboard's clock.
            if (this.CompletedShowThumbnailFocus != null) {
                this.CompletedShowThumbnailFocus(this, e);
            }
        }
        #endregion

        #region サムネイル選択ビジュアル表示アニメーション
        /// <summary>
        /// サムネイル選択ビジュアル表示アニメーション
        /// </summary>
        /// <param name="showFlg">
        /// true: サムネイル選択ビジュアル表示開始
        /// false: サムネイル選択ビジュアル非表示開始
        /// </param>
        /// <param name="animationFlg">
        /// true: サムネイル選択ビジュアルアニメーションあり
        /// false: サムネイル選択ビジュアルアニメーションなし
        /// </param>
        public void ShowThumbnailSelect(Boolean showFlg, Boolean animationFlg)
        {
            Storyboard storyboard;
            if (showFlg) {
                if (animationFlg) {
                    // The select keys follow the same show/hide and animated/no-animation pattern
                    // as the focus keys.
                    storyboard = this.FindResource("v2110_showThumbnailSelect_Storyboard") as Storyboard;
                } else {
                    storyboard = this.FindResource("v2110_showThumbnailSelect_NoAnimation_Storyboard") as Storyboard;
                }
            } else {
                if (animationFlg) {
                    storyboard = this.FindResource("v2110_hideThumbnailSelect_Storyboard") as Storyboard;
                } else {
                    storyboard = this.FindResource("v2110_hideThumbnailSelect_NoAnimation_Storyboard") as Storyboard;
                }
            }

            if (storyboard != null) {
                // Uses the same detach-then-attach pattern as ShowThumbnailFocus, keeping one
                // handler per storyboard.
                storyboard.Completed -= new EventHandler(this.ShowThumbnailSelect_Completed);
                storyboard.Completed += new EventHandler(this.ShowThumbnailSelect_Completed);
                storyboard.Begin(this);
                // The detail pane gets the same show and animation flags, but only when the
                // storyboard was found. CompletedShowThumbnailSelect does not wait on its
                // animation.
                this.v_DetailPane.ShowThumbnailDetailSelect(showFlg, animationFlg);
            }
        }

        /// <summary>
        /// サムネイル選択ビジュアル表示アニメーション完了
        /// </summary>
        /// <param name="sender">送信元オブジェクト(this)</param>
        /// <param name="e">イベント引数</param>
        private void ShowThumbnailSelect_Completed(object sender, EventArgs e)
        {
            if (this.CompletedShowThumbnailSelect != null) {
                this.CompletedShowThumbnailSelect(this, e);
            }
        }
        #endregion


        #region [責務] 詳細ペイン表示アニメーション
        /// <summary>
        /// 詳細ペイン表示アニメーション
        /// </summary>
        /// <param name="showFlg">
        /// true: 詳細ペイン表示開始
        /// false: 詳細ペイン非表示開始
        /// </param>
        /// <param name="animationFlg">
        /// true: 詳細ペインアニメーションあり
        /// false: 詳細ペインアニメーションなし
        /// </param>
        private void ShowDetailPane(Boolean showFlg, Boolean animationFlg)
        {
            // Private, so it is reached only through ChangeThumbnailView, which maps the mode to
            // showFlg.
            Storyboard storyboard;
            if (showFlg) {
                if (animationFlg) {
                    storyboard = this.FindResource("v2110_showThumbnailDetail_Storyboard") as Storyboard;
                } else {
                    storyboard = this.FindResource("v2110_showThumbnailDetail_NoAnimation_Storyboard") as Storyboard;
                }
            } else {
                if (animationFlg) {
                    storyboard = this.FindResource("v2110_hideThumbnailDetail_Storyboard") as Storyboard;
                } else {
                    storyboard = this.FindResource("v2110_hideThumbnailDetail_NoAnimation_Storyboard") as Storyboard;
                }
            }

            if (storyboard != null) {
                // There is one handler per storyboard here too, so CompletedShowDetailPane fires
                // once per finished run.
                storyboard.Completed -= new EventHandler(this.ShowDetailPane_Completed);
                storyboard.Completed += new EventHandler(this.ShowDetailPane_Completed);
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// 詳細ペイン表示アニメーション完了
        /// </summary>
        /// <param name="sender">送信元オブジェクト(this)</param>
        /// <param name="e">イベント引数</param>
        private void ShowDetailPane_Completed(object sender, EventArgs e)
        {
            if (this.CompletedShowDetailPane != null) {
                this.CompletedShowDetailPane(this, e);
            }
        }

        #endregion

        #region サムネイル追加アニメーション
        /// <summary>
        /// サムネイル追加アニメーション
        /// </summary>
        public void AddThumbnail()
        {
            // There is a single storyboard here, with no no-animation variant for adding.
            Storyboard storyboard = this.FindResource("v2110_addThumbnail_Storyboard") as Storyboard;

            if (storyboard != null) {
                // Detaching then attaching means repeated adds raise CompletedAddThumbnail once
                // per finished run.
                storyboard.Completed -= new EventHandler(this.AddThumbnail_Completed);
                storyboard.Completed += new EventHandler(this.AddThumbnail_Completed);
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// サムネイル追加アニメーション完了
        /// </summary>
        /// <param name="sender">送信元オブジェクト(this)</param>
        /// <param name="e">イベント引数</param>
        private void AddThumbnail_Completed(object sender, EventArgs e)
        {
            if (this.CompletedAddThumbnail != null) {
                this.CompletedAddThumbnail(this, e);
            }
        }
        #endregion

        #region サムネイル削除アニメーション
        /// <summary>
        /// サムネイル削除アニメーション
        /// </summary>
        public void DeleteThumbnail()
        {
            // Plays the delete animation only; nothing here detaches the control from its parent.
            Storyboard storyboard = this.FindResource("v2110_deleteThumbnail_Storyboard") as Storyboard;

            if (storyboard != null) {
                storyboard.Completed -= new EventHandler(this.DeleteThumbnail_Completed);
                storyboard.Completed += new EventHandler(this.DeleteThumbnail_Completed);
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// サムネイル削除アニメーション完了
        /// </summary>
        /// <param name="sender">送信元オブジェクト(this)</param>
        /// <param name="e">イベント引数</param>
        private void DeleteThumbnail_Completed(object sender, EventArgs e)
        {
            if (this.CompletedDeleteThumbnail != null) {
                this.CompletedDeleteThumbnail(this, e);
            }
        }
        #endregion
        
        /// <summary>
        /// サムネイルの大きさを調整する
        /// </summary>
        /// <param name="thumbnailWidth">サムネイルの幅</param>
        /// <param name="thumbnailHeight">サムネイルの高さ</param>
        public void SetThumbnailImageScale(double thumbnailWidth, double thumbnailHeight)
        {
            // Sets the image element's size directly, e.g. 160 by 120, without touching the pane's
            // adjusted size from SetThumbAdjustSize.
            v_ThumbnailPane.v_ThumbnailImage.Width  = thumbnailWidth;
            v_ThumbnailPane.v_ThumbnailImage.Height = thumbnailHeight;
        }



        /// <summary>
        /// ウィンドウロード完了時処理
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void CameraToPCThumbnail_Loaded(object sender, RoutedEventArgs e)
        {
            // Copies the labels once on load, so the pane has a file name and date before the
            // pointer first enters. RefreshTooltip repeats this.
            this.v_ThumbnailPane.FileName = this.v_DetailPane.v_FileNameLabel.Text;
            this.v_ThumbnailPane.PhotographDate = this.v_DetailPane.v_PhotographDateLabel.Text;
        }



        #region ハンドラの責務
        /// <summary>
        /// サムネイル領域でマウス左ボタンが押下されたときに発生するイベント
        /// (ハンドラの責務を達成するため、イベントを起票する)
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OrganizeImagesThumbnail_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Raised on every left press over the control, with the mouse arguments passed through
            // as EventArgs.
            if (this.Selected != null) {
                this.Selected(this, e);
            }
        }
        #endregion

        /// <summary>
        /// サムネイル表示モード変更
        /// </summary>
        /// <param name="viewMode">表示モード</param>
        /// <param name="animationFlg">true: アニメーション付き false: アニメーション無し</param>
        public void ChangeThumbnailView(MODE viewMode,bool animationFlg)
        {
            // The mode is stored before the switch. A value other than NORMAL or DETAIL is kept
            // but plays no storyboard.
            this.m_viewMode = viewMode;
            switch (m_viewMode)
            {
                case MODE.NORMAL: 
                    this.ShowDetailPane(false, animationFlg);
                    break;
                case MODE.DETAIL:
                    this.ShowDetailPane(true, animationFlg);
                    break;
            }
        }

        /// <summary>
        /// 画像データ設定
        /// </summary>
        /// <param name="imageData">画像データ</param>
        public void SetImageData(PictureData imageData)
        {
            // Only stored; the displayed labels are not updated from it here.
            this.m_imageData = imageData;
        }

        /// <summary>
        /// Copies the detail pane's file name and photograph date into the thumbnail pane, the same
        /// as on load.
        /// </summary>
        private void RefreshTooltip()
        {
            this.v_ThumbnailPane.FileName = this.v_DetailPane.v_FileNameLabel.Text;
            this.v_ThumbnailPane.PhotographDate = this.v_DetailPane.v_PhotographDateLabel.Text;
        }

        #region 表示制御
        /// <summary>
        /// コントロールを表示するメソッド。
        /// ビューの深度を一番上に持ってくるのは親側で制御する。
        /// 別スレッドで処理を表示などを行うとビューが深度を無視して、表示してしまうので・・・(内部処理は、吸収するようには無理なようだ・・・)
        /// </summary>
        public void Show()
        {
            Storyboard sb = this.FindResource("v2110_showThumbnail_Storyboard") as Storyboard;
            if (sb != null)
            {
                // The completion handler is attached only when ShowCompleted already has a
                // listener at call time. A listener added later is not raised for this run unless
                // an earlier call attached the handler.
                if (this.ShowCompleted != null)
                {
                    // Detaching before attaching keeps one handler on the storyboard across
                    // repeated calls.
                    sb.Completed -= new EventHandler(this.ShowStoryboard_Completed);
                    sb.Completed += new EventHandler(this.ShowStoryboard_Completed);
                }
                // Begin runs even without a listener, so the show animation still plays.
                sb.Begin(this);
            }
        }

        /// <summary>
        /// コントロールを非表示にするメソッド
        /// </summary>
        public void Hide()
        {
            Storyboard sb = this.FindResource("v2110_hideThumbnail_Storyboard") as Storyboard;
            if (sb != null)
            {
                // Same rule as Show: with no HideCompleted listener at call time, the handler is
                // not attached.
                if (this.HideCompleted != null)
                {
                    sb.Completed -= new EventHandler(this.HideStoryboard_Completed);
                    sb.Completed += new EventHandler(this.HideStoryboard_Completed);
                }
                // Whether the control's visibility changes depends on the storyboard, not on this
                // method.
                sb.Begin(this);
            }
        }

        /// <summary>
        /// コンポーネント表示完了イベント
        /// </summary>
        public event EventHandler ShowCompleted;

        /// <summary>
        /// コンポーネント非表示完了イベント
        /// </summary>
        public event EventHandler HideCompleted;

        /// <summary>
        /// 表示アニメーション完了
        /// </summary>
        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.ShowCompleted != null)
            {
                // Passes the storyboard's sender on rather than this control, unlike the other
                // completion events here.
                this.ShowCompleted(sender, e);
            }
        }

        /// <summary>
        /// 非表示アニメーション完了
        /// </summary>
        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.HideCompleted != null)
            {
                // Also forwards the storyboard's sender.
                this.HideCompleted(sender, e);
            }
        }

        /// <summary>
        /// サムネイルペインのサイズ取得
        /// </summary>
        /// <param name="size">
        /// 出力：サムネイルペインのサイズ
        /// </param>
        public void GetThumbAdjustSize(out Size size)
        {
            // Delegated to the thumbnail pane, which fills the size.
            v_ThumbnailPane.GetThumbAdjustSize(out size);
        }

        /// <summary>
        /// サムネイルペインのサイズ設定
        /// </summary>
        /// <param name="size">
        /// 入力：サムネイルペインのサイズ
        /// </param>
        public void SetThumbAdjustSize(Size size)
        {
            // The pane keeps this size, while SetThumbnailImageScale sizes the image element
            // separately.
            v_ThumbnailPane.SetThumbAdjustSize(size);
        }
        #endregion
    }
}
