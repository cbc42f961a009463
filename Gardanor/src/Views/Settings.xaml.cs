using System.Windows;
using System.Windows.Controls;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : Window
    {
        /// <summary>
        /// Settings window. Its layout is in Settings.xaml.
        /// </summary>
        public Settings()
        {
            InitializeComponent();
        }
    }
}
