/*
 * Backs the installer's destination page, where the user picks an install folder, reads or prints
 * the licence and starts the install. The chosen path lives in the shared bootstrapper model
 * rather than in this class, so the folder picker and any binding to InstallPath read and write
 * the same InstallDirectory. Moving forward asks the bootstrapper to plan an Install action.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using static QuameLio.Utilities;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Documents;
using QuameLio.Properties;
using QuameLio.View;

namespace QuameLio.ViewModel
{
    [POCOViewModel]
    public class DestinationViewModel : BaseNavigationViewModel, INotifyPropertyChanged
    {
        public DestinationViewModel()
        {
            ShowNewFolderButton = true;
            Header = Resources.Destination;
            NavForwardButtonContent = Resources.AcceptInstall;
            RTFFile = PellaVelBootApp.LicenseFile;
        }
        public virtual string Description { get; set; }

        public virtual string InstallPath
        {
            get {
                return PellaVelBootApp.Model.InstallDirectory; 
            }
            set
            {
                // Returning early on an unchanged path means no PropertyChanged is raised when a
                // binding writes back the same value.
                if (PellaVelBootApp.Model.InstallDirectory == value) return;
                PellaVelBootApp.Model.InstallDirectory = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(InstallPath)));
            }
        }

        public virtual string RTFFile { get; set; }

        public virtual bool ShowNewFolderButton { get; set; }
        protected virtual IFolderBrowserDialogService FolderBrowserDialogService => this.GetService<IFolderBrowserDialogService>();

        public new event PropertyChangedEventHandler PropertyChanged;

        public override void NavigateForward()
        {
            PellaVelBootApp.Plan(LaunchAction.Install);
        }

        /// <summary>
        /// Prints the licence, one column to the page.
        /// </summary>
        public void Print()
        {
            PrintDialog dialog = new PrintDialog();
            // ShowDialog returns a nullable bool, so a null or false result is treated as a cancel
            // and the licence is never loaded.
            if (dialog.ShowDialog() == true)
            {
                FlowDocument licence = LoadRtf(RTFFile);
                licence.PageWidth = dialog.PrintableAreaWidth;
                licence.PageHeight = dialog.PrintableAreaHeight;
                licence.ColumnWidth = dialog.PrintableAreaWidth;
                // Header is passed as the print job's description.
                dialog.PrintDocument(((IDocumentPaginatorSource)licence).DocumentPaginator, Header);
            }
        }

        public void ShowDialog()
        {
            if (FolderBrowserDialogService.ShowDialog())
            {
                // Goes through the InstallPath setter, so the model and any listeners are updated
                // together.
                InstallPath = FolderBrowserDialogService.ResultPath;
            }
        }
    }
}
