using System.Collections.Generic;
using QuameLio.Model;
using Xunit;

namespace QuameLio.Tests
{
    public class PackageTests
    {
        private static Package Named(string id)
        {
            return new Package { PackageId = id };
        }

        [Fact]
        public void PackageTypeComesFromTheIdMarkers()
        {
            Assert.Equal(PackageType.Integration, Named("PellaVel.cad.SolidWorks").PackageType);
            Assert.Equal(PackageType.Integration, Named("PellaVel.ERP.Sap").PackageType);
            Assert.Equal(PackageType.Integration, Named("PellaVel.Addins.Excel").PackageType);
            Assert.Equal(PackageType.Integration, Named("PellaVel.CAD.Host.Inventor").PackageType);
            Assert.Equal(PackageType.Host, Named("PellaVel.HOST.Server").PackageType);
            Assert.Equal(PackageType.Tool, Named("PellaVel.Tool.Viewer").PackageType);
            Assert.Equal(PackageType.Other, Named("SolidWorks.Runtime").PackageType);
        }

        [Fact]
        public void FriendlyNameIsTheTextAfterTheLastDot()
        {
            Assert.Equal("SolidWorks", Named("PellaVel.CAD.SolidWorks").FriendlyName);
            Assert.Equal("Runtime", Named("Runtime").FriendlyName);
        }

        [Fact]
        public void PackagesWithTheSameIdAreOneInAHashSet()
        {
            HashSet<Package> packages = new HashSet<Package> { Named("PellaVel.Core"), Named("PellaVel.Core") };

            Assert.Single(packages);
        }
    }
}
