/*
 * An empty form; its constructor only builds the designer layout.
 */
using System.Windows.Forms;

namespace MovieUploaderForYouTube.Resource
{
    public partial class Localization : Form
    {
        public Localization()
        {
            InitializeComponent();
        }
    }
}
