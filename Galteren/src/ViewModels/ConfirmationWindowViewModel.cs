/*
 * Backs a yes/no confirmation dialog. The two-argument constructor creates both commands and sets
 * the text. The View getter creates the window on first access with this object as its
 * DataContext. Yes and No set DialogResult and close, so a caller shows View modally and reads the
 * result from it.
 */
namespace Galteren.ViewModels;
public class ConfirmationWindowViewModel : System.ComponentModel.INotifyPropertyChanged
{
    private Views.ConfirmationWindow _view;
    private string _message = "";
    private string _title = " ";
    public Views.ConfirmationWindow View
    {
        get
        {
            if (_view == null)
            {
                _view = new Views.ConfirmationWindow() { DataContext = this };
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

    public Commands.RelayCommand<object> ButtonYes { get; set; }

    public Commands.RelayCommand<object> ButtonNo { get; set; }

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// This constructor leaves ButtonYes and ButtonNo null, so no command is bound.
    /// </summary>
    public ConfirmationWindowViewModel()
    {
        
    }
    public ConfirmationWindowViewModel(string message, string title)
    {

        ButtonYes = new Commands.RelayCommand<object>(p => true, p => OnButtonYes());
        ButtonNo = new Commands.RelayCommand<object>(p => true, p => OnButtonNo());
        Message = message;
        Title = title;
    }
    public void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(null, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }

    public void OnButtonYes()
    {
        // WPF accepts DialogResult only on a window opened with ShowDialog and throws
        // InvalidOperationException otherwise, so View must be shown modally.
        View.DialogResult = true;
        View.Close();
    }

    public void OnButtonNo()
    {
        View.DialogResult = false;
        View.Close();
    }
}
