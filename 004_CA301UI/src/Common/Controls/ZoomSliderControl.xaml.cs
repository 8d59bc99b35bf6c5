/*
 * Zoom slider control that only loads its XAML; host views set the range and value of its inner
 * v_ZoomSlider.
 */
using System.Windows;
using System.Windows.Controls;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// ZoomSliderControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ZoomSliderControl : UserControl
    {
        public ZoomSliderControl()
        {
            InitializeComponent();
        }
    }
}
