/*
 * Password reset window whose code-behind only loads its XAML layout.
 */
using Gardanor.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for PasswordReset.xaml
    /// </summary>
    public partial class PasswordReset : Window
    {
        public PasswordReset()
        {
            InitializeComponent();
        }
    }
}
