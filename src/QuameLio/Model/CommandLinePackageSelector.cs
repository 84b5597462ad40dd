/*
 * Marks bundle packages for installation from command-line arguments of the form KEY=name1,name2.
 * SelectPackages recognises the ERP, CAD, ADDIN and HOST prefixes, ignoring case, and skips other
 * arguments. It splits each value on commas and hands the names and a package type to the helper.
 * The helper sets RequestState to Present on packages of that type whose FriendlyName matches a
 * name, ignoring case. ERP, CAD and ADDIN all select Integration packages, and HOST selects Host
 * packages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace QuameLio.Model
{

    public class CommandLinePackageSelector
    {
        /// <summary>
        /// Each filter is compared only with packages of the given type, so a Host name passed
        /// under ERP= matches nothing.
        /// </summary>
        private void SelectPackageFromCommandParameter(string[] parameters, IEnumerable<IPackage> packages, PackageType packageType)
        {

            foreach (string filter in parameters)
            {
                foreach (IPackage pkg in packages.Where(p => p.PackageType == packageType))
                {
                    if (pkg.FriendlyName.Equals(filter, StringComparison.InvariantCultureIgnoreCase))
                    {
                        pkg.RequestState = RequestState.Present;

                        // Stops at the first matching package for this filter, so a later package
                        // with the same friendly name keeps its state.
                        break;
                    }
                }
            }
        }

        public void SelectPackages(string[] args, IEnumerable<IPackage> packages)
        {
            for (int i = 0; i < args.Length; i++)
            {
                // Splitting on '=' with a count of 2 keeps any further '=' inside the value, so
                // "ERP=a=b" gives the single filter "a=b".
                if (args[i].StartsWith("ERP=", StringComparison.InvariantCultureIgnoreCase))
                {
                    // "ERP=A,B" gives the filters "A" and "B".
                    string[] selectErp = args[i].Split(new[] { '=' }, 2)[1].Split(new[] { ',' });
                    SelectPackageFromCommandParameter(selectErp, packages, PackageType.Integration);
                }
                if (args[i].StartsWith("CAD=", StringComparison.InvariantCultureIgnoreCase))
                {
                    string[] selectCad = args[i].Split(new[] { '=' }, 2)[1].Split(new[] { ',' });
                    SelectPackageFromCommandParameter(selectCad, packages, PackageType.Integration);
                }
                if (args[i].StartsWith("ADDIN=", StringComparison.InvariantCultureIgnoreCase))
                {
                    string[] selectAddin = args[i].Split(new[] { '=' }, 2)[1].Split(new[] { ',' });
                    SelectPackageFromCommandParameter(selectAddin, packages, PackageType.Integration);
                }
                if (args[i].StartsWith("HOST=", StringComparison.InvariantCultureIgnoreCase))
                {
                    string[] selectHost = args[i].Split(new[] { '=' }, 2)[1].Split(new[] { ',' });
                    SelectPackageFromCommandParameter(selectHost, packages, PackageType.Host);
                }
            }
        }
    }
}
