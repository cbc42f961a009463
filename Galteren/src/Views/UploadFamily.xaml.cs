/*
 * Code-behind for the upload window. Pressing Return runs the view model's action through
 * OnButtonRunShortCut.
 */
namespace Galteren.Views;
public partial class UploadFamily
{
    public UploadFamily()
    {
        InitializeComponent();
    }
    private void Window_KeyDown(object sender,
                                System.Windows.Input.KeyEventArgs e)

    {
        if (e.Key == System.Windows.Input.Key.Return)
        {
            // Other keys, or a DataContext of any other type, leave the key press without effect.
            if (DataContext is ViewModels.UploadFamilyViewModel ViewModel)
            {
                ViewModel.OnButtonRunShortCut();
            }
        }
    }
}
