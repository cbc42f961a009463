/*
 * Register window that calls RegisterShortCut on Enter, expecting the same LogInViewModel type the
 * login window uses as its DataContext.
 */
using System.Windows;
using System.Windows.Input;
using Galteren.ViewModels;

namespace Galteren.Views;

public partial class Register : Window
{
    public Register()
    {
        InitializeComponent();
    }

    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            if (DataContext is LogInViewModel viewModel)
            {
                viewModel.RegisterShortCut();
            }
        }
    }
}
