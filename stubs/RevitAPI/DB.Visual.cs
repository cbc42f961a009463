// Stand-in for the Autodesk Revit API (host program, not rebuilt): Autodesk.Revit.DB.Visual.
// The add-in only names this namespace in a using; one placeholder type lets that compile.

namespace Autodesk.Revit.DB.Visual
{
    /// <summary>
    /// Placeholder for a rendering asset.
    /// </summary>
    public class Asset
    {
        public Asset()
        {
        }
    }
}
