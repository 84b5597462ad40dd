using System.Resources;

namespace QuameLio.Properties
{
    /// <summary>
    /// The installer's texts from Resources.resx; SupportMailLink and FinishLink are the product's
    /// addresses to set.
    /// </summary>
    public class Resources
    {
        static readonly ResourceManager ResourceManager = new ResourceManager("QuameLio.Properties.Resources", typeof(Resources).Assembly);

        public static string AcceptInstall => ResourceManager.GetString("AcceptInstall");
        public static string Destination => ResourceManager.GetString("Destination");
        public static string DOTNETFrameworkMissingMessage => ResourceManager.GetString("DOTNETFrameworkMissingMessage");
        public static string DOWNLOADING => ResourceManager.GetString("DOWNLOADING");
        public static string FinishLink => ResourceManager.GetString("FinishLink");
        public static string INITIALIZING => ResourceManager.GetString("INITIALIZING");
        public static string INSTALL_INFOMSG => ResourceManager.GetString("INSTALL_INFOMSG");
        public static string InstallErrorMessage => ResourceManager.GetString("InstallErrorMessage");
        public static string InstallStateStatusMessage => ResourceManager.GetString("InstallStateStatusMessage");
        public static string PELLAVELInstallWasCanceled => ResourceManager.GetString("PELLAVELInstallWasCanceled");
        public static string PellaVelInstallerVX0 => ResourceManager.GetString("PellaVelInstallerVX0");
        public static string START_PAGE_MODIFYREMOVE => ResourceManager.GetString("START_PAGE_MODIFYREMOVE");
        public static string START_PAGE_THANKYOU => ResourceManager.GetString("START_PAGE_THANKYOU");
        public static string STOP => ResourceManager.GetString("STOP");
        public static string SupportMailLink => ResourceManager.GetString("SupportMailLink");
        public static string UNINSTALL_INFOMSG => ResourceManager.GetString("UNINSTALL_INFOMSG");
        public static string VersionPrefix => ResourceManager.GetString("VersionPrefix");
    }
}
