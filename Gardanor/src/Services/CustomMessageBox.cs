/*
 * Wraps two dialog view-models in static calls. Show displays a message window, and Confirmation
 * shows a confirmation window and returns its DialogResult after it closes. Both block until the
 * window is closed.
 */
using Autodesk.Revit.UI;
using Gardanor.Model;
using Gardanor.ViewModels;
using System.Windows;

namespace Gardanor.Services
{
    public static class CustomMessageBox
    {
        public static void Show(string message, string title, CustomMessageBoxMessageTypesEnum messageType)
        {
            var customMessageBox = new CustomMessageBoxViewModel(message, title, messageType);
            customMessageBox.View.ShowDialog();
        }


        public static bool? Confirmation(string message, string title)
        {
            var customMessageBox = new ConfirmationWindowViewModel(message, title);
            customMessageBox.View.ShowDialog();
            return customMessageBox.View.DialogResult;
        }


    }
}
