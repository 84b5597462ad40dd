/*
 * View model for the start page of the installer. It shows whether the bundle was detected as
 * installed, along with the title, header text and any available update. It also offers actions
 * that navigate to other views or plan a Burn action. Installed state is read from RootVM, and
 * version and update data come from the shared model.
 */
using System.Diagnostics;
using System.Windows;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;

namespace QuameLio.ViewModel
{
    [POCOViewModel]
    public class HomeViewModel : BaseNavigationViewModel
    {
         /// <summary>
         /// The navigation service is looked up from the DevExpress service container on every
         /// access.
         /// </summary>
         DevExpress.Mvvm.INavigationService NavigationService { get { return this.GetService<DevExpress.Mvvm.INavigationService>(); } }

        /// <summary>
        /// Starts a process for the URI, so the URI's registered handler (a mail client for a
        /// mailto link) opens it.
        /// </summary>
        public virtual void EmailSupport(string uri)
        {
            Process.Start(new ProcessStartInfo(uri));
        }

        /// <summary>
        /// InstallCurrent and Modify both go to IntegrationsView and pass RootVM as the navigation
        /// parameter.
        /// </summary>
        public void InstallCurrent()
        {
            NavigationService.Navigate("IntegrationsView", null, RootVM);
        }

        public void InstallUpdate()
        {
            // Plans an UpdateReplace action rather than navigating; the planning step continues
            // the flow.
            PellaVelBootApp.Plan(LaunchAction.UpdateReplace);
        }

        public virtual void Modify()
        {
            NavigationService.Navigate("IntegrationsView", null, RootVM);
        }

        public virtual void NavigateToReleaseNotes()
        {
            NavigationService.Navigate("ReleaseNotesView", null, RootVM);
        }

        /// <summary>
        /// IsInstalled, IsNotInstalled and HeaderText are computed from RootVM state and raise no
        /// notifications of their own, so they are raised here to make bindings read the detected
        /// state once the view is loaded.
        /// </summary>
        public void OnViewLoaded()
        {
            RaisePropertyChanged("IsInstalled");
            RaisePropertyChanged("IsNotInstalled");
            RaisePropertyChanged("HeaderText");
        }

        public virtual void Repair()
        {
            PellaVelBootApp.Plan(LaunchAction.Repair);
        }

        public virtual void Uninstall()
        {
            PellaVelBootApp.Plan(LaunchAction.Uninstall);
        }

        public virtual string HeaderText
        {
            get
            {
                // When the bundle is not installed the page thanks the user; when it is installed
                // it offers modify or remove.
                if (!IsInstalled)
                    return Properties.Resources.START_PAGE_THANKYOU;

                return Properties.Resources.START_PAGE_MODIFYREMOVE;
            }
        }

        public virtual bool IsInstalled
        {
            get
            {
                // In the designer, or before RootVM is set, the page shows the installed layout.
                if (ViewModelBase.IsInDesignMode || RootVM==null)
                    return true;

                return RootVM.State == InstallationState.DetectedPresent;
            }
        }

        public virtual bool IsNotInstalled
        {
            get
            {
                return !IsInstalled;
            }
        }

        public virtual string Title
        {
            get
            {
                return string.Format(Properties.Resources.PellaVelInstallerVX0, PellaVelBootApp.Model.ProductVersion);
            }
        }

        public virtual bool UpdateAvailable
        {
            get
            {
                if (ViewModelBase.IsInDesignMode)
                {
                    return true;
                }

                // An update is available once the model holds update data; null means none was
                // found.
                return PellaVelBootApp.Model.UpdateData != null;
            }
        }

        public virtual string UpdateText
        {
            get
            {
                if (ViewModelBase.IsInDesignMode)
                {
                    // Sample version shown only in the designer.
                    return string.Format(Properties.Resources.VersionPrefix, "3.10.1000");
                }

                if (UpdateAvailable)
                {
                    return string.Format(Properties.Resources.VersionPrefix, PellaVelBootApp.Model.UpdateData.Version);
                }

                // Returns an empty string when no update is available.
                return string.Empty;
            }
        }

    }
}
