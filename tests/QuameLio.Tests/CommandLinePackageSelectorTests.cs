using System.Collections.Generic;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using QuameLio.Model;
using Xunit;

namespace QuameLio.Tests
{
    public class CommandLinePackageSelectorTests
    {
        /// <summary>
        /// A package whose type and name are given; a real Package's request reaches the bootstrapper.
        /// </summary>
        private class PackageDouble : IPackage
        {
            public PackageDouble(PackageType type, string name)
            {
                this.PackageType = type;
                this.FriendlyName = name;
            }

            public BootstrapperApplicationData.Package ApplicationData { get; set; }
            public string FriendlyName { get; private set; }
            public string PackageId { get; set; }
            public PackageType PackageType { get; private set; }
            public bool PreviousVersionFound { get; set; }
            public IEnumerable<Package> RelatedPackages { get { return Enumerable.Empty<Package>(); } }
            public RequestState RequestState { get; set; }
            public PackageState State { get; set; }

            public bool EvaluateInstallCondition()
            {
                return true;
            }
        }

        [Fact]
        public void SelectsTheNamedPackagesOfTheirType()
        {
            PackageDouble sap = new PackageDouble(PackageType.Integration, "Sap");
            PackageDouble oracle = new PackageDouble(PackageType.Integration, "Oracle");
            PackageDouble solidWorks = new PackageDouble(PackageType.Integration, "SolidWorks");
            PackageDouble inventor = new PackageDouble(PackageType.Integration, "Inventor");
            PackageDouble excel = new PackageDouble(PackageType.Integration, "Excel");
            PackageDouble server = new PackageDouble(PackageType.Host, "Server");
            PackageDouble sapHost = new PackageDouble(PackageType.Host, "Sap");
            PackageDouble viewer = new PackageDouble(PackageType.Tool, "Viewer");
            IPackage[] packages = { sap, oracle, solidWorks, inventor, excel, server, sapHost, viewer };

            new CommandLinePackageSelector().SelectPackages(
                new[] { "erp=SAP,Oracle", "CAD=SolidWorks,Inventor", "ADDIN=Excel", "HOST=Server,Missing", "HOST=Viewer", "Other=Sap" },
                packages);

            Assert.All(new[] { sap, oracle, solidWorks, inventor, excel, server }, p => Assert.Equal(RequestState.Present, p.RequestState));
            Assert.All(new[] { sapHost, viewer }, p => Assert.Equal(RequestState.None, p.RequestState));
        }
    }
}
