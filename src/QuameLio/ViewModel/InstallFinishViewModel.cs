/*
 * Final wizard page that reports how the installation ended. Its forward button reads "Finish" and
 * closes the root instead of moving on. Title and StateInfoMessage are built from the root's
 * state, its messages and the planned launch action. OnViewLoaded raises change notifications so
 * that bindings read both again once the page is shown.
 */
using System;
using System.Windows.Forms;
using QuameLio.Properties;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace QuameLio.ViewModel
{
	[POCOViewModelAttribute]
	public class InstallFinishViewModel : BaseNavigationViewModel
	{
		/// <summary>
		/// The constructor is protected because the POCO attribute has DevExpress create a
		/// generated subclass at runtime.
		/// </summary>
		protected InstallFinishViewModel() : base()
		{
            this.NavForwardButtonContent = "Finish";
        }

		#region methods
		public override void NavigateForward()
        {
            CancelInstall();
        }

        public void OnViewLoaded()
        {
            this.RaisePropertyChanged("Title");
            this.RaisePropertyChanged("StateInfoMessage");
        }

		#endregion methods

		#region Commands
		public virtual void OpenLink(String uri)
        {
			// The uri goes to the shell, which opens it with its associated program.
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri));
		}
		#endregion Commands

		#region Properties

		public virtual String StateInfoMessage
		{
			get
			{
				// With no root, as in the designer, the install message is shown.
				if ( this.RootVM == null )
					return QuameLio.Properties.Resources.INSTALL_INFOMSG;
				switch ( this.RootVM.State )
				{
					case InstallationState.Applied :
						// An applied run is told apart by the planned action: install and modify
						// share a message, and any other action yields an empty string.
						switch ( PellaVelBootApp.Model.PlannedAction )
						{
							case LaunchAction.Install :
							case LaunchAction.Modify :
								return QuameLio.Properties.Resources.INSTALL_INFOMSG;
							case LaunchAction.Uninstall :
								return QuameLio.Properties.Resources.UNINSTALL_INFOMSG;
							default :
								return String.Empty;
						}
					case InstallationState.Failed :
						return String.Empty;
					default :
						return "Unknown view model state";
				}
			}
		}

		public virtual String Title
        {
            get
            {
				if ( this.RootVM == null)
					return "Design Time";

				switch (this.RootVM.State)
				{
				case InstallationState.Applied :
						return String.Format(QuameLio.Properties.Resources.InstallStateStatusMessage, this.RootVM.StatusMessage);
                    case InstallationState.Failed :
                        // If the user canceled, the cancel text is shown. Otherwise the error
                        // format receives the status, a line break and the error message.
                        if ( this.RootVM.Canceled )
                            return QuameLio.Properties.Resources.PELLAVELInstallWasCanceled ;
                        else
                            return string.Format(QuameLio.Properties.Resources.InstallErrorMessage, this.RootVM.StatusMessage, Environment.NewLine, this.RootVM.ErrorMessage);
                    default :
						return "Unknown view model state";
                }
			} // get
		} // property

		#endregion Properties

	} // class

}
