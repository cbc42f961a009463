/*
 * Backs the family upload window: two file pickers choose a local .rfa file and an optional
 * preview image, the folder list is filled from the top-level S3 folders when the object is built,
 * and the run action uploads both into a per-family folder on S3. The target is either a chosen
 * existing folder or a typed one, which is validated and placed under Library/. Each family gets
 * its own subfolder named after the file without its extension, holding the .rfa and an image
 * under the same base name. After a run, successful or not, the selections are cleared and the
 * window closes.
 */
using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Gardanor.Commands;
using Gardanor.Model;
using Gardanor.Services;
using Gardanor.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;



namespace Gardanor.ViewModels
{
	public class UploadFamilyViewModel : BaseViewModel
	{
		public UploadFamily View
		{
			get
			{
				return _view ??= new() { DataContext = this };
			}
			set
			{
				_view = value;
				OnPropertyChanged(nameof(View));
			}
		}

		private UploadFamily _view;
		private string _selectedImage;
		private string _selectedImagePath;
		private string _selectedFamily;
		private string _selectedFamilyPath;
		private ObservableCollection<string> _s3Folders;
		private string _selectedS3Folder;
		private string _newS3Folder;

		public string SelectedImage
		{
			get
			{
				return _selectedImage;
			}
			set
			{
				_selectedImage = value;
				OnPropertyChanged("SelectedImage");
			}
		}

		public string SelectedImagePath
		{
			get
			{
				return _selectedImagePath;
			}
			set
			{
				_selectedImagePath = value;
				OnPropertyChanged("SelectedImagePath");
			}
		}

		public string SelectedFamily
		{
			get
			{
				return _selectedFamily;
			}
			set
			{
				_selectedFamily = value;
				OnPropertyChanged("SelectedFamily");
			}
		}

		public string SelectedFamilyPath
		{
			get
			{
				return _selectedFamilyPath;
			}
			set
			{
				_selectedFamilyPath = value;
				OnPropertyChanged("SelectedFamilyPath");
			}
		}

		public ObservableCollection<string> S3Folders
		{
			get
			{
				return _s3Folders;
			}
			set
			{
				_s3Folders = value;
				OnPropertyChanged("S3Folders");
			}
		}

		public string SelectedS3Folder
		{
			get
			{
				return _selectedS3Folder;
			}
			set
			{
				_selectedS3Folder = value;
				OnPropertyChanged(nameof(SelectedS3Folder));
			}
		}

		public string NewS3Folder
		{
			get
			{
				return _newS3Folder;
			}
			set
			{
				_newS3Folder = value;
				OnPropertyChanged(nameof(NewS3Folder));
			}
		}

		public RelayCommand<object> ButtonLoadImage { get; set; }
		public RelayCommand<object> ButtonLoadFamily { get; set; }


		public UploadFamilyViewModel(UIApplication uiApp) : base(uiApp)
		{
			ButtonLoadImage = new RelayCommand<object>(p => true, p => OnButtonLoadImage());
			ButtonLoadFamily = new RelayCommand<object>(p => true, p => OnButtonLoadFamily());

			// The listing call runs synchronously, so S3 is queried as part of building the view
			// model.
			LoadFolders();
		}

		protected override void Initialize()
		{

		}

		public void LoadFolders()
		{
			List<string> folders = _awsS3Service.ListTopLevelFolders();
			S3Folders = new ObservableCollection<string>(folders);
		}

