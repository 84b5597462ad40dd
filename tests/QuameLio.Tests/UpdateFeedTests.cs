using System.IO;
using Newtonsoft.Json;
using QuameLio.Model;
using Xunit;

namespace QuameLio.Tests
{
    public class UpdateFeedTests
    {
        [Fact]
        public void TheFeedReadsIntoUpdateInfoWithItsReleaseNotes()
        {
            UpdateInfo update = JsonConvert.DeserializeObject<UpdateInfo>(File.ReadAllText("feed.json"));

            Assert.Equal("PELLAVEL", update.Product);
            Assert.Equal("2.1.0", update.Version);
            Assert.Equal("https://updates.example.com/PELLAVEL-2.1.0.exe", update.Url);
            ProjectReleaseNotes project = Assert.Single(update.ReleaseNotes);
            Assert.Equal("PELLAVEL Core", project.Project.sDescription);
            VersionInfo version = Assert.Single(project.Changes);
            Assert.Equal("2.1.0", version.Version);
            ReleaseNote note = Assert.Single(version.ReleaseNotes);
            Assert.Equal("Fix", note.Category);
            Assert.Equal("Crash on start", note.Description);
            Assert.Equal("Seen with large models.", note.AdditionalInfo);
        }
    }
}
