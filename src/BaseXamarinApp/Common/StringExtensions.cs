using System.Text.RegularExpressions;

namespace BaseXamarinApp.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for text shaped like an e-mail address: something, "@", a domain with a dot, and
        /// no spaces.
        /// </summary>
        public static bool ValidateEmail(this string email)
        {
            return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
