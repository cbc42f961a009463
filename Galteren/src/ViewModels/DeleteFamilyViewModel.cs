/*
 * Lets the user pick an S3 folder and delete it. The constructor starts an asynchronous listing
 * that fills S3Folders when it completes. The run action checks that a folder is selected and asks
 * the S3 service to delete it. It reports the outcome through CustomMessageBox, then clears the
 * selection and closes the window.
 */
namespace Galteren.ViewModels;
public class DeleteFamilyViewModel : BaseViewModel
{
    private Views.DeleteFamily _view;

    public Views.DeleteFamily View
    {
        get
        {
            if (_view == null)
            {
                _view = new Views.DeleteFamily() { DataContext = this };
            }
            return _view;
        }
        set
        {
            _view = value;
            OnPropertyChanged(nameof(View));
        }
    }
    private System.Collections.ObjectModel.ObservableCollection<string> _s3Folders;

    public System.Collections.ObjectModel.ObservableCollection<string> S3Folders
    {
        get => _s3Folders;
        set
        {
            _s3Folders = value;
            OnPropertyChanged(nameof(S3Folders));
        }
    }

    private string _selectedS3Folder;

    public string SelectedS3Folder
    {
        get => _selectedS3Folder;
        set
        {
            _selectedS3Folder = value;
            OnPropertyChanged(nameof(SelectedS3Folder));
        }
    }

    public DeleteFamilyViewModel(Autodesk.Revit.UI.UIApplication uiApp) : base(uiApp)
    {
        // LoadFolders is async void, so the constructor returns before the listing arrives and
        // S3Folders stays null until then. An exception it throws cannot reach this caller.
        LoadFolders();
    }

    protected override void Initialize()
    {

    }

    public async void LoadFolders()
    {
       System.Collections.Generic.List<string> folders = await _awsS3Service.LoadS3Folders();
        // Replacing the whole collection goes through the setter, which raises the change
        // notification for the bound list.
        S3Folders = new System.Collections.ObjectModel.ObservableCollection<string>(folders);
    }

    protected override void OnButtonRun()
    {
        // A null or empty selection only shows an error, and the window stays open for another
        // choice.
        if (string.IsNullOrEmpty(SelectedS3Folder))
        {
            Services.CustomMessageBox.Show("Please select folder!", "Error", Model.CustomMessageBoxMessageTypesEnum.Error);
        }
        else
        {
            try
            {
                // A false return gets a generic error message; an exception gets its own message
                // in the catch.
                if (_awsS3Service.DeleteFolder(SelectedS3Folder))
                    Services.CustomMessageBox.Show("Family folder successfuly deleted!", "Information", Model.CustomMessageBoxMessageTypesEnum.Information);
                else
                    Services.CustomMessageBox.Show("Something went wrong while deleting family folder!", "Error", Model.CustomMessageBoxMessageTypesEnum.Error);
            }
            catch (System.Exception e)
            {
                Services.CustomMessageBox.Show("Error occured: " + e.Message, "Error", Model.CustomMessageBoxMessageTypesEnum.Error);
            }
            // Runs after success, false or exception alike, so the window always closes once a
            // folder was chosen.
            SelectedS3Folder = string.Empty;
            View.Close();
        }
    }
}
