/*
 * Tests of the two settings sources: text files saved to and read back from the bucket, and values
 * read from the appsettings.json shipped with the build.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Gardanor.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Gardanor.Tests
{
    public class SettingsTests
    {
        [Fact]
        public async Task UserList_ReadsBackAsSaved_AndMissingKeyIsNull()
        {
            const string list = "admin@example.com;Admin\nann@example.com;Standard User";
            var s3 = new AwsS3Service();

            await s3.UploadTextFileAsync("GardanorUsersList/settings_users.txt", list);

            Assert.Equal(list, await s3.DownloadTextFileAsync("GardanorUsersList/settings_users.txt"));
            // A key that was never uploaded reads back as null, not as an empty string or an
            // exception.
            Assert.Null(await s3.DownloadTextFileAsync("GardanorUsersList/settings_missing.txt"));
        }

        [Fact]
        public void GetSetting_ReadsTheEmbeddedFile()
        {
            var file = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appsettings.json")));

            // The expected value comes from the appsettings.json copied to the test output folder,
            // so the test does not hard-code the bucket name. An unknown setting gives null.
            Assert.Equal((string)file["BUCKET_NAME"], ConfigurationHelperService.GetSetting("BUCKET_NAME"));
            Assert.Null(ConfigurationHelperService.GetSetting("NO_SUCH_SETTING"));
        }
    }
}
