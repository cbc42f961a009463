/*
 * Tests of turning slash-separated folder paths into a tree of folder nodes, from literal paths
 * and from folders listed in the bucket, and of listing the images of one folder. BuildFolderTree
 * returns a root whose SubFolders keep the order in which names first appear, while ChildrenMap
 * finds a child by name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardanor.Model;
using Gardanor.Services;
using Xunit;

namespace Gardanor.Tests
{
    public class FolderTreeTests
    {
        [Fact]
        public void BuildFolderTree_MergesNestedFoldersAndSkipsEmptySegments()
        {
            // The three paths differ by a leading, a doubled and a trailing slash. All of them
            // must end up in one "2024" node, so empty segments are skipped and existing nodes are
            // reused.
            var root = FolderTreeHelper.BuildFolderTree(new List<string> { "/2024/Trays/", "2024//Trays/F", "2024/Mounts" });

            var year = Assert.Single(root.SubFolders);
            Assert.Equal("2024", year.Name);
            Assert.Same(root, year.Parent);
            // This is the order of first appearance, Trays before Mounts, not alphabetical order.
            Assert.Equal(new[] { "Trays", "Mounts" }, year.SubFolders.Select(f => f.Name));
            Assert.Equal("F", Assert.Single(year.ChildrenMap["Trays"].SubFolders).Name);
        }

        [Fact]
        public async Task LoadS3Folders_GiveTheLibraryTree()
        {
            S3.Put("Library/Tree/Trays/Wide/W.rfa", "w");
            S3.Put("Library/Tree/Mounts/M.rfa", "m");

            // As LibraryViewModel.LoadS3BucketTree does before building the tree.
            var folders = (await new AwsS3Service().LoadS3Folders())
                .Select(p => p.Replace("Library/", "").TrimEnd('/')).OrderBy(f => f).Distinct().ToList();
            var top = FolderTreeHelper.BuildFolderTree(folders).ChildrenMap["Tree"];

            Assert.Equal(new[] { "Mounts", "Trays" }, top.SubFolders.Select(f => f.Name));
            Assert.Equal("Wide", Assert.Single(top.ChildrenMap["Trays"].SubFolders).Name);
            // Mounts holds only a file, so a file name must not become a folder node.
            Assert.Empty(top.ChildrenMap["Mounts"].SubFolders);
        }

        [Fact]
        public async Task GetImages_ListsOnlyTheImagesOfTheFolder()
        {
            foreach (var name in new[] { "a.png", "b.jpg", "c.jpeg", "F.rfa" })
                S3.Put("Library/Images/Trays/" + name, name);
            // TraysWide begins with the same text as Trays, and F.rfa is not an image. Both must
            // be left out, and the keys are sorted because the order of the result is not fixed.
            S3.Put("Library/Images/TraysWide/d.png", "d");

            var keys = await new AwsS3Service().GetImages("Library/Images/Trays");

            Assert.Equal(new[] { "Library/Images/Trays/a.png", "Library/Images/Trays/b.jpg", "Library/Images/Trays/c.jpeg" },
                keys.OrderBy(k => k));
        }
    }
}
