using System.Windows;
using System.Windows.Controls;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for ChangeRole.xaml
    /// </summary>
    public partial class ChangeRole : Window
    {
        /// <summary>
        /// Window for changing a role. Its layout is in ChangeRole.xaml.
        /// </summary>
        public ChangeRole()
        {
            InitializeComponent();
        }
    }
}
