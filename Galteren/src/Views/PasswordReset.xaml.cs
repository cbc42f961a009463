/*
 * Code-behind for the password reset window; only loads its XAML layout.
 */
using System.Windows;

namespace Galteren.Views;

public partial class PasswordReset : Window
{
    public PasswordReset()
    {
        InitializeComponent();
    }
}
