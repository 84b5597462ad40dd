using DevExpress.Mvvm.DataAnnotations;

using QuameLio.Model;

namespace QuameLio.ViewModel
{
    [POCOViewModel]
    public class IntegrationsViewModel : SelectableModulesViewModel
    {
        public IntegrationsViewModel()
        {
            this.PkgType = PackageType.Integration;
            this.Header = "Integrations";
            this.NavigateForwardTo = "HostView";
            this.Initialize();
        }
    }
}
