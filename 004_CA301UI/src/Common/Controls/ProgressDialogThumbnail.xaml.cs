/*
 * A code-behind for a thumbnail-loading progress control: one call to SetProgressState moves the
 * progress bar to the given percent and shows the loaded and total counts as ready-made strings,
 * with no formatting or range check here.
 */
using System.Windows;
using System.Windows.Controls;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// ProgressDialogThumbnail.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressDialogThumbnail : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProgressDialogThumbnail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ゲージに「n%完了」を表示
        /// </summary>
        /// <param name="percent">進捗状況（0～100の%値）</param>
        public void SetProgressState(int percent, string count, string totalCount)
        {
            v_ProgressBar.Value = percent;
            v_CountLabel.Text = count;
            v_TotalCountLabel.Text = totalCount;
        }
    }
}
