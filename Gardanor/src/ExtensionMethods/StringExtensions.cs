using System.Text.RegularExpressions;

namespace Gardanor.ExtensionMethods
{
    public static class StringExtensions
    {
        /// <summary>
        /// "WrongPassword" gives "Wrong Password", for showing an error reason to the user.
        /// </summary>
        public static string AddSpaceBeforeUpperCaseLetters(this string text)
        {
            return Regex.Replace(text, "(?<=[a-z0-9])(?=[A-Z])", " ");
        }
    }
}
