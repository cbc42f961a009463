/*
 * Yes/No dialog: each button sets DialogResult to true or false and then closes the window, so the
 * caller learns which button was pressed.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for ConfirmationWindow.xaml
    /// </summary>
    public partial class ConfirmationWindow : Window
    {
        public ConfirmationWindow()
        {
            InitializeComponent();
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Window.GetWindow(this).Close();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Window.GetWindow(this).Close();
        }
    }
}
