/*
 * Login window that calls LogInShortCut on its LogInViewModel when Enter is pressed; other keys or
 * DataContext types do nothing.
 */
using System.Windows;
using System.Windows.Input;
using Galteren.ViewModels;

namespace Galteren.Views;

public partial class Login : Window
{
    public Login()
    {
        InitializeComponent();
    }

    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            if (DataContext is LogInViewModel viewModel)
            {
                viewModel.LogInShortCut();
            }
        }
    }
}
