/*
 * Drives one thumbnail of the organize list. Rotation and size calls go straight to the inner
 * thumbnail pane, and selection and detail-pane changes play storyboards whose resource keys are
 * built from the requested state and whether to animate. Unlike CameraToPCThumbnail, it raises no
 * completion events and keeps no mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// A thumbnail of the organize screen's list (V1100): the image pane, its detail pane and the
    /// list's context menu. ThumbViewer_Controller pools and moves these.
    /// </summary>
    public partial class OrganizeImagesThumbnail : UserControl
    {
        public enum MODE
        {
            NORMAL = 0,
            DETAIL
        };

        public OrganizeImagesThumbnail()
        {
            this.InitializeComponent();
        }

        public void RotateRightThumbnail()
        {
            this.v_ThumbnailPane.RotateRightThumbnail();
        }

        public void RotateLeftThumbnail()
        {
            this.v_ThumbnailPane.RotateLeftThumbnail();
        }

        public void RotateThumbnail(double angle)
        {
            this.v_ThumbnailPane.RotateThumbnail(angle, false);
        }

        public void ShowThumbnailSelect(Boolean showFlg, Boolean animationFlg)
        {
            // The key joins the state and the animation suffix: showFlg true and animationFlg
            // false give "v1100_showThumbnailSelect_NoAnimation_Storyboard".
            string key = (showFlg ? "v1100_showThumbnailSelect" : "v1100_hideThumbnailSelect")
                + (animationFlg ? "_Storyboard" : "_NoAnimation_Storyboard");
            Storyboard storyboard = this.FindResource(key) as Storyboard;
            if (storyboard != null) {
                storyboard.Begin(this);
                // The detail pane's selection follows only when the storyboard was found.
                this.v_DetailPane.ShowThumbnailDetailSelect(showFlg, animationFlg);
            }
        }

        public void ChangeThumbnailView(MODE viewMode, bool animationFlg)
        {
            // Any mode other than DETAIL, NORMAL included, picks the hide-detail storyboard.
            string key = (viewMode == MODE.DETAIL ? "v1100_showThumbnailDetail" : "v1100_hideThumbnailDetail")
                + (animationFlg ? "_Storyboard" : "_NoAnimation_Storyboard");
            Storyboard storyboard = this.FindResource(key) as Storyboard;
            if (storyboard != null) {
                // No Completed handler is attached, so callers cannot learn when this finishes.
                storyboard.Begin(this);
            }
        }

        public void SetThumbnailImageScale(double thumbnailWidth, double thumbnailHeight)
        {
            v_ThumbnailPane.v_ThumbnailImage.Width = thumbnailWidth;
            v_ThumbnailPane.v_ThumbnailImage.Height = thumbnailHeight;
        }

        public void GetThumbAdjustSize(out Size size)
        {
            v_ThumbnailPane.GetThumbAdjustSize(out size);
        }

        public void SetThumbAdjustSize(Size size)
        {
            v_ThumbnailPane.SetThumbAdjustSize(size);
        }
    }
}
