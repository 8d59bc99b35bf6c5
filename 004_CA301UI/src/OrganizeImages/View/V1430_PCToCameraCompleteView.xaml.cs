/*
 * The view shown when a transfer has finished, with a header, an image, a message and one complete
 * button. It passes the button's click on as its own event. It shows and hides itself by playing
 * its ShowStoryboard and HideStoryboard resources. One handler on that storyboard's Completed
 * event, attached once, passes the end of the animation on to any ShowCompleted or HideCompleted
 * listeners.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CA301UI.Common.Controls;

namespace CA301UI.OrganizeImages.View
{
    /// <summary>
    /// V1430_PCToCameraCompleteView.xaml の相互作用ロジック
    /// </summary>
    public partial class V1430_PCToCameraCompleteView : UserControl, IView
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public V1430_PCToCameraCompleteView()
        {
            InitializeComponent();

            // The click is wired here, after InitializeComponent, because v_CompleteButton exists
            // only once the markup has been loaded.
            v_CompleteButton.Click += new RoutedEventHandler(v_CompleteButton_Click);
        }

        #endregion

        #region Events

        public event EventHandler SelectedPCToCameraCompleteButton;

        /// <summary>
        /// 完了をクリックしたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_CompleteButton_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click is dropped. Otherwise the original RoutedEventArgs are
            // passed on, with this view as the sender.
            if (this.SelectedPCToCameraCompleteButton != null)
            {
                this.SelectedPCToCameraCompleteButton(this, e);
            }
        }
        #endregion


        #region IView Members

        /// <summary>
        /// 表示
        /// </summary>
        public void Show()
        {
            // FindResource throws if the key is found nowhere up the resource tree. The as-cast
            // gives null only when the resource exists but is not a Storyboard, and then nothing
            // animates and no completion event fires.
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
        /// Left empty: this view takes no data.
        /// </summary>
        public void SetData()
        {
        }

        /// <summary>
        /// Returns this same instance, not a copy.
        /// </summary>
        public UserControl GetControl()
        {
            return this;
        }

        public event EventHandler ShowCompleted;
        public event EventHandler HideCompleted;

        #endregion
    }
}
