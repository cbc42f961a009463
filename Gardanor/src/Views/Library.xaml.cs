using System.Windows;
using System.Windows.Controls;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for Library.xaml
    /// </summary>
    public partial class Library : Window
    {
        /// <summary>
        /// Library browser window. Its controls are declared in Library.xaml.
        /// </summary>
        public Library()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the chosen folder to the view model, since TreeView.SelectedItem cannot be bound.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DataContext is Gardanor.ViewModels.LibraryViewModel viewModel)
            {
                viewModel.SelectedItem = e.NewValue;
            }
        }
    }
}
