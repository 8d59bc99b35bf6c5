/*
 * A control that holds only a progress bar. Like the other views, it shows and hides itself by
 * playing its ShowStoryboard and HideStoryboard resources. ShowCompleted or HideCompleted is
 * hooked to the animation's Completed event when a listener exists. Nothing here sets the bar's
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
            // Subscribers present at the time of the call are attached before Begin, so they run
            // when the show animation finishes. With no subscribers the animation still plays.
            Storyboard storyboard = this.FindResource("ShowStoryboard") as Storyboard;
            if (storyboard != null)
            {
                if (this.ShowCompleted != null)
                {
                    storyboard.Completed += new EventHandler(this.ShowCompleted);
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
                    storyboard.Completed += new EventHandler(this.HideCompleted);
                }
                storyboard.Begin(this);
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
