/*
 * Represents one bundle package and derives its type and display name from its package id. The
 * type comes from marker substrings such as ".ERP." or ".Host." in the id, and the friendly name
 * is the text after the last dot. Setting RequestState passes the new state on to related
 * packages, found through the shared model, and raises RequestStateChanged for packages whose type
 * is not Other. Two packages are equal when their ids are equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace QuameLio.Model
{
    public class Package : IPackage
    {
        public delegate void RequestStateChangedHandler(object sender, System.EventArgs e);
        public event RequestStateChangedHandler RequestStateChanged;
        /// <summary>
        /// Id substrings, compared ignoring case, that decide PackageType.
        /// </summary>
        public const string STR_PellaVelERP = ".ERP.";
        public const string STR_PellaVelCAD = ".CAD.";
        public const string STR_PellaVelAddin = ".Addin.";
        public const string STR_PellaVelAddins = ".Addins.";
        public const string STR_PellaVelHost = ".Host.";
        public const string STR_PellaVelTool = ".Tool.";

        private RequestState _RequestState;
        public BootstrapperApplicationData.Package ApplicationData { get; set; }
        public string PackageId { get; set; }

        /// <summary>
        /// Equality and hashing use PackageId only, so two wrappers of the same bundle package
        /// compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return PackageId.Equals(((Package)obj).PackageId);
        }

        public override int GetHashCode()
        {
            return PackageId.GetHashCode();
        }

        public bool PreviousVersionFound { get; set; }

        /// <summary>
        /// The early return when the state is unchanged also stops propagation between packages
        /// that relate to each other. Related packages that are vital or already Present are
        /// skipped. The change event is raised only for non-Other packages, after the related
        /// packages are updated.
        /// </summary>
        public RequestState RequestState
        {
            get
            {
                return _RequestState;
            }
            set
            {
                if (_RequestState == value)
                    return;

                _RequestState = value;

                foreach (Package rel in this.RelatedPackages)
                {
                    if (rel.ApplicationData.Vital == true || rel.State == PackageState.Present)
                        continue;
                    rel.RequestState = _RequestState;
                }

                if (this.PackageType != PackageType.Other)
                {
                    var handler = RequestStateChanged;
                    if (handler != null)
                        handler(this, System.EventArgs.Empty);
                }
            }
        }

        public PackageState State { get; set; }
        #region IPackage Members

        /// <summary>
        /// Checks run in a fixed order, so an id that contains both ".Host." and ".Addin." is
        /// Integration. ".Addins." needs its own test because it does not contain ".Addin.".
        /// </summary>
        public PackageType PackageType
        {
            get
            {
                if (PackageId.ToLowerInvariant().Contains(STR_PellaVelCAD.ToLowerInvariant()) ||
                    PackageId.ToLowerInvariant().Contains(STR_PellaVelERP.ToLowerInvariant()) ||
                    PackageId.ToLowerInvariant().Contains(STR_PellaVelAddin.ToLowerInvariant())||
                    PackageId.ToLowerInvariant().Contains(STR_PellaVelAddins.ToLowerInvariant()))
                    return PackageType.Integration;

                if (PackageId.ToLowerInvariant().Contains(STR_PellaVelHost.ToLowerInvariant()))
                    return PackageType.Host;

                if (PackageId.ToLowerInvariant().Contains(STR_PellaVelTool.ToLowerInvariant()))
                    return PackageType.Tool;

                return PackageType.Other;
            }
        }

        #endregion

        #region IPackage Members


        /// <summary>
        /// Takes the text after the last dot: "Acme.ERP.Sap" gives "Sap". An id with no dot gives
        /// the whole id, because LastIndexOf returns -1.
        /// </summary>
        public string FriendlyName
        {
            get
            {
                return PackageId.Substring(PackageId.LastIndexOf('.') + 1);
            }
        }

        /// <summary>
        /// Collects Other-type packages whose id starts with FriendlyName plus a dot, ignoring
        /// case; for "Acme.ERP.Sap" that includes "sap.runtime". It also adds the package whose id
        /// equals the engine string variable named PackageId + ".Related" when that variable is
        /// non-blank. A new list is built on each read.
        /// </summary>
        public IEnumerable<Package> RelatedPackages
        {
            get
            {
                var packages = PellaVelBootApp.Model.Packages.Where(e => (e.PackageId.ToLowerInvariant().StartsWith(FriendlyName.ToLowerInvariant() + ".") && e.PackageType == PackageType.Other)).ToList();
                var relatedpkg = PackageId + ".Related";

                if (PellaVelBootApp.Model.Engine.StringVariables.Contains(relatedpkg) && !String.IsNullOrWhiteSpace(PellaVelBootApp.Model.Engine.StringVariables[relatedpkg]))
                {
                    packages.AddRange(PellaVelBootApp.Model.Packages.Where(e => (e.PackageId == PellaVelBootApp.Model.Engine.StringVariables[relatedpkg])));
                }

                return packages;
            }
        }

        /// <summary>
        /// Returns true when there is no condition; otherwise the engine evaluates the condition
        /// text.
        /// </summary>
        public bool EvaluateInstallCondition()
        {
            bool result = true;

            if (!string.IsNullOrWhiteSpace(ApplicationData.Condition))
            {
                result = PellaVelBootApp.Model.Engine.EvaluateCondition(ApplicationData.Condition);
            }

            return result;
        }
        #endregion
    }
}
