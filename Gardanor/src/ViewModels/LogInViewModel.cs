/*
 * A view model for a Revit add-in's account dialogs that signs users in, registers them through a
 * Firebase-backed AuthenticationStore, sends password-reset requests and logs them out. Four WPF
 * windows (login, register, user info, password reset) are created lazily with this object as
 * DataContext, so they all bind to the same Email, Username and validation-label properties. The
 * constructor opens the user-info dialog if the static Model.Login.LoginState reports a signed-in
 * user, and the login dialog otherwise. Each ShowDialog blocks until its window closes. A regular
 * sign-in is completed only when the email is also found in a user list read through
 * _awsS3Service; the outcome is written to LoginState, and a newer installer version opens an
 * update dialog.
 */
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI;
using Gardanor.Commands;
using Gardanor.Model;
using Gardanor.Services;
using Gardanor.Views;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Firebase.Auth;
using Gardanor.Shared.Stores;
using System.Text.RegularExpressions;
using Gardanor.Shared.Models;

namespace Gardanor.ViewModels
{
    public class LogInViewModel : BaseViewModel
    {
        /// <summary>
        /// Passed in by the caller and used only to build _authenticationStore, which performs
        /// every sign-in, registration, reset and logout in this class.
        /// </summary>
        private readonly FirebaseAuthProvider _firebaseAuthProvider;
        private AuthenticationStore _authenticationStore;
        private Views.Login _loginView;
        private Register _registerView;
        private UserInfo _userInfoView;
        private PasswordReset _resetPasswordView;
        private string _email;
        private string _username;
        private string _password;
        /// <summary>
        /// These are backing fields for bound button and label visibility. The default Visibility
        /// value is Visible, so Initialize sets each validation label to Hidden explicitly, and the
        /// constructor sets the two button fields.
        /// </summary>
        private Visibility _isLogInButtonVisible;
        private Visibility _isLogOutButtonVisible;
        private string _newPassword;
        private string _confirmPassword;
        private Visibility _isPasswordLabelVisible;
        private Visibility _isEmailLabelVisible;
        private Visibility _passwordLessThan6CharactersLabelVisible;
        private Visibility _emailFormatVisible;
        private Visibility _emptyEmailVisible;
        private Visibility _emptyPasswordVisible;
        private Visibility _emptyEmailPasswordResetVisible;
        private string _passwordResetEmail;

        private BitmapImage _imagePath;
        /// <summary>
        /// The window is created on first read with DataContext set to this, so its bindings
        /// resolve to this view model. Later reads return the same window until the setter replaces
        /// it.
        /// </summary>
        public Views.Login LoginView
        {
            get
            {
                if (_loginView == null)
                {
                    _loginView = new Views.Login()
                    {
                        DataContext = this
                    };
                }
                return _loginView;
            }
            set
            {
                _loginView = value;
                OnPropertyChanged(nameof(LoginView));
            }
        }

        /// <summary>
        /// This window is created lazily, like LoginView. OnButtonRegister reads its two
        /// PasswordBoxes directly rather than through bindings.
        /// </summary>
        public Register RegisterView
        {
            get
            {
                if (_registerView == null)
                {
                    _registerView = new Register()
                    {
                        DataContext = this
                    };
                }
                return _registerView;
            }
            set
            {
                _registerView = value;
                OnPropertyChanged(nameof(RegisterView));
            }
        }

        /// <summary>
        /// The constructor shows this window when LoginState reports a signed-in user, and
        /// OnButtonLogOut closes it.
        /// </summary>
        public UserInfo UserInfoView
        {
            get
            {
                if (_userInfoView == null)
                {
                    _userInfoView = new UserInfo()
                    {
                        DataContext = this
                    };
                }
                return _userInfoView;
            }
            set
            {
                _userInfoView = value;
                OnPropertyChanged(nameof(UserInfoView));
            }
        }

