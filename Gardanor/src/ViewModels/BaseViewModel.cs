/*
 * Base for Revit view models: the constructor captures the application, the active UI document and
 * its Document, wires the ButtonRun command to OnButtonRun, enables the run button, creates an S3
 * service and then calls the subclass's Initialize. Subclasses override OnButtonRun with their run
 * action, which both the command and OnButtonRunShortCut reach.
 */
using Autodesk.Revit.UI;
using Gardanor.Commands;
using Gardanor.Services;
using System.ComponentModel;
using Document = Autodesk.Revit.DB.Document;

namespace Gardanor.ViewModels
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        protected readonly UIApplication UiApp;
        protected readonly UIDocument UiDoc;
        protected Document Doc;
        protected AwsS3Service _awsS3Service;

        private bool _isButtonRunEnabled;
        public bool IsButtonRunEnabled
        {
            get { return _isButtonRunEnabled; }
            set
            {
                _isButtonRunEnabled = value;
                OnPropertyChanged("IsButtonRunEnabled");
            }
        }
        public RelayCommand<object> ButtonRun { get; set; }

        public BaseViewModel(UIApplication uiApp)
        {
            UiApp = uiApp;
            UiDoc = UiApp.ActiveUIDocument;
            // Needs an active document; if ActiveUIDocument is null, this line throws.
            Doc = UiDoc.Document;
            ButtonRun = new RelayCommand<object>(p => true, p => OnButtonRun());
            IsButtonRunEnabled = true;
            _awsS3Service = new AwsS3Service();
            // Runs before the derived constructor body, so an override may rely only on the base
            // fields set above.
            Initialize();
        }

        public void OnButtonRunShortCut()
        {
            OnButtonRun();
        }

        protected abstract void Initialize();
        protected virtual void OnButtonRun()
        {
        }


        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler == null) return;
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
