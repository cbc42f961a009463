/*
 * Turns slash-separated folder paths into a tree under a node named "Root". Each node keeps its
 * children twice: an observable list for binding and a dictionary keyed by name for lookup while
 * building. BuildFolderTree fills both in the same step, so they always hold the same nodes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Gardanor.Model
{
    public class FolderNode
    {
        public string Name { get; set; }
        public ObservableCollection<FolderNode> SubFolders { get; set; } = new ObservableCollection<FolderNode>();
        /// <summary>
        /// The default comparer is case-sensitive, so "Doors" and "doors" become separate child
        /// nodes.
        /// </summary>
        public Dictionary<string, FolderNode> ChildrenMap { get; } = new Dictionary<string, FolderNode>();
        public FolderNode Parent { get; set; }

        public FolderNode(string name, FolderNode parent = null)
        {
            Name = name;
            Parent = parent;
        }
    }

    public static class FolderTreeHelper
    {
        public static FolderNode BuildFolderTree(List<string> folderPaths)
        {
            FolderNode root = new FolderNode("Root");

            foreach (var path in folderPaths)
            {
                var parts = path.Split('/');
                FolderNode current = root;
                foreach (var part in parts)
                {
                    // Empty segments from leading, trailing or doubled slashes are skipped, so
                    // "Library//Doors/" yields Library then Doors.
                    if (string.IsNullOrWhiteSpace(part))
                        continue;

                    FolderNode child;
                    // Existing children are reused, so "A/B" and "A/C" share one A node, and a
                    // repeated path adds nothing new.
                    if (!current.ChildrenMap.TryGetValue(part, out child))
                    {
                        child = new FolderNode(part, current);
                        current.SubFolders.Add(child);
                        current.ChildrenMap[part] = child;
                    }
                    current = child;
                }
            }
            return root;
        }
    }
}
