/*
 * Message window that closes on its button, copies its message text to the clipboard on Ctrl+C,
 * and forces a redraw once its content has rendered.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Galteren.Views;

public partial class CustomMessageBoxView : Window
{
    public CustomMessageBoxView()
    {
        InitializeComponent();
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        Window.GetWindow(this).Close();
    }

    private void CopyErrorMessage(object sender, KeyEventArgs e)
    {
        // Requires Control alone, so Ctrl+Shift+C fails the equality check and copies nothing.
        if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
        {
            Clipboard.SetText(TextBlockForMessage.Text);
        }
    }

    private void Window_OnContentRendered(object sender, EventArgs e)
    {
        InvalidateVisual();
    }
}
