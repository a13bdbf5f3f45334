/*
 * Checks password strength. A password must be at least eight characters and use at least two of
 * four character classes: upper case, lower case, digit, non-word symbol.
 */
using System.Text.RegularExpressions;

namespace Renvevik.App.Core.Common
{
    internal class PasswordValidation
    {
        static public bool IsValid(string password)
        {
            if (password == null)
            {
                // A null password counts as valid here.
                return true;
            }
            else if (password.Length < 8)
            {
                return false;
            }
            else
            {
                int factorCount = 0;
                factorCount += Regex.IsMatch(password, @"[A-Z]") ? 1 : 0;
                factorCount += Regex.IsMatch(password, @"[a-z]") ? 1 : 0;
                factorCount += Regex.IsMatch(password, @"[0-9]") ? 1 : 0;
                // \W matches characters outside letters, digits and underscore. An underscore
                // therefore adds nothing: "abcdefg_" scores 1 and fails, while "password1" scores
                // 2 and passes.
                factorCount += Regex.IsMatch(password, @"[\W]") ? 1 : 0;
                if (factorCount >= 2)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
