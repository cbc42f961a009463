using System;
using System.Reflection;

namespace Gardanor.Model.Login
{
    /// <summary>
    /// Who is logged in, for the whole Revit session. App listens to the two events to switch the
    /// ribbon buttons.
    /// </summary>
    public static class LoginState
    {
        private static bool _isLoggedIn;
        private static bool _isAdmin;

        public static event Action<bool> OnLoginStateChanged;
        public static event Action<bool> OnLoginStateIsAdminChanged;

        public static string Email { get; set; }
        public static string Username { get; set; }

        /// <summary>
        /// The add-in's own version, compared at login with the installer's "version" metadata.
        /// </summary>
        public static string Version { get; } = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);

        public static bool IsLoggedIn
        {
            get { return _isLoggedIn; }
            set
            {
                _isLoggedIn = value;
                OnLoginStateChanged?.Invoke(value);
            }
        }

        public static bool IsAdmin
        {
            get { return _isAdmin; }
            set
            {
                _isAdmin = value;
                OnLoginStateIsAdminChanged?.Invoke(value);
            }
        }
    }
}
