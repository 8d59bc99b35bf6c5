/*
 * Code-behind that only loads the control's markup and adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace CA301UI
{
    /// <summary>
    /// PluralSelectRectangle.xaml の相互作用ロジック
    /// </summary>
    public partial class PluralSelectRectangle : UserControl
    {
        public PluralSelectRectangle()
        {
            InitializeComponent();
        }
    }
}
