// Stand-in for the Autodesk Revit API (host program, not rebuilt): Autodesk.Revit.Exceptions.

using System;

namespace Autodesk.Revit.Exceptions
{
    /// <summary>
    /// Thrown when the user cancels an operation, for example a point pick.
    /// </summary>
    public class OperationCanceledException : Exception
    {
        public OperationCanceledException()
        {
        }

        public OperationCanceledException(string message) : base(message)
        {
        }
    }
}
