/*
 * Message window with a close button that also lets the user copy the message text with Ctrl+C.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for CustomMessageBoxView.xaml
    /// </summary>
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
            // Modifiers must equal Control exactly, so Ctrl+Shift+C does not copy.
            if (e.Key == Key.C && System.Windows.Input.Keyboard.Modifiers ==
                ModifierKeys.Control)
            {
                Clipboard.SetText(TextBlockForMessage.Text);
            }
        }

        private void Window_OnContentRendered(object sender, EventArgs e)
        {
            // Asks for a fresh render pass once the content has first been drawn.
            this.InvalidateVisual();
        }
    }
}
