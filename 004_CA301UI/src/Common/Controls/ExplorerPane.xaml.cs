/*
 * Code-behind for a pane holding the explorer tree view; its only behaviour stops the tree view's
 * context menu from opening.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// ExplorerPane.xaml の相互作用ロジック
    /// </summary>
    public partial class ExplorerPane : System.Windows.Controls.UserControl
    {
        public ExplorerPane()
        {
            InitializeComponent();
            // TreeViewのContextMenu無効化
            this.v_ExplorerTreeView.ContextMenuOpening += new ContextMenuEventHandler(this.v_ExplorerTreeView_ContextMenuOpening);
        }

        /// <summary>
        /// Marking the event handled cancels the opening, so no context menu appears anywhere in
        /// the tree.
        /// </summary>
        private void v_ExplorerTreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
        }
    }
}
