/*
 * Tests of the update checks: the installer version taken from object metadata, the release notes
 * text, and the download of the cable tray project for one host version.
 */
using System.IO;
using System.Threading.Tasks;
using Gardanor.Services;
using Xunit;

namespace Gardanor.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void GetInstalerMetadata_SkipsObjectsWithoutVersion()
        {
            S3.Put("Instaler/A_readme.txt", "no metadata");
            // The readme sorts first and has no version metadata. The expected "2.0.1" shows that
            // it is skipped and the msi's version is returned.
            S3.Put("Instaler/Gardanor.msi", "msi", "2.0.1");

            Assert.Equal("2.0.1", new AwsS3Service().GetInstalerMetadata("Instaler/"));
        }

        [Fact]
        public void GetRtfFromS3_ReturnsTheReleaseNotes()
        {
            const string rtf = @"{\rtf1\ansi Version 2.0.1\par}";
            S3.Put("ReleaseNotes/ReleaseNotes.rtf", rtf);

            Assert.Equal(rtf, new AwsS3Service().GetRtfFromS3("ReleaseNotes/ReleaseNotes.rtf"));
        }

        [Fact]
        public async Task DownloadCableTrayProject_WritesTheVersionsProject()
        {
            // The key carries "R2024", but DownloadCableTrayProject is given only "2024", so it
            // must build exactly this key.
            const string key = "GardanorProject/Gardanor_cable trays_R2024.rvt";
            S3.Put(key, "project 2024", "3");
            var path = S3.TempPath("project.rvt");
            var s3 = new AwsS3Service();

            await s3.DownloadCableTrayProject(path, "2024");

            var text = File.ReadAllText(path);
            File.Delete(path);
            Assert.Equal("project 2024", text);
            // Reading the metadata back confirms that the seeded object, with version "3", is
            // still under that key after the download.
            Assert.Equal("3", (await s3.GetObjectMetadataAsync(key)).Metadata["version"]);
        }
    }
}
