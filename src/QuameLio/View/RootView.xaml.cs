/*
 * Creates the window bound to its view model and passes the view model the native window handle.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using QuameLio.ViewModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace QuameLio.View
{
	public partial class RootView : Window
    {
		public RootView(RootViewModel viewModel)
		{
            this.DataContext = viewModel;
            
            PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, "Setting event handlers");
            Closed += delegate(object sender, EventArgs e)
            {
                // Closing the window stops the dispatcher, ending its message loop.
                Dispatcher.InvokeShutdown();
            };
            PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, "InitializeComponent");
            this.InitializeComponent();
            // EnsureHandle creates the native handle even before the window is shown.
            viewModel.ViewWindowHandle = new WindowInteropHelper(this).EnsureHandle();
        }
    }
}
