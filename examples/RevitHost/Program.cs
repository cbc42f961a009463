using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Gardanor;
using System;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace RevitHost
{
    /// <summary>
    /// Does Revit's part for the add-in, and no more: starts App, opens a document and runs the
    /// command named on the command line (LogIn, Settings or Library). Its windows need WPF, so it
    /// runs on Windows.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // Creating the WPF application registers the pack:// scheme that App's button images use.
            var wpf = new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };

            var revit = new RevitApplication("2024");
            var uiControlledApplication = new UIControlledApplication(revit);
            new App().OnStartup(uiControlledApplication);
            foreach (RibbonPanel panel in uiControlledApplication.Panels)
                foreach (RibbonItem item in panel.GetItems())
                    Console.WriteLine($"{panel.TabName} / {panel.Name} / {item.Name}: enabled {item.Enabled}, visible {item.Visible}");

            var document = new Document("Project.rvt");
            WorksetTable worksets = document.GetWorksetTable();
            worksets.Worksets.Add(new Workset(new WorksetId(1), "Workset1", WorksetKind.UserWorkset));
            worksets.Worksets.Add(new Workset(new WorksetId(2), "Gardanor cable trays", WorksetKind.UserWorkset));
            worksets.SetActiveWorksetId(new WorksetId(1));
            document.ActiveView = new View("Level 1") { GenLevel = new Level("Level 1", 0) };
            document.AddElement(document.ActiveView.GenLevel);
            revit.Documents[document.PathName] = document;
            revit.OpenDocumentFile(document.PathName);
            Console.WriteLine("Active workset: " + worksets.GetWorkset(worksets.GetActiveWorksetId()).Name);

            var uiApplication = new UIApplication(revit) { ActiveUIDocument = new UIDocument(document) };
            // As in Revit, a command runs only from an enabled, visible button; Log In comes first
            // while the named button is still disabled.
            string commandName = args.Length > 0 ? args[0] : "LogIn";
            PushButton button = FindButton(uiControlledApplication, commandName);
            if (button == null)
            {
                Console.WriteLine("No such command: " + commandName);
                return 1;
            }
            if (!button.Enabled)
                Run(FindButton(uiControlledApplication, "LogIn"), uiApplication);
            if (!button.Enabled || !button.Visible)
            {
                Console.WriteLine(commandName + " is not available: log in first (Settings is for admins).");
                return 1;
            }
            Run(button, uiApplication);

            // A window shown without ShowDialog (Settings) stays open until it is closed.
            if (wpf.Windows.Count > 0)
            {
                wpf.ShutdownMode = System.Windows.ShutdownMode.OnLastWindowClose;
                wpf.Run();
            }
            return 0;
        }

        private static PushButton FindButton(UIControlledApplication application, string commandName)
        {
            foreach (RibbonPanel panel in application.Panels)
                foreach (RibbonItem item in panel.GetItems())
                    if (item is PushButton button && button.ClassName == "Gardanor.Commands." + commandName + "Command")
                        return button;
            return null;
        }

        /// <summary>
        /// Creates the button's command by its class name, as Revit does, and executes it.
        /// </summary>
        private static void Run(PushButton button, UIApplication application)
        {
            var command = (IExternalCommand)Activator.CreateInstance(typeof(App).Assembly.GetType(button.ClassName));
            string message = "";
            Result result = command.Execute(new ExternalCommandData(application), ref message, new ElementSet());
            Console.WriteLine(button.ClassName + ": " + result);
        }
    }
}
