// Stand-in for the Autodesk Revit API (host program, not rebuilt): Autodesk.Revit.UI.Selection.

using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    /// <summary>
    /// The user's selection in a document. Points to pick are handed to it beforehand.
    /// </summary>
    public class Selection
    {
        private ICollection<ElementId> elementIds = new List<ElementId>();

        public Selection()
        {
        }

        /// <summary>
        /// The points PickPoint returns, in order.
        /// </summary>
        public Queue<XYZ> PointsToPick { get; } = new Queue<XYZ>();

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            this.elementIds = new List<ElementId>(elementIds);
        }

        /// <summary>
        /// The next point handed over; when none is left the user has cancelled, which throws
        /// OperationCanceledException.
        /// </summary>
        public XYZ PickPoint(string statusPrompt)
        {
            if (PointsToPick.Count == 0)
                throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user cancelled the pick: " + statusPrompt);
            return PointsToPick.Dequeue();
        }
    }
}
