using System.Windows.Controls;

namespace QuameLio.View
{
    /// <summary>
    /// Interaction logic for ReleaseNotesView.xaml
    /// </summary>
    public partial class ReleaseNotesView : UserControl
    {
        /// <summary>
        /// The constructor only builds the XAML tree; add code after InitializeComponent only.
        /// </summary>
        public ReleaseNotesView()
        {
            // load the component from XAML.
            this.InitializeComponent();
        }
    }
}
