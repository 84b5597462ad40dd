using System.Windows.Controls;

namespace QuameLio.View
{
    /// <summary>
    /// Interaction logic for InstallFinishView.xaml
    /// </summary>
    public partial class InstallFinishView : UserControl
    {
        /// <summary>
        /// The constructor only loads XAML; code touching named elements belongs after
        /// InitializeComponent.
        /// </summary>
        public InstallFinishView()
        {
            // load the component from XAML.
            this.InitializeComponent();
        }
    }
}
