/*
 * Yes/No dialog: each button sets DialogResult to true or false before closing, so ShowDialog
 * returns the user's choice.
 */
using System.Windows;

namespace Galteren.Views;

public partial class ConfirmationWindow : Window
{
    public ConfirmationWindow()
    {
        InitializeComponent();
    }

    private void YesButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Window.GetWindow(this).Close();
    }

    private void NoButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Window.GetWindow(this).Close();
    }
}
