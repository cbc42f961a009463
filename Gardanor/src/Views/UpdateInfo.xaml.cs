using System.Windows;
using System.Windows.Controls;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for UpdateInfo.xaml
    /// </summary>
    public partial class UpdateInfo : Window
    {
        /// <summary>
        /// Update information window. Its text box is declared in UpdateInfo.xaml.
        /// </summary>
        public UpdateInfo()
        {
            InitializeComponent();
        }

    }
}
