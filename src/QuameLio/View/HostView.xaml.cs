using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace QuameLio.View
{
    /// <summary>
    /// Interaction logic for HostView.xaml
    /// </summary>
    public partial class HostView : UserControl
    {
        /// <summary>
        /// The constructor only builds the XAML tree; any code added must follow
        /// InitializeComponent.
        /// </summary>
        public HostView()
        {
            // load the component from XAML.
            this.InitializeComponent();
        }
    }
}
