/*
 * Base for Revit-bound view models. The constructor takes the running application, its active UI
 * document and that document's database, creates one S3 service per instance, and wires the run
 * command. It then calls the abstract Initialize hook. Subclasses supply their action by
 * overriding OnButtonRun, which the command and the keyboard shortcut both reach.
 */
namespace Galteren.ViewModels;
public abstract class BaseViewModel : System.ComponentModel.INotifyPropertyChanged
{
    #region Fields

    protected readonly Autodesk.Revit.UI.UIApplication UiApp;
    protected Autodesk.Revit.DB.Document Doc;
    protected Services.AwsS3Service _awsS3Service;
    protected readonly Autodesk.Revit.UI.UIDocument UiDoc;

    #endregion Fields

    #region Properties
    private bool _isButtonRunEnabled;
    public bool IsButtonRunEnabled
    {
        get => _isButtonRunEnabled; set
        {
            _isButtonRunEnabled = value;
            OnPropertyChanged(nameof(IsButtonRunEnabled));
        }
    }
    public Commands.RelayCommand<object> ButtonRun { get; set; }
    #endregion Properties

    #region Constructors
    public BaseViewModel(Autodesk.Revit.UI.UIApplication uiApp)
    {
        UiApp = uiApp;
        Autodesk.Revit.UI.UIDocument uidoc = UiApp.ActiveUIDocument;
        UiDoc = UiApp.ActiveUIDocument;
        // ActiveUIDocument must be non-null here, or reading Document throws and construction
        // fails.
        Doc = uidoc.Document;
        // The can-execute predicate is always true, so the command itself never disables the
        // button.
        ButtonRun = new Commands.RelayCommand<object>(p => true, p => OnButtonRun());
        IsButtonRunEnabled = true;
        _awsS3Service = new Services.AwsS3Service();
        // Initialize runs inside the base constructor, before the derived constructor's body, so a
        // subclass cannot rely on state set there.
        Initialize();
    }
    #endregion Constructors
    protected abstract void Initialize();

    /// <summary>
    /// Public entry for code-behind, since OnButtonRun is protected; UploadFamily's Return key
    /// handler calls it.
    /// </summary>
    public void OnButtonRunShortCut()
    {
        OnButtonRun();
    }

    protected virtual void OnButtonRun()
    {

    }
    #region INotifyPropertyChanged

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }

    #endregion INotifyPropertyChanged
}
