using System.Linq;
using QuameLio.Model;
using Xunit;

namespace QuameLio.Tests
{
    public class BootstrapperApplicationDataTests
    {
        [Fact]
        public void ReadsThePackagesBesideTheAssemblyInOrder()
        {
            BootstrapperApplicationData.Package[] packages = new BootstrapperApplicationData().Data.Packages.ToArray();

            Assert.Equal(new[] { "PellaVel.Core", "PellaVel.CAD.SolidWorks", "PellaVel.Tool.Viewer" }, packages.Select(p => p.Id));
            Assert.Equal(new[] { true, false, false }, packages.Select(p => p.Vital));
            Assert.Equal(new[] { "PELLAVEL Core", "SolidWorks integration", "Viewer" }, packages.Select(p => p.DisplayName));
            Assert.Equal(new[] { null, "SOLIDWORKS_FOUND", null }, packages.Select(p => p.Condition));
        }
    }
}
