/*
 * Declares the contract for a bundle package: its category, bootstrapper metadata, identifier,
 * related packages, and the detected and requested states that callers read and assign.
 */
using System.Collections.Generic;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace QuameLio.Model
{
	public enum PackageType
	{
		Integration,
		Host,
		Other,
		Tool
	}

	public interface IPackage
	{
        /// <summary>
        /// Equals and GetHashCode are redeclared, so implementers must keep them consistent for
        /// hashing.
        /// </summary>
        bool Equals(object obj);
        bool EvaluateInstallCondition();
        int  GetHashCode();

        BootstrapperApplicationData.Package ApplicationData { get; set; }
        string                              FriendlyName    { get; }
        string                              PackageId       { get; set; }
        PackageType                         PackageType     { get; }
        bool                                PreviousVersionFound { get; set; }
        IEnumerable<Package>                RelatedPackages { get; }
        RequestState                        RequestState    { get; set; }
        PackageState                        State           { get; set; }
    }
}
