using System.Windows;
using System.Windows.Controls;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for AddUser.xaml
    /// </summary>
    public partial class AddUser : Window
    {
        /// <summary>
        /// Window for adding a user. Its layout is in AddUser.xaml.
        /// </summary>
        public AddUser()
        {
            InitializeComponent();
        }
    }
}
