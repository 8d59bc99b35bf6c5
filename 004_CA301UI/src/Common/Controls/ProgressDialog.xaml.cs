/*
 * Wraps a WPF user control that has a cancel button and plays storyboard resources to show and
 * hide itself, behind the IView contract. Show and Hide both go through ChangeVisibility. That
 * method looks up the storyboard by key, attaches a completion relay if anyone is listening, and
 * starts the storyboard. When the animation ends, the relay raises ShowCompleted or HideCompleted.
 * Cancel clicks are forwarded as SelectedProgressCancelButton, with this control as the sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// ProgressDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressDialog : UserControl, IView
    {
        public event EventHandler           SelectedProgressCancelButton;


        /// <summary>
        /// イベントハンドラ
        /// </summary>
        public event EventHandler           ShowCompleted;


        /// <summary>
        /// イベントハンドラ
        /// </summary>
        public event EventHandler           HideCompleted;


        public ProgressDialog()
        {
            InitializeComponent();
            // Wiring the button here lets cancel clicks reach subscribers of
            // SelectedProgressCancelButton; with no subscribers, a click does nothing.
            v_ProgressCancelButton.Click    += new RoutedEventHandler( v_ProgressCancelButton_Click );
        }
        

        private void v_ProgressCancelButton_Click( object sender, RoutedEventArgs e )
        {
            if( SelectedProgressCancelButton != null )
                SelectedProgressCancelButton( this, e );
        }


        #region IViewメンバ


        public void Show()
        {
            ChangeVisibility( true );
        }


        void ChangeVisibility( bool isShow )
        {
            string             storyBoardKey = ( isShow ) ? "ShowStoryboard" : "HideStoryboard";
            // FindResource searches this control and its ancestors; the cast gives null when the
            // resource is not a Storyboard, and then nothing animates and no completion event is
            // raised.
            Storyboard         storyboard    = this.FindResource( storyBoardKey ) as Storyboard;
            if( storyboard != null )
            {
                if( isShow )
                {
                    // The relay is attached only if ShowCompleted already has a subscriber when
                    // Show is called; removing before adding stops repeated Show calls from
                    // stacking duplicate handlers on the same storyboard.
                    if( ShowCompleted != null )
                    {
                        storyboard.Completed    -= new EventHandler( ShowStoryboard_Completed );
                        storyboard.Completed    += new EventHandler( ShowStoryboard_Completed );
                    }
                }
                else
                {
                    if( HideCompleted != null )
                    {
                        storyboard.Completed    -= new EventHandler( HideStoryboard_Completed );
                        storyboard.Completed    += new EventHandler( HideStoryboard_Completed );
                    }
                }
                storyboard.Begin( this );
            }
        }


        /// <summary>
        /// Passes on the storyboard event's sender, not this control.
        /// </summary>
        private void ShowStoryboard_Completed( object sender, EventArgs e )
        {
            if( ShowCompleted != null )
                ShowCompleted( sender, e );
        }


        private void HideStoryboard_Completed( object sender, EventArgs e )
        {
            if( HideCompleted != null )
                HideCompleted( sender, e );
        }


        public void Hide()
        {
            ChangeVisibility( false );
        }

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
