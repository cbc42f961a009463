/*
 * Lets the user delete a family folder from S3. The constructor starts an asynchronous load of
 * folder names into S3Folders, and the user picks one into SelectedS3Folder. The run action then
 * deletes that folder, reports the outcome in a message box and closes the window. Both the load
 * and the delete use the S3 service that BaseViewModel creates before this constructor body runs.
 */
using Autodesk.Revit.UI;
using Gardanor.Model;
using Gardanor.Services;
using Gardanor.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Gardanor.ViewModels
{
    public class DeleteFamilyViewModel : BaseViewModel
    {
        private DeleteFamily _view;
        private ObservableCollection<string> _s3Folders;
        private string _selectedS3Folder;

        public DeleteFamily View
        {
            get
            {
                if (_view == null)
                {
                    _view = new DeleteFamily
                    {
                        DataContext = this
                    };
                }
                return _view;
            }
            set
            {
                _view = value;
                OnPropertyChanged("View");
            }
        }

        public ObservableCollection<string> S3Folders
        {
            get { return _s3Folders; }
            set
            {
                _s3Folders = value;
                OnPropertyChanged("S3Folders");
            }
        }

        public string SelectedS3Folder
        {
            get { return _selectedS3Folder; }
            set
            {
                _selectedS3Folder = value;
                OnPropertyChanged("SelectedS3Folder");
            }
        }

        public DeleteFamilyViewModel(UIApplication uiApp) : base(uiApp)
        {
            // Not awaited; S3Folders stays null until the folder list arrives.
            LoadFolders();
        }

        protected override void Initialize()
        {
            // Empty
        }


        public async void LoadFolders()
        {
            List<string> folders = await _awsS3Service.LoadS3Folders();

            // Replaces the whole collection, so the setter notifies the view once with the full
            // loaded list.
            S3Folders = new ObservableCollection<string>(folders);
        }

        protected override void OnButtonRun()
        {
            // Stops before any S3 call when nothing is selected, and the window stays open.
            if (string.IsNullOrEmpty(SelectedS3Folder))
            {
                CustomMessageBox.Show("Please select folder!", "Error", CustomMessageBoxMessageTypesEnum.Error);
                return;
            }
            try
            {
                // A false return and a thrown exception both end in an error box; only the
                // exception path adds a message.
                if (_awsS3Service.DeleteFolder(SelectedS3Folder))
                {
                    CustomMessageBox.Show("Family folder successfuly deleted!", "Information", CustomMessageBoxMessageTypesEnum.Information);
                }
                else
                {
                    CustomMessageBox.Show("Something went wrong while deleting family folder!", "Error", CustomMessageBoxMessageTypesEnum.Error);
                }
                
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("Error occured: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
            }
            // Reached after success and after both error paths: the selection is cleared and the
            // window closes.
            SelectedS3Folder = string.Empty;
            View.Close();
        }
    }
}
