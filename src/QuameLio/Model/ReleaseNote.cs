/*
 * Data types describing an available update and its release notes. UpdateInfo holds the product,
 * URL and version, plus a list of ProjectReleaseNotes. Each ProjectReleaseNotes names a Repository
 * and lists VersionInfo entries, and each VersionInfo lists individual ReleaseNote items. The
 * constructors create empty lists, so the collections start non-null.
 */
using System;
using System.Collections.Generic;

namespace QuameLio.Model
{
    public class ProjectReleaseNotes
    {
        public ProjectReleaseNotes()
        {
            Changes = new List<VersionInfo>();
        }

        public const String STR_LOWESTVERSION = "0.0.0";

        public List<VersionInfo> Changes { get; set; }

        public string LastRev { get; set; }

        public Repository Project { get; set; }
    }

    public class ReleaseNote
    {
        public string AdditionalInfo { get; set; }

        public string Category { get; set; }

        public string Description { get; set; }

        public string Id { get; set; }
    }

    public class Repository
    {
        public string ixRepo { get; set; }

        public string sDescription { get; set; }

        public string sSlug { get; set; }
    }

    public class UpdateInfo
    {
        /// <summary>
        /// This constructor has no access modifier and so is private, so other classes cannot call
        /// new UpdateInfo().
        /// </summary>
        UpdateInfo()
        {
            ReleaseNotes = new List<ProjectReleaseNotes>();
        }

        public string Product { get; set; }

        public List<ProjectReleaseNotes> ReleaseNotes { get; set; }

        public string Url { get; set; }
        public string Version { get; set; }
    }

    public class VersionInfo
    {
        public VersionInfo()
        {
            ReleaseNotes = new List<ReleaseNote>();
        }

        public VersionInfo(string version)
        {
            this.Version = version;
            ReleaseNotes = new List<ReleaseNote>();
        }

        public DateTime ReleaseDate { get; set; }

        public List<ReleaseNote> ReleaseNotes { get; set; }
        public string Version { get; set; }
    }
}
