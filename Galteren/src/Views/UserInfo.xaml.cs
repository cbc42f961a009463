namespace Galteren.Views;
public partial class UserInfo
{
    /// <summary>
    /// InitializeComponent builds the XAML content, including the GardanorHeader.
    /// </summary>
    public UserInfo()
    {
        InitializeComponent();
    }
}
