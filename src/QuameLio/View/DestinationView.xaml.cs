/*
 * Code-behind for a WPF user control whose content is defined entirely in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;


namespace QuameLio.View
{
    public partial class DestinationView : UserControl
    {
        /// <summary>
        /// Elements named in the XAML stay null until InitializeComponent has run.
        /// </summary>
        public DestinationView()
        {
            // load the component from XAML.
            this.InitializeComponent();
        }
    }
}
