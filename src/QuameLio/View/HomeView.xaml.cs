using System.Windows;
using System.Windows.Controls;

namespace QuameLio.View
{
    /// <summary>
    /// Interaction logic for HomeView.xaml
    /// </summary>
    public partial class HomeView : UserControl
    {
        /// <summary>
        /// The constructor only builds the XAML tree; add code after InitializeComponent only.
        /// </summary>
        public HomeView()
        {
            // load the component from XAML.
            this.InitializeComponent();
        }
    }
}
