using System.Windows;
using System.Windows.Controls;



namespace QuameLio.View
{
    /// <summary>
    /// Interaction logic for InitializingView.xaml
    /// </summary>
    public partial class InitializingView : UserControl
    {

        /// <summary>
        /// The constructor only builds the tree from InitializingView.xaml, with no extra startup
        /// work.
        /// </summary>
        public InitializingView()
        {
            // Named elements from the XAML are null until this call, so it stays first.
            InitializeComponent();
        }
    }
}
