/*
 * Pane that appears and disappears by running storyboards looked up by key in its resources, and
 * that toggles a selection highlight the same way with or without animation. Show and Hide hook
 * their storyboard's Completed event to private handlers that forward it to ShowCompleted or
 * HideCompleted. Listeners thus learn when the animation has finished rather than when it started.
 * As an IView it returns itself from GetControl, and SetData does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CA301UI
{
    /// <summary>
    /// サムネイルの詳細情報を表示するペイン
    /// </summary>
    public partial class ThumbnailDetailPane : UserControl, IView
    {
        // 表示完了時に行う処理を設定するイベントハンドラ
        public event EventHandler ShowCompleted;
        // 非表示完了時に行う処理を設定するイベントハンドラ
        public event EventHandler HideCompleted;

        /// <summary>
        /// アニメーション付きで表示する。
        /// </summary>
        public void Show()
        {
            System.Windows.Media.Animation.Storyboard showStoryboard
                = this.FindResource("showThumbnailDetail_Storyboard") as System.Windows.Media.Animation.Storyboard;

            if (showStoryboard != null)
            {
                // The handler is attached only if someone already listens when Show is called.
                // Removing before adding keeps a single attachment across repeated calls, since
                // both delegates target the same method on the same instance.
                if (ShowCompleted != null)
                {
                    showStoryboard.Completed -= new EventHandler(ShowStoryboard_Completed);
                    showStoryboard.Completed += new EventHandler(ShowStoryboard_Completed);
                }

                showStoryboard.Begin(this);
            }
        }

        public void Hide()
        {
            System.Windows.Media.Animation.Storyboard hideStoryboard 
                = this.FindResource("hideThumbnailDetail_Storyboard") as System.Windows.Media.Animation.Storyboard;

            if (hideStoryboard != null)
            {
                if (HideCompleted != null)
                {
                    // Same single-attachment pattern as Show, applied to the hide storyboard.
                    hideStoryboard.Completed -= new EventHandler(HideStoryboard_Completed);
                    hideStoryboard.Completed += new EventHandler(HideStoryboard_Completed);
                }

                hideStoryboard.Begin(this);
            }
        }

        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (ShowCompleted != null)
            {
                // The sender and arguments of the storyboard's Completed event are passed through
                // unchanged.
                ShowCompleted(sender, e);
            }
        }

        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (HideCompleted != null)
            {
                HideCompleted(sender, e);
            }
        }

        /// <summary>
        /// 選択状態の表示・非表示をストーリーボードで切り替える
        /// </summary>
        public void ShowThumbnailDetailSelect(bool showFlg, bool animationFlg)
        {
            Storyboard storyBoard;
            // Chooses one of four keys: for example, showFlg false with animationFlg true selects
            // hideThumbnailDetailSelect_Storyboard, and the NoAnimation variants are used whenever
            // animationFlg is false.
            if (showFlg)
            {
                if (animationFlg)
                {
                    storyBoard = this.FindResource("showThumbnailDetailSelect_Storyboard") as Storyboard;
                }
                else
                {
                    storyBoard = this.FindResource("showThumbnailDetailSelect_NoAnimation_Storyboard") as Storyboard;
                }
            }
            else
            {
                if (animationFlg)
                {
                    storyBoard = this.FindResource("hideThumbnailDetailSelect_Storyboard") as Storyboard;
                }
                else
                {
                    storyBoard = this.FindResource("hideThumbnailDetailSelect_NoAnimation_Storyboard") as Storyboard;
                }
            }

            if (storyBoard != null)
            {
                storyBoard.Begin(this);
            }
        }
        #region IView メンバ

        /// <summary>
        /// Has no body, so calling it through IView changes nothing in the pane.
        /// </summary>
        public void SetData()
        {
        }

        public UserControl GetControl()
        {
            return this;
        }

        #endregion     
    }
}
