/*
 * Backs a message box window. The constructor stores the message, appends the title to a leading
 * space, and loads an icon for the message type from S3 through AwsS3Service. The View getter
 * creates the window bound to this model on first use, and ButtonRun closes it. Property setters
 * raise PropertyChanged so the bound text and image refresh.
 */
using Gardanor.Model;
using Gardanor.Views;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Gardanor.Services;

namespace Gardanor.ViewModels
{
    public class CustomMessageBoxViewModel : INotifyPropertyChanged
    {
        private string _message = "";
        /// <summary>
        /// Starts as a single space, so the constructor's append yields a title with one leading
        /// space.
        /// </summary>
        private string _title = " ";
        private CustomMessageBoxView _view;
        private AwsS3Service _awsS3Service;
        private BitmapImage _messageTypeImage;


        #region Properties
        public CustomMessageBoxView View
        {
            get
            {
                if (_view == null)
                {
                    _view = new CustomMessageBoxView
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
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public BitmapImage MessageTypeImage
        {
            get { return _messageTypeImage; }
            set
            {
                _messageTypeImage = value;
                OnPropertyChanged("MessageTypeImage");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates no S3 service, so SelectMessageTypeImage needs an instance built by the other
        /// constructor for any named message type.
        /// </summary>
        public CustomMessageBoxViewModel()
        {
        }

        public CustomMessageBoxViewModel(string message, string title, CustomMessageBoxMessageTypesEnum messageType)
        {
            // Created first because SelectMessageTypeImage, called below, reads it.
            _awsS3Service = new AwsS3Service();
            Message = message;
            // Appends rather than assigns: with title "Error" the result is " Error".
            Title += title;
            MessageTypeImage = SelectMessageTypeImage(messageType);
        }
        #endregion

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Closes whatever window View returns; no result is passed back to the caller.
        /// </summary>
        public void ButtonRun()
        {
            View.Close();
        }
        /// <summary>
        /// Maps each of the five message types to a fixed S3 image key; any other value returns
        /// null, which leaves the box without an icon.
        /// </summary>
        public BitmapImage SelectMessageTypeImage(CustomMessageBoxMessageTypesEnum messageType)
        {
            switch (messageType)
            {
                case CustomMessageBoxMessageTypesEnum.Error:
                    return _awsS3Service.LoadImageFromS3("Images/CustomMessageBox/close.png", 100, 100);
                case CustomMessageBoxMessageTypesEnum.Information:
                    return _awsS3Service.LoadImageFromS3("Images/CustomMessageBox/information.png", 100, 100);
                case CustomMessageBoxMessageTypesEnum.Warning:
                    return _awsS3Service.LoadImageFromS3("Images/CustomMessageBox/warning.png", 100, 100);
                case CustomMessageBoxMessageTypesEnum.Exclamation:
                    return _awsS3Service.LoadImageFromS3("Images/CustomMessageBox/exclamation.png", 100, 100);
                case CustomMessageBoxMessageTypesEnum.Question:
                    return _awsS3Service.LoadImageFromS3("Images/CustomMessageBox/question.png", 100, 100);
                default:
                    return null;
            }
        }
    }
}
