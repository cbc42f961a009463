// Stand-in for the Autodesk Revit API (host program, not rebuilt): Autodesk.Revit.UI.

using System;
using System.Collections.Generic;
using System.Windows.Media;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1
    }

    /// <summary>
    /// An add-in's application class, called once when the host starts and once when it closes.
    /// </summary>
    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);

        Result OnShutdown(UIControlledApplication application);
    }

    /// <summary>
    /// A command run from a ribbon button.
    /// </summary>
    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        public UIApplication Application { get; set; }
    }

    /// <summary>
    /// The application at startup. It records the tabs and panels created, in order.
    /// </summary>
    public class UIControlledApplication
    {
        public UIControlledApplication(ControlledApplication controlledApplication)
        {
            ControlledApplication = controlledApplication;
        }

        public ControlledApplication ControlledApplication { get; }

        /// <summary>
        /// The names of the tabs created.
        /// </summary>
        public List<string> Tabs { get; } = new List<string>();

        /// <summary>
        /// The panels created, in every tab.
        /// </summary>
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();

        public void CreateRibbonTab(string tabName)
        {
            if (Tabs.Contains(tabName))
                throw new ArgumentException("A tab named \"" + tabName + "\" already exists.");
            Tabs.Add(tabName);
        }

        /// <summary>
        /// The tab must have been created first.
        /// </summary>
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (!Tabs.Contains(tabName))
                throw new ArgumentException("There is no tab named \"" + tabName + "\".");
            var panel = new RibbonPanel(panelName, tabName);
            Panels.Add(panel);
            return panel;
        }
    }

    public class UIApplication
    {
        public UIApplication(Application application)
        {
            Application = application;
        }

        public Application Application { get; }

        /// <summary>
        /// The document the user works in, or null when none is open.
        /// </summary>
        public UIDocument ActiveUIDocument { get; set; }
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
        }

        public Document Document { get; }

        public Autodesk.Revit.UI.Selection.Selection Selection { get; } = new Autodesk.Revit.UI.Selection.Selection();

        /// <summary>
        /// No one places here, so nothing is placed.
        /// </summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
        }
    }

    public class PushButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className)
        {
            Name = name;
            Text = text;
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string Name { get; }

        public string Text { get; }

        public string AssemblyName { get; }

        public string ClassName { get; }
    }

    public class RibbonItem
    {
        public RibbonItem(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool Enabled { get; set; } = true;

        public bool Visible { get; set; } = true;

        public string ToolTip { get; set; } = "";
    }

    public class RibbonButton : RibbonItem
    {
        public RibbonButton(string name) : base(name)
        {
        }

        // Kept as object, so the type still loads where WPF is missing (Mono); only the
        // property's accessors need PresentationCore.
        private object largeImage;

        public ImageSource LargeImage
        {
            get => (ImageSource)largeImage;
            set => largeImage = value;
        }
    }

    /// <summary>
    /// A button that runs the external command named by ClassName in AssemblyName.
    /// </summary>
    public class PushButton : RibbonButton
    {
        public PushButton(PushButtonData data) : base(data.Name)
        {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
        }

        public string AssemblyName { get; set; }

        public string ClassName { get; set; }
    }

    /// <summary>
    /// A panel in a ribbon tab. It keeps its items in order.
    /// </summary>
    public class RibbonPanel
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        public RibbonPanel(string name, string tabName)
        {
            Name = name;
            TabName = tabName;
        }

        public string Name { get; }

        /// <summary>
        /// The tab the panel was created in.
        /// </summary>
        public string TabName { get; }

        public RibbonItem AddItem(PushButtonData itemData)
        {
            var item = new PushButton(itemData);
            items.Add(item);
            return item;
        }

        public IList<RibbonItem> GetItems() => items;
    }
}
