/*
 * Revit add-in entry point that builds a ribbon tab and ties its buttons to login state, and
 * adjusts the active workset of each opened document. At startup it subscribes to the LoginState
 * events, hooks DocumentOpened, then creates the tab with a login panel and a library panel. The
 * button lists live in static fields, so the login handlers see whatever AddRibbonPanel stored
 * there. The login button is always enabled, while the library buttons start disabled and follow
 * login and admin changes. On every opened document, an active workset whose name lacks the tab's
 * marker text is replaced by the first user workset whose name has it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Galteren.Model;

namespace Galteren;

internal class App : IExternalApplication
{
    private static RibbonPanel ribbonPanel;
    private static RibbonPanel ribbonPanelLibrary = null;
    /// <summary>
    /// Buttons that follow login state; AddRibbonPanel fills the list and both LoginState handlers
    /// read it.
    /// </summary>
    private static List<PushButton> pushButtons = new List<PushButton>();
    /// <summary>
    /// Buttons enabled at startup and never touched by the login handlers; holds only the login
    /// button.
    /// </summary>
    private static List<PushButton> pushButtonsAlwaysEnable = new List<PushButton>();
    /// <summary>
    /// When true, buttons in pushButtons start disabled and follow login state.
    /// </summary>
    private static bool addLogin = true;

    public Result OnShutdown(UIControlledApplication application)
    {
        return Result.Succeeded;
    }

    public Result OnStartup(UIControlledApplication application)
    {
        // Both handlers read the static button lists, which AddRibbonPanel fills just after these
        // subscriptions.
        LoginState.OnLoginStateChanged += LoginState_OnLoginStateChanged;
        LoginState.OnLoginStateIsAdminChanged += LoginState_OnLoginStateIsAdminChanged;
        StartUpWorksetCheck(application);
        AddRibbonPanel(application);
        return Result.Succeeded;
    }

    /// <summary>
    /// Sets Enabled on every button in pushButtons, so logging out disables both Settings and
    /// Library while the login button stays usable.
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

    /// <summary>
    /// Finds the settings button by the id it was created with, "cmdSettings", and shows it only
    /// for admins; visibility is separate from Enabled.
    /// </summary>
    private static void LoginState_OnLoginStateIsAdminChanged(bool isAdmin)
    {
        var settingsButton = pushButtons.Where(pb => pb.Name == "cmdSettings").FirstOrDefault();
        settingsButton.Visible = isAdmin;
    }

    private static void AddRibbonPanel(UIControlledApplication application)
    {
        string tabName = "Gardanor";
        application.CreateRibbonTab(tabName);
        ribbonPanel = application.CreateRibbonPanel(tabName, "Log In");
        ribbonPanelLibrary = application.CreateRibbonPanel(tabName, "Library");

        // Each PushButtonData gets this path so Revit loads the named command classes from this
        // same assembly.
        string assemblyPath = Assembly.GetExecutingAssembly().Location;

        // The login button is kept apart so a user can log in while every other button is
        // disabled.
        pushButtonsAlwaysEnable.Add(CreatePushButton(ribbonPanel, assemblyPath, "cmdLogin", "Log In", "Galteren.Commands.LogInCommand", "/Resources/login.png", ""));
        pushButtons.Add(CreatePushButton(ribbonPanelLibrary, assemblyPath, "cmdSettings", "Settings", "Galteren.Commands.SettingsCommand", "/Resources/Settings.png", ""));
        pushButtons.Add(CreatePushButton(ribbonPanelLibrary, assemblyPath, "cmdLibrary", "Library", "Galteren.Commands.LibraryCommand", "/Resources/library.png", ""));

        // Before any login event, library buttons are disabled and Settings is hidden until the
        // admin handler shows it.
        if (addLogin)
        {
            bool enabled = false;
            foreach (var pushButton in pushButtons)
            {
                pushButton.Enabled = enabled;
                if (pushButton.Name == "cmdSettings")
                    pushButton.Visible = false;
            }
        }

        foreach (var pushButton in pushButtonsAlwaysEnable)
        {
            pushButton.Enabled = true;
        }
    }

    private void StartUpWorksetCheck(UIControlledApplication application)
    {
        application.ControlledApplication.DocumentOpened += ControlledApplication_DocumentOpened;
    }

    private static PushButton CreatePushButton(RibbonPanel ribbonPanel, string assemblyPath, string buttonId, string buttonText, string commandClassName, string imageResourcePath, string toolTip = "")
    {
        var buttonData = new PushButtonData(buttonId, buttonText, assemblyPath, commandClassName);
        var pushButton = ribbonPanel.AddItem(buttonData) as PushButton;
        pushButton.LargeImage = new BitmapImage(new Uri("pack://application:,,,/Galteren;component" + imageResourcePath));

        if (!string.IsNullOrEmpty(toolTip))
        {
            pushButton.ToolTip = toolTip;
        }

        return pushButton;
    }

    private void ControlledApplication_DocumentOpened(object sender, DocumentOpenedEventArgs e)
    {
        if (e.Document == null)
            return;

        // A missing table or active id leaves activeWorkset null, and the guard below then
        // returns.
        WorksetTable worksetTable = e.Document.GetWorksetTable();
        WorksetId activeWorksetId = null;
        if (worksetTable != null)
        {
            activeWorksetId = worksetTable.GetActiveWorksetId();
        }

        Workset activeWorkset = null;
        if (activeWorksetId != null)
        {
            activeWorkset = worksetTable.GetWorkset(activeWorksetId);
        }

        // Case-sensitive substring match. A workset named "Gardanor-HVAC" already counts, so
        // nothing changes.
        if (activeWorkset == null || activeWorkset.Name.Contains("Gardanor"))
            return;

        // Only user worksets are searched. The first name containing "Gardanor" wins, and if none
        // matches the active workset stays as it was.
        var collector = new FilteredWorksetCollector(e.Document).OfKind(WorksetKind.UserWorkset);
        IList<Workset> worksets = collector.ToWorksets();

        foreach (var workset in worksets)
        {
            if (workset.Name.Contains("Gardanor"))
            {
                // Changes the document's active workset; the break keeps the first match in
                // collector order.
                worksetTable.SetActiveWorksetId(workset.Id);
                break;
            }
        }
    }
}
