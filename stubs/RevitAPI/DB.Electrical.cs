// Stand-in for the Autodesk Revit API (host program, not rebuilt): Autodesk.Revit.DB.Electrical.

namespace Autodesk.Revit.DB.Electrical
{
    public class CableTrayType : ElementType
    {
        public CableTrayType()
        {
        }

        public CableTrayType(string name) : base(name)
        {
        }
    }

    /// <summary>
    /// A cable tray run between two points. It only records what it was created with.
    /// </summary>
    public class CableTray : Element
    {
        public CableTray()
        {
        }

        public ElementId TypeId { get; set; }

        public XYZ StartPoint { get; set; }

        public XYZ EndPoint { get; set; }

        public ElementId LevelId { get; set; }

        /// <summary>
        /// Adds a cable tray of the given type to the document and returns it. It is named after
        /// the type when the type is found.
        /// </summary>
        public static CableTray Create(Document document, ElementId cableTrayType, XYZ startPoint, XYZ endPoint, ElementId levelId)
        {
            var tray = new CableTray
            {
                TypeId = cableTrayType,
                StartPoint = startPoint,
                EndPoint = endPoint,
                LevelId = levelId
            };
            Element type = document.GetElement(cableTrayType);
            if (type != null)
                tray.Name = type.Name;
            document.AddElement(tray);
            return tray;
        }
    }
}
