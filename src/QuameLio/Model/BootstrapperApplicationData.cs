using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace QuameLio.Model
{
    /// <summary>
    /// The bundle's packages as Burn describes them in BootstrapperApplicationData.xml, which it
    /// writes beside the bootstrapper application assembly.
    /// </summary>
    public class BootstrapperApplicationData
    {
        public const string DataFileName = "BootstrapperApplicationData.xml";
        static readonly XNamespace Namespace = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";

        public BootstrapperApplicationData()
        {
            string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), DataFileName);
            XElement root = XDocument.Load(path).Root;

            // The packages keep their document order.
            this.Data = new Bundle();
            this.Data.Packages = root.Elements(Namespace + "WixPackageProperties").Select(e => new Package
            {
                Id = (string)e.Attribute("Package"),
                Vital = (string)e.Attribute("Vital") == "yes",
                DisplayName = (string)e.Attribute("DisplayName"),
                Condition = (string)e.Attribute("InstallCondition")
            }).ToList();
        }

        public Bundle Data { get; private set; }

        public class Bundle
        {
            public List<Package> Packages { get; set; }
        }

        public class Package
        {
            public string Condition { get; set; }
            public string DisplayName { get; set; }
            public string Id { get; set; }
            public bool Vital { get; set; }
        }
    }
}
