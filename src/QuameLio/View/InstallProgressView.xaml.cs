using System.Windows.Controls;

namespace QuameLio.View
{
    /// <summary>
    /// Interaction logic for InstallProgressView.xaml
    /// </summary>
    public partial class InstallProgressView : UserControl
    {
        /// <summary>
        /// The constructor only loads XAML; code touching named elements belongs after
        /// InitializeComponent.
        /// </summary>
        public InstallProgressView()
        {
            // load the component from XAML.
            this.InitializeComponent();
        }
    }
}
