/*
 * Backs a yes/no dialog. The View getter creates a ConfirmationWindow bound to this model on first
 * use. The Yes and No commands set its DialogResult to true or false and close it, so the caller
 * reads the answer from the dialog's result. Message and Title go through their setters so the
 * bound text updates.
 */
using Gardanor.Commands;
using Gardanor.Views;
using System.ComponentModel;

namespace Gardanor.ViewModels
{
    public class ConfirmationWindowViewModel : INotifyPropertyChanged
    {
        private string _message = "";
        private string _title = " ";
        private ConfirmationWindow _view;

        public ConfirmationWindow View
        {
            get
            {
                if (_view == null)
                {
                    // Created once and cached, so every later read of View returns the same
                    // window.
                    _view = new ConfirmationWindow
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

        public event PropertyChangedEventHandler PropertyChanged;
        public RelayCommand<object> ButtonYes { get; set; }
        public RelayCommand<object> ButtonNo { get; set; }

        /// <summary>
        /// Leaves ButtonYes and ButtonNo null; only the two-argument constructor wires the
        /// commands.
        /// </summary>
        public ConfirmationWindowViewModel()
        {
        }

        public ConfirmationWindowViewModel(string message, string title)
        {
            ButtonYes = new RelayCommand<object>(p => true, p => OnButtonYes());
            ButtonNo = new RelayCommand<object>(p => true, p => OnButtonNo());
            Message = message;
            Title = title;
        }

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }

        public void OnButtonYes()
        {
            // In WPF, DialogResult can be set only on a window opened with ShowDialog; otherwise
            // this throws.
            this.View.DialogResult = true;
            this.View.Close();
        }

        public void OnButtonNo()
        {
            this.View.DialogResult = false;
            this.View.Close();
        }
    }
}
