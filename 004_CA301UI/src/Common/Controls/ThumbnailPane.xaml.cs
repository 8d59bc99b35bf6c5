/*
 * Code-behind for a thumbnail control that shows one image, overlays status icons, rotates the
 * image in 90-degree steps with a storyboard and moves a drop shadow to the corner matching the
 * new orientation. The constructor loads eight shadow storyboards, a show and hide pair per
 * corner, and names them so later calls can tell them apart. Rotation keeps a running angle in
 * m_rotateAngle: RotateRightThumbnail or RotateLeftThumbnail derives the next angle,
 * RotateThumbnail starts the rotate storyboard and RotateThumbnailShadow swaps shadows.
 * CompletedRotateThumbnail fires when the storyboard finishes. Once the image has loaded, one of
 * two adjust rectangles is chosen by aspect ratio, and the size getter and setter act on whichever
 * one is visible.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;


namespace CA301UI.Common.Controls
{
    /// <summary>
    /// ThumbnailPane.xaml の相互作用ロジック
    /// </summary>
    public partial class ThumbnailPane : UserControl
    {
        #region public メソッド 

        public ThumbnailPane()
        {
            // InitializeComponent must run first, because it creates v_ThumbnailImage and the
            // resources fetched below.
            this.InitializeComponent();

            // The aspect test needs ActualWidth and ActualHeight, which only hold real values
            // after layout, so it runs from the image's Loaded event rather than here.
            this.v_ThumbnailImage.Loaded += new RoutedEventHandler(v_ThumbnailImage_Loaded);

            // FindResource throws if a key is missing, and the as cast yields null if the resource
            // is not a Storyboard, so each resource must exist and be a Storyboard for the Name
            // assignment to succeed.
            this.m_showRightBottomShadowStoryboard = this.FindResource("showRightBottomShadow_Storyboard") as Storyboard;
            // Names are assigned because RotateThumbnailShadow compares hide storyboards by Name
            // to decide whether the previous shadow must be removed.
            this.m_showRightBottomShadowStoryboard.Name = "showRightBottomShadow_Storyboard";

            this.m_hideRightBottomShadowStoryboard = this.FindResource("hideRightBottomShadow_Storyboard") as Storyboard;
            this.m_hideRightBottomShadowStoryboard.Name = "hideRightBottomShadow_Storyboard";

            this.m_showRightTopShadowStoryboard = this.FindResource("showRightTopShadow_Storyboard") as Storyboard;
            this.m_showRightTopShadowStoryboard.Name = "showRightTopShadow_Storyboard";

            this.m_hideRightTopShadowStoryboard = this.FindResource("hideRightTopShadow_Storyboard") as Storyboard;
            this.m_hideRightTopShadowStoryboard.Name = "hideRightTopShadow_Storyboard";

            this.m_showLeftTopShadowStoryboard = this.FindResource("showLeftTopShadow_Storyboard") as Storyboard;
            this.m_showLeftTopShadowStoryboard.Name = "showLeftTopShadow_Storyboard";

            this.m_hideLeftTopShadowStoryboard = this.FindResource("hideLeftTopShadow_Storyboard") as Storyboard;
            this.m_hideLeftTopShadowStoryboard.Name = "hideLeftTopShadow_Storyboard";

            this.m_showLeftBottomShadowStoryboard = this.FindResource("showLeftBottomShadow_Storyboard") as Storyboard;
            this.m_showLeftBottomShadowStoryboard.Name = "m_showLeftBottomShadowStoryboard";

            this.m_hideLeftBottomShadowStoryboard = this.FindResource("hideLeftBottomShadow_Storyboard") as Storyboard;
            this.m_hideLeftBottomShadowStoryboard.Name = "hideLeftBottomShadow_Storyboard";
        }

        /// <summary>
        /// サムネイル画像の読み込みが完了されたときに呼ばれる（各画像ファイルで1回ずつ呼ばれる）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_ThumbnailImage_Loaded(object sender, RoutedEventArgs e)
        {
            // A square or portrait layout shows the height rectangle: 120 wide by 160 tall takes
            // this branch, while 160 wide by 120 tall shows the width rectangle instead. Exactly
            // one rectangle stays visible, and GetThumbAdjustSize and SetThumbAdjustSize rely on
            // that.
            if (this.v_ThumbnailImage.ActualHeight >= this.v_ThumbnailImage.ActualWidth)
            {
                //高さを補正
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
        /// サムネイル画像のアイコン（表示アイコンを指定する）
        /// </summary>
        /// <param name="showThumbnailIconList">表示するサムネイルアイコンのリスト</param>
        public void SetThumbnailIcon(List<THUMBNAIL_ICON> showThumbnailIconList)
        {
            // アイコン初期化（全部非表示）
            this.v_DPOFThumbnailIcon.Visibility = Visibility.Hidden;
            // Hidden rather than Collapsed keeps each icon's layout slot, so showing any subset
            // leaves the other icons in place.
            this.v_ProtectThumbnailIcon.Visibility = Visibility.Hidden;
            this.v_UntransferImageThumbnailIcon.Visibility = Visibility.Hidden;
            this.v_ReductionImageThumbnailIcon.Visibility = Visibility.Hidden;
            this.v_MusicThumbnailIcon.Visibility = Visibility.Hidden;
            this.v_MovieThumbnailIcon.Visibility = Visibility.Hidden;
            this.v_RAWThumbnailIcon.Visibility = Visibility.Hidden;
            this.v_RAWJPEGThumbnailIcon.Visibility = Visibility.Hidden;
            this.v_StitchThumbnailIcon.Visibility = Visibility.Hidden;
            this.v_CannotImageThumbnailIcon.Visibility = Visibility.Hidden;
            this.v_HighspeedThumbnailIcon.Visibility = Visibility.Hidden;
            this.v_MovieDigestThumbnailIcon.Visibility = Visibility.Hidden;
            // 指定されたアイコンのみ表示
            for (int i = 0; i < showThumbnailIconList.Count; i++)
            {
                // Only listed icons are made visible. An empty list leaves all of them hidden, a
                // repeated entry just sets Visible again, a value outside the named members is
                // ignored, and a null list throws at Count.
                THUMBNAIL_ICON thumbnailIcon = showThumbnailIconList[i];
                switch (thumbnailIcon)
                {
                    case THUMBNAIL_ICON.DPOF:
                        this.v_DPOFThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case THUMBNAIL_ICON.PROTECT:
                        this.v_ProtectThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case THUMBNAIL_ICON.UNTRANSFER:
                        this.v_UntransferImageThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case THUMBNAIL_ICON.REDUCTION:
                        this.v_ReductionImageThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case THUMBNAIL_ICON.MUSIC:
                        this.v_MusicThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case THUMBNAIL_ICON.MOVIE:
                        this.v_MovieThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case THUMBNAIL_ICON.RAW:
                        this.v_RAWThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case THUMBNAIL_ICON.RAWJPEG:
                        this.v_RAWJPEGThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case THUMBNAIL_ICON.STITCH:
                        this.v_StitchThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case THUMBNAIL_ICON.CANNOT:
                        this.v_CannotImageThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case THUMBNAIL_ICON.HIGH_SPEED:
                        this.v_HighspeedThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                    case THUMBNAIL_ICON.MOVIE_DIGEST:
                        this.v_MovieDigestThumbnailIcon.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        /// <summary>
        /// 回転方向
        /// </summary>
        public enum ROTATE
        {
            /// <summary>
            /// RIGHT is 0 and LEFT is 1; GetRotateAngle switches on these two values only.
            /// </summary>
            RIGHT = 0,
            LEFT,
        } ;

        /// <summary>
        /// 回転（右）
        /// </summary>
        public void RotateRightThumbnail()
        {
            double rotateAngle = 0;
            // The next angle is relative to the last stored one: from 90 a right turn targets 180.
            // RotateThumbnail stores that result, so repeated calls keep stepping.
            rotateAngle = this.GetRotateAngle(ThumbnailPane.ROTATE.RIGHT);
            this.RotateThumbnail(rotateAngle, true);
        }

        /// <summary>
        /// 回転（左）
        /// </summary>
        public void RotateLeftThumbnail()
        {
            double rotateAngle = 0;
            // From 0 a left turn targets -90; negative angles are kept as they are and are not
            // mapped to 270.
            rotateAngle = this.GetRotateAngle(ThumbnailPane.ROTATE.LEFT);
            this.RotateThumbnail(rotateAngle, true);
        }

        /// <summary>
        /// 回転角度を取得する
        /// </summary>
        /// <param name="rotate">回転</param>
        /// <returns>回転角度</returns>
        private double GetRotateAngle(ThumbnailPane.ROTATE rotate)
        {
            double rotateAngle = 0;
            // A ROTATE value that matches neither case leaves rotateAngle at 0, so the thumbnail
            // is turned back to upright rather than staying where it is.
            switch (rotate)
            {
                case ROTATE.RIGHT:
                    {
                        // No wrapping is applied, so the angle keeps growing (270, 360, 450, and
                        // so on); RotateThumbnailShadow reduces it to a quarter-turn index.
                        rotateAngle = this.m_rotateAngle + 90;
                        break;
                    }
                case ROTATE.LEFT:
                    {
                        rotateAngle = this.m_rotateAngle - 90;
                        break;
                    }
            }
            return rotateAngle;
        }

        /// <summary>
        /// 画像ファイルの撮影日 
        /// </summary>
        public string PhotographDate
        {
            get { return this.m_photographDate; }
            set { this.m_photographDate = value; }
        }

        /// <summary>
        /// 画像ファイル名
        /// </summary>
        public string FileName
        {
            get { return this.m_fileName; }
            set { this.m_fileName = value; }
        }

        /// <summary>
        /// 回転が完了したら発行する
        /// </summary>
        public event EventHandler CompletedRotateThumbnail;

        /// <summary>
        /// サムネイル画像の回転
        /// </summary>
        /// <param name="angle">回転角</param>
        public void RotateThumbnail(double angle, bool animationFlg)
        {
            DoubleKeyFrame doubleKeyFrame = null;
            // The Completed handler is detached from the previous storyboard before a new one is
            // chosen. This way the handler is never attached twice to the same storyboard, and an
            // earlier storyboard no longer raises the event.
            if (this.m_rotateStoryboard != null)
            {
                this.m_rotateStoryboard.Completed -= new EventHandler(this.RotateThumbnail_Completed);
            }
            // animationFlg picks either the animated or the no-animation storyboard. Both are read
            // the same way: the first child must be a DoubleAnimationUsingKeyFrames whose first
            // key frame receives the target angle, and the cast throws InvalidCastException
            // otherwise.
            if (animationFlg)
            {
                this.m_rotateStoryboard = this.FindResource("rotateThumbnailImage_Storyboard") as Storyboard;
                doubleKeyFrame = ((DoubleAnimationUsingKeyFrames)this.m_rotateStoryboard.Children[0]).KeyFrames[0];
            }
            else
            {
                this.m_rotateStoryboard = this.FindResource("rotateThumbnailImage_NoAnimation_Storyboard") as Storyboard;
                doubleKeyFrame = ((DoubleAnimationUsingKeyFrames)this.m_rotateStoryboard.Children[0]).KeyFrames[0];
            }
                if (this.m_rotateStoryboard != null)
                {
                    // The angle is stored before Begin so that the next GetRotateAngle builds on
                    // this target, even while this animation is still running.
                    this.m_rotateAngle = angle;
                    // The key frame takes the absolute target angle, not a delta; a second right
                    // turn from upright writes 180.
                    doubleKeyFrame.Value = angle;
                    // 回転が完了したら、発行するイベント　
                    this.m_rotateStoryboard.Completed += new EventHandler(this.RotateThumbnail_Completed);
                    // Begin(this) resolves the storyboard's target names within this control.
                    this.m_rotateStoryboard.Begin(this);
                    // The shadow is switched as the rotation starts, not when it completes.
                    this.RotateThumbnailShadow(angle);
                }
        }

        /// <summary>
        /// サムネイル画像の回転が完了したら発行する
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント引数</param>
        private void RotateThumbnail_Completed(object sender, EventArgs e)
        {
            // Detaching here makes the handler run once per Begin; the next RotateThumbnail call
            // attaches it again.
            this.m_rotateStoryboard.Completed -= new EventHandler(this.RotateThumbnail_Completed);

            // The null check skips raising the event when nothing has subscribed; the storyboard's
            // EventArgs are passed on with this pane as sender.
            if (CompletedRotateThumbnail != null)
            {
                CompletedRotateThumbnail(this, e);
            }
        }

        #endregion

        #region private メソッド

        /// <summary>
        /// サムネイル画像の影を回転させる
        /// </summary>
        /// <param name="angle">回転角</param>
        private void RotateThumbnailShadow(double angle)
        {
            int thumbnailImageRotate = 0;
            Storyboard showStoryboard = null;
            Storyboard hideStoryboard = null;

            // Dividing by 90 counts quarter turns, and % 4 keeps the sign of the dividend. For any
            // finite angle the truncated result therefore lies between -3 and 3, so one case below
            // matches. For example, 450 gives 5 % 4 = 1 (right-top), -90 gives -1 (left-bottom),
            // and 135 gives 1.5, which truncates to 1.
            thumbnailImageRotate = (int)(angle / 90 % 4);
            switch (thumbnailImageRotate)
            {
                case 0:
                    showStoryboard = this.m_showRightBottomShadowStoryboard;
                    hideStoryboard = this.m_hideRightBottomShadowStoryboard;
                    break;
                case 1:
                    showStoryboard = this.m_showRightTopShadowStoryboard;
                    hideStoryboard = this.m_hideRightTopShadowStoryboard;
                    break;
                case 2:
                    showStoryboard = this.m_showLeftTopShadowStoryboard;
                    hideStoryboard = this.m_hideLeftTopShadowStoryboard;
                    break;
                case 3:
                    showStoryboard = this.m_showLeftBottomShadowStoryboard;
                    hideStoryboard = this.m_hideLeftBottomShadowStoryboard;
                    break;
                // Negative remainders come from left turns past zero. Each -k uses the same corner
                // as 4 - k, so -1 matches 3 (270 degrees) and -3 matches 1 (90 degrees).
                case -1:
                    showStoryboard = this.m_showLeftBottomShadowStoryboard;
                    hideStoryboard = this.m_hideLeftBottomShadowStoryboard;
                    break;
                case -2:
                    showStoryboard = this.m_showLeftTopShadowStoryboard;
                    hideStoryboard = this.m_hideLeftTopShadowStoryboard;
                    break;
                case -3:
                    showStoryboard = this.m_showRightTopShadowStoryboard;
                    hideStoryboard = this.m_hideRightTopShadowStoryboard;
                    break;
            }

            if (showStoryboard != null)
            {
                showStoryboard.Begin(this);
            }

            // The remembered hide storyboard runs only when its Name differs from the new
            // corner's. On the first call there is none. When the corner is unchanged, as when
            // rotating from 0 to 360, skipping it keeps the shadow just shown from being removed.
            if (this.m_shadowStoryboard != null && hideStoryboard.Name != this.m_shadowStoryboard.Name)
            {
                this.m_shadowStoryboard.Begin(this);
            }
            // The new corner's hide storyboard is remembered so that the next call can remove this
            // shadow.
            this.m_shadowStoryboard = hideStoryboard;
        }

        /// <summary>
        /// サムネイル画像のファイルパスをセットする
        /// </summary>
        /// <param name="imageFilePath">サムネイル表示する画像のファイルパス</param>
        public void SetImageFilePath(string imageFilePath)
        {
            BitmapImage bitmapImage = new BitmapImage();

            // The path is kept in m_imageFilePath and turned into an absolute URI. A relative path
            // makes the Uri constructor throw UriFormatException, while a rooted Windows path such
            // as C:\x.jpg becomes a file URI.
            this.m_imageFilePath = imageFilePath;
            bitmapImage.UriSource = new Uri(this.m_imageFilePath, UriKind.Absolute);
            // Assigning Source replaces the displayed image. The adjust rectangle is not re-chosen
            // here; that only happens in the image's Loaded handler.
            this.v_ThumbnailImage.Source = bitmapImage;
        }

        /// <summary>
        /// サムネイル画像の回転時のサイズ補正を取得する
        /// </summary>
        /// <param name="size">補正サイズ</param>
        public void GetThumbAdjustSize(out Size size)
        {
            // The out size starts at 0 by 0 and is then overwritten with the ActualWidth and
            // ActualHeight of whichever rectangle is visible. It therefore reflects the rendered
            // size, not the Width and Height last set.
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
        /// サムネイル画像の回転時のサイズ補正をセットする
        /// </summary>
        /// <param name="size">補正サイズ</param>
        public void SetThumbAdjustSize(Size size)
        {
            // Set uses the same visibility test as Get. A size read from one pane and applied to
            // another lands on whichever rectangle the target pane currently shows, which may be
            // the other kind if the two panes' aspect ratios differ.
            if (this.v_ThumbnailImageHeightAdjustRectangle.Visibility == Visibility.Visible)
            {
                v_ThumbnailImageHeightAdjustRectangle.Width = size.Width;
                v_ThumbnailImageHeightAdjustRectangle.Height = size.Height;
            }
            else
            {
                v_ThumbnailImageWidthAdjustRectangle.Width = size.Width;
                v_ThumbnailImageWidthAdjustRectangle.Height = size.Height;
            }
        }
        #endregion

        #region private フィールド

        /// <summary>
        /// 回転角
        /// </summary>
        private double m_rotateAngle = 0.0;
        /// <summary>
        /// 画像ファイルパス
        /// </summary>
        private string m_imageFilePath;
        /// <summary>
        /// 撮影日
        /// </summary>
        private string m_photographDate;
        /// <summary>
        /// ファイル名
        /// </summary> 
        private string m_fileName;

        /// <summary>
        /// サムネイル回転ストーリーボード
        /// </summary>
        private Storyboard m_rotateStoryboard = null;

        /// <summary>
        /// サムネイル画像に影を付けるストーリーボード
        /// </summary>
        private Storyboard m_shadowStoryboard = null;

        /// <summary>
        /// サムネイル右下画像に影を付けるストーリーボード
        /// </summary>
        private Storyboard m_showRightBottomShadowStoryboard = null;

        /// <summary>
        /// サムネイル右下画像の影を削除するストーリーボード
        /// </summary>
        private Storyboard m_hideRightBottomShadowStoryboard = null;

        /// <summary>
        /// サムネイル右上画像に影を付けるストーリーボード
        /// </summary>
        private Storyboard m_showRightTopShadowStoryboard = null;

        /// <summary>
        /// サムネイル右上画像の影を削除するストーリーボード
        /// </summary>
        private Storyboard m_hideRightTopShadowStoryboard = null;

        /// <summary>
        /// サムネイル左上画像に影を付けるストーリーボード
        /// </summary>
        private Storyboard m_showLeftTopShadowStoryboard = null;

        /// <summary>
        /// サムネイル左上画像の影を削除するストーリーボード
        /// </summary>
        private Storyboard m_hideLeftTopShadowStoryboard = null;

        /// <summary>
        /// サムネイル左下画像に影を付けるストーリーボード
        /// </summary>
        private Storyboard m_showLeftBottomShadowStoryboard = null;

        /// <summary>
        /// サムネイル左下画像の影を削除するストーリーボード
        /// </summary>
        private Storyboard m_hideLeftBottomShadowStoryboard = null;


        /// <summary>
        /// サムネイルのアイコン
        /// </summary>
        public enum THUMBNAIL_ICON
        {
            /// <summary>
            /// DPOF
            /// </summary>
            DPOF = 0,
            /// <summary>
            /// 保護
            /// </summary>
            PROTECT,
            /// <summary>
            /// 未転送
            /// </summary>
            UNTRANSFER,
            /// <summary>
            /// 縮小
            /// </summary>
            REDUCTION,
            /// <summary>
            /// 楽曲
            /// </summary>
            MUSIC,
            /// <summary>
            /// 動画
            /// </summary>
            MOVIE,
            /// <summary>
            /// RAW
            /// </summary>
            RAW,
            /// <summary>
            /// RAW+JPEG
            /// </summary>
            RAWJPEG,
            /// <summary>
            /// パノラマ
            /// </summary>
            STITCH,
            /// <summary>
            /// 子画像
            /// </summary>
            CANNOT,
            /// <summary>
            /// ハイスピードバスト連写
            /// </summary>
            HIGH_SPEED,
            /// <summary>
            /// ムービーダイジェスト
            /// </summary>
            MOVIE_DIGEST,
        };
        #endregion
    }
}
