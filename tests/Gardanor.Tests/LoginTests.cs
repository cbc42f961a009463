/*
 * Tests of sign-in: the authentication store backed by a Firebase auth provider, the user list
 * kept in the bucket with one "email;role" line per user, and the static LoginState flags with
 * their change events. Each list test uses its own key under GardanorUsersList, so the tests never
 * read each other's users.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.Auth;
using Gardanor.Model.Login;
using Gardanor.Services;
using Gardanor.Shared.Stores;
using Xunit;

namespace Gardanor.Tests
{
    public class LoginTests
    {
        [Fact]
        public async Task Login_SetsCurrentUser_AndLogoutClearsIt()
        {
            var provider = new FirebaseAuthProvider(new FirebaseConfig("login-tests"));
            // The user must exist in the provider before the store can log in. The display name
            // given here is the one CurrentUser reports later.
            await provider.CreateUserWithEmailAndPasswordAsync("ann@example.com", "secret1", "Ann");
            var store = new AuthenticationStore(provider);

            Assert.True(await store.Login("ann@example.com", "secret1"));
            Assert.Equal("ann@example.com", store.CurrentUser.Email);
            Assert.Equal("Ann", store.CurrentUser.DisplayName);

            // After Logout the store holds no user at all, not an empty one.
            store.Logout();
            Assert.Null(store.CurrentUser);
        }

        [Fact]
        public async Task AppendedUser_IsFoundWhateverTheCase_WithStandardRole()
        {
            const string key = "GardanorUsersList/login_users.txt";
            var s3 = new AwsS3Service();
            // The list is seeded with one line in "email;role" form, and the append adds the new
            // user after it.
            await s3.UploadTextFileAsync(key, "admin@example.com;Admin\n");

            await s3.AppendUserToS3FileAsync(key, "New.User@example.com", "Standard User");

            // The lookup uses different letter case from the appended email, so the match must
            // ignore case.
            Assert.True(await s3.CheckIfEmailExistsInS3Async(key, "new.user@EXAMPLE.com"));
            Assert.Equal("Standard User", await s3.GetUserRoleFromS3Async(key, "new.user@example.com"));
            Assert.False(await s3.CheckIfEmailExistsInS3Async(key, "nobody@example.com"));
            // An unknown email gives a null role, not an empty string.
            Assert.Null(await s3.GetUserRoleFromS3Async(key, "nobody@example.com"));
        }

        [Fact]
        public async Task MissingUserList_GivesFalseAndNull()
        {
            // Nothing is ever uploaded under this key, so both lookups must treat a missing object
            // as an empty list instead of throwing.
            const string key = "GardanorUsersList/login_missing.txt";
            var s3 = new AwsS3Service();

            Assert.False(await s3.CheckIfEmailExistsInS3Async(key, "ann@example.com"));
            Assert.Null(await s3.GetUserRoleFromS3Async(key, "ann@example.com"));
        }

        [Fact]
        public void LoginState_RaisesEventsWithTheNewValue()
        {
            var seen = new List<string>();
            Action<bool> onLogin = v => seen.Add("login " + v);
            Action<bool> onAdmin = v => seen.Add("admin " + v);
            // LoginState is static and shared by every test. The handlers are removed in finally
            // and the flags end as false, so other tests never see these handlers or a logged-in
            // state.
            LoginState.OnLoginStateChanged += onLogin;
            LoginState.OnLoginStateIsAdminChanged += onAdmin;
            try
            {
                LoginState.IsLoggedIn = true;
                LoginState.IsAdmin = true;
                Assert.True(LoginState.IsLoggedIn && LoginState.IsAdmin);
                LoginState.IsAdmin = false;
                LoginState.IsLoggedIn = false;
            }
            finally
            {
                LoginState.OnLoginStateChanged -= onLogin;
                LoginState.OnLoginStateIsAdminChanged -= onAdmin;
            }

            // Each set raises its event once, in the order of the sets and with the new value, so
            // four sets give four entries.
            Assert.Equal(new[] { "login True", "admin True", "admin False", "login False" }, seen);
        }
    }
}
