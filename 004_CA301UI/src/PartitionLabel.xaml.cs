/*
 * Plays WPF storyboards, looked up by resource key, to animate this control when it is added,
 * deleted, shown or hidden, and raises a matching event when each animation's Completed fires. The
 * storyboards are shared resources, so each method detaches its handler before attaching it again,
 * and the events let the calling code continue only after the animation has finished.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CA301UI
{
    public partial class PartitionLabel : UserControl, IView
    {
        /// <summary>
        /// Raised after the add or delete animation finishes. The sender is always this control,
        /// not the storyboard.
        /// </summary>
        public event EventHandler CompletedAddPartitionLabel;
        public event EventHandler CompletedDeletePartitionLabel;

        public PartitionLabel()
        {
            this.InitializeComponent();
        }

        #region パーティング情報の追加・削除

        /// <summary>
        /// パーティング情報を追加
        /// </summary>
        public void AddPartitionLabel()
        {
            // FindResource throws when the key is missing, so this pattern check only skips a
            // resource of another type. In that case no animation runs and no event is raised.
            if (FindResource("addPartitionLabel_Storyboard") is System.Windows.Media.Animation.Storyboard storyBoard)
            {
                // Delegates built from the same method and instance compare equal, so removing
                // before adding keeps a single handler. Repeated calls therefore raise the event
                // once per run, not once per call.
                storyBoard.Completed -= new System.EventHandler(AddPartitionLabel_Completed);
                storyBoard.Completed += new System.EventHandler(AddPartitionLabel_Completed);
                // Passing this as the containing object resolves the storyboard's target names
                // within this control's scope.
                storyBoard.Begin(this);
            }
        }

        /// <summary>
        /// パーティング情報の追加が完了した時にイベントを発生させる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddPartitionLabel_Completed(object sender, EventArgs e)
        {
            // パーティング情報の追加が完了したら、ViewController側の
            // 処理を実行させるためにイベントを発生させる
            CompletedAddPartitionLabel?.Invoke(this, e);
        }

        /// <summary>
        /// パーティング情報を削除
        /// </summary>
        public void DeletePartitionLabel()
        {
            // Follows the same lookup and single-handler pattern as AddPartitionLabel, using the
            // delete storyboard.
            if (FindResource("deletePartitionLabel_Storyboard") is System.Windows.Media.Animation.Storyboard storyBoard)
            {
                storyBoard.Completed -= new EventHandler(DeletePartitionLabel_Completed);
                storyBoard.Completed += new EventHandler(DeletePartitionLabel_Completed);
                storyBoard.Begin(this);
            }
        }

        /// <summary>
        /// パーティング情報の削除が完了した時にイベントを発生させる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeletePartitionLabel_Completed(object sender, EventArgs e)
        {
            // パーティング情報の削除が完了したら、ViewController側の
            // 処理を実行させるためにイベントを発生させる
            CompletedDeletePartitionLabel?.Invoke(this, e);
        }

        #endregion

        #region IViewの実装

        public event EventHandler ShowCompleted;

        public event EventHandler HideCompleted;

        public void Show()
        {
            if (FindResource("showPartitionLabel_Storyboard") is System.Windows.Media.Animation.Storyboard storyBoard)
            {
                // The handler is attached only if ShowCompleted already has a subscriber when Show
                // is called. A subscriber added later is not notified unless an earlier call
                // already attached the handler.
                if (ShowCompleted != null)
                {
                    storyBoard.Completed -= new EventHandler(ShowStoryboard_Completed);
                    storyBoard.Completed += new EventHandler(ShowStoryboard_Completed);
                }
                storyBoard.Begin(this);
            }
        }

        /// <summary>
        /// パーティング情報を画面から非表示にする
        /// </summary>
        public void Hide()
        {
            if (FindResource("hidePartitionLabel_Storyboard") is System.Windows.Media.Animation.Storyboard storyBoard)
            {
                // Uses the same rule as Show: the handler is wired only when HideCompleted has
                // subscribers at call time.
                if (HideCompleted != null)
                {
                    storyBoard.Completed -= new EventHandler(HideStoryboard_Completed);
                    storyBoard.Completed += new EventHandler(HideStoryboard_Completed);
                }
                storyBoard.Begin(this);
            }
        }

        /// <summary>
        /// Forwards the storyboard's own sender, unlike the add and delete handlers, which pass
        /// this control.
        /// </summary>
        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            ShowCompleted?.Invoke(sender, e);
        }

        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            HideCompleted?.Invoke(sender, e);
        }

        public void SetData()
        {
        }

        /// <summary>
        /// Exposes this control to IView callers so they can place it in a layout.
        /// </summary>
        public UserControl GetControl()
        {
            return this;
        }

        #endregion

    }
}