		protected override async void OnButtonRun()
		{
			// Only a non-blank typed folder is validated; a blank one means the selected existing
			// folder is used instead.
			if (!string.IsNullOrWhiteSpace(NewS3Folder))
			{
				if (!IsValidS3FolderPath(NewS3Folder))
				{
					CustomMessageBox.Show("Invalid S3 folder path format!", "Error", CustomMessageBoxMessageTypesEnum.Error);
					return;
				}
			}

			// A typed folder wins over the selection; for example " Trees/Oak/ " becomes
			// "Library/Trees/Oak/".
			string targetFolder = string.IsNullOrWhiteSpace(NewS3Folder)
				? SelectedS3Folder
				: "Library/" + NewS3Folder.Trim();

			// Catches a missing family and a null or empty target, such as nothing typed and no
			// folder selected.
			if (string.IsNullOrEmpty(SelectedFamilyPath) || string.IsNullOrEmpty(targetFolder))
			{
				CustomMessageBox.Show("Please fill all fields!", "Error", CustomMessageBoxMessageTypesEnum.Error);
				return;
			}
			// Keys are built by plain concatenation, so targetFolder must end with a slash, which
			// validation enforces for typed folders; with target "Library/Trees/Oak/" and family
			// "Tree.rfa" this checks "Library/Trees/Oak/Tree/Tree.rfa".
			if (await _awsS3Service.DoesFileAlreadyExist(targetFolder + Path.GetFileNameWithoutExtension(SelectedFamily) + "/" + SelectedFamily))
			{
				bool? result = CustomMessageBox.Confirmation($"Family {Path.GetFileNameWithoutExtension(SelectedFamily)} already exist in selected folder.\nDo you want to override that file?", "Confirmation");
				// Only an explicit false cancels; true or a null answer goes on to the upload.
				if (result == false) return;
			}

			try
			{
				// The family goes into its own subfolder, here "Library/Trees/Oak/Tree", under its
				// original file name.
				_awsS3Service.UploadFile(SelectedFamilyPath, SelectedFamily, 1, targetFolder + Path.GetFileNameWithoutExtension(SelectedFamily));
				if (string.IsNullOrEmpty(SelectedImagePath))
				{
					// Without a picked image the stored default icon is copied into the same
					// subfolder as "Tree.png", so the family still gets a preview image.
					_awsS3Service.CopyDefaultImage("Images/NoImageIcon.png", targetFolder + Path.GetFileNameWithoutExtension(SelectedFamily) + "/" + Path.GetFileNameWithoutExtension(SelectedFamily) + ".png");
				}
				else
				{
					// The extension is the text after the last dot of the full path, lowercased:
					// C:\pics\oak.JPG is uploaded as "Tree.jpg".
					string[] imageName = SelectedImagePath.Split('.');
					_awsS3Service.UploadFile(SelectedImagePath, Path.GetFileNameWithoutExtension(SelectedFamily) + "." + imageName[imageName.Length - 1].ToLowerInvariant(), 1, targetFolder + Path.GetFileNameWithoutExtension(SelectedFamily));
				}

				CustomMessageBox.Show("Family successfuly uploaded!", "Information", CustomMessageBoxMessageTypesEnum.Information);
			}
			catch (Exception e)
			{
				CustomMessageBox.Show("Error occured: " + e.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
			}

			// Reached after success and after a caught error alike, so the form resets and closes
			// either way.
			SelectedFamily = string.Empty;
			SelectedFamilyPath = string.Empty;
			SelectedImage = string.Empty;
			SelectedImagePath = string.Empty;
			SelectedS3Folder = string.Empty;

			View.Close();
		}

		private bool IsValidS3FolderPath(string path)
		{
			if (string.IsNullOrWhiteSpace(path))
				return false;

			// Trimmed before the checks, matching the Trim applied when the target folder is
			// built.
			path = path.Trim();

			// Must not start with /
			if (path.StartsWith("/"))
				return false;

			// Must end with /
			if (!path.EndsWith("/"))
				return false;

			// Allowed characters (AWS S3 key rules)
			string pattern = @"^[a-zA-Z0-9!\-_.*'()/]+(/[a-zA-Z0-9!\-_.*'()/]+)*\/?$";

			// For example "Trees/Oak/" passes, while "/Trees/", "Trees" and "Trees Oak/" fail on
			// the leading slash, the missing trailing slash and the space outside the allowed set.
			return Regex.IsMatch(path, pattern);
		}

		public void OnButtonLoadImage()
		{
			// Cleared first, so cancelling the dialog leaves no image selected and a later run
			// falls back to the default icon.
			SelectedImage = string.Empty;
			SelectedImagePath = string.Empty;

			// Set up the OpenFileDialog to pick a file
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "Image files (*.png;*.jpeg;*.jpg)|*.png;*.jpeg;*.jpg";
			openFileDialog.Title = "Select Revit Family Image";

			// Open the dialog
			if (openFileDialog.ShowDialog() == true)
			{
				// Show the chosen file's name
				SelectedImage = Path.GetFileName(openFileDialog.FileName);
				SelectedImagePath = openFileDialog.FileName;
			}
		}
		public void OnButtonLoadFamily()
		{
			// Cleared first, so cancelling the dialog leaves no family selected and a later run
			// reports missing fields.
			SelectedFamily = string.Empty;
			SelectedFamilyPath = string.Empty;

			// Set up the OpenFileDialog to pick a file
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "Revit Family Files (*.rfa)|*.rfa";
			openFileDialog.Title = "Select Revit Family";

			// Open the dialog
			if (openFileDialog.ShowDialog() == true)
			{
				// Put the chosen file's path in the TextBox
				SelectedFamily = Path.GetFileName(openFileDialog.FileName);
				SelectedFamilyPath = openFileDialog.FileName;
			}
		}
	}
}
