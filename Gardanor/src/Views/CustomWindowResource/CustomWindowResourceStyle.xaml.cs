/*
 * Code-behind for a XAML resource dictionary; the constructor only loads its markup.
 */
using System.Windows;

namespace Gardanor.Views.CustomWindowResource
{
    /// <summary>
    /// Interaction logic for CustomWindowResourceStyle.xaml
    /// </summary>
    public partial class CustomWindowResourceStyle : ResourceDictionary
    {
        public CustomWindowResourceStyle()
        {
            InitializeComponent();
        }
    }
}
