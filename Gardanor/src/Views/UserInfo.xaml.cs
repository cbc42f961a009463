using Gardanor.Views.CustomWindowResource;
using System.Windows;

namespace Gardanor.Views
{
    /// <summary>
    /// Interaction logic for UserInfo.xaml
    /// </summary>
    public partial class UserInfo : Window
    {
        /// <summary>
        /// The title bar is a GardanorWindow header control named GardanorHeader, declared in XAML.
        /// </summary>
        public UserInfo()
        {
            InitializeComponent();
        }
    }
}
