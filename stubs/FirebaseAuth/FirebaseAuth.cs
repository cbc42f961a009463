// Stand-in for the Firebase Authentication client, a sign-in service that no registry here serves.
// Accounts live in memory for the process, shared by every provider made with the same API key;
// no mail is sent. Only the members the add-in calls are here.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public enum AuthErrorReason
    {
        Undefined,
        WrongPassword,
        UnknownEmailAddress,
        EmailExists,
        WeakPassword
    }

    public class FirebaseAuthException : Exception
    {
        public FirebaseAuthException(AuthErrorReason reason)
            : base("Firebase authentication failed: " + reason)
        {
            Reason = reason;
        }

        public AuthErrorReason Reason { get; }
    }

    public class FirebaseConfig
    {
        public FirebaseConfig(string apiKey)
        {
            ApiKey = apiKey;
        }

        public string ApiKey { get; }
    }

    public class User
    {
        public string Email { get; set; }
        public string DisplayName { get; set; }
    }

    public class FirebaseAuthLink
    {
        public FirebaseAuthLink(User user)
        {
            User = user;
        }

        public User User { get; }
    }

    public class FirebaseAuthProvider
    {
        private class Account
        {
            public User User;
            public string Password;
        }

        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, Account>> Projects =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, Account>>();

        private readonly ConcurrentDictionary<string, Account> _accounts;

        public FirebaseAuthProvider(FirebaseConfig config)
        {
            _accounts = Projects.GetOrAdd(config.ApiKey ?? string.Empty,
                _ => new ConcurrentDictionary<string, Account>(StringComparer.OrdinalIgnoreCase));
        }

        public Task<FirebaseAuthLink> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            if (!_accounts.TryGetValue(email ?? string.Empty, out Account account))
                throw new FirebaseAuthException(AuthErrorReason.UnknownEmailAddress);
            if (account.Password != password)
                throw new FirebaseAuthException(AuthErrorReason.WrongPassword);
            return Task.FromResult(new FirebaseAuthLink(account.User));
        }

        public Task<FirebaseAuthLink> CreateUserWithEmailAndPasswordAsync(string email, string password, string displayName)
        {
            if (password == null || password.Length < 6)
                throw new FirebaseAuthException(AuthErrorReason.WeakPassword);
            var user = new User { Email = email, DisplayName = displayName };
            if (!_accounts.TryAdd(email ?? string.Empty, new Account { User = user, Password = password }))
                throw new FirebaseAuthException(AuthErrorReason.EmailExists);
            return Task.FromResult(new FirebaseAuthLink(user));
        }

        public Task SendPasswordResetEmailAsync(string email)
        {
            if (!_accounts.ContainsKey(email ?? string.Empty))
                throw new FirebaseAuthException(AuthErrorReason.UnknownEmailAddress);
            return Task.CompletedTask;
        }
    }
}
