/*
 * Edits the list of user emails and roles that is kept as one text file under the user-list key in
 * the _awsS3Service store. Initialize downloads the file and parses its email;role lines into
 * UsersList, which the settings window shows. The add, change-role and remove commands open
 * dialogs that share this instance as DataContext and edit that collection. Additions and role
 * changes stay in memory until the save command writes the whole list back, while a removal writes
 * it back at once. Roles are limited to the two entries of AvailableRoles.
 */
using Autodesk.Revit.UI;
using Gardanor.Commands;
using Gardanor.Model;
using Gardanor.Services;
using Gardanor.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;


namespace Gardanor.ViewModels
{
    public class SettingsViewModel : BaseViewModel

    {
        private Settings _view;

        public Settings View
        {
            get
            {
                if (_view == null)
                {
                    _view = new Settings
                    {
                        DataContext = this
                    };
                }
                return _view;
            }
            set
            {
                _view = value;
                OnPropertyChanged(nameof(View));
            }
        }

        private ChangeRole _changeRoleView;

        public ChangeRole ChangeRoleView
        {
            get
            {
                if (_changeRoleView == null)
                {
                    _changeRoleView = new ChangeRole
                    {
                        DataContext = this
                    };
                }
                return _changeRoleView;
            }
            set
            {
                _changeRoleView = value;
                OnPropertyChanged(nameof(ChangeRoleView));
            }
        }

        private AddUser _addUserView;

        public AddUser AddUserView
        {
            get
            {
                if (_addUserView == null)
                {
                    _addUserView = new AddUser
                    {
                        DataContext = this
                    };
                }
                return _addUserView;
            }
            set
            {
                _addUserView = value;
                OnPropertyChanged(nameof(AddUserView));
            }
        }

        /// <summary>
        /// Replaced wholesale by LoadUsersFromAws rather than cleared; the setter's change
        /// notification lets the window rebind to the new collection.
        /// </summary>
        private ObservableCollection<UserWithRole> _usersList;

        public ObservableCollection<UserWithRole> UsersList
        {
            get { return _usersList; }
            set
            {
                _usersList = value;
                OnPropertyChanged(nameof(UsersList));
            }
        }

        private string _newUserEmail;

        public string NewUserEmail
        {
            get { return _newUserEmail; }
            set
            {
                _newUserEmail = value;
                OnPropertyChanged(nameof(NewUserEmail));
            }
        }

        private string _newUserRole;

        public string NewUserRole
        {
            get { return _newUserRole; }
            set
            {
                _newUserRole = value;
                OnPropertyChanged(nameof(NewUserRole));
            }
        }

        private ObservableCollection<string> _availableRoles;

        public ObservableCollection<string> AvailableRoles
        {
            get { return _availableRoles; }
            set
            {
                _availableRoles = value;
                OnPropertyChanged(nameof(AvailableRoles));
            }
        }

        /// <summary>
        /// Setting it also updates IsUserSelected, so a null selection, as after removing the last
        /// user, reports no selection.
        /// </summary>
        private UserWithRole _selectedUser;

        public UserWithRole SelectedUser
        {
            get { return _selectedUser; }
            set
            {
                _selectedUser = value;
                OnPropertyChanged(nameof(SelectedUser));
                IsUserSelected = value != null;
            }
        }

        /// <summary>
        /// Holds a copy for the change-role dialog; edits to SelectedUserRole reach the row only
        /// when OnSaveUserRoleChange assigns it.
        /// </summary>
        private string _selectedUserEmail;

        public string SelectedUserEmail
        {
            get { return _selectedUserEmail; }
            set
            {
                _selectedUserEmail = value;
                OnPropertyChanged(nameof(SelectedUserEmail));
            }
        }

        private string _selectedUserRole;

        public string SelectedUserRole
        {
            get { return _selectedUserRole; }
            set
            {
                _selectedUserRole = value;
                OnPropertyChanged(nameof(SelectedUserRole));
            }
        }

        private bool _isUserSelected;

        public bool IsUserSelected
        {
            get { return _isUserSelected; }
            set
            {
                _isUserSelected = value;
                OnPropertyChanged(nameof(IsUserSelected));
            }
        }

        private Visibility _isEmailLabelVisible;

        public Visibility IsEmailLabelVisible
        {
            get
            {
                return _isEmailLabelVisible;
            }
            set
            {
                _isEmailLabelVisible = value;
                OnPropertyChanged(nameof(IsEmailLabelVisible));
            }
        }

