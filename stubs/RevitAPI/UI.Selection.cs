// Stand-in for the Autodesk Revit API (host program, not rebuilt): Autodesk.Revit.UI.Selection.

using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    /// <summary>
    /// The user's selection in a document.
    /// </summary>
    public class Selection
    {
        private ICollection<ElementId> elementIds = new List<ElementId>();

        public Selection()
        {
        }

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            this.elementIds = new List<ElementId>(elementIds);
        }

        /// <summary>
        /// No one picks here, so this is the user cancelling: it throws OperationCanceledException.
        /// </summary>
        public XYZ PickPoint(string statusPrompt)
        {
            throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user cancelled the pick: " + statusPrompt);
        }
    }
}
