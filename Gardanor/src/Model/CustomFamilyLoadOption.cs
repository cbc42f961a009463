/*
 * Answers Revit's family-load prompts so that a load always goes ahead, overwriting existing
 * parameter values only when the constructor's flag was true.
 */
using Autodesk.Revit.DB;

namespace Gardanor.Model
{
  public class CustomFamilyLoadOption : IFamilyLoadOptions
  {
    private readonly bool _overwrite;
    public CustomFamilyLoadOption(bool overwrite)
    {
      _overwrite = overwrite;
    }

    public bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues)
    {
      overwriteParameterValues = _overwrite;
      return true;
    }

    public bool OnSharedFamilyFound(Family sharedFamily, bool familyInUse,
        out FamilySource source, out bool overwriteParameterValues)
    {
      // Shared nested families take their definition from the family being loaded rather than from
      // the project's copy.
      source = FamilySource.Family;
      overwriteParameterValues = _overwrite;
      return true;
    }
  }
}
