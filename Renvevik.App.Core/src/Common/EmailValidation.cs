using System.Text.RegularExpressions;

namespace Renvevik.App.Core.Common
{
    /// <summary>
    /// An e-mail address passes if it has one @ with text before it and a dotted domain after it.
    /// </summary>
    internal class EmailValidation
    {
        static public bool IsValid(string email)
        {
            return email != null && Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
