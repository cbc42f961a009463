/*
 * Runs sign-in, registration, password reset and sign-out, with one instance acting as DataContext
 * for its login, register, user-info and reset windows. The constructor wires the commands and
 * then opens a window modally: the user-info window when LoginState says a user is signed in, or
 * the login window otherwise. A login click validates the inputs and signs in through
 * AuthenticationStore. It then either accepts one of the two configured credential pairs as admin,
 * or requires the email to appear in the user-list file read through _awsS3Service and takes the
 * role from that file. Either way the result is written to LoginState, and a newer installer
 * version, if found, opens the update window. Registration validates the form, creates the account
 * and appends the email to the same file as a standard user; the many Visibility properties are
 * the error labels that each validation path shows or hides.
 */
using Autodesk.Revit.UI;
using Firebase.Auth;
using SydaniaS3;
using Galteren.Commands;
using Galteren.Model;
using Galteren.Services;
using Galteren.Shared.Stores;
using Galteren.Views;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices.JavaScript;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Galteren.Shared.DAO;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;

namespace Galteren.ViewModels
{
    public class LogInViewModel : BaseViewModel
    {

        private readonly FirebaseAuthProvider _firebaseAuthProvider;
        /// <summary>
        /// Built in the constructor from the injected provider; every sign-in, sign-out,
        /// registration and reset request goes through it, and CurrentUser is read from it after a
        /// successful Login.
        /// </summary>
        private AuthenticationStore _authenticationStore;

        private Login _loginView;

