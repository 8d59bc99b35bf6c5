/*
 * A control that holds only a progress bar. Like the other views, it shows and hides itself by
 * playing its ShowStoryboard and HideStoryboard resources. ShowCompleted or HideCompleted is
 * raised from the animation's Completed event when a listener exists. Nothing here sets the bar's
 * value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// ProgressDialogMDP.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressDialogMDP : UserControl, IView
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProgressDialogMDP()
        {
            InitializeComponent();
        }
        #endregion

        #region IView Members
        /// <summary>
        /// 表示
        /// </summary>
        public void Show()
        {
            // With subscribers present, the storyboard calls them once when the show animation
            // finishes. With no subscribers the animation still plays.
            Storyboard storyboard = this.FindResource("ShowStoryboard") as Storyboard;
            if (storyboard != null)
            {
                if (this.ShowCompleted != null)
                {
                    storyboard.Completed -= new EventHandler(this.ShowStoryboard_Completed);
                    storyboard.Completed += new EventHandler(this.ShowStoryboard_Completed);
                }
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            Storyboard storyboard = this.FindResource("HideStoryboard") as Storyboard;
            if (storyboard != null)
            {
                if (this.HideCompleted != null)
                {
                    storyboard.Completed -= new EventHandler(this.HideStoryboard_Completed);
                    storyboard.Completed += new EventHandler(this.HideStoryboard_Completed);
                }
                storyboard.Begin(this);
            }
        }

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

        /// <summary>
        /// Empty; the dialog takes no data.
        /// </summary>
        public void SetData()
        {
        }

        public UserControl GetControl()
        {
            return this;
        }

        public event EventHandler ShowCompleted;
        public event EventHandler HideCompleted;

        #endregion
    }
}
