/*
 * Print execution view that turns its button presses into events for its owner and plays show and
 * hide animations from its resources. The cancel button raises CancelPrintExecution, and the dummy
 * button raises CompletedPrintExecution. Show and Hide start the ShowStoryboard and HideStoryboard
 * resources and relay their Completed events through ShowCompleted and HideCompleted. As an IView
 * it returns itself from GetControl and does nothing in SetData.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
namespace CA301UI.Print.View
{
    /// <summary>
    /// V3410_PrintExecutionView.xaml の相互作用ロジック
    /// </summary>
    public partial class V3410_PrintExecutionView : System.Windows.Controls.UserControl, IView
    {
        public event System.EventHandler CompletedPrintExecution ;
        public event System.EventHandler CancelPrintExecution ;
        public event System.EventHandler ShowCompleted ;
        public event System.EventHandler HideCompleted ;

        public V3410_PrintExecutionView()
        {
            InitializeComponent();

            // ボタンのイベント登録
            this.v_CancelButton.Click += new System.Windows.RoutedEventHandler(this.v_CancelButton_Click);
            // This handler is the only place in this class that raises CompletedPrintExecution.
            this.v_DummyButton.Click += new System.Windows.RoutedEventHandler(this.v_DummyButton_Click);
        }
        
        /// <summary>
        /// 中止ボタン押下時に発行されるイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_CancelButton_Click( object sender, System.Windows.RoutedEventArgs e )
        {
            if ( this.CancelPrintExecution != null )
            {
                this.CancelPrintExecution( this, e );
            }
        }

        private void v_DummyButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.CompletedPrintExecution != null)
            {
                this.CompletedPrintExecution(this, e);
            }
        }
        public void Show()
        {
            // A missing key makes FindResource throw; a resource that is not a Storyboard gives
            // null, and then no animation runs.
            Storyboard showStoryboard = this.FindResource("ShowStoryboard") as Storyboard;
            if( showStoryboard != null )
            {
                // The Completed handler is attached only if ShowCompleted has listeners at call
                // time. Removing it first stops repeated Show calls from stacking duplicate
                // handlers on the same storyboard, so ShowCompleted fires once per run.
                if( this.ShowCompleted != null )
                {
                    showStoryboard.Completed -= new EventHandler( this.ShowStoryboard_Completed );
                    showStoryboard.Completed += new EventHandler( this.ShowStoryboard_Completed );
                }

                // Starting with this control as the containing object resolves the storyboard's
                // target names against this view.
                showStoryboard.Begin( this );
            }            
        }

        public void Hide()
        {
            Storyboard hideStoryboard = this.FindResource( "HideStoryboard" ) as Storyboard;
            if( hideStoryboard != null )
            {
                if( this.HideCompleted != null )
                {
                    hideStoryboard.Completed -= new EventHandler( this.HideStoryboard_Completed );
                    hideStoryboard.Completed += new EventHandler( this.HideStoryboard_Completed );
                }

                hideStoryboard.Begin( this );
            }            
        }

        /// <summary>
        /// Passes on the storyboard's own sender and arguments, so listeners do not receive this
        /// view as sender.
        /// </summary>
        private void ShowStoryboard_Completed( object sender, EventArgs e )
        {
            if( this.ShowCompleted != null )
            {
                this.ShowCompleted( sender, e );
            }
        }

        /// <summary>
        /// The same relay as ShowStoryboard_Completed, for the hide animation.
        /// </summary>
        private void HideStoryboard_Completed( object sender, EventArgs e )
        {
            if( this.HideCompleted != null )
            {
                this.HideCompleted( sender, e );
            }
        }

        /// <summary>
        /// IView.SetData の実装
        /// </summary>
        public void SetData()
        {
        }

        /// <summary>
        /// IView.GetControl の実装
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.UserControl GetControl()
        {
            // The view is its own control, so no wrapper is created.
            return this;
        }
    }
}
