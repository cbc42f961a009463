/*
 * Wraps Firebase email-and-password authentication and keeps the signed-in session. A successful
 * Login stores the returned auth link, CurrentUser reads its user, and Logout drops it, so
 * CurrentUser is null before any login and after logout. Login, ResetPassword and Register catch
 * their own failures, show them in a CustomMessageBox and report failure by returning false or by
 * simply completing, so callers never receive the exception.
 */
using Firebase.Auth;
using Gardanor.ExtensionMethods;
using Gardanor.Model;
using Gardanor.Services;
using System;
using System.Threading.Tasks;

namespace Gardanor.Shared.Stores
{
	public class AuthenticationStore
	{
		private readonly FirebaseAuthProvider _firebaseAuthProvider;
		/// <summary>
		/// Set only by a successful Login and cleared by Logout; Register does not touch it, so a
		/// new account is not signed in until Login runs.
		/// </summary>
		private FirebaseAuthLink _currentFirebaseAuthLink;

		public User CurrentUser => _currentFirebaseAuthLink?.User;

		public AuthenticationStore(FirebaseAuthProvider firebaseAuthProvider)
		{
			_firebaseAuthProvider = firebaseAuthProvider;
		}

		public async Task<bool> Login(string email, string password)
		{
			try
			{
				var authLink = await _firebaseAuthProvider.SignInWithEmailAndPasswordAsync(email, password);
				// Assigned only after the await succeeds, so a failed sign-in keeps whatever link
				// was stored before.
				_currentFirebaseAuthLink = authLink;
				return true;
			}
			catch (FirebaseAuthException ex)
            {
				// The reason's enum name is compared as text; only a reason whose name equals this
				// exact string gets the first message, and any other Firebase reason falls through
				// to the generic message below.
				if (ex.Reason.ToString() == "Undefind")
				{
					CustomMessageBox.Show("Wrong credentials.", "Error", CustomMessageBoxMessageTypesEnum.Error);
					return false;
				}
				CustomMessageBox.Show("Incorrect email od password. Please try again", "Error", CustomMessageBoxMessageTypesEnum.Error);
				return false;
			}
			catch (Exception ex)
			{
				// Any other exception leaves the stored link as it was and shows the raw exception
				// message.
				CustomMessageBox.Show("Error: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
				return false;
			}
		}

		public void Logout()
		{
			_currentFirebaseAuthLink = null;
		}

		public async Task ResetPassword(string email)
		{
			try
			{
				// Success and failure are reported only through the message box; the returned Task
				// completes normally either way.
				await _firebaseAuthProvider.SendPasswordResetEmailAsync(email);
				CustomMessageBox.Show("Password reset email sent. Please check your inbox.", "Information", CustomMessageBoxMessageTypesEnum.Information);
			}
			catch (FirebaseAuthException ex)
			{
				CustomMessageBox.Show("Password reset failed: " + ex.Reason.ToString().AddSpaceBeforeUpperCaseLetters(), "Error", CustomMessageBoxMessageTypesEnum.Error);
			}
			catch (Exception ex)
			{
				CustomMessageBox.Show("Error: " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
			}
		}

		public async Task<bool> Register(string email, string password, string username)
		{
			try
			{
				var authLink = await _firebaseAuthProvider.CreateUserWithEmailAndPasswordAsync(email, password, username);

				// A result with no user counts as a failure even though no exception was thrown.
				if (authLink?.User == null)
				{
					CustomMessageBox.Show("Registration failed: Firebase did not return a valid user.", "Error", CustomMessageBoxMessageTypesEnum.Error);
					return false;
				}

				CustomMessageBox.Show("Registration successful.", "Info", CustomMessageBoxMessageTypesEnum.Information);
				return true;
			}
			catch (FirebaseAuthException ex)
			{
				CustomMessageBox.Show("Registration failed: " + ex.Reason.ToString().AddSpaceBeforeUpperCaseLetters(), "Error", CustomMessageBoxMessageTypesEnum.Error);
				return false;
			}
			catch (Exception ex)
			{
				CustomMessageBox.Show("Error " + ex.Message, "Error", CustomMessageBoxMessageTypesEnum.Error);
				return false;
			}
		}
	}
}
