/*
 * A control holding a single icon image. Its code only builds the markup and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace CA301UI
{
    /// <summary>
    /// IconPane.xaml の相互作用ロジック
    /// </summary>
    public partial class IconPane : UserControl
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IconPane()
        {
            InitializeComponent();
        }

        #endregion
    }
}