        private Visibility _emailFormatVisible;
        public Visibility EmailFormatVisible
        {
            get
            {
                return _emailFormatVisible;
            }
            set
            {
                _emailFormatVisible = value;
                OnPropertyChanged(nameof(EmailFormatVisible));
            }
        }

        private Visibility _emptyEmailVisible;
        public Visibility EmptyEmailVisible
        {
            get
            {
                return _emptyEmailVisible;
            }
            set
            {
                _emptyEmailVisible = value;
                OnPropertyChanged(nameof(EmptyEmailVisible));
            }
        }

        public ICommand ChangeUserRole { get; set; }
        public ICommand AddNewUser { get; set; }
        public ICommand SaveNewUser { get; set; }
        public ICommand RemoveUser { get; set; }
        public ICommand SaveNewUserRole { get; set; }
        public ICommand SaveUserList { get; set; }

        /// <summary>
        /// The two role names here are the only values that IsFormValid and OnSaveUserRoleChange
        /// accept. The settings window is opened with Show, not ShowDialog, so the constructor
        /// returns while it stays open.
        /// </summary>
        public SettingsViewModel(UIApplication uiApp) : base(uiApp)
        {
            AvailableRoles = new ObservableCollection<string> { "Standard User", "Admin" };

            ChangeUserRole = new RelayCommand<object>(p => true, p => OnChangeRole());
            AddNewUser = new RelayCommand<object>(p => true, p => OnAddNewUser());
            SaveNewUser = new RelayCommand<object>(p => true, p => OnSaveNewUser());
            RemoveUser = new RelayCommand<object>(p => true, p => OnRemoveUser());
            SaveNewUserRole = new RelayCommand<object>(p => true, p => OnSaveUserRoleChange());
            SaveUserList = new RelayCommand<object>(p => true, p => OnSaveUserList());
            IsUserSelected = false;
            IsEmailLabelVisible = Visibility.Hidden;
            EmailFormatVisible = Visibility.Hidden;
            EmptyEmailVisible = Visibility.Hidden;
            View.Show();
        }

        /// <summary>
        /// The list starts empty; LoadUsersFromAws then replaces it with a collection filled from
        /// the file, or with an empty one if the download fails.
        /// </summary>
        protected override void Initialize()
        {
            UsersList = new ObservableCollection<UserWithRole>();
            LoadUsersFromAws();
        }

        /// <summary>
        /// The window closes whether the save succeeds or fails. A failure has already shown its
        /// own message from SaveUsersListToFile, and a null list skips the save.
        /// </summary>
        private async void OnSaveUserList()
        {
            if (UsersList != null)
            {
                if (await SaveUsersListToFile())
                    CustomMessageBox.Show("The user has been successfully saved.", "Information", CustomMessageBoxMessageTypesEnum.Information);
            }
            View.Close();
        }

        /// <summary>
        /// Does nothing without a selection. A new dialog is built each time because a closed WPF
        /// Window cannot be shown again; it is opened modeless with Show.
        /// </summary>
        private void OnChangeRole()
        {
            if (SelectedUser == null)
                return;

            SelectedUserEmail = SelectedUser.Email;
            SelectedUserRole = SelectedUser.Role;
            ChangeRoleView = new ChangeRole
            {
                DataContext = this
            };
            ChangeRoleView.Show();
        }

        /// <summary>
        /// Both fields are cleared before a new modal add dialog opens, so the previous entry does
        /// not carry over.
        /// </summary>
        private void OnAddNewUser()
        {
            NewUserEmail = string.Empty;
            NewUserRole = string.Empty;

            AddUserView = new AddUser
            {
                DataContext = this
            };
            AddUserView.ShowDialog();

        }

        private void OnSaveNewUser()
        {
            // Trimming first means a pasted address with surrounding spaces passes the format
            // check and is stored without them.
            NewUserEmail = NewUserEmail?.Trim();
            if (!IsFormValid())
                return;

            if (UsersList.Any(user => string.Equals(user.Email, NewUserEmail, StringComparison.OrdinalIgnoreCase)))
            {
                CustomMessageBox.Show($"Email {NewUserEmail} already exists.", "Error", CustomMessageBoxMessageTypesEnum.Error);
            }
            else
            {
                UsersList.Add(new UserWithRole { Email = NewUserEmail, Role = NewUserRole });
                AddUserView.Close();
                NewUserEmail = string.Empty;
                NewUserRole = string.Empty;
            }
        }

