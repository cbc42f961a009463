/*
 * Lets the Enter key run the delete action: it calls OnButtonRunShortCut when the DataContext is a
 * DeleteFamilyViewModel.
 */
using Gardanor.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for DeleteFamily.xaml
    /// </summary>
    public partial class DeleteFamily : Window
    {
        public DeleteFamily()
        {
            InitializeComponent();
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // With any other DataContext, Enter is ignored.
                if (this.DataContext is DeleteFamilyViewModel viewModel)
                {
                    viewModel.OnButtonRunShortCut();
                }
            }
        }
    }
}
