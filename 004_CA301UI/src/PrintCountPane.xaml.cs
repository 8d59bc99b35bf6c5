/*
 * A WPF user control that shows, hides and emphasizes the thumbnail print count only by starting
 * storyboards that it looks up by resource key. Show and Hide each start one fixed storyboard.
 * ShowThumbnailPrintCountAccentuate picks one of four storyboards from its two flags. Each
 * storyboard's Completed event is passed on to a public event, so a caller can start its next step
 * once the animation has ended.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CA301UI
{
    /// <summary>
    /// PrintCountPane.xaml の相互作用ロジック
    /// </summary>
    public partial class PrintCountPane : UserControl, IView
    {
        public event EventHandler CompletedShowThumbnailPrintCountAccentuate;

        public PrintCountPane()
        {
            InitializeComponent();
        }

        /// <summary>
        /// showFlg picks the show or hide key, and animationFlg picks the animated or NoAnimation
        /// variant; for example (false, true) begins the animated hide storyboard. FindResource
        /// throws when the key is missing, so the null check only skips a resource that is not a
        /// Storyboard.
        /// </summary>
        public void ShowThumbnailPrintCountAccentuate(bool showFlg, bool animationFlg)
        {
            System.Windows.Media.Animation.Storyboard storyBoard;

            if (showFlg)
            {
                if (animationFlg)
                {
                    storyBoard = this.FindResource("v3100_showThumbnailPrintCountAccentuate_Storyboard")
                                    as System.Windows.Media.Animation.Storyboard;
                }
                else
                {
                    storyBoard = this.FindResource("v3100_showThumbnailPrintCountAccentuate_NoAnimation_Storyboard")
                                    as System.Windows.Media.Animation.Storyboard;
                }
            }
            else
            {
                if (animationFlg)
                {
                    storyBoard = this.FindResource("v3100_hideThumbnailPrintCountAccentuate_Storyboard")
                                    as System.Windows.Media.Animation.Storyboard;
                }
                else
                {
                    storyBoard = this.FindResource("v3100_hideThumbnailPrintCountAccentuate_NoAnimation_Storyboard")
                                    as System.Windows.Media.Animation.Storyboard;
                }
            }

            if (storyBoard != null)
            {
                storyBoard.Begin(this);

                // The handler is removed before it is added, so repeated calls do not stack
                // handlers on the same storyboard instance; it is attached after Begin.
                storyBoard.Completed -= new EventHandler(this.ShowThumbnailPrintCountAccentuate_Completed);
                storyBoard.Completed += new EventHandler(this.ShowThumbnailPrintCountAccentuate_Completed);
            }
        }

        /// <summary>
        /// Raised with this pane as sender, whichever of the four storyboards ran, including the
        /// NoAnimation ones.
        /// </summary>
        private void ShowThumbnailPrintCountAccentuate_Completed(object sender, EventArgs e)
        {
            if (CompletedShowThumbnailPrintCountAccentuate != null)
            {
                CompletedShowThumbnailPrintCountAccentuate(this, e);
            }
        }

        public void Show()
        {
            System.Windows.Media.Animation.Storyboard storyBoard
                = this.FindResource("v3100_showThumbnailPrintCount_Storyboard") as System.Windows.Media.Animation.Storyboard;

            if (storyBoard != null)
            {
                // The handler is attached only if ShowCompleted has a subscriber now; a subscriber
                // added later is notified only if an earlier call already attached it.
                if (this.ShowCompleted != null)
                {
                    storyBoard.Completed -= new EventHandler(this.ShowStoryboard_Completed);
                    storyBoard.Completed += new EventHandler(this.ShowStoryboard_Completed);
                }
                storyBoard.Begin(this);
            }
        }

        public void Hide()
        {
            System.Windows.Media.Animation.Storyboard storyBoard
                = this.FindResource("v3100_hideThumbnailPrintCount_Storyboard") as System.Windows.Media.Animation.Storyboard;

            if (storyBoard != null)
            {
                // Same rule as Show: with no HideCompleted subscriber at call time, the storyboard
                // runs without the handler.
                if (this.HideCompleted != null)
                {
                    storyBoard.Completed -= new EventHandler(this.HideStoryboard_Completed);
                    storyBoard.Completed += new EventHandler(this.HideStoryboard_Completed);
                }
                storyBoard.Begin(this);
            }
        }

        /// <summary>
        /// Passes on the sender received from the storyboard, unlike the emphasis event, which
        /// sends this pane.
        /// </summary>
        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.ShowCompleted != null)
            {
                this.ShowCompleted(sender, e);
            }
        }

        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.HideCompleted != null)
            {
                this.HideCompleted(sender, e);
            }
        }

        public void SetData()
        {
        }

        public UserControl GetControl()
        {
            return this;
        }

        /// <summary>
        /// Both events fire only after their storyboards complete, and only when the handlers were
        /// attached as described in Show and Hide.
        /// </summary>
        public event EventHandler ShowCompleted;
        public event EventHandler HideCompleted;
    }
}