        private void OnSaveUserRoleChange()
        {
            if (SelectedUser == null)
                return;

            // The role is checked against AvailableRoles before it is written to the row; on an
            // invalid choice the dialog stays open.
            if (string.IsNullOrEmpty(SelectedUserRole) || !AvailableRoles.Contains(SelectedUserRole))
            {
                CustomMessageBox.Show("Plase select either 'Standard User' or 'Admin'.", "Error", CustomMessageBoxMessageTypesEnum.Error);
            }
            else
            {
                SelectedUser.Role = SelectedUserRole;
                ChangeRoleView.Close();
            }
        }

        /// <summary>
        /// Runs only when the selected row is still in the list and the user confirms;
        /// GetValueOrDefault treats a confirmation with no result as no.
        /// </summary>
        private void OnRemoveUser()
        {
            if (SelectedUser != null && UsersList.Contains(SelectedUser))
            {
                if (!CustomMessageBox.Confirmation($"Do you want to delete user {SelectedUser.Email} with role {SelectedUser.Role}?", "Confirmation").GetValueOrDefault())
                    return;

                UsersList.Remove(SelectedUser);

                // Selects the first remaining user, or null when the list is now empty, which
                // clears IsUserSelected.
                SelectedUser = UsersList.FirstOrDefault();

                // The shortened list is written back at once, so a removal persists even if the
                // save command is never used.
                SaveUsersListToFile();
            }
        }

        /// <summary>
        /// Checks run in the order email empty, email format, role empty, role not in
        /// AvailableRoles. Email problems toggle labels in the dialog, while role problems show a
        /// message box instead.
        /// </summary>
        private bool IsFormValid()
        {
            if (string.IsNullOrEmpty(NewUserEmail))
            {
                IsEmailLabelVisible = Visibility.Visible;
                EmptyEmailVisible = Visibility.Visible;
                return false;
            }
            else
            {
                IsEmailLabelVisible = Visibility.Hidden;
                if (!IsValidEmail(NewUserEmail))
                {
                    EmptyEmailVisible = Visibility.Hidden;
                    EmailFormatVisible = Visibility.Visible;
                    return false;
                }
                else
                {
                    EmptyEmailVisible = Visibility.Hidden;
                    EmailFormatVisible = Visibility.Hidden;
                    if (string.IsNullOrEmpty(NewUserRole))
                    {
                        CustomMessageBox.Show("Role cannot be empty.", "Error", CustomMessageBoxMessageTypesEnum.Error);
                        return false;
                    }
                    else if (!AvailableRoles.Contains(NewUserRole))
                    {
                        CustomMessageBox.Show("Invalid role. Plase select either 'Standard User' or 'Admin'.", "Error", CustomMessageBoxMessageTypesEnum.Error);
                        return false;
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Uses the same pattern as the login view. It admits no semicolon, so an added email
        /// cannot break the email;role line format used by the save and load methods.
        /// </summary>
        private bool IsValidEmail(string email)
        {
            if (email == null) return false;
            string emailPattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";
            return Regex.IsMatch(email, emailPattern);
        }

        public async Task<bool> SaveUsersListToFile()
        {
            try
            {
                string key = "GardanorUsersList/GardanorUsersList.txt";                                          
                StringBuilder sb = new StringBuilder();
                foreach (var user in UsersList)
                {
                    sb.AppendLine($"{user.Email};{user.Role}");
                }
                await _awsS3Service.UploadTextFileAsync(key, sb.ToString());
                return true;
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("Failed to save users to AWS: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
                return false;
            }
        }

        /// <summary>
        /// UsersList is replaced before the download, so a failed or empty download leaves an empty
        /// list rather than stale rows.
        /// </summary>
        public async Task LoadUsersFromAws()
        {
            try
            {
                string key = "GardanorUsersList/GardanorUsersList.txt";
                UsersList = new ObservableCollection<UserWithRole>();
                string content = await _awsS3Service.DownloadTextFileAsync(key);
                if (!string.IsNullOrEmpty(content))
                {
                    // Splitting on CR and LF separately with empty entries dropped turns each CR
                    // LF pair written by AppendLine into one break, so no blank rows appear.
                    string[] lines = content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var line in lines)
                    {
                        string[] parts = line.Split(';');
                        if (parts.Length == 2)
                        {
                            UsersList.Add(new UserWithRole { Email = parts[0], Role = parts[1] });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("Failed to load users from AWS: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
                UsersList = new ObservableCollection<UserWithRole>();
            }
        }
    }
}