        /// <summary>
        /// Created on first read with this instance as DataContext and then reused, so OnButtonRun
        /// reads the password control of the same window this instance showed.
        /// </summary>
        public Login LoginView
        {
            get
            {
                if (_loginView == null)
                {
                    _loginView = new Login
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

        private Register _registerView;

        /// <summary>
        /// Built lazily like LoginView; OnGetAccess shows it and OnButtonRegister reads both
        /// password controls from it.
        /// </summary>
        public Register RegisterView
        {
            get
            {
                if (_registerView == null)
                {
                    _registerView = new Register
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

        private string _email;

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

        private string _username;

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

        private string _password;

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

        /// <summary>
        /// Every assignment in this class sets it together with IsLogOutButtonVisible to the
        /// opposite value, so exactly one of the two buttons is visible.
        /// </summary>
        private Visibility _isLogInButtonVisible;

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

        private Visibility _isLogOutButtonVisible;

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
        /// Shown by the constructor when a user is already signed in and closed by OnButtonLogOut;
        /// built once and reused.
        /// </summary>
        private UserInfo _userInfoView;

        public UserInfo UserInfoView
        {
            get
            {
                if (_userInfoView == null)
                {
                    _userInfoView = new UserInfo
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

        private string _newPassword;

        /// <summary>
        /// Each assignment reruns CheckPasswordMatch, as ConfirmPassword's setter does, so the
        /// mismatch label follows whichever field changed last.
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

        private string _confirmPassword;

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

        private Visibility _isPasswordLabelVisible;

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

        private Visibility _passwordLessThan6CharactersLabelVisible;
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

        private Visibility _emptyPasswordVisible;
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

        /// <summary>
        /// Lazily built like the other windows, but OnForgotPassword replaces it with a new window
        /// on every use.
        /// </summary>
        private PasswordReset _resetPasswordView;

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

        private Visibility _emptyEmailPasswordResetVisible;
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

        private string _passwordResetEmail;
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

        private BitmapImage _imagePath;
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

        public ICommand ButtonGetAccess { get; set; }

        public ICommand ButtonRegister { get; set; }

        public ICommand ForgotPassword { get; set; }

        public ICommand SubmitEmail { get; set; }

        public ICommand SubmitFeedBack { get; set; }

        public RelayCommand<Object> ButtonLogOut { get; set; }

        /// <summary>
        /// Field initializers run when the view model is constructed, so both pairs are read from
        /// configuration once per instance; OnButtonRun compares the typed email and password
        /// against them with ordinal string equality.
        /// </summary>
        private readonly ServiceCredentials dibsCredentials = new ServiceCredentials
        {
            Email = ConfigurationHelperService.GetSetting("EVRAVEX_EMAIL"),
            Password = ConfigurationHelperService.GetSetting("EVRAVEX_PASSWORD")
        };

        private readonly ServiceCredentials gardanorCredentials = new ServiceCredentials
        {
            Email = ConfigurationHelperService.GetSetting("GARDANOR_EMAIL"),
            Password = ConfigurationHelperService.GetSetting("GARDANOR_PASSWORD")
        };

        /// <summary>
        /// Field initializers have already run when this body executes. The commands are wired
        /// before a dialog opens because ShowDialog blocks here until the window closes, and the
        /// window's buttons need the commands while it is open.
        /// </summary>
        public LogInViewModel(UIApplication uiApp, FirebaseAuthProvider firebaseAuthProvider) : base(uiApp)
        {
            _firebaseAuthProvider = firebaseAuthProvider;
            _authenticationStore = new AuthenticationStore(_firebaseAuthProvider);

            ButtonGetAccess = new RelayCommand<Object>(p => true, p => OnGetAccess());
            ButtonLogOut = new RelayCommand<Object>(p => true, p => OnButtonLogOut());
            ForgotPassword = new RelayCommand<Object>(p => true, p => OnForgotPassword());
            SubmitEmail = new RelayCommand<Object>(p => true, p => OnSubmitEmail());

            ButtonRegister = new RelayCommand<Object>(p => true, p => OnButtonRegister());

            // LoginState decides which window opens; a signed-in user sees the user-info window
            // prefilled with the stored email and name.
            if (LoginState.IsLoggedIn)
            {
                IsLogInButtonVisible = Visibility.Hidden;
                IsLogOutButtonVisible = Visibility.Visible;
                Email = LoginState.Email;
                Username = LoginState.Username;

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
        /// All error labels start Hidden; Visibility.Hidden keeps their layout space, so the form
        /// does not shift when one appears. The two images are fetched through _awsS3Service with
        /// the size arguments given here.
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
            ImagePath = _awsS3Service.LoadImageFromS3("Images/user-info.png",70,70);
            ImageBackgroundPath = _awsS3Service.LoadImageFromS3("Images/Gardanor_background.png", 325, 445);
        }

        /// <summary>
        /// Checks run in the order email empty, email format, password empty, and each failure
        /// shows its own label and stops the click. The labels of the other checks are hidden, so
        /// only one message shows at a time.
        /// </summary>
        protected async override void OnButtonRun()
        {
            if (!string.IsNullOrEmpty(Email))
            {
                if (!IsValidEmail(Email))
                {
                    EmptyEmailVisible = Visibility.Hidden;
                    EmptyPasswordVisible = Visibility.Hidden;
                    EmailFormatVisible = Visibility.Visible;
                    return;
                }
                else 
                {
                    EmptyEmailVisible = Visibility.Hidden;
                    EmptyPasswordVisible = Visibility.Hidden;
                    EmailFormatVisible = Visibility.Hidden;
                    // The password is taken from the login window's password control at click
                    // time, not through the Password binding, and copied into the Password
                    // property before the empty check.
                    Password = LoginView.Password.Password;
                    if (string.IsNullOrEmpty(Password))
                    {
                        EmptyPasswordVisible = Visibility.Visible;
                        return;
                    }
                    EmptyPasswordVisible = Visibility.Hidden;
                }
            }
            else
            {
                EmptyEmailVisible = Visibility.Visible;
                EmptyPasswordVisible = Visibility.Hidden;
                EmailFormatVisible = Visibility.Hidden;
                return;
            }
            // Exceptions from Login, OnLoggedIn or OnSuperAdminLoggedIn are all awaited inside
            // this try, so each one ends in the error box below.
            try
            {
                // The built-in admin pairs skip the user list, not the sign-in service.
                if (Email == dibsCredentials.Email && Password == (dibsCredentials.Password)||
                    Email == gardanorCredentials.Email && Password == (gardanorCredentials.Password))
                {
                    // In both branches a false result from Login ends the click with no message;
                    // only an exception produces one.
                    if (await _authenticationStore.Login(Email, Password))
                        await OnSuperAdminLoggedIn(Email);
                }
                else
                {                  
                    if (await _authenticationStore.Login(Email, Password))
                        await OnLoggedIn();
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("Error: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
            }
        }

        private bool IsValidEmail(string email)
        {
            if (email == null) return false;
            string emailPattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";
            return Regex.IsMatch(email, emailPattern);
        }

        //Shortcut button enter for logIn Button
        public void LogInShortCut()
        {
            // Calls the same handler as the login button, so the shortcut goes through the same
            // validation and sign-in.
            OnButtonRun();
        }
        //Shortcut button Ctrl+Enter for registration Button
        public void RegisterShortCut()
        {
            // Runs the full register handler, including its form validation.
            OnButtonRegister();
        }

        private void OnGetAccess()
        {
            // Close the LoginView.
            LoginView.Close();

            // Show the RegisterView.
            RegisterView.ShowDialog();
        }

        /// <summary>
        /// Runs only after a successful Login, and the user-list check comes first. An account that
        /// signs in but is not listed is signed out again, and nothing is written to LoginState.
        /// </summary>
        private async Task OnLoggedIn()
        {
            string key = "GardanorUsersList/GardanorUsersList.txt";
            // The email checked is the one the auth service returns in CurrentUser, not the typed
            // text.
            var isExist = await _awsS3Service.CheckIfEmailExistsInS3Async(key, _authenticationStore.CurrentUser.Email);
            if (!isExist)
            {
                _authenticationStore.Logout();
                CustomMessageBox.Show("Log in not successful.", "Error", CustomMessageBoxMessageTypesEnum.Error);
                return;
            }
            Email = _authenticationStore.CurrentUser.Email;
            Username = _authenticationStore.CurrentUser.DisplayName;
            IsLogInButtonVisible = Visibility.Hidden;
            IsLogOutButtonVisible = Visibility.Visible;
            LoginState.Username = Username;
            LoginState.Email = Email;
            LoginState.IsLoggedIn = true;
            // Only the exact text Admin grants admin rights; Standard User and any other returned
            // value leave IsAdmin false.
            string role = await _awsS3Service.GetUserRoleFromS3Async("GardanorUsersList/GardanorUsersList.txt", Email);
            if (role == "Standard User") LoginState.IsAdmin = false;
            else if (role == "Admin") LoginState.IsAdmin = true;
            else LoginState.IsAdmin = false;


            // The login window is closed before the version check. A null result from
            // GetInstalerMetadata skips the comparison, and the update window opens only for a
            // strictly newer version.
            LoginView.Close();
            string latestVersion = _awsS3Service.GetInstalerMetadata("Instaler/");
            if (latestVersion != null && IsFirstVersionGreater(latestVersion, LoginState.Version))
            {
                UpdateInfoViewModel updateInfo = new UpdateInfoViewModel(UiApp, latestVersion);
                updateInfo.View.ShowDialog();
            }
        }

        /// <summary>
        /// Used for the two configured credential pairs. There is no user-list lookup, the email
        /// doubles as the display name and IsAdmin is set true directly; the rest mirrors
        /// OnLoggedIn, including the update check.
        /// </summary>
        private async Task OnSuperAdminLoggedIn(string email)
        {
            Email = email;
            Username = email;
            IsLogInButtonVisible = Visibility.Hidden;
            IsLogOutButtonVisible = Visibility.Visible;
            LoginState.Username = Username;
            LoginState.Email = Email;
            LoginState.IsLoggedIn = true;
            LoginState.IsAdmin = true;
            LoginView.Close();
            string latestVersion = _awsS3Service.GetInstalerMetadata("Instaler/");
            if (latestVersion != null && IsFirstVersionGreater(latestVersion, LoginState.Version))
            {
                UpdateInfoViewModel updateInfo = new UpdateInfoViewModel(UiApp, latestVersion);
                updateInfo.View.ShowDialog();
            }
        }

        /// <summary>
        /// Compares the dot-separated parts as numbers from left to right, treating missing parts
        /// as 0. Example: 2.10 against 2.9 gives 10 &gt; 9 at the second part, so true; 1.2 against
        /// 1.2.0 pads to 1.2.0 and ties, so false. A part that is not an integer makes int.Parse
        /// throw, and in the login path that exception reaches OnButtonRun's catch.
        /// </summary>
        public static bool IsFirstVersionGreater(string version1, string version2)
        {
            int[] v1 = version1.Split('.').Select(int.Parse).ToArray();
            int[] v2 = version2.Split('.').Select(int.Parse).ToArray();
            int maxLength = Math.Max(v1.Length, v2.Length);
            for (int i = 0; i < maxLength; i++)
            {
                int a = i < v1.Length ? v1[i] : 0;
                int b = i < v2.Length ? v2[i] : 0;
                if (a > b) return true;
                if (a < b) return false;
            }
            return false;
        }
        /// <summary>
        /// A new window is built on every click because a WPF Window that has been closed cannot be
        /// shown again, and OnSubmitEmail closes this one each time.
        /// </summary>
        private void OnForgotPassword()
        {
            ResetPasswordView = new PasswordReset
            {
                DataContext = this
            };

            ResetPasswordView.ShowDialog();
        }

        /// <summary>
        /// Only emptiness is checked here, not the email format. An empty field shows the label and
        /// keeps the window open. Otherwise the user gets no message whether ResetPassword succeeds
        /// or throws, and the finally block clears the field and closes the window in both cases.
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
                //Do nothing
            }
            finally
            {
                //Clear
                PasswordResetEmail = string.Empty;

                ResetPasswordView.Close();
            }
        }

        /// <summary>
        /// Only IsLoggedIn is cleared in LoginState; the stored email, username and admin flag keep
        /// their values. The constructor's check of IsLoggedIn is what sends the next open to the
        /// login window.
        /// </summary>
        private void OnButtonLogOut()
        {
            _authenticationStore.Logout();

            LoginState.IsLoggedIn = false;
            IsLogInButtonVisible = Visibility.Visible;
            IsLogOutButtonVisible = Visibility.Hidden;
            UserInfoView.Close();
        }

        /// <summary>
        /// Both passwords are read from the register window's password controls; assigning them
        /// runs CheckPasswordMatch twice before IsFormValid does the full check.
        /// </summary>
        private async void OnButtonRegister()
        {
            NewPassword = RegisterView.NewPassword.Password;
            ConfirmPassword = RegisterView.ConfirmPassword.Password;

            if (!IsFormValid())
                return;

            try
            {
                // A false result shows a message. An exception from Register or OnRegistered goes
                // to the catch, and in both cases the register window stays open for another try.
                if (await _authenticationStore.Register(Email, NewPassword, Username))
                {
                    await OnRegistered(Email, Username);
                    RegisterView.Close();
                }
                else
                {
                    CustomMessageBox.Show("You are not registered.", "Error", CustomMessageBoxMessageTypesEnum.Error);
                    return;
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("Error: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
            }
        }

        /// <summary>
        /// Called only after Register succeeds. The email is written under the same user-list key
        /// with role Standard User, so it matches the list that OnLoggedIn checks at the next
        /// sign-in.
        /// </summary>
        private async Task OnRegistered(string email, string username)
        {
            LoginState.IsLoggedIn = true;
            Email = email;
            Username = username;
            IsLogInButtonVisible = Visibility.Hidden;
            IsLogOutButtonVisible = Visibility.Visible;
            LoginState.Username = Username;
            LoginState.Email = Email;

            // Append new user to the user list on S3.
            string key = "GardanorUsersList/GardanorUsersList.txt";
            await _awsS3Service.AppendUserToS3FileAsync(key, Email, "Standard User");
            LoginState.IsAdmin = false;
        }

        /// <summary>
        /// Changes the label only when both fields are non-empty, so typing in the first field
        /// alone never shows a mismatch; the comparison always uses both properties.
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
            else
            {
                IsEmailLabelVisible = Visibility.Hidden;
                if (!IsValidEmail(Email))
                {
                    EmailFormatVisible = Visibility.Visible;
                    return false;
                }
                else
                { 
                    EmailFormatVisible = Visibility.Hidden;
                    // Equality is checked before length, so a mismatched pair shows only the
                    // mismatch label, whatever its length.
                    if(NewPassword != ConfirmPassword)
                    {                    
                        IsPasswordLabelVisible = Visibility.Visible;
                        PasswordLessThan6CharactersLabelVisible = Visibility.Hidden;
                        IsEmailLabelVisible = Visibility.Hidden;
                        return false;
                    }
                    else
                    {
                        IsPasswordLabelVisible = Visibility.Hidden;
                        if (NewPassword.Length < 6)
                        {
                            PasswordLessThan6CharactersLabelVisible = Visibility.Visible;
                            IsPasswordLabelVisible = Visibility.Hidden;
                            IsEmailLabelVisible = Visibility.Hidden;
                            return false;
                        }
                        else
                        {
                            PasswordLessThan6CharactersLabelVisible = Visibility.Hidden;
                            return true;
                        }
                    }

                }
            }
        }

    }
}
