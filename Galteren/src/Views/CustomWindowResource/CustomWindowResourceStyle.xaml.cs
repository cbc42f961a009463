/*
 * Code-behind whose constructor only loads its XAML-defined content.
 */
namespace Galteren.Views.CustomWindowResource;
public partial class CustomWindowResourceStyle
{
    public CustomWindowResourceStyle()
    {
        InitializeComponent();
    }
}
