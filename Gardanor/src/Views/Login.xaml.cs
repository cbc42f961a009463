/*
 * Login window whose code-behind only handles Enter, calling LogInShortCut on a LogInViewModel
 * DataContext.
 */
using Microsoft.Win32;
using Gardanor.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class Login : Window
    {
        public Login()
        {
            InitializeComponent();


        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var viewModel = DataContext as LogInViewModel;
                // With no LogInViewModel as DataContext, the as-cast yields null and Enter does
                // nothing.
                if (viewModel != null)
                {
                    viewModel.LogInShortCut();                  
                }
            }
        }


    }
}
