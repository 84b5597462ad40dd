using DevExpress.Mvvm;

using QuameLio.Model;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace QuameLio.ViewModel
{
    /// <summary>
    /// One module's checkbox: checked requests the package Present, unchecked Absent, and it
    /// follows the package when related packages or the command line change its request.
    /// </summary>
    public class SelectableModuleViewModel : ViewModelBase
    {
        private readonly Package package;

        public SelectableModuleViewModel(Package package)
        {
            this.package = package;
            this.package.RequestStateChanged += delegate
            {
                this.RaisePropertyChanged("IsSelected");
            };
        }

        public string Caption
        {
            get { return this.package.ApplicationData.DisplayName; }
        }

        public bool IsSelected
        {
            get { return this.package.RequestState == RequestState.Present; }
            set { this.package.RequestState = value ? RequestState.Present : RequestState.Absent; }
        }
    }
}
