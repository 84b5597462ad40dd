using DevExpress.Mvvm.DataAnnotations;

using QuameLio.Model;

namespace QuameLio.ViewModel
{
    [POCOViewModel]
    public class ToolsViewModel : SelectableModulesViewModel
    {
        public ToolsViewModel()
        {
            this.PkgType = PackageType.Tool;
            this.Header = "Tools";
            this.NavigateForwardTo = "DestinationView";
            this.Initialize();
        }
    }
}