        /// <summary>
        /// OnForgotPassword replaces this window through the setter with a new one each time. The
        /// lazy branch here therefore only runs if the property is read before that happens.
        /// </summary>
        public PasswordReset ResetPasswordView
        {
            get
            {
                if (_resetPasswordView == null)
                {
                    _resetPasswordView = new PasswordReset()
                    {
                        DataContext = this
                    };
                }
                return _resetPasswordView;
            }
            set
            {
                _resetPasswordView = value;
                OnPropertyChanged(nameof(ResetPasswordView));
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                _username = value;
                OnPropertyChanged(nameof(Username));
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public Visibility IsLogInButtonVisible
        {
            get
            {
                return _isLogInButtonVisible;
            }
            set
            {
                _isLogInButtonVisible = value;
                OnPropertyChanged(nameof(IsLogInButtonVisible));
            }
        }

        public Visibility IsLogOutButtonVisible
        {
            get
            {
                return _isLogOutButtonVisible;
            }
            set
            {
                _isLogOutButtonVisible = value;
                OnPropertyChanged(nameof(IsLogOutButtonVisible));
            }
        }

        /// <summary>
        /// Both password setters call CheckPasswordMatch, so the mismatch label updates as soon as
        /// the second of the two values arrives.
        /// </summary>
        public string NewPassword
        {
            get
            {
                return _newPassword;
            }
            set
            {
                _newPassword = value;
                OnPropertyChanged(nameof(NewPassword));
                CheckPasswordMatch(value);
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }
            set
            {
                _confirmPassword = value;
                OnPropertyChanged(nameof(ConfirmPassword));
                CheckPasswordMatch(value);
            }
        }

        public Visibility IsPasswordLabelVisible
        {
            get
            {
                return _isPasswordLabelVisible;
            }
            set
            {
                _isPasswordLabelVisible = value;
                OnPropertyChanged(nameof(IsPasswordLabelVisible));
            }
        }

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

        /// <summary>
        /// IsFormValid shows this label when the new password has fewer than six characters.
        /// </summary>
        public Visibility PasswordLessThan6CharactersLabelVisible
        {
            get
            {
                return _passwordLessThan6CharactersLabelVisible;
            }
            set
            {
                _passwordLessThan6CharactersLabelVisible = value;
                OnPropertyChanged(nameof(PasswordLessThan6CharactersLabelVisible));
            }
        }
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

        public Visibility EmptyPasswordVisible
        {
            get
            {
                return _emptyPasswordVisible;
            }
            set
            {
                _emptyPasswordVisible = value;
                OnPropertyChanged(nameof(EmptyPasswordVisible));
            }
        }
        public Visibility EmptyEmailPasswordResetVisible
        {
            get
            {
                return _emptyEmailPasswordResetVisible;
            }
            set
            {
                _emptyEmailPasswordResetVisible = value;
                OnPropertyChanged(nameof(EmptyEmailPasswordResetVisible));
            }
        }

        public string PasswordResetEmail
        {
            get
            {
                return _passwordResetEmail;
            }
            set
            {
                _passwordResetEmail = value;
                OnPropertyChanged(nameof(PasswordResetEmail));
            }
        }

        /// <summary>
        /// Initialize fills the three image properties with images loaded through _awsS3Service,
        /// passing each a pair of size arguments.
        /// </summary>
        public BitmapImage ImagePath
        {
            get
            {
                return _imagePath;
            }
            set
            {
                _imagePath = value;
                OnPropertyChanged(nameof(ImagePath));
            }
        }

        private BitmapImage _imageBackgroundPath;
        public BitmapImage ImageBackgroundPath
        {
            get
            {
                return _imageBackgroundPath;
            }
            set
            {
                _imageBackgroundPath = value;
                OnPropertyChanged(nameof(ImageBackgroundPath));
            }
        }

        private BitmapImage _imageBackgroundForRegisterPath;
        public BitmapImage ImageBackgroundForRegisterPath
        {
            get
            {
                return _imageBackgroundForRegisterPath;
            }
            set
            {
                _imageBackgroundForRegisterPath = value;
                OnPropertyChanged(nameof(ImageBackgroundForRegisterPath));
            }
        }


        /// <summary>
        /// The views bind to these command properties. Each command created in the constructor has
        /// a CanExecute that always returns true.
        /// </summary>
        public ICommand ButtonGetAccess { get; set; }
        public ICommand ButtonRegister { get; set; }
        public ICommand ForgotPassword { get; set; }
        public ICommand SubmitEmail { get; set; }
        public ICommand SubmitFeedBack { get; set; }
        public RelayCommand<object> ButtonLogOut { get; set; }
        /// <summary>
        /// The email and password are read from configuration settings when the object is built.
        /// OnButtonRun compares both to the typed values using plain string equality.
        /// </summary>
        private readonly ServiceCredentials dibsCredentials = new ServiceCredentials
        {
            Email = ConfigurationHelperService.GetSetting("EVRAVEX_EMAIL"),
            Password = ConfigurationHelperService.GetSetting("EVRAVEX_PASSWORD")
        };
        /// <summary>
        /// This is a second built-in pair, checked the same way. A match with either pair leads to
        /// OnSuperAdminLoggedIn instead of OnLoggedIn.
        /// </summary>
        private readonly ServiceCredentials gardanorCredentials = new ServiceCredentials
        {
            Email = ConfigurationHelperService.GetSetting("GARDANOR_EMAIL"),
            Password = ConfigurationHelperService.GetSetting("GARDANOR_PASSWORD")
        };
        /// <summary>
        /// The commands are wired before any dialog opens, because the window binds to them when
        /// shown. Since ShowDialog blocks, the constructor does not return until the chosen dialog
        /// closes.
        /// </summary>
        public LogInViewModel(UIApplication uiApp, FirebaseAuthProvider firebaseAuthProvider) : base(uiApp)
        {
            _firebaseAuthProvider = firebaseAuthProvider;
            _authenticationStore = new AuthenticationStore(_firebaseAuthProvider);

            ButtonGetAccess = new RelayCommand<object>(p => true, p => OnGetAccess());
            ButtonLogOut = new RelayCommand<object>(p => true, p => OnButtonLogOut());
            ForgotPassword = new RelayCommand<object>(p => true, p => OnForgotPassword());
            SubmitEmail = new RelayCommand<object>(p => true, p => OnSubmitEmail());
            ButtonRegister = new RelayCommand<object>(p => true, p => OnButtonRegister());


            // This reads the static LoginState, so a sign-in made through an earlier instance
            // carries over. This instance then opens straight to the user-info dialog with the
            // stored email and name.
            if (Model.Login.LoginState.IsLoggedIn)
            {
                IsLogInButtonVisible = Visibility.Hidden;
                IsLogOutButtonVisible = Visibility.Visible;
                Email = Model.Login.LoginState.Email;
                Username = Model.Login.LoginState.Username;
                UserInfoView.ShowDialog();
            }
            else
            {
                IsLogInButtonVisible = Visibility.Visible;
                IsLogOutButtonVisible = Visibility.Hidden;
                LoginView.ShowDialog();               
            }           
        }

        /// <summary>
        /// This hides every validation label, since they would otherwise show with the default
        /// Visible value. It then loads the three images; the two background properties use the
        /// same object key with different size arguments.
        /// </summary>
        protected override void Initialize()
        {
            IsPasswordLabelVisible = Visibility.Hidden;
            PasswordLessThan6CharactersLabelVisible = Visibility.Hidden;
            IsEmailLabelVisible = Visibility.Hidden;
            EmailFormatVisible = Visibility.Hidden;
            EmptyEmailVisible = Visibility.Hidden;
            EmptyPasswordVisible = Visibility.Hidden;
            EmptyEmailPasswordResetVisible = Visibility.Hidden;

            ImagePath = _awsS3Service.LoadImageFromS3("Images/user-info.png", 70, 70);
            ImageBackgroundPath = _awsS3Service.LoadImageFromS3("Images/Gardanor_background.png", 325, 445);
            ImageBackgroundForRegisterPath = _awsS3Service.LoadImageFromS3("Images/Gardanor_background.png", 490, 490);

        }

        /// <summary>
        /// Input is validated in a fixed order, stopping at the first failure: empty email, email
        /// format, then empty password. Each failing branch shows one label and hides the others it
        /// manages. Example: "user@site" fails the format check, because the pattern needs a dot
        /// and at least two letters after the @ part.
        /// </summary>
        protected override async void OnButtonRun()
        {
            if (string.IsNullOrEmpty(Email))
            {
                EmptyEmailVisible = Visibility.Visible;
                EmptyPasswordVisible = Visibility.Hidden;
                EmailFormatVisible = Visibility.Hidden;
                return;
            }

            if (!IsValidEmail(Email))
            {
                EmptyEmailVisible = Visibility.Hidden;
                EmptyPasswordVisible = Visibility.Hidden;
                EmailFormatVisible = Visibility.Visible;
                return;
            }

            EmptyEmailVisible = Visibility.Hidden;
            EmptyPasswordVisible = Visibility.Hidden;
            EmailFormatVisible = Visibility.Hidden;


            // The password comes straight from the PasswordBox on the login view, because WPF's
            // PasswordBox.Password is not a dependency property and cannot be bound.
            Password = LoginView.Password.Password;
            if (string.IsNullOrEmpty(Password))
            {
                EmptyPasswordVisible = Visibility.Visible;
                return;
            }

            EmptyPasswordVisible = Visibility.Hidden;

            // Exceptions thrown by Login or by the follow-up steps are shown in a message box. A
            // false result from Login simply ends this method with no message from here.
            try
            {
                // The built-in admin pairs skip the user list, not the sign-in service.
                if ((Email == dibsCredentials.Email && Password == dibsCredentials.Password) ||
                    (Email == gardanorCredentials.Email && Password == gardanorCredentials.Password))
                {
                    if (await _authenticationStore.Login(Email, Password)) await OnSuperAdminLoggedIn(Email);
                }
                else if (await _authenticationStore.Login(Email, Password)) await OnLoggedIn();
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("Error: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
            }
        }

        private bool IsValidEmail(string email)
        {
            if (email == null)
                return false;

            string pattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";
            return Regex.IsMatch(email, pattern);
        }

        /// <summary>
        /// These are public entry points that run the same code as the login and register buttons
        /// without going through the commands.
        /// </summary>
        public void LogInShortCut()
        {
            OnButtonRun();
        }

        public void RegisterShortCut()
        {
            OnButtonRegister();
        }

        /// <summary>
        /// The login window closes first and the register window then opens modally, so only one of
        /// the two dialogs is on screen at a time.
        /// </summary>
        private void OnGetAccess()
        {
            LoginView.Close();
            RegisterView.ShowDialog();
        }

        /// <summary>
        /// This runs after the store's Login succeeds for an account that is not a built-in pair.
        /// The email must appear in the S3 user list at this key. If it does not, Logout is called
        /// on the store and the user sees a failure message, so a valid Firebase account alone is
        /// not enough.
        /// </summary>
        private async Task OnLoggedIn()
        {
            string key = "GardanorUsersList/GardanorUsersList.txt";

            bool isExist = await _awsS3Service.CheckIfEmailExistsInS3Async(key, _authenticationStore.CurrentUser.Email);
            if (!isExist)
            {
                _authenticationStore.Logout();
                CustomMessageBox.Show("Log in not successful.", "Error", CustomMessageBoxMessageTypesEnum.Error);
                return;
            }

            // The email is taken from the signed-in user rather than the typed text, and Username
            // from its display name. Both are copied into the static LoginState so later
            // view-model instances see the session.
            Email = _authenticationStore.CurrentUser.Email;
            Username = _authenticationStore.CurrentUser.DisplayName;

            IsLogInButtonVisible = Visibility.Hidden;
            IsLogOutButtonVisible = Visibility.Visible;

            Model.Login.LoginState.Username = Username;
            Model.Login.LoginState.Email = Email;
            Model.Login.LoginState.IsLoggedIn = true;

            // Any role other than exactly "Admin" leaves IsAdmin false, including "Standard User",
            // an unknown string or null.
            string role = await _awsS3Service.GetUserRoleFromS3Async(key, Email);

            if (role == "Standard User")
                Model.Login.LoginState.IsAdmin = false;
            else if (role == "Admin")
                Model.Login.LoginState.IsAdmin = true;
            else
                Model.Login.LoginState.IsAdmin = false;

            // The login window closes before the version check, so an update dialog, if one is
            // shown, appears on its own.
            LoginView.Close();

            // The update dialog opens only for a non-null version that compares higher than
            // LoginState.Version. Example: "2.1" against "2.0.5" is greater at the second part (1
            // > 0).
            string latestVersion = _awsS3Service.GetInstalerMetadata("Instaler/");
            if (latestVersion != null && IsFirstVersionGreater(latestVersion, Model.Login.LoginState.Version))
            {
                UpdateInfoViewModel updateInfo = new UpdateInfoViewModel(UiApp, latestVersion);
                updateInfo.View.ShowDialog();
            }
        }

        /// <summary>
        /// This is the path for the built-in pairs. It has no user-list check or role lookup, the
        /// email doubles as the username, and IsAdmin is always set to true. The version check that
        /// follows matches the one in OnLoggedIn.
        /// </summary>
        private async Task OnSuperAdminLoggedIn(string email)
        {
            Email = email;
            Username = email;

            IsLogInButtonVisible = Visibility.Hidden;
            IsLogOutButtonVisible = Visibility.Visible;

            Model.Login.LoginState.Username = Username;
            Model.Login.LoginState.Email = Email;
            Model.Login.LoginState.IsLoggedIn = true;
            Model.Login.LoginState.IsAdmin = true;
            LoginView.Close();

            string latestVersion = _awsS3Service.GetInstalerMetadata("Instaler/");
            if (latestVersion != null && IsFirstVersionGreater(latestVersion, Model.Login.LoginState.Version))
            {
                UpdateInfoViewModel updateInfo = new UpdateInfoViewModel(UiApp, latestVersion);
                updateInfo.View.ShowDialog();
            }
        }

        /// <summary>
        /// This compares dot-separated numeric parts from left to right, padding the shorter
        /// version with zeros, and returns true at the first part that is larger. Example: "1.2.10"
        /// against "1.2.9" gives true at the third part, since 10 &gt; 9 is compared as numbers
        /// rather than text; "1.2" against "1.2.0" compares equal and gives false. A non-numeric
        /// part makes int.Parse throw a FormatException.
        /// </summary>
        public static bool IsFirstVersionGreater(string version1, string version2)
        {
            int[] firstParts = version1.Split('.').Select(int.Parse).ToArray();
            int[] secondParts = version2.Split('.').Select(int.Parse).ToArray();

            int length = Math.Max(firstParts.Length, secondParts.Length);
            for (int i = 0; i < length; i++)
            {
                int first = i < firstParts.Length ? firstParts[i] : 0;
                int second = i < secondParts.Length ? secondParts[i] : 0;

                if (first > second)
                    return true;
                if (first < second)
                    return false;
            }

            return false;
        }

        /// <summary>
        /// A new window is built each time because a closed WPF Window cannot be shown again.
        /// Assigning it through the setter also raises the change notification.
        /// </summary>
        private void OnForgotPassword()
        {
            ResetPasswordView = new PasswordReset()
            {
                DataContext = this
            };

            ResetPasswordView.ShowDialog();
        }

        /// <summary>
        /// An empty address shows the label and stops before any request is made. Otherwise the
        /// finally block clears the address and closes the window whether ResetPassword completes
        /// or throws. The catch keeps any exception from leaving this method, so the user sees the
        /// same result either way.
        /// </summary>
        private async Task OnSubmitEmail()
        {
            if (string.IsNullOrEmpty(PasswordResetEmail))
            {
                EmptyEmailPasswordResetVisible = Visibility.Visible;
                return;
            }

            EmptyEmailPasswordResetVisible = Visibility.Hidden;

            try
            {
                await _authenticationStore.ResetPassword(PasswordResetEmail);
            }
            catch (Exception)
            {
            }
            finally
            {
                PasswordResetEmail = string.Empty;
                ResetPasswordView.Close();
            }
        }

        /// <summary>
        /// This ends the store session and clears the signed-in flag in LoginState, so the next
        /// construction opens the login dialog instead of the user-info dialog.
        /// </summary>
        private void OnButtonLogOut()
        {
            _authenticationStore.Logout();
            Model.Login.LoginState.IsLoggedIn = false;
            IsLogInButtonVisible = Visibility.Visible;
            IsLogOutButtonVisible = Visibility.Hidden;
            UserInfoView.Close();
        }

        /// <summary>
        /// Both PasswordBoxes on the register view are copied into NewPassword and ConfirmPassword,
        /// whose setters run CheckPasswordMatch. The whole form is then validated before Register
        /// is called. The window closes only after OnRegistered finishes; a false result keeps it
        /// open and shows an error message.
        /// </summary>
        private async void OnButtonRegister()
        {
            NewPassword = RegisterView.NewPassword.Password;
            ConfirmPassword = RegisterView.ConfirmPassword.Password;

            if (!IsFormValid())
                return;

            try
            {
                if (await _authenticationStore.Register(Email, NewPassword, Username))
                {
                    await OnRegistered(Email, Username);
                    RegisterView.Close();
                }
                else
                {
                    CustomMessageBox.Show("You are not registered.", "Error", CustomMessageBoxMessageTypesEnum.Error);
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("Error: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
            }
        }

        /// <summary>
        /// This marks the session as signed in and appends the email to the S3 user list with the
        /// role "Standard User". The list is stored under the same key that OnLoggedIn checks on
        /// later sign-ins.
        /// </summary>
        private async Task OnRegistered(string email, string username)
        {
            Model.Login.LoginState.IsLoggedIn = true;
            Email = email;
            Username = username;
            IsLogInButtonVisible = Visibility.Hidden;
            IsLogOutButtonVisible = Visibility.Visible;
            Model.Login.LoginState.Username = Username;
            Model.Login.LoginState.Email = Email;
            
            string key = "GardanorUsersList/GardanorUsersList.txt";
            await _awsS3Service.AppendUserToS3FileAsync(key, Email, "Standard User");
            Model.Login.LoginState.IsAdmin = false;
        }

        /// <summary>
        /// This acts only when both fields are non-empty; while either is empty, the mismatch label
        /// keeps its last state. Example: "secret1" against "secret" shows the label, and matching
        /// values hide it.
        /// </summary>
        private void CheckPasswordMatch(string password)
        {
            if (!string.IsNullOrEmpty(NewPassword) && !string.IsNullOrEmpty(ConfirmPassword))
            {
                if (NewPassword != ConfirmPassword)
                {
                    IsPasswordLabelVisible = Visibility.Visible;
                }
                else
                {
                    IsPasswordLabelVisible = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Fields are checked in order, stopping at the first failure: username, email present,
        /// email format, passwords equal, then a length of at least six. An empty username returns
        /// false without changing any label. Example: matching passwords "abc12" fail only at the
        /// length step, since 5 &lt; 6.
        /// </summary>
        private bool IsFormValid()
        {
            if (string.IsNullOrEmpty(Username))
            {
                return false;
            }

            if (string.IsNullOrEmpty(Email))
            {
                IsEmailLabelVisible = Visibility.Visible;
                IsPasswordLabelVisible = Visibility.Hidden;
                PasswordLessThan6CharactersLabelVisible = Visibility.Hidden;
                return false;
            }
            IsEmailLabelVisible = Visibility.Hidden;

            if (!IsValidEmail(Email))
            {
                EmailFormatVisible = Visibility.Visible;
                return false;
            }
            EmailFormatVisible = Visibility.Hidden;

            // Equality is checked before length, so mismatched short passwords show the mismatch
            // label rather than the length label.
            if (NewPassword != ConfirmPassword)
            {
                IsPasswordLabelVisible = Visibility.Visible;
                PasswordLessThan6CharactersLabelVisible = Visibility.Hidden;
                IsEmailLabelVisible = Visibility.Hidden;

                return false;
            }
            IsPasswordLabelVisible = Visibility.Hidden;

            if (NewPassword.Length < 6)
            {
                PasswordLessThan6CharactersLabelVisible = Visibility.Visible;
                IsPasswordLabelVisible = Visibility.Hidden;
                IsEmailLabelVisible = Visibility.Hidden;
                return false;
            }
            PasswordLessThan6CharactersLabelVisible = Visibility.Hidden;

            return true; 
        }
    }
}
