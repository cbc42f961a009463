using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Gardanor.Services;

namespace Gardanor.Tests
{
    /// <summary>
    /// Direct access to the add-in's bucket, for putting objects with metadata and listing keys.
    /// The client takes the stand-in's address from AWS_ENDPOINT_URL_S3, as AwsS3Service does.
    /// </summary>
    internal static class S3
    {
        public static readonly string Bucket = AwsS3Service.BUCKET_NAME;

        private static AmazonS3Client Client() =>
            new AmazonS3Client("k", "s", new AmazonS3Config { RegionEndpoint = RegionEndpoint.EUNorth1 });

        public static void Put(string key, string body, string version = null)
        {
            var request = new PutObjectRequest { BucketName = Bucket, Key = key, ContentBody = body };
            if (version != null)
                request.Metadata.Add("version", version);
            using (var client = Client())
                client.PutObjectAsync(request).Wait();
        }

        public static List<string> Keys(string prefix)
        {
            using (var client = Client())
            {
                var request = new ListObjectsV2Request { BucketName = Bucket, Prefix = prefix };
                return client.ListObjectsV2Async(request).Result.S3Objects.Select(o => o.Key).ToList();
            }
        }

        /// <summary>A path in the temp folder that no other test uses.</summary>
        public static string TempPath(string name) =>
            Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_" + name);
    }
}
