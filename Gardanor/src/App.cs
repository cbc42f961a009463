/*
 * Builds the Revit ribbon for the add-in and reacts to login events and document opening.
 * OnStartup subscribes the static login handlers, hooks DocumentOpened, then creates a "Gardanor"
 * tab with a "Log In" panel and a "Library" panel. The Log In button is kept in its own list so it
 * stays enabled. The Settings and Library buttons sit in pushButtons: they start disabled, login
 * changes enable them, and the admin event shows or hides Settings. When a document opens, the
 * active workset may be switched to one whose name contains "Gardanor".
 */
using Gardanor.Commands;
using Gardanor.Model.Login;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Application = System.Windows.Application;
using Autodesk.Revit.UI;

namespace Gardanor
{
    public class App : IExternalApplication
    {
        private static RibbonPanel ribbonPanel = null;
        private static RibbonPanel ribbonPanelLibrary = null;
        /// <summary>
        /// Buttons whose Enabled state follows the login state; the login handler reads this list.
        /// </summary>
        private static List<PushButton> pushButtons = new List<PushButton>();

        // A special list for buttons that should always be enabled
        private static List<PushButton> pushButtonsAlwaysEnable = new List<PushButton>();

        /// <summary>
        /// Possibility to disable the Log in
        /// </summary>
        static bool addLogin = true;

        /// <summary>
        /// Returns success and does no cleanup.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        public Result OnStartup(UIControlledApplication application)
        {
            // Both handlers are static so they can reach the static button lists.
            LoginState.OnLoginStateChanged += LoginState_OnLoginStateChanged;
            LoginState.OnLoginStateIsAdminChanged += LoginState_OnLoginStateIsAdminChanged;
            StartUpWorksetCheck(application);
            AddRibbonPanel(application);
            return Result.Succeeded;
        }

        /// <summary>
        /// When addLogin is true, sets every button in pushButtons to isLoggedIn. The Log In button
        /// is not in that list, so logging out never disables it.
        /// </summary>
        private static void LoginState_OnLoginStateChanged(bool isLoggedIn)
        {
            if (addLogin)
            {
                foreach (var pushButton in pushButtons)
                {
                    pushButton.Enabled = isLoggedIn;
                }
            }
        }

        private static void LoginState_OnLoginStateIsAdminChanged(bool isAdmin)
        {
            // Matches on the internal buttonId given to CreatePushButton ("cmdSettings"), not on
            // the caption.
            var settingsButton = pushButtons.Where(pb => pb.Name == "cmdSettings").FirstOrDefault();
            settingsButton.Visible = isAdmin;
        }

        /// <summary>
        /// Helper method to add the ribbon panel
        /// </summary>
        private static void AddRibbonPanel(UIControlledApplication application)
        {
            string tabName = "Gardanor";
            // Both panels below are created under this tab name.
            application.CreateRibbonTab(tabName);
            ribbonPanel = application.CreateRibbonPanel(tabName, "Log In");
            ribbonPanelLibrary = application.CreateRibbonPanel(tabName, "Library");
            // The DLL path goes into each PushButtonData so Revit can load the command class,
            // named by its full type name, from this assembly.
            string thisAssemblyPath = Assembly.GetExecutingAssembly().Location;

            string revitVersion = application.ControlledApplication.VersionNumber;
            // Added to pushButtonsAlwaysEnable rather than pushButtons, so login state changes
            // never touch it.
            pushButtonsAlwaysEnable.Add(CreatePushButton(ribbonPanel, thisAssemblyPath, "cmdLogin", "Log In", "Gardanor.Commands.LogInCommand", "/Resources/login.png", ""));
            pushButtons.Add(CreatePushButton(ribbonPanelLibrary, thisAssemblyPath, "cmdSettings", "Settings", "Gardanor.Commands.SettingsCommand", "/Resources/Settings.png", ""));
            pushButtons.Add(CreatePushButton(ribbonPanelLibrary, thisAssemblyPath, "cmdLibrary", "Library", "Gardanor.Commands.LibraryCommand", "/Resources/library.png", ""));

            // disable the buttons until the user has logged in
            if (addLogin)
            {
                // When addLogin is false this loop is skipped, so the buttons start enabled and
                // Settings starts visible.
                foreach(var pushButton in pushButtons)
                {
                    pushButton.Enabled = false;
                    // Settings stays hidden until the admin event sets it visible.
                    if (pushButton.Name == "cmdSettings") pushButton.Visible = false;
                }
            }
            foreach (var pushButton in pushButtonsAlwaysEnable)
            {
                // This button is always enabled
                pushButton.Enabled = true;
            }

        }

        private void StartUpWorksetCheck(UIControlledApplication application)
        {
            application.ControlledApplication.DocumentOpened += ControlledApplication_DocumentOpened;
        }

        /// <summary>
        /// Helper method to add a ribbonitem
        /// </summary>
        private static PushButton CreatePushButton(RibbonPanel ribbonPanel, string assemblyPath, string buttonId, string buttonText, string commandClassName, string imageResourcePath, string toolTip = "")
        {
            // The buttonId becomes the button's Name, which the handlers match against.
            PushButtonData pushButtonData = new PushButtonData(buttonId, buttonText, assemblyPath, commandClassName);
            PushButton pushButton = ribbonPanel.AddItem(pushButtonData) as PushButton;
            pushButton.LargeImage = new BitmapImage(new Uri($"pack://application:,,,/Gardanor;component{imageResourcePath}", UriKind.RelativeOrAbsolute));

            // With the default empty tooltip, ToolTip is left unset.
            if (!string.IsNullOrEmpty(toolTip))
            {
                pushButton.ToolTip = toolTip;
            }
            return pushButton;
        }

        /// <summary>
        /// If the active workset's name lacks "Gardanor", the first user workset whose name
        /// contains it is made active. If none matches, nothing changes.
        /// </summary>
        private void ControlledApplication_DocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            Document doc = e.Document;
            if (doc != null)
            {
                // Each later step runs only if the one before it gave a non-null value.
                WorksetTable worksetTable = doc.GetWorksetTable();

                WorksetId worksetId = null;
                // Get the ID of the workset that is active.
                if (worksetTable != null)
                    worksetId = worksetTable.GetActiveWorksetId();

                // Get the instance of the workset.
                Workset workset = null;
                if (worksetId != null)
                    workset = worksetTable.GetWorkset(worksetId);

                // Get the workset's name.
                if (workset != null)
                    if (!workset.Name.Contains("Gardanor"))
                    {
                        FilteredWorksetCollector collector = new FilteredWorksetCollector(e.Document);
                        // Only user worksets are searched. Contains is case-sensitive, so
                        // "gardanor" would not match.
                        collector.OfKind(WorksetKind.UserWorkset);
                        IList<Workset> worksets = collector.ToWorksets();
                        foreach (Workset item in worksets)
                        {
                            if (item.Name.Contains("Gardanor"))
                            {
                                // The first match in collector order wins, and break ends the
                                // search.
                                worksetTable.SetActiveWorksetId(item.Id);
                                break;
                            }
                        }
                    }
            }
        }

    }
}
