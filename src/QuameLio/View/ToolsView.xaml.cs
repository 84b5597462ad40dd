using System.Windows.Controls;

namespace QuameLio.View
{
    /// <summary>
    /// Interaction logic for ToolsView.xaml
    /// </summary>
    public partial class ToolsView : UserControl
    {
        /// <summary>
        /// No logic lives here; add any code after InitializeComponent so named XAML elements
        /// exist.
        /// </summary>
        public ToolsView()
        {
            // load the component from XAML.
            this.InitializeComponent();
        }
    }
}
