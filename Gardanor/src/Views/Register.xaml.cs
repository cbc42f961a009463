/*
 * Register window that sends Enter to RegisterShortCut. It expects the same LogInViewModel type as
 * the Login window.
 */
using Gardanor.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for Register.xaml
    /// </summary>
    public partial class Register : Window
    {


        public Register()
        {
            InitializeComponent();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Any other DataContext makes Enter do nothing.
                if (this.DataContext is LogInViewModel viewModel)
                {
                    viewModel.RegisterShortCut();
                }
            }
        }


    }
}
