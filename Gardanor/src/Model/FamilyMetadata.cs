/*
 * Plain data record pairing a family name with its version string and storage key.
 */
using System;

namespace Gardanor.Model
{
    public class FamilyMetadata
    {
        public string FamilyName { get; set; }
        public string Version { get; set; }
        public string Key { get; set; }
    }
}
