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

    }
}
