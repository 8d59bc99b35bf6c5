using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CA301UI.Common.Controls
{
    /// <summary>
    ///			This class implements a control for viewing thumbnail.
    /// </summary>
    public partial class BundleThumbViewer : UserControl
    {
        /// <summary>
        ///	constructor.
        /// </summary>
        public BundleThumbViewer()
        {
            InitializeComponent();
            PreviewMouseLeftButtonDown += new MouseButtonEventHandler( BundleThumbViewer_PreviewMouseLeftButtonDown );
            _scrollBar.ContextMenuOpening += new ContextMenuEventHandler(ScrollBar_ContextMenuOpening);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        ///		PreviewMouseLeftButtonDown event handler.
        ///		This method gets the focus when the mouse was down.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BundleThumbViewer_PreviewMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            this.Focus();
        }

        //------------------------------------------------------------------------------
        /// <summary>
        ///		ScrollBar_ContextMenuOpening event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ScrollBar_ContextMenuOpening( object sender, ContextMenuEventArgs e )
        {
            e.Handled = true;
        }

        //------------------------------------------------------------------------------
        public void GetBundleThumbViewer_Controller(out BundleThumbViewer_Controller bundleThumbViewer_Controller)
        {
            bundleThumbViewer_Controller = new BundleThumbViewer_Controller(this,
                ViewObjType.BundleThumbnail, ViewObjType.CommonPartition);
        }
    }
}
