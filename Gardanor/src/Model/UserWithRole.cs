using System.ComponentModel;

namespace Gardanor.Model
{
    /// <summary>
    /// One "email;role" line of the user list. A changed role shows in the Settings list at once.
    /// </summary>
    public class UserWithRole : INotifyPropertyChanged
    {
        private string _role;

        public string Email { get; set; }

        public string Role
        {
            get { return _role; }
            set
            {
                _role = value;
                OnPropertyChanged(nameof(Role));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
