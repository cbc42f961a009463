/*
 * Window that runs DeleteFamilyViewModel's shortcut when Enter is pressed; other keys, or any
 * other DataContext type, do nothing.
 */
using System.Windows;
using System.Windows.Input;
using Galteren.ViewModels;

namespace Galteren.Views;

public partial class DeleteFamily : Window
{
    public DeleteFamily()
    {
        InitializeComponent();
    }

    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            if (DataContext is DeleteFamilyViewModel viewModel)
            {
                viewModel.OnButtonRunShortCut();
            }
        }
    }
}
