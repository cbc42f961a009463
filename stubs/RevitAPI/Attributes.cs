// Stand-in for the Autodesk Revit API (host program, not rebuilt): Autodesk.Revit.Attributes.

using System;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode
    {
        Automatic,
        Manual,
        ReadOnly
    }

    /// <summary>
    /// Marks how an external command handles transactions, as in [Transaction(TransactionMode.Manual)].
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode)
        {
            Mode = mode;
        }

        public TransactionMode Mode { get; }
    }
}
