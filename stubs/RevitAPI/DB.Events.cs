// Stand-in for the Autodesk Revit API (host program, not rebuilt): Autodesk.Revit.DB.Events.

using System;

namespace Autodesk.Revit.DB.Events
{
    /// <summary>
    /// Passed with ControlledApplication.DocumentOpened.
    /// </summary>
    public class DocumentOpenedEventArgs : EventArgs
    {
        public DocumentOpenedEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }
}
