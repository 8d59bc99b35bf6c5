/*
 * Code-behind of the thumbnail control: it takes keyboard focus on any left press, keeps the
 * scroll bar's context menu from opening, and builds a ThumbViewer_Controller bound to this
 * instance.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace CA301UI.Common.Controls
{
    /// <summary>
    ///			This class implements a control for viewing thumbnail.
    /// </summary>
    public partial class ThumbViewer : UserControl
    {
        /// <summary>
        ///	constructor.
        /// </summary>
        public ThumbViewer()
        {
            InitializeComponent();
            // Uses the preview (tunneling) event, so focus is taken even when a child element
            // handles the press itself.
            PreviewMouseLeftButtonDown += new MouseButtonEventHandler( ThumbViewer_PreviewMouseLeftButtonDown );
            _scrollBar.ContextMenuOpening += new ContextMenuEventHandler(ScrollBar_ContextMenuOpening);
        }

        /// <summary>
        ///		Gets the focus when the mouse was down.
        /// </summary>
        private void ThumbViewer_PreviewMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            this.Focus();
        }

        void ScrollBar_ContextMenuOpening( object sender, ContextMenuEventArgs e )
        {
            e.Handled = true;
        }

        public void GetThumbViewer_Controller(ViewObjType thumbType, ViewObjType partitionType, out ThumbViewer_Controller thumbViewer_Controller)
        {
            // Each call builds a new controller around this same control.
            thumbViewer_Controller = new ThumbViewer_Controller(this, thumbType, partitionType);
        }
    }
}
