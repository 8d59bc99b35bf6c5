/*
 * Constructor half of ThumbnailDetailPane, which loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace CA301UI
{
    /// <summary>
    /// サムネイルの詳細情報
    /// </summary>
    public partial class ThumbnailDetailPane : UserControl, IView
    {
        #region FRAMEWORK LAYER 0731

        public ThumbnailDetailPane()
        {
            InitializeComponent();
        }

    #endregion
    }
}
