/*
 * Window code-behind that calls the view model's OnButtonRunShortCut when Return is pressed,
 * giving the window a keyboard shortcut for its run action.
 */
using Gardanor.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for UploadFamily.xaml
    /// </summary>
    public partial class UploadFamily : Window
    {
        public UploadFamily()
        {
            InitializeComponent();
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Does nothing if the DataContext is not an UploadFamilyViewModel.
                var viewModel = DataContext as UploadFamilyViewModel;
                viewModel?.OnButtonRunShortCut();
            }
        }
    }
}
