using System;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using QuameLio;
using QuameLio.Model;
using QuameLio.View;
using QuameLio.ViewModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

[assembly: BootstrapperApplication(typeof(PellaVelBootApp))]

namespace QuameLio
{
    /// <summary>
    /// The bootstrapper application that Burn creates and runs on the interface thread.
    /// </summary>
    public class PellaVelBootApp : BootstrapperApplication
    {
        public static Dispatcher Dispatcher { get; private set; }

        /// <summary>
        /// The licence shown on the destination page, shipped beside this assembly.
        /// </summary>
        public static string LicenseFile
        {
            get { return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "License.rtf"); }
        }

        public static InstallModel Model { get; private set; }

        public static RootView View { get; private set; }

        public static void Plan(LaunchAction action)
        {
            Model.PlannedAction = action;
            Model.Engine.Plan(action);
        }

        /// <summary>
        /// Lays the bundle out in the directory of the command line unless the model names one.
        /// </summary>
        public static void PlanLayout()
        {
            if (String.IsNullOrEmpty(Model.LayoutDirectory))
            {
                Model.LayoutDirectory = Model.Command.LayoutDirectory;
            }
            Plan(LaunchAction.Layout);
        }

        protected override void Run()
        {
            Model = new InstallModel(this);
            Dispatcher = Dispatcher.CurrentDispatcher;
            RootViewModel viewModel = RootViewModel.Create();

            if (Model.Command.Display == Display.Full || Model.Command.Display == Display.Passive)
            {
                View = new RootView(viewModel);
                View.Show();
            }

            Model.Engine.Detect();
            Dispatcher.Run();
            Model.Engine.Quit(Model.Result);
        }
    }
}
