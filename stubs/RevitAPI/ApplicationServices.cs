// Stand-in for the Autodesk Revit API (host program, not rebuilt): Autodesk.Revit.ApplicationServices.

using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>
    /// The application as an external application sees it at startup.
    /// </summary>
    public class ControlledApplication
    {
        public ControlledApplication(string versionNumber)
        {
            VersionNumber = versionNumber;
        }

        /// <summary>
        /// The release year, for example "2024".
        /// </summary>
        public string VersionNumber { get; }

        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;

        /// <summary>
        /// Raises DocumentOpened for the document, as the host does after it opens one.
        /// </summary>
        public void RaiseDocumentOpened(Document document)
        {
            DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(document));
        }
    }

    /// <summary>
    /// The application as commands see it.
    /// </summary>
    public class Application : ControlledApplication
    {
        public Application(string versionNumber) : base(versionNumber)
        {
        }

        /// <summary>
        /// The documents that OpenDocumentFile returns, keyed by path (case-insensitive). Register
        /// one here to supply a file's contents.
        /// </summary>
        public Dictionary<string, Document> Documents { get; } = new Dictionary<string, Document>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Returns the document registered for the path, or registers a new empty one, marks it
        /// open and raises DocumentOpened with it.
        /// </summary>
        public Document OpenDocumentFile(string fileName)
        {
            if (!Documents.TryGetValue(fileName, out Document document))
            {
                document = new Document(fileName);
                Documents[fileName] = document;
            }
            document.IsClosed = false;
            RaiseDocumentOpened(document);
            return document;
        }
    }
}
