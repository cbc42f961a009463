using System.Windows;
using System.Windows.Controls;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for LoadingWindow.xaml
    /// </summary>
    public partial class LoadingWindow : Window
    {
        /// <summary>
        /// Progress window. Its bar is declared in LoadingWindow.xaml.
        /// </summary>
        public LoadingWindow()
        {
            InitializeComponent();
        }
    }
}
