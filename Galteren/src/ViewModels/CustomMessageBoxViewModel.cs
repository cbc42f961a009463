/*
 * Backs a custom message box. The three-argument constructor sets the message, appends the given
 * title to a default of a single space, and fetches an icon from S3 chosen by the message type.
 * The View getter creates the window on first access, bound to this object. ButtonRun closes it.
 */
namespace Galteren.ViewModels;
internal class CustomMessageBoxViewModel: System.ComponentModel.INotifyPropertyChanged
{
    
    private string _message = ""; 
    /// <summary>
    /// Assigned only in the three-argument constructor, so after the parameterless one
    /// SelectMessageTypeImage throws NullReferenceException.
    /// </summary>
    private Services.AwsS3Service _awsS3Service;
    private string _title = " ";
    private Views.CustomMessageBoxView _view;
    private System.Windows.Media.Imaging.BitmapImage _messageTypeImage;

    public Views.CustomMessageBoxView View
    {
        get
        {
            if (_view == null)
            {
                _view = new Views.CustomMessageBoxView() { DataContext = this };
            }
            return _view;
        }
        set
        {
            _view = value;
            OnPropertyChanged(nameof(View));
        }
    }

    public string Message
    {
        get => _message;
        set
        {
            _message = value;
            OnPropertyChanged(nameof(Message));
        }
    }

    public string Title
    {
        get => _title;
        set
        {
            _title = value;
            OnPropertyChanged(nameof(Title));
        }
    }

    public System.Windows.Media.Imaging.BitmapImage MessageTypeImage
    {
        get => _messageTypeImage;
        set
        {
            _messageTypeImage = value;
            OnPropertyChanged(nameof(MessageTypeImage));
        }
    }

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
    public CustomMessageBoxViewModel()
    {
        
    }
    public CustomMessageBoxViewModel(string message, string title, Model.CustomMessageBoxMessageTypesEnum messageType)
    {
        _awsS3Service = new Services.AwsS3Service();
        Message = message;
        // Appends rather than assigns: the default " " plus "Error" gives " Error".
        Title += title;
        // The icon is fetched from S3 while the constructor runs, so each new message box makes
        // one S3 request before it can be shown.
        MessageTypeImage = SelectMessageTypeImage(messageType);
    }
    public void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(null, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// A plain method rather than a command, so it must be called directly.
    /// </summary>
    public void ButtonRun()
    {
        View.Close();
    }

    /// <summary>
    /// Maps each of the five enum values to a fixed S3 key and asks for a 100 by 100 image. Any
    /// other value returns null, which leaves the box without an icon.
    /// </summary>
    public System.Windows.Media.Imaging.BitmapImage SelectMessageTypeImage(Model.CustomMessageBoxMessageTypesEnum messageType)
    {
        switch (messageType)
        {
            case Model.CustomMessageBoxMessageTypesEnum.Error:
                return _awsS3Service.LoadImageFromS3("Images/CustomMessageBox/close.png", 100, 100);
            case Model.CustomMessageBoxMessageTypesEnum.Information:
                return _awsS3Service.LoadImageFromS3("Images/CustomMessageBox/information.png", 100, 100);
            case Model.CustomMessageBoxMessageTypesEnum.Warning:
                return _awsS3Service.LoadImageFromS3("Images/CustomMessageBox/warning.png", 100, 100);
            case Model.CustomMessageBoxMessageTypesEnum.Exclamation:
                return _awsS3Service.LoadImageFromS3("Images/CustomMessageBox/exclamation.png", 100, 100);
            case Model.CustomMessageBoxMessageTypesEnum.Question:
                return _awsS3Service.LoadImageFromS3("Images/CustomMessageBox/question.png", 100, 100);
            default:
                return null;
        }
    }
}
