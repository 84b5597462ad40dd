/*
 * Wraps the Burn bootstrapper application and engine for the installer UI. The constructor builds
 * one Package per package in the bootstrapper application data and picks the install directory
 * from a default or the registry. The install and layout directories and the boolean helpers read
 * and write engine variables directly, so the engine holds the values. Product version and file
 * version are read once from the executing assembly and cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;

namespace QuameLio.Model
{
    public class InstallModel
    {
        /// <summary>
        /// Names of engine string variables used by the InstallDirectory and LayoutDirectory
        /// properties.
        /// </summary>
        const string BurnBundleInstallDirectoryVariable = "INSTALLFOLDER";
        const string BurnBundleLayoutDirectoryVariable = "PellaVelBundleLayoutDirectory";

        /// <summary>
        /// Cache for ProductVersion; null until the first read.
        /// </summary>
        String infoversion = null;
        /// <summary>
        /// Cache for Version; null until the first read.
        /// </summary>
        Version version;
        
        public InstallModel(BootstrapperApplication bootstrapper)
        {


            // Must be assigned first: InstallDirectory's setter below goes through Engine, which
            // reads Bootstrapper.
            Bootstrapper = bootstrapper;
            BootstrapperApplicationData = new BootstrapperApplicationData();
            Packages = new List<Package>();

            // add the packages
            foreach (BootstrapperApplicationData.Package appPackage in BootstrapperApplicationData.Data.Packages)
            {
                // Packages keep the order of the application data, and later views list and filter
                // them in that order.
                Package package = new Package();
                package.PackageId = appPackage.Id;
                package.ApplicationData = appPackage;

                Packages.Add(package);
            }


            Telemetry = new List<KeyValuePair<string, string>>();

            // Defaults to Program Files\PELLAVEL and is replaced by the registry InstallFolder
            // value when that value is non-empty. The setter writes the engine variable
            // INSTALLFOLDER.
            InstallDirectory = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "PELLAVEL");
            string strInstallDir = string.Empty;
            // Registry.GetValue returns null when the key is missing and the given default (an
            // empty string) when only the value is missing, so both cases keep the Program Files
            // default.
            Object oPellaVelInstallDir = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\PELLAVEL", "InstallFolder", string.Empty);
            if (oPellaVelInstallDir != null)
                strInstallDir = oPellaVelInstallDir.ToString();
            if (!string.IsNullOrEmpty(strInstallDir))
                InstallDirectory = strInstallDir;
        }

        /// <summary>
        /// Create a web request with a custom user agent.
        /// </summary>
        public HttpWebRequest CreateWebRequest(string uri)
        {
            // Sets the process-wide protocol to TLS 1.2 only; this affects every later request in
            // the process, not just this one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var webRequest = (HttpWebRequest)WebRequest.Create(uri);


            // use custom useragent
            webRequest.UserAgent = "WixInstall" + Version.ToString();
            return webRequest;
        }

        /// <summary>
        /// Returns false when the variable is not defined; otherwise any nonzero numeric value
        /// gives true.
        /// </summary>
        public bool GetBooleanVariable(string variablename)
        {
            if (!Engine.NumericVariables.Contains(variablename))
                return false;


            return Convert.ToBoolean(Engine.NumericVariables[variablename]);


        }

        public void SetBooleanVariable(string variablename, bool value)
        {
            // Stores true as 1 and false as 0, which GetBooleanVariable reads back.
            Engine.NumericVariables[variablename] = Convert.ToInt32(value);
        }
       

        /// <summary>
        /// the bootstrapper application
        /// </summary>
        public BootstrapperApplication Bootstrapper { get; private set; }

        /// <summary>
        /// The BA data for this package.
        /// </summary>
        public BootstrapperApplicationData BootstrapperApplicationData { get; private set; }

        public Command Command
        {
            get { return Bootstrapper.Command; }
        }

        public Engine Engine
        {
            get { return Bootstrapper.Engine; }
        }

        /// <summary>
        /// Returns null when INSTALLFOLDER is not defined in the engine; setting it defines or
        /// overwrites the variable.
        /// </summary>
        public string InstallDirectory
        {
            get
            {
                if (!Engine.StringVariables.Contains(InstallModel.BurnBundleInstallDirectoryVariable))
                    return null;

                return Engine.StringVariables[InstallModel.BurnBundleInstallDirectoryVariable];
            }
            set { Engine.StringVariables[InstallModel.BurnBundleInstallDirectoryVariable] = value; }
        }

        /// <summary>
        /// True for a product version with a hyphen, such as "1.2.0-beta", and false for "1.2.0".
        /// </summary>
        public Boolean IsPreReleaseVersion
        {
            get
            {
                return ProductVersion.Contains("-");
            }
        }

        public string LayoutDirectory
        {
            get
            {
                if (!Engine.StringVariables.Contains(InstallModel.BurnBundleLayoutDirectoryVariable))
                    return null;

                return Engine.StringVariables[InstallModel.BurnBundleLayoutDirectoryVariable];
            }
            set { Engine.StringVariables[InstallModel.BurnBundleLayoutDirectoryVariable] = value; }
        }

        public List<Package> Packages { get; private set; }

        public LaunchAction PlannedAction { get; set; }

        /// <summary>
        /// Reads the product version string of the executing assembly's file on first access and
        /// returns the cached string afterwards.
        /// </summary>
        public string ProductVersion
        {
            get
            {
                if (infoversion == null)
                {
                    // Fetch the file version
                    System.Diagnostics.FileVersionInfo fi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                    infoversion = fi.ProductVersion;
                }

                return infoversion;
            }
        }


        public Int32 Result { get; set; }

        public List<KeyValuePair<string, string>> Telemetry { get; private set; }

        public UpdateInfo UpdateData
        {
            get; set;
        }
        /// <summary>
        /// Parses the assembly file version with the Version constructor, which throws unless the
        /// string has two to four numeric parts; the result is cached after the first read.
        /// </summary>
        public Version Version
        {
            get
            {
                if (null == version)
                {
                    // Fetch the version of this executing assembly.
                    System.Diagnostics.FileVersionInfo fi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                    version = new Version(fi.FileVersion);
                }

                return version;
            }
        }
    }
}
