/*
 * Wraps one S3 client, built per instance from credentials and a bucket name read from the
 * embedded settings, around a bucket holding .rfa families, preview images, folder markers,
 * project files and text files listing users. Listing methods page through results with a
 * continuation token and act on each key, while the other methods read or write a single object.
 * Synchronous methods block on async SDK calls with .Result or .Wait, and async methods await
 * them. Uploads reuse one request object held by the instance. Each method handles errors its own
 * way: some log and return null, false or an empty list, others let the exception reach the
 * caller.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Microsoft.Win32;
using Gardanor.Interface;
using Gardanor.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;


namespace Gardanor.Services
{
    public class AwsS3Service : IAwsS3
    {
        /// <summary>
        /// These are read once, when the class is first used. A missing setting gives null, and a
        /// missing settings resource throws during type initialization.
        /// </summary>
        public static readonly string AWS_ACCESS_KEY_ID = ConfigurationHelperService.GetSetting("AWS_ACCESS_KEY_ID");
        public static readonly string AWS_SECRET_ACCESS_KEY = ConfigurationHelperService.GetSetting("AWS_SECRET_ACCESS_KEY");
        public static readonly string BUCKET_NAME = ConfigurationHelperService.GetSetting("BUCKET_NAME");

        private readonly IAmazonS3 _client;
        private readonly TransferUtility _utility;
        /// <summary>
        /// A single upload request is shared by every UploadFile call; each call overwrites its
        /// bucket, key and file path before uploading.
        /// </summary>
        private readonly TransferUtilityUploadRequest _request;
        public AwsS3Service()
        {
            // Every call through this client targets the EU North 1 region and gives up after 7
            // seconds.
            var config = new AmazonS3Config
            {
                RegionEndpoint = RegionEndpoint.EUNorth1,
                Timeout = TimeSpan.FromSeconds(7)
            };


            _client = new AmazonS3Client(AWS_ACCESS_KEY_ID, AWS_SECRET_ACCESS_KEY, config);
            _utility = new TransferUtility(_client);
            _request = new TransferUtilityUploadRequest();
        }

        /// <summary>
        /// Tags the object with family-name and version metadata and uploads it synchronously.
        /// Upload errors propagate; otherwise it returns true.
        /// </summary>
        public bool UploadFile(string localFilePath, string fileNameInS3, double version, string subDirectoryInBucket = null)
        {


            _request.BucketName = BUCKET_NAME;
            // Slashes are trimmed from both ends of the folder, so "/Library/Doors/" and
            // "Door.rfa" give "Library/Doors/Door.rfa".
            _request.Key = string.IsNullOrEmpty(subDirectoryInBucket) ? fileNameInS3 : subDirectoryInBucket.Trim('/') + "/" + fileNameInS3;
            _request.FilePath = localFilePath;

            _request.Metadata.Add("family-name", fileNameInS3);
            // The version is written with the invariant culture, so 1.5 is stored as "1.5" on every
            // machine.
            _request.Metadata.Add("version", version.ToString(CultureInfo.InvariantCulture));

            _utility.Upload(_request);
            return true;
        }

        /// <summary>
        /// Copies every object under the bucket prefix into the local directory, keeping the key
        /// structure below the prefix. It returns true unless the transfer throws.
        /// </summary>
        public bool DownloadFile(string localFilePath, string bucketDirectory)
        {
            _utility.DownloadDirectory(BUCKET_NAME, bucketDirectory, localFilePath);
            return true;
        }

        /// <summary>
        /// A missing key or access error surfaces as an exception from the awaited call.
        /// </summary>
        public async Task<GetObjectMetadataResponse> GetObjectMetadataAsync(string key)
        {
            var request = new GetObjectMetadataRequest
            {
                BucketName = BUCKET_NAME,
                Key = key
            };

            return await _client.GetObjectMetadataAsync(request);
        }

        /// <summary>
        /// Scans the objects under the prefix page by page and returns the version metadata of the
        /// first object that has a non-empty one. It returns null when none does and on any error.
        /// </summary>
        public String GetInstalerMetadata(string bucketDirectory)
        {
            try
            {
                var request = new ListObjectsV2Request
                {
                    BucketName = BUCKET_NAME,
                    Prefix = bucketDirectory,
                };
                ListObjectsV2Response response;
                do
                {
                    response = _client.ListObjectsV2(request);

                    foreach (var s3Object in response.S3Objects)
                    {
                        var metadataRequest = new GetObjectMetadataRequest
                        {
                            BucketName = BUCKET_NAME,
                            Key = s3Object.Key,
                        };
                        // Each listed object costs one extra metadata request, issued in listing
                        // order.
                        var metadataResponse = _client.GetObjectMetadata(metadataRequest);
                        if (!string.IsNullOrEmpty(metadataResponse.Metadata["version"]))
                            return metadataResponse.Metadata["version"];
                    }

                    // Paging continues with the continuation token until the listing is no longer
                    // truncated.
                    request.ContinuationToken = response.NextContinuationToken;
                } while (response.IsTruncated);

            }
            catch (AmazonS3Exception e)
            {
                Console.WriteLine($"Error encountered on server. Message: '{e.Message}'");
                return null;
            }
            catch (Exception e)
            {
                Console.WriteLine($"Unknown error encountered. Message: '{e.Message}'");
                return null;
            }

            return null;
        }

        /// <summary>
        /// Backfills version "1.0" and a family-name entry on every .rfa object under the prefix
        /// that lacks them. S3 metadata cannot be edited in place, so a changed object is copied
        /// onto its own key with the merged metadata. Any error is logged and ends the scan.
        /// </summary>
        public void AddMetadataToRfaFiles(string bucketDirectory)
        {
            try
            {
                var request = new ListObjectsV2Request
                {
                    BucketName = BUCKET_NAME,
                    Prefix = bucketDirectory,
                };
                ListObjectsV2Response response;
                do
                {
                    // .Result blocks the thread and wraps failures in AggregateException, so they
                    // reach the general catch rather than the AmazonS3Exception one.
                    response = _client.ListObjectsV2Async(request).Result;


                    foreach (var s3Object in response.S3Objects)
                    {
                        if (s3Object.Key.EndsWith(".rfa", StringComparison.OrdinalIgnoreCase))
                        {

                            var getMetadataRequest = new GetObjectMetadataRequest
                            {
                                BucketName = BUCKET_NAME,
                                Key = s3Object.Key
                            };

                            var metadataResponse = _client.GetObjectMetadataAsync(getMetadataRequest);

                            bool metadataChanged = false;
                            if (!metadataResponse.Result.Metadata.Keys.Contains("x-amz-meta-version"))
                            {
                                metadataResponse.Result.Metadata["x-amz-meta-version"] = "1.0";
                                metadataChanged = true;
                            }

                            if (!metadataResponse.Result.Metadata.Keys.Contains("x-amz-meta-family-name"))
                            {
                                // The fallback name is the last key segment with its extension,
                                // e.g. "Library/Doors/Door.rfa" gives "Door.rfa".
                                string fileName = Path.GetFileName(s3Object.Key);
                                metadataResponse.Result.Metadata["x-amz-meta-family-name"] = fileName;
                                metadataChanged = true;
                            }


                            if (metadataChanged)
                            {
                                var copyRequest = new CopyObjectRequest
                                {
                                    SourceBucket = BUCKET_NAME,
                                    SourceKey = s3Object.Key,
                                    DestinationBucket = BUCKET_NAME,
                                    DestinationKey = s3Object.Key,
                                    MetadataDirective = S3MetadataDirective.REPLACE
                                };

                                // All existing entries are copied, not only the new ones, because
                                // REPLACE keeps only the metadata sent with the copy.
                                foreach (var key in metadataResponse.Result.Metadata.Keys)
                                {
                                    copyRequest.Metadata[key] = metadataResponse.Result.Metadata[key];
                                }

                                // The copy is waited for, so its failures reach the catches below
                                // and the log line prints only after it succeeds.
                                _client.CopyObjectAsync(copyRequest).Wait();
                                Console.WriteLine($"Updated metadata for {s3Object.Key}");
                            }
                        }
                    }


                    request.ContinuationToken = response.NextContinuationToken;

                } while (response.IsTruncated);
            }
            catch (AmazonS3Exception e)
            {
                Console.WriteLine($"Error encountered on server. Message: '{e.Message}'");
            }
            catch (Exception e)
            {
                Console.WriteLine($"Unknown error encountered. Message: '{e.Message}'");
            }
        }


        /// <summary>
        /// Synchronously saves one object to the given local file path; errors propagate.
        /// </summary>
        public void DownloadFamilyFile(string key, string filePath)
        {
            _utility.Download(filePath, BUCKET_NAME, key);
        }

        /// <summary>
        /// Downloads the whole object into memory, then decodes it at the requested pixel size. Any
        /// failure, including a missing key, yields null instead of an exception.
        /// </summary>
        public async Task<BitmapImage> LoadImageFromS3Async(string keyName, int width, int height)
        {
            try
            {
                var memoryStream = new MemoryStream();

                using (var response = await _client.GetObjectAsync(BUCKET_NAME, keyName))
                {
                    await response.ResponseStream.CopyToAsync(memoryStream);
                }


                // CopyToAsync leaves the position at the end, so without this rewind the decoder
                // would read nothing.
                memoryStream.Position = 0;
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.StreamSource = memoryStream;
                // OnLoad decodes fully inside EndInit, so the stream is not needed afterwards.
                // Setting both decode sizes scales to exactly width by height, whatever the
                // source's aspect ratio.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.DecodePixelWidth = width;
                bitmap.DecodePixelHeight = height;
                bitmap.EndInit();
                // Freezing makes the bitmap usable on threads other than the one that decoded it,
                // such as the UI thread after the await.
                bitmap.Freeze();

                return bitmap;
            }
            catch (AmazonS3Exception ex) when (ex.StatusCode == HttpStatusCode.NotFound)
            {

                return null;
            }
            catch
            {

                return null;
            }
        }

        /// <summary>
        /// Makes a single listing call, so only its first page of keys (at most 1000) is
        /// considered. It keeps .png objects under the prefix and downloads them concurrently at
        /// 544 by 488.
        /// </summary>
        public async Task<List<BitmapImage>> GetAllImagesFromS3FolderInOneRequest(string folderName)
        {
            var listRequest = new ListObjectsV2Request
            {
                BucketName = BUCKET_NAME,
                Prefix = folderName,
            };


            var listResponse = await _client.ListObjectsV2Async(listRequest);


            var pngFiles = listResponse.S3Objects
                .Where(o => o.Key.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                .ToList();


            var downloadTasks = pngFiles.Select(file => LoadImageFromS3Async(file.Key, 544, 488)).ToList();
            // Results come back in listing order; failed loads are null and are dropped on the
            // next line.
            var images = await Task.WhenAll(downloadTasks);

            return images.Where(img => img != null).ToList();
        }

        /// <summary>
        /// Collects keys of .png, .jpg and .jpeg objects below rootDirectory plus "/" across all
        /// pages, e.g. "Images" searches "Images/".
        /// </summary>
        public async Task<List<string>> GetImages(string rootDirectory)
        {

            var imageKeys = new List<string>();
            var request = new ListObjectsV2Request
            {
                BucketName = BUCKET_NAME,
                Prefix = rootDirectory + "/",
            };
            ListObjectsV2Response response;
            do
            {
                response = await _client.ListObjectsV2Async(request);


                foreach (var entry in response.S3Objects)
                {
                    // This match is case-sensitive, unlike the .png and .rfa filters elsewhere, so
                    // "A.PNG" is not included.
                    if (entry.Key.EndsWith(".png") || entry.Key.EndsWith(".jpg") || entry.Key.EndsWith(".jpeg"))
                    {
                       
                        imageKeys.Add(entry.Key);
                    }
                }

                request.ContinuationToken = response.NextContinuationToken;
            } while (response.IsTruncated);

            return imageKeys;
        }



        /// <summary>
        /// Walks the whole folder hierarchy from prefix "Library" and returns every folder prefix
        /// found, deduplicated and in no guaranteed order.
        /// </summary>
        public async Task<List<string>> LoadS3Folders()
        {
            ConcurrentBag<string> allFolders = new ConcurrentBag<string>();

            await ListFoldersRecursiveAsync("Library", allFolders);


            return allFolders.Distinct().ToList();
        }

        /// <summary>
        /// Lists one level using "/" as the delimiter and adds each child prefix to the shared bag.
        /// It then recurses into all children of the page at once; the bag is concurrent because
        /// those calls add to it in parallel.
        /// </summary>
        public async Task ListFoldersRecursiveAsync(string prefix, ConcurrentBag<string> list)
        {
            var request = new ListObjectsV2Request
            {
                BucketName = BUCKET_NAME,
                Prefix = prefix,
                Delimiter = "/"
            };
            ListObjectsV2Response response;
            do
            {
                response = await _client.ListObjectsV2Async(request);


                var tasks = new List<Task>();
                foreach (var commonPrefix in response.CommonPrefixes)
                {
                    // With prefix "Library", the first level yields "Library/", whose own listing
                    // then yields entries such as "Library/Doors/".
                    list.Add(commonPrefix);


                    tasks.Add(ListFoldersRecursiveAsync(commonPrefix, list));
                }

                // Every subtree of this page finishes before the next page is requested, so the
                // method completes only after the whole hierarchy is listed, and one failed
                // listing fails the walk.
                await Task.WhenAll(tasks);

                request.ContinuationToken = response.NextContinuationToken;
            } while (response.IsTruncated);
        }

        /// <summary>
        /// Returns only the direct children of "Library/", each with its trailing slash, blocking on
        /// the async call.
        /// </summary>
        public List<string> ListTopLevelFolders()
        {
            var request = new ListObjectsV2Request
            {
                BucketName = BUCKET_NAME,
                Prefix = "Library/",
                Delimiter = "/"
            };
            var folders = new List<string>();

            ListObjectsV2Response response;
            do
            {
                response = _client.ListObjectsV2Async(request).Result;

                folders.AddRange(response.CommonPrefixes);
                request.ContinuationToken = response.NextContinuationToken;
            } while (response.IsTruncated);

            return folders;
        }

        /// <summary>
        /// Existence is inferred from whether a metadata request succeeds. Any error, including
        /// network or permission failures, is reported as absent.
        /// </summary>
        public async Task<bool> DoesFileAlreadyExist(string key)
        {
            try
            {
                await _client.GetObjectMetadataAsync(BUCKET_NAME, key);
                return true;
            }
            catch (AmazonS3Exception)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies an object to a new key in the same bucket and returns the new key. A non-OK
        /// status throws, and copy errors reach the caller wrapped in AggregateException by
        /// .Result.
        /// </summary>
        public string CopyDefaultImage(string oldImageKey, string newImageKey)
        {
            var request = new CopyObjectRequest
            {
                SourceBucket = BUCKET_NAME,
                SourceKey = oldImageKey,
                DestinationBucket = BUCKET_NAME,
                DestinationKey = newImageKey,
            };

            try
            {
                var result = _client.CopyObjectAsync(request).Result;
                if (result.HttpStatusCode == HttpStatusCode.OK)
                    return newImageKey;
                else
                    throw new Exception("Failed to copy image.");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Lists every key under the prefix, then drops the first one when it is the folder's own
        /// marker (a key ending in "/"). On any error it returns an empty list.
        /// </summary>
        public List<string> ListFiles(string folderName)
        {
            var objects = new List<string>();
            try
            {
                var request = new ListObjectsV2Request
                {
                    BucketName = BUCKET_NAME,
                    Prefix = folderName,
                    
                };
                ListObjectsV2Response response;
                do
                {
                    response = _client.ListObjectsV2Async(request).Result;
                   
                    foreach (var s3Object in response.S3Objects)
                    {

                        objects.Add(s3Object.Key);

                    }

                    request.ContinuationToken = response.NextContinuationToken;

                } while (response.IsTruncated);

                // A marker key like "Docs/" sorts before every key that extends it, which is why
                // only the first entry is checked.
                if (objects.Count > 0 && objects[0].EndsWith("/"))
                    objects.RemoveAt(0);

                return objects;
            }
            catch (AmazonS3Exception e)
            {
                Console.WriteLine("Error encountered on server. Message:'{0}' when listing objects", e.Message);
                // Partial results gathered before the failure are discarded, so callers see either
                // the full list or an empty one.
                objects.Clear();
                return objects;
            }
            catch (Exception e)
            {
                Console.WriteLine("Unknown encountered on server. Message:'{0}' when listing objects", e.Message);
                objects.Clear();
                return objects;
            }


        }

        /// <summary>
        /// Reads the whole object as text using StreamReader's default UTF-8 handling. Errors are
        /// logged and give null.
        /// </summary>
        public string ReadTextFileFromS3(string objectKey)
        {
            try
            {
                var request = new GetObjectRequest
                {
                    BucketName = BUCKET_NAME,
                    Key = objectKey
                };

                using (var response = _client.GetObjectAsync(request).Result)
                using (var stream = response.ResponseStream)
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (AmazonS3Exception ex)
            {
                Console.WriteLine("Error encountered on server. Message:'{0}' when reading an object", ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unknown encountered on server. Message:'{0}' when reading an object", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the same way as ReadTextFileFromS3 but returns null without logging on error; the
        /// RTF markup is returned as raw text.
        /// </summary>
        public string GetRtfFromS3(string key)
        {
            try
            {
                var request = new GetObjectRequest
                {
                    BucketName = BUCKET_NAME,
                    Key = key
                };

                using (var response = _client.GetObjectAsync(request).Result)
                using (var stream = response.ResponseStream)
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (AmazonS3Exception)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Only .rfa files are downloaded, flattened into one folder, so files with the same name
        /// from different subfolders overwrite each other.
        /// </summary>
        public void DownloadRfaFilesFromS3(string systemFolderName, string downloadDirectory)
        {
            var request = new ListObjectsV2Request
            {
                BucketName = BUCKET_NAME,
                Prefix = systemFolderName + "/",
            };
            ListObjectsV2Response response;
            do
            {
                response = _client.ListObjectsV2Async(request).Result;

                foreach (var obj in response.S3Objects)
                {
                    if (obj.Key.EndsWith(".rfa", StringComparison.OrdinalIgnoreCase))
                    {
                        string fileName = Path.GetFileName(obj.Key);
                        string localPath = Path.Combine(downloadDirectory, fileName);

                        var downloadRequest = new GetObjectRequest
                        {
                            BucketName = BUCKET_NAME,
                            Key = obj.Key
                        };

                        using (var downloadResponse = _client.GetObjectAsync(downloadRequest).Result)
                        {
                            // Passing false overwrites an existing local file instead of
                            // appending. Waiting keeps downloads one at a time, and any error
                            // propagates to the caller.
                            downloadResponse.WriteResponseStreamToFileAsync(localPath, false, CancellationToken.None).Wait();
                        }
                    }
                }
                request.ContinuationToken = response.NextContinuationToken;

            } while (response.IsTruncated);

        }

        /// <summary>
        /// The trailing slash is added so that "A" does not also match "AB/". Each delete is waited
        /// for, so true means every object is gone; a failed delete returns false.
        /// </summary>
        public bool DeleteFolder(string folderPrefix)
        {
            try
            {

                if (!folderPrefix.EndsWith("/"))
                    folderPrefix += "/";

                var request = new ListObjectsV2Request
                {
                    BucketName = BUCKET_NAME,
                    Prefix = folderPrefix
                };

                ListObjectsV2Response response;
                do
                {
                    // Objects are deleted one request per key while the listing pages on.
                    response = _client.ListObjectsV2Async(request).Result;

                    foreach (var item in response.S3Objects)
                    {
                         _client.DeleteObjectAsync(BUCKET_NAME, item.Key).Wait();
                    }

                    request.ContinuationToken = response.NextContinuationToken;
                } while (response.IsTruncated);

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error deleting folder: " + ex.Message);
                return false;
            }

        }

        public async Task DownloadCableTrayProject(string localPath, string revitVersion)
        {
            // The key depends on the Revit version string; for example, "2024" gives
            // "GardanorProject/Gardanor_cable trays_R2024.rvt". A missing key throws to the
            // caller.
            string projectKey = "GardanorProject/Gardanor_cable trays_R" + revitVersion + ".rvt"; 

            var request = new GetObjectRequest
            {
                BucketName = BUCKET_NAME,
                Key = projectKey
            };

            using (var response = await _client.GetObjectAsync(request))
            {
                // Passing false overwrites any existing file at localPath instead of appending.
                await response.WriteResponseStreamToFileAsync(
                    localPath,
                    false,
                    CancellationToken.None
                );
            }
        }


        /// <summary>
        /// Blocking counterpart of LoadImageFromS3Async that decodes the same way. .Result wraps a
        /// not-found error in AggregateException, so the general catch handles it, and it also
        /// returns null.
        /// </summary>
        public BitmapImage LoadImageFromS3(string keyName, int width, int height)
        {
            try
            {
                var response = _client.GetObjectAsync(BUCKET_NAME, keyName).Result;
                using (var stream = response.ResponseStream)
                {
                    // Disposing the memory stream after EndInit is fine because OnLoad has already
                    // read it fully.
                    using (var memoryStream = new MemoryStream())
                    {
                        stream.CopyTo(memoryStream);
                        memoryStream.Position = 0;
                        var bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        bitmap.StreamSource = memoryStream;
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.DecodePixelWidth = width;
                        bitmap.DecodePixelHeight = height;
                        bitmap.EndInit();
                        bitmap.Freeze();

                        return bitmap;
                    }
                }
            }
            catch (AmazonS3Exception ex) when (ex.StatusCode == HttpStatusCode.NotFound)
            {
                // Image not found in S3
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }


       /// <summary>
       /// Uploads a plain text file to S3
       /// </summary>
        /// <param name="key">S3 key (e.g., "Users/allowedUsers.txt")</param>
        /// <param name="content">File content as string</param>
        public async Task UploadTextFileAsync(string key, string content)
        {
            var request = new PutObjectRequest
            {
                BucketName = BUCKET_NAME,
                Key = key,
                ContentBody = content,
            };

            // A put replaces any existing object at the key with the new content.
            await _client.PutObjectAsync(request);
        }


        /// <summary>
        /// Downloads a plain text file from S3
        /// </summary>
        /// <param name="key">S3 key (e.g., "Users/allowedUsers.txt")</param>
        /// <returns>File content as string</returns>
        public async Task<string> DownloadTextFileAsync(string key)
        {
            try
            {
                var response = await _client.GetObjectAsync(BUCKET_NAME, key);
                using (var reader = new StreamReader(response.ResponseStream))
                {
                    return await reader.ReadToEndAsync();
                }
            }
            catch (AmazonS3Exception ex) when (ex.StatusCode == HttpStatusCode.NotFound)
            {
                // Only a missing key gives null; other errors propagate to the caller.
                return null;
            }
        }


        /// <summary>
        /// Reads "email;role" lines and returns the role on the first line whose email matches,
        /// ignoring case; lines without exactly one semicolon are skipped. For example,
        /// "name;admin" matched with "NAME" returns "admin". A missing or blank file or no match
        /// gives null, and other failures are rethrown wrapped.
        /// </summary>
        public async Task<string> GetUserRoleFromS3Async(string key, string emailToFind)
        {
            try
            {
                string content = await DownloadTextFileAsync(key);
                if (string.IsNullOrWhiteSpace(content)) return null;

                // Splitting on both characters and dropping empty entries handles Windows and Unix
                // line endings alike.
                string[] lines = content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var line in lines)
                {
                    var parts = line.Split(';');
                    if (parts.Length == 2 && parts[0].Equals(emailToFind, StringComparison.OrdinalIgnoreCase))
                    {
                        return parts[1]; // Return the role
                    }
                }

                return null; // Email not found
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to retrieve role from S3: " + ex.Message, ex);
            }
        }


        /// <summary>
        /// Parses the file like GetUserRoleFromS3Async, but only the first field must match, so a
        /// line with no role or with extra fields still counts.
        /// </summary>
        public async Task<bool> CheckIfEmailExistsInS3Async(string key, string emailToFind)
        {
            try
            {
                // Download file content from S3
                string content = await DownloadTextFileAsync(key);
                if (string.IsNullOrWhiteSpace(content)) return false;

                // Split lines by newline
                string[] lines = content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var line in lines)
                {
                    var parts = line.Split(';');
                    if (parts.Length >= 1 && parts[0].Equals(emailToFind, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to check email existence in S3: " + ex.Message, ex);
            }
        }


        /// <summary>
        /// Downloads the file, appends an "email;role" line and uploads the whole text back,
        /// creating the file if it is missing. It does not check for an existing entry, and calls
        /// running at the same time for one key can replace each other's additions.
        /// </summary>
        public async Task AppendUserToS3FileAsync(string key, string email, string role)
        {
            try
            {
                // Download existing content
                string existingContent = await DownloadTextFileAsync(key) ?? string.Empty;

                // Append new email
                string newLine = $"{email};{role}";
                // TrimEnd removes trailing newlines first, so "a;x\n" plus "b;y" becomes
                // "a;x\nb;y" with no blank line between entries.
                string updatedContent = string.IsNullOrWhiteSpace(existingContent)
                    ? newLine
                    : $"{existingContent.TrimEnd()}\n{newLine}";

                // Upload the updated content back to S3
                await UploadTextFileAsync(key, updatedContent);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to append user to S3 file: " + ex.Message, ex);
            }
        }

    }
}
