/*
 * Drives the update prompt window: it loads the background, logo and release-notes RTF from S3
 * into the bound properties and the view's rich text box, and offers two commands. The update
 * command downloads the installer from S3 into the add-ins folder of the running Revit version,
 * runs it, waits for it to finish, deletes it and closes the window; the other command only closes
 * it. The View property creates the window on first access and binds it to this view model, so
 * every View use here refers to the same window.
 */
using Autodesk.Revit.UI;
using Gardanor.Commands;
using Gardanor.Model;
using Gardanor.Services;
using Gardanor.Views;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Gardanor.ViewModels
{
	public class UpdateInfoViewModel : BaseViewModel
	{
		public UpdateInfo View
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

		private UpdateInfo _view;
		private BitmapImage _backgroundImage;
		private BitmapImage _logoImage;
		private string _text;
		private string _releaseVersion;
		private string _reportLabel;

		public BitmapImage BackgroundImage
		{
			get
			{
				return _backgroundImage;
			}
			set
			{
				_backgroundImage = value;
				OnPropertyChanged(nameof(BackgroundImage));
			}
		}

		public BitmapImage LogoImage
		{
			get
			{
				return _logoImage;
			}
			set
			{
				_logoImage = value;
				OnPropertyChanged(nameof(LogoImage));
			}
		}

		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
				OnPropertyChanged("Text");
			}
		}

		public string ReleaseVersion
		{
			get
			{
				return _releaseVersion;
			}
			set
			{
				_releaseVersion = value;
				OnPropertyChanged(nameof(ReleaseVersion));
			}
		}

		public ICommand UpdateCommand { get; private set; }
		public ICommand NoCommand { get; private set; }

		public string ReportLabel { get => _reportLabel; set { _reportLabel = value; OnPropertyChanged(nameof(ReportLabel)); } }

		protected override void Initialize()
		{
			BackgroundImage = _awsS3Service.LoadImageFromS3("Images/BackgroundImageUpdateInfo.png", 580, 220);
			LogoImage = _awsS3Service.LoadImageFromS3("Images/Gardanor_logo.png", 210, 70);

			string newText = _awsS3Service.GetRtfFromS3("ReleaseNotes/ReleaseNotes.rtf");

			// A null result from S3 leaves the text box untouched.
			if (newText != null)
			{
				// Convert string to stream
				byte[] byteArray = Encoding.UTF8.GetBytes(newText);
				using (MemoryStream stream = new MemoryStream(byteArray))
				{
					// Create a TextRange from content of RichTextBox
					TextRange range = new TextRange(View.RTBContent.Document.ContentStart, View.RTBContent.Document.ContentEnd);
					// Loading into a range that spans the whole document replaces whatever the box
					// held with the parsed RTF; reading View here also creates the window if it
					// does not exist yet.
					range.Load(stream, DataFormats.Rtf);
				}
			}
		}

		public UpdateInfoViewModel(UIApplication uiApp, string latestVersion) : base(uiApp)
		{
			// Both commands can always execute, and the command parameter is ignored.
			UpdateCommand = new RelayCommand<object>(p => true, p => ExecuteUpdateCommand());
			NoCommand = new RelayCommand<object>(p => true, p => ExecuteNoCommand());
			ReleaseVersion = latestVersion;
		}

		private void ExecuteNoCommand()
		{
			View.Close();
		}

		private void ExecuteUpdateCommand()
		{
			string revitVersion = UiApp.Application.VersionNumber;
			// For example, a VersionNumber of 2024 gives
			// C:\ProgramData\Autodesk\Revit\Addins\2024\Gardanor.msi as the download target.
			string installerPath = $@"C:\ProgramData\Autodesk\Revit\Addins\{revitVersion}\Gardanor.msi";
			try
			{
				_awsS3Service.DownloadFamilyFile("Instaler/Gardanor.msi", installerPath);

				// Runs the installer
				using Process process = new Process();
				process.StartInfo.FileName = installerPath;
				// Shell execution lets the .msi be opened through its file association, since it
				// is not an executable that can be started directly.
				process.StartInfo.UseShellExecute = true;
				process.Start();
				process.WaitForExit(); // Waits for the installation to finish
				File.Delete(installerPath); // Deletes the installer file
			}
			catch (Exception ex)
			{
				// A failure in download, start or wait skips the delete and shows the message; the
				// window still closes below in both cases.
				CustomMessageBox.Show("Update failed: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
			}

			View.Close();
		}
	}
}
