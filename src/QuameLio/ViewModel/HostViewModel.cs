using DevExpress.Mvvm.DataAnnotations;

using QuameLio.Model;

namespace QuameLio.ViewModel
{
    [POCOViewModel]
    public class HostViewModel : SelectableModulesViewModel
    {
        public HostViewModel()
        {
            this.PkgType = PackageType.Host;
            this.Header = "Host applications";
            this.NavigateForwardTo = "ToolsView";
            this.Initialize();
        }
    }
}
