using System.Windows;
using System.Windows.Controls;

namespace QuameLio.View
{
    /// <summary>
    /// Interaction logic for IntegrationsView.xaml
    /// </summary>
    public partial class IntegrationsView : UserControl
    {
        /// <summary>
        /// The constructor only loads XAML; code touching named elements belongs after
        /// InitializeComponent.
        /// </summary>
        public IntegrationsView()
        {
            // load the component from XAML.
            this.InitializeComponent();
        }
    }
}
