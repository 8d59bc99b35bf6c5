/*
 * A WPF thumbnail pane that turns each public request into a storyboard defined in its XAML
 * resources, starts that storyboard on itself and raises a matching Completed event when it ends.
 * The requests cover showing and hiding the whole pane, the detail pane, focus, selection, adding,
 * deleting and rotating thumbnails. Rotation keeps state across calls: m_rotateAngle holds the
 * last absolute angle, so RotateRightThumbnail and RotateLeftThumbnail step it by 90 degrees.
 * RotateThumbnail then sets six key frames, and RotateThumbnailShadow shows the shadow for the new
 * corner and hides the previous one. The image's load-time shape decides which adjust rectangle is
 * visible, and that choice steers the Get/Set adjust-size pair.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace CA301UI
{
    /// <summary>
    /// 花束サムネイルペイン
    /// </summary>
    public partial class BundleThumbnailPane : UserControl,IView
    {
        /// <summary>
        /// 画像回転方向
        /// </summary>
        public enum ROTATE
        {
            RIGHT,
            LEFT
        }

        /// <summary>
        /// 表示モード
        /// </summary>
        public enum MODE
        {
            NORMAL,
            DETAIL
        }

        #region　イベント

        /// <summary>
        /// Each event is raised from the Completed handler of the storyboard started by the
        /// matching method. Subscribers are told when an animation has ended, not when it was
        /// requested.
        /// </summary>
        public event EventHandler ShowCompleted;
        public event EventHandler HideCompleted;
        public event EventHandler CompletedShowDetailPane;
        public event EventHandler CompletedShowThumbnailFocus;
        public event EventHandler CompletedShowThumbnailSelect;
        public event EventHandler CompletedAddThumbnail;
        public event EventHandler CompletedDeleteThumbnail;
        public event EventHandler CompletedRotateThumbnail;

        #endregion

        /// <summary>
        /// Set by ChangeThumbnailView before it picks the detail storyboard; the shown code reads
        /// it nowhere else.
        /// </summary>
        private MODE m_viewMode;
        /// <summary>
        /// The last absolute rotation angle passed to RotateThumbnail. It is not wrapped to 0–359,
        /// so four right turns leave it at 360, and a fifth leaves it at 450.
        /// </summary>
        private double m_rotateAngle;
        /// <summary>
        /// The rotate storyboard from the latest RotateThumbnail call; the next call unhooks
        /// RotateThumbnail_Completed from it first.
        /// </summary>
        private Storyboard m_rotateStoryboard;
        /// <summary>
        /// The hide-shadow storyboard for the corner shown last. It is null until the first
        /// rotation, which is why that first rotation hides nothing.
        /// </summary>
        private Storyboard m_shadowStoryboard;
        /// <summary>
        /// Show/hide pairs for the four shadow corners, looked up once in the constructor so
        /// RotateThumbnailShadow can compare them by Name.
        /// </summary>
        private Storyboard m_showRightBottomShadowStoryboard;
        private Storyboard m_hideRightBottomShadowStoryboard;
        private Storyboard m_showRightTopShadowStoryboard;
        private Storyboard m_hideRightTopShadowStoryboard;
        private Storyboard m_showLeftTopShadowStoryboard;
        private Storyboard m_hideLeftTopShadowStoryboard;
        private Storyboard m_showLeftBottomShadowStoryboard;
        private Storyboard m_hideLeftBottomShadowStoryboard;

        public BundleThumbnailPane()
        {
            InitializeComponent();
            // 画像サイズ調整
            v_BundleThumbnailImage.Loaded += new RoutedEventHandler(v_BundleThumbnailImage_Loaded);

            // Each Name assigned here is what RotateThumbnailShadow compares to decide whether the
            // previous shadow must be hidden.
            m_showRightBottomShadowStoryboard = this.FindResource("showRightBottomShadow_Storyboard") as Storyboard;
            m_showRightBottomShadowStoryboard.Name = "showRightBottomShadow_Storyboard";
            m_hideRightBottomShadowStoryboard = this.FindResource("hideRightBottomShadow_Storyboard") as Storyboard;
            m_hideRightBottomShadowStoryboard.Name = "hideRightBottomShadow_Storyboard";

            m_showRightTopShadowStoryboard = this.FindResource("showRightTopShadow_Storyboard") as Storyboard;
            m_showRightTopShadowStoryboard.Name = "showRightTopShadow_Storyboard";
            m_hideRightTopShadowStoryboard = this.FindResource("hideRightTopShadow_Storyboard") as Storyboard;
            m_hideRightTopShadowStoryboard.Name = "hideRightTopShadow_Storyboard";

            m_showLeftTopShadowStoryboard = this.FindResource("showLeftTopShadow_Storyboard") as Storyboard;
            m_showLeftTopShadowStoryboard.Name = "showLeftTopShadow_Storyboard";
            m_hideLeftTopShadowStoryboard = this.FindResource("hideLeftTopShadow_Storyboard") as Storyboard;
            m_hideLeftTopShadowStoryboard.Name = "hideLeftTopShadow_Storyboard";

            m_showLeftBottomShadowStoryboard = this.FindResource("showLeftBottomShadow_Storyboard") as Storyboard;
            m_showLeftBottomShadowStoryboard.Name = "m_showLeftBottomShadowStoryboard";
            m_hideLeftBottomShadowStoryboard = this.FindResource("hideLeftBottomShadow_Storyboard") as Storyboard;
            m_hideLeftBottomShadowStoryboard.Name = "hideLeftBottomShadow_Storyboard";

        }

        /// <summary>
        /// 花束サムネイル
        /// </summary>
        private void v_BundleThumbnailImage_Loaded(object sender, RoutedEventArgs e)
        {
            // A square or taller-than-wide image shows the height-adjust rectangle; a wider image
            // shows the width-adjust one. For example, 300 high by 200 wide picks height; 200 high
            // by 300 wide picks width.
            if (v_BundleThumbnailImage.ActualHeight >= v_BundleThumbnailImage.ActualWidth)
            {
                this.v_ThumbnailImageWidthAdjustRectangle.Visibility = Visibility.Collapsed;
                this.v_ThumbnailImageHeightAdjustRectangle.Visibility = Visibility.Visible;
            }
            else
            {
                this.v_ThumbnailImageWidthAdjustRectangle.Visibility = Visibility.Visible;
                this.v_ThumbnailImageHeightAdjustRectangle.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// ストーリーボード　ShowDetailPane表示
        /// </summary>
        private void ShowDetailPane(bool showFlg, bool animationFlg)
        {
            Storyboard storyboard = null;

            if (showFlg)
            {
                if (animationFlg)
                {
                    storyboard = this.FindResource("showBundleThumbnailDetail_Storyboard") as Storyboard;
                }
                else
                {
                    storyboard = this.FindResource("showBundleThumbnailDetail_NoAnimation_Storyboard") as Storyboard;
                }
            }
            else
            {
                if (animationFlg)
                {
                    storyboard = this.FindResource("hideBundleThumbnailDetail_Storyboard") as Storyboard;
                }
                else
                {
                    storyboard = this.FindResource("hideBundleThumbnailDetail_NoAnimation_Storyboard") as Storyboard;
                }
            }

            if (storyboard != null)
            {
                // Removing before adding keeps exactly one handler on a storyboard resource that
                // is fetched again on every call, so repeated calls do not raise
                // CompletedShowDetailPane several times.
                storyboard.Completed -= new EventHandler(ShowDetailPane_Completed);
                storyboard.Completed += new EventHandler(ShowDetailPane_Completed);
                // Begin(this) resolves the storyboard's targets inside this control's name scope.
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// ストーリボード　ShowDetailPane完了
        /// </summary>
        private void ShowDetailPane_Completed(object sender, EventArgs e)
        {
            if (CompletedShowDetailPane != null)
            {
                // Forwards this pane as sender rather than the storyboard's sender, unlike
                // ShowStoryboard_Completed and HideStoryboard_Completed.
                CompletedShowDetailPane(this, e);
            }
        }

        /// <summary>
        /// ストーリーボード　ShowBundleThumbnailFocus表示
        /// </summary>
        public void ShowThumbnailFocus(bool showFlg, bool animationFlg)
        {
            Storyboard storyboard = null;

            if (showFlg)
            {
                if (animationFlg)
                {
                    storyboard = this.FindResource("showBundleThumbnailFocus_Storyboard") as Storyboard;
                }
                else
                {
                    storyboard = this.FindResource("showBundleThumbnailFocus_NoAnimation_Storyboard") as Storyboard;
                }
            }
            else
            {
                if (animationFlg)
                {
                    storyboard = this.FindResource("hideBundleThumbnailFocus_Storyboard") as Storyboard;
                }
                else
                {
                    storyboard = this.FindResource("hideBundleThumbnailFocus_NoAnimation_Storyboard") as Storyboard;
                }
            }

            if (storyboard != null)
            {
                // Remove-then-add stops handlers from stacking on the reused resource across
                // repeated calls.
                storyboard.Completed -= new EventHandler(ShowThumbnailFocus_Completed);
                storyboard.Completed += new EventHandler(ShowThumbnailFocus_Completed);
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// ストーリボード　ShowBundleThumbnailFocus完了
        /// </summary>
        private void ShowThumbnailFocus_Completed(object sender, EventArgs e)
        {
            if (CompletedShowThumbnailFocus != null)
            {
                CompletedShowThumbnailFocus(this, e);
            }
        }

        /// <summary>
        /// ストーリーボード　ShowBundleThumbnailSelect表示
        /// </summary>
        public void ShowThumbnailSelect(bool showFlg, bool animationFlg)
        {
            Storyboard storyboard = null;

            if (showFlg)
            {
                if (animationFlg)
                {
                    storyboard = this.FindResource("showBundleThumbnailSelect_Storyboard") as Storyboard;
                }
                else
                {
                    storyboard = this.FindResource("showBundleThumbnailSelect_NoAnimation_Storyboard") as Storyboard;
                }
            }
            else
            {
                if (animationFlg)
                {
                    storyboard = this.FindResource("hideBundleThumbnailSelect_Storyboard") as Storyboard;
                }
                else
                {
                    storyboard = this.FindResource("hideBundleThumbnailSelect_NoAnimation_Storyboard") as Storyboard;
                }
            }

            if (storyboard != null)
            {
                storyboard.Completed -= new EventHandler(ShowThumbnailSelect_Completed);
                storyboard.Completed += new EventHandler(ShowThumbnailSelect_Completed);
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// ストーリボード　ShowBundleThumbnailSelect完了
        /// </summary>
        private void ShowThumbnailSelect_Completed(object sender, EventArgs e)
        {
            if (CompletedShowThumbnailSelect != null)
            {
                CompletedShowThumbnailSelect(this, e);
            }
        }

        /// <summary>
        /// 表示されているサムネイルを追加する
        /// </summary>
        public void AddThumbnail()
        {
            Storyboard storyboard = this.FindResource("addBundleThumbnail_Storyboard") as Storyboard;
            if (storyboard != null)
            {
                storyboard.Completed -= new EventHandler(AddThumbnail_Completed);
                storyboard.Completed += new EventHandler(AddThumbnail_Completed);
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// 表示されているサムネイルを追加する　完了
        /// </summary>
        private void AddThumbnail_Completed(object sender, EventArgs e)
        {
            if (CompletedAddThumbnail != null)
            {
                CompletedAddThumbnail(this, e);
            }
        }

        /// <summary>
        /// 表示されているサムネイルを削除する
        /// </summary>
        public void DeleteThumbnail()
        {
            Storyboard storyboard = this.FindResource("deleteBundleThumbnail_Storyboard") as Storyboard;
            if (storyboard != null)
            {
                storyboard.Completed -= new EventHandler(DeleteThumbnail_Completed);
                storyboard.Completed += new EventHandler(DeleteThumbnail_Completed);
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// 表示されているサムネイルを削除する　完了
        /// </summary>
        private void DeleteThumbnail_Completed(object sender, EventArgs e)
        {
            if (CompletedDeleteThumbnail != null)
            {
                CompletedDeleteThumbnail(this, e);
            }
        }

        /// <summary>
        /// 表示されているサムネイルを回転する
        /// </summary>
        public void RotateThumbnail(double angle, bool animationFlg)
        {
            DoubleKeyFrame thumb1RotateFrame = null;
            DoubleKeyFrame thumb2RotateFrame = null;
            DoubleKeyFrame thumb3RotateFrame = null;
            DoubleKeyFrame thumb4RotateFrame = null;
            DoubleKeyFrame thumb5RotateFrame = null;
            DoubleKeyFrame thumb6RotateFrame = null;

            if (m_rotateStoryboard != null)
            {
                // Unhooks the handler from the previous rotate storyboard so a rotation that is
                // replaced does not also raise CompletedRotateThumbnail.
                m_rotateStoryboard.Completed -= new EventHandler(RotateThumbnail_Completed);
            }
            if (animationFlg)
            {
                m_rotateStoryboard = this.FindResource("rotateBundleThumbnail_Storyboard") as Storyboard;

                // Children 0–5 are expected to be DoubleAnimationUsingKeyFrames, one per thumbnail
                // layer, and only key frame 0 of each is rewritten.
                thumb1RotateFrame = ((m_rotateStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames)[0];
                thumb2RotateFrame = ((m_rotateStoryboard.Children[1] as DoubleAnimationUsingKeyFrames).KeyFrames)[0];
                thumb3RotateFrame = ((m_rotateStoryboard.Children[2] as DoubleAnimationUsingKeyFrames).KeyFrames)[0];
                thumb4RotateFrame = ((m_rotateStoryboard.Children[3] as DoubleAnimationUsingKeyFrames).KeyFrames)[0];
                thumb5RotateFrame = ((m_rotateStoryboard.Children[4] as DoubleAnimationUsingKeyFrames).KeyFrames)[0];
                thumb6RotateFrame = ((m_rotateStoryboard.Children[5] as DoubleAnimationUsingKeyFrames).KeyFrames)[0];
            }
            else
            {
                m_rotateStoryboard = this.FindResource("rotateBundleThumbnail_NoAnimation_Storyboard") as Storyboard;

                thumb1RotateFrame = ((m_rotateStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames)[0];
                thumb2RotateFrame = ((m_rotateStoryboard.Children[1] as DoubleAnimationUsingKeyFrames).KeyFrames)[0];
                thumb3RotateFrame = ((m_rotateStoryboard.Children[2] as DoubleAnimationUsingKeyFrames).KeyFrames)[0];
                thumb4RotateFrame = ((m_rotateStoryboard.Children[3] as DoubleAnimationUsingKeyFrames).KeyFrames)[0];
                thumb5RotateFrame = ((m_rotateStoryboard.Children[4] as DoubleAnimationUsingKeyFrames).KeyFrames)[0];
                thumb6RotateFrame = ((m_rotateStoryboard.Children[5] as DoubleAnimationUsingKeyFrames).KeyFrames)[0];
            }

            if (m_rotateStoryboard != null)
            {
                // The angle is stored before the animation starts, so a rotate request made during
                // the animation steps from the target angle, not the angle currently on screen.
                m_rotateAngle = angle;

                thumb1RotateFrame.Value = angle;
                thumb2RotateFrame.Value = angle;
                thumb3RotateFrame.Value = angle;
                thumb4RotateFrame.Value = angle;
                thumb5RotateFrame.Value = angle;
                thumb6RotateFrame.Value = angle;

                // The handler is added here without a matching remove because it was already
                // removed from the previous storyboard above and is removed again in
                // RotateThumbnail_Completed.
                m_rotateStoryboard.Completed += new EventHandler(RotateThumbnail_Completed);
                m_rotateStoryboard.Begin(this);

                // The shadow switch starts right after the rotation begins rather than when it
                // completes.
                RotateThumbnailShadow(angle);

            }            
        }

        /// <summary>
        /// 表示されているサムネイルを回転する　完了
        /// </summary>
        private void RotateThumbnail_Completed(object sender, EventArgs e)
        {
            // Unhooks itself from the current storyboard so the next Begin on the same resource
            // does not raise the event twice.
            m_rotateStoryboard.Completed -= new EventHandler(RotateThumbnail_Completed);

            if (CompletedRotateThumbnail != null)
            {
                CompletedRotateThumbnail(this, e);
            }
        }

        /// <summary>
        /// サムネイルに付いているシャドウを回転させる
        /// </summary>
        private void RotateThumbnailShadow(double angle)
        {
            int viewAngle = 0;                                                  // 表示画像角度
            Storyboard showStoryboad = null;                                    // 表示シャドウストーリーボード
            Storyboard hideStoryboad = null;                                    // 非表示シャドウストーリーボード

            // 現在角度を90で割り、4で割った余りを算出する
            viewAngle = (int)((angle / 90) % 4);

            switch (viewAngle)
            {
                // 右回転での読み込み
                case 0:
                    showStoryboad = m_showRightBottomShadowStoryboard;
                    hideStoryboad = m_hideRightBottomShadowStoryboard;
                    break;
                case 1:
                    showStoryboad = m_showRightTopShadowStoryboard;
                    hideStoryboad = m_hideRightTopShadowStoryboard;
                    break;
                case 2:
                    showStoryboad = m_showLeftTopShadowStoryboard;
                    hideStoryboad = m_hideLeftTopShadowStoryboard;
                    break;
                case 3:
                    showStoryboad = m_showLeftBottomShadowStoryboard;
                    hideStoryboad = m_hideLeftBottomShadowStoryboard;
                    break;
                // 左回転での読み込み
                case -1:
                    // The negative cases mirror the positive ones: -1 matches 3, -2 matches 2 and
                    // -3 matches 1, so the same absolute orientation gets the same shadow from
                    // either direction.
                    showStoryboad = m_showLeftBottomShadowStoryboard;
                    hideStoryboad = m_hideLeftBottomShadowStoryboard;
                    break;
                case -2:
                    showStoryboad = m_showLeftTopShadowStoryboard;
                    hideStoryboad = m_hideLeftTopShadowStoryboard;
                    break;
                case -3:
                    showStoryboad = m_showRightTopShadowStoryboard;
                    hideStoryboad = m_hideRightTopShadowStoryboard;
                    break;

                default:
                    break;
            }

            if (showStoryboad != null)
            {
                showStoryboad.Begin(this);
            }
            // 最初の呼び出し時にnullの場合はstoryboardの最終停止位置から始まってしまうため、
            // 非表示用のstoryboardをnullチェックをして実行する
            if (m_shadowStoryboard != null && hideStoryboad.Name != m_shadowStoryboard.Name)
            {
                m_shadowStoryboard.Begin(this);
            }
            // 変更前のシャドウ非表示用の情報を保持しておく
            m_shadowStoryboard = hideStoryboad;
        }

        /// <summary>
        /// 表示するサムネイルの枚数を設定する
        /// </summary>
        public void SetShowBundleImageCount(int count)
        {
            int imageCount;
            if (count >= 6)
            {
                imageCount = 6;
            }
            else
            {
                imageCount = count;
            }

            // Zero or a negative count reaches default and leaves every pane as it was.
            switch (imageCount)
            {
                case 1:
                    this.v_BundleThumbnailDetailPane.Visibility = Visibility.Visible;
                    // Hidden, not Collapsed, so the unused panes keep their layout space.
                    this.v_Bundle2Pane.Visibility = Visibility.Hidden;
                    this.v_Bundle3Pane.Visibility = Visibility.Hidden;
                    this.v_Bundle4Pane.Visibility = Visibility.Hidden;
                    this.v_Bundle5Pane.Visibility = Visibility.Hidden;
                    this.v_Bundle6Pane.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    this.v_BundleThumbnailDetailPane.Visibility = Visibility.Visible;
                    this.v_Bundle2Pane.Visibility = Visibility.Visible;
                    this.v_Bundle3Pane.Visibility = Visibility.Hidden;
                    this.v_Bundle4Pane.Visibility = Visibility.Hidden;
                    this.v_Bundle5Pane.Visibility = Visibility.Hidden;
                    this.v_Bundle6Pane.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    this.v_BundleThumbnailDetailPane.Visibility = Visibility.Visible;
                    this.v_Bundle2Pane.Visibility = Visibility.Visible;
                    this.v_Bundle3Pane.Visibility = Visibility.Visible;
                    this.v_Bundle4Pane.Visibility = Visibility.Hidden;
                    this.v_Bundle5Pane.Visibility = Visibility.Hidden;
                    this.v_Bundle6Pane.Visibility = Visibility.Hidden;
                    break;
                case 4:
                    this.v_BundleThumbnailDetailPane.Visibility = Visibility.Visible;
                    this.v_Bundle2Pane.Visibility = Visibility.Visible;
                    this.v_Bundle3Pane.Visibility = Visibility.Visible;
                    this.v_Bundle4Pane.Visibility = Visibility.Visible;
                    this.v_Bundle5Pane.Visibility = Visibility.Hidden;
                    this.v_Bundle6Pane.Visibility = Visibility.Hidden;
                    break;
                case 5:
                    this.v_BundleThumbnailDetailPane.Visibility = Visibility.Visible;
                    this.v_Bundle2Pane.Visibility = Visibility.Visible;
                    this.v_Bundle3Pane.Visibility = Visibility.Visible;
                    this.v_Bundle4Pane.Visibility = Visibility.Visible;
                    this.v_Bundle5Pane.Visibility = Visibility.Visible;
                    this.v_Bundle6Pane.Visibility = Visibility.Hidden;
                    break;
                case 6:
                    this.v_BundleThumbnailDetailPane.Visibility = Visibility.Visible;
                    this.v_Bundle2Pane.Visibility = Visibility.Visible;
                    this.v_Bundle3Pane.Visibility = Visibility.Visible;
                    this.v_Bundle4Pane.Visibility = Visibility.Visible;
                    this.v_Bundle5Pane.Visibility = Visibility.Visible;
                    this.v_Bundle6Pane.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// サムネイル表示モードの変更
        /// </summary>
        /// <param name="viewMode">表示モード</param>
        /// <param name="animationFlg">アニメーションフラグ　ON:アニメーションを行う/OFF:アニメーションを行わない</param>
        public void ChangeThumbnailView(MODE viewMode, bool animationFlg)
        {
            m_viewMode = viewMode;

            switch (m_viewMode)
            {
                case MODE.NORMAL:
                    ShowDetailPane(false, animationFlg);
                    break;
                case MODE.DETAIL:
                    ShowDetailPane(true, animationFlg);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 詳細ラベル取得
        /// </summary>
        public string DetailLabel
        {
            get
            {
                string detailLabel = "";
                if (this.v_BundleNameLabel != null && this.v_BundleCountLabel != null)
                {
                    detailLabel = this.v_BundleNameLabel.Text + " " + this.v_BundleCountLabel.Text;
                }

                return detailLabel;
            }
        }

        /// <summary>
        /// 右に回転させる
        /// </summary>
        public void RotateRightThumbnail()
        {
            double angle = 0;

            angle = GetRotateAngle(ROTATE.RIGHT);

            // 回転させる
            RotateThumbnail(angle, true);
        }

        /// <summary>
        /// 左に回転させる
        /// </summary>
        public void RotateLeftThumbnail()
        {
            double angle = 0;

            angle = GetRotateAngle(ROTATE.LEFT);

            // 回転させる
            RotateThumbnail(angle, true);
        }

        /// <summary>
        /// 回転角度を取得する
        /// </summary>
        private double GetRotateAngle(ROTATE rotate)
        {
            double angle = 0;

            switch (rotate)
            {
                case ROTATE.RIGHT:
                    angle = m_rotateAngle + 90;
                    break;
                case ROTATE.LEFT:
                    angle = m_rotateAngle - 90;
                    break;
                default:
                    break;
            }

            return angle;
        }

        /// <summary>
        /// サムネイルを表示する
        /// </summary>
        public void Show()
        {
            Storyboard storyboard = this.FindResource("showBundleThumbnail_Storyboard") as Storyboard;
            if (storyboard != null)
            {
                if (ShowCompleted != null)
                {
                    storyboard.Completed -= new EventHandler(ShowStoryboard_Completed);
                    storyboard.Completed += new EventHandler(ShowStoryboard_Completed);
                }
                storyboard.Begin(this);
            }
        }

        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (ShowCompleted != null)
            {
                // Passes along the sender the storyboard raised with, not this pane.
                ShowCompleted(sender, e);
            }
        }

        /// <summary>
        /// Mirror of Show for hiding. HideCompleted must also be subscribed before the call to be
        /// raised for this run.
        /// </summary>
        public void Hide()
        {
            Storyboard storyboard = this.FindResource("hideBundleThumbnail_Storyboard") as Storyboard;
            if (storyboard != null)
            {
                if (HideCompleted != null)
                {
                    storyboard.Completed -= new EventHandler(HideStoryboard_Completed);
                    storyboard.Completed += new EventHandler(HideStoryboard_Completed);
                }
                storyboard.Begin(this);
            }
        }

        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (HideCompleted != null)
            {
                HideCompleted(sender, e);
            }
        }

        public void SetData()
        {
        }

        /// <summary>
        /// Hands this control to callers working through IView.
        /// </summary>
        public UserControl GetControl()
        {
            return this;
        }


        /// <summary>
        /// 調整サイズ取得用
        /// </summary>
        public void GetThumbAdjustSize(out Size size)
        {
            size = new Size(0, 0);

            if (this.v_ThumbnailImageHeightAdjustRectangle.Visibility == Visibility.Visible)
            {
                size.Width = this.v_ThumbnailImageHeightAdjustRectangle.ActualWidth;
                size.Height = this.v_ThumbnailImageHeightAdjustRectangle.ActualHeight;
            }
            else
            {
                size.Width = this.v_ThumbnailImageWidthAdjustRectangle.ActualWidth;
                size.Height = this.v_ThumbnailImageWidthAdjustRectangle.ActualHeight;
            }

        }

        /// <summary>
        /// 調整サイズを受取り画面に反映
        /// </summary>
        public void SetThumbAdjustSize(Size size)
        {
            if (this.v_ThumbnailImageHeightAdjustRectangle.Visibility == Visibility.Visible)
            {
                this.v_ThumbnailImageHeightAdjustRectangle.Width = size.Width;
                this.v_ThumbnailImageHeightAdjustRectangle.Height = size.Height;
            }
            else
            {
                this.v_ThumbnailImageWidthAdjustRectangle.Width = size.Width;
                this.v_ThumbnailImageWidthAdjustRectangle.Height = size.Height;
            }
            
        }
    }
}
