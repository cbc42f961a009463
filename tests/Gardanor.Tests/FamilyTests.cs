/*
 * Tests of the bucket operations for family files: each test seeds objects through the S3 helper
 * or a temp file, calls one AwsS3Service method, and checks the outcome against keys and bodies
 * read straight from the bucket. All tests share one bucket, so each keeps to its own prefix (Fam,
 * Trays, Copy, ListA and ListB, DelA and DelAB) so that one test's listings never see another's
 * objects.
 */
using System.IO;
using System.Threading.Tasks;
using Gardanor.Services;
using Xunit;

namespace Gardanor.Tests
{
    public class FamilyTests
    {
        [Fact]
        public void DownloadFamilyFile_WritesTheObjectToThePath()
        {
            S3.Put("Library/Download/Fam/Fam.rfa", "family bytes");
            // TempPath gives a file name unique to this run. The file is deleted before the
            // assertion, so it is gone even when the assertion fails.
            var path = S3.TempPath("Fam.rfa");

            new AwsS3Service().DownloadFamilyFile("Library/Download/Fam/Fam.rfa", path);

            var text = File.ReadAllText(path);
            File.Delete(path);
            Assert.Equal("family bytes", text);
        }

        [Fact]
        public async Task UploadFile_StoresTheFamilyWithItsMetadata()
        {
            const string key = "Library/2024/Trays/F/F.rfa";
            var path = S3.TempPath("F.rfa");
            File.WriteAllText(path, "rfa");
            var s3 = new AwsS3Service();

            // UploadFile gets the local path, the family name, version 1 and the target folder.
            // The test expects the object under folder + "/" + name, "Library/2024/Trays/F/F.rfa",
            // with the version stored as the metadata string "1".
            Assert.True(s3.UploadFile(path, "F.rfa", 1, "Library/2024/Trays/F"));
            File.Delete(path);

            var metadata = (await s3.GetObjectMetadataAsync(key)).Metadata;
            Assert.Equal("1", metadata["version"]);
            Assert.Equal("F.rfa", metadata["family-name"]);
            Assert.True(await s3.DoesFileAlreadyExist(key));
            // A sibling key in the same folder shows that existence is checked by exact key, not
            // by prefix.
            Assert.False(await s3.DoesFileAlreadyExist("Library/2024/Trays/F/G.rfa"));
            // The year folder is expected with its trailing slash.
            Assert.Contains("Library/2024/", s3.ListTopLevelFolders());
        }

        [Fact]
        public void CopyDefaultImage_CopiesTheImageToTheNewKey()
        {
            S3.Put("Images/NoImageIcon.png", "default image");

            var key = new AwsS3Service().CopyDefaultImage("Images/NoImageIcon.png", "Library/Copy/G/G.png");

            Assert.Equal("Library/Copy/G/G.png", key);
            // Listing the whole Copy prefix proves exactly one object was written, at the new key.
            Assert.Equal(new[] { key }, S3.Keys("Library/Copy/"));
        }

        [Fact]
        public void ListFiles_DropsOnlyTheFolderMarker()
        {
            S3.Put("Library/ListA/A.rfa", "a");
            S3.Put("Library/ListA/A.png", "a");
            // A zero-length key ending in "/" is a folder marker. ListFiles must drop it and keep
            // the real file beside it.
            S3.Put("Library/ListB/", "");
            S3.Put("Library/ListB/B.rfa", "b");
            var s3 = new AwsS3Service();

            // The expected order is the bucket's key order, so A.png comes before A.rfa.
            Assert.Equal(new[] { "Library/ListA/A.png", "Library/ListA/A.rfa" }, s3.ListFiles("Library/ListA/"));
            Assert.Equal(new[] { "Library/ListB/B.rfa" }, s3.ListFiles("Library/ListB/"));
        }

        [Fact]
        public void DeleteFolder_RemovesThePrefixOnly()
        {
            // Enough objects that deletes still under way when DeleteFolder returns would show.
            for (int i = 0; i < 40; i++)
                S3.Put($"Library/DelA/F{i}/F{i}.rfa", "f");
            // "Library/DelAB" begins with the text "Library/DelA". Since it must survive,
            // DeleteFolder has to treat the name as the folder "Library/DelA/" and not as a bare
            // prefix.
            S3.Put("Library/DelAB/G/G.rfa", "g");

            Assert.True(new AwsS3Service().DeleteFolder("Library/DelA"));

            Assert.Empty(S3.Keys("Library/DelA/"));
            Assert.Equal(new[] { "Library/DelAB/G/G.rfa" }, S3.Keys("Library/DelAB/"));
        }
    }
}
