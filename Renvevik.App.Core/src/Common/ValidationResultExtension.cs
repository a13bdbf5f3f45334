/*
 * Turns an MvvmValidation result into an ObservableDictionary keyed by each error's target, for
 * binding per-field messages.
 */
using MvvmValidation;
using System;

namespace Renvevik.App.Core.Common
{
    public static class ValidationResultExtension
    {
        /// <summary>
        /// Returns dictionary where a key represents a property and a value is a validation message.
        /// </summary>
        public static ObservableDictionary<string, string> AsObservableDictionary(this ValidationResult result)
        {
            var observableDictionary = new ObservableDictionary<string, string>();

            foreach (var validationError in result.ErrorList)
            {
                string key = validationError.Target.ToString();
                string message = validationError.ErrorText;

                // Several errors on the same target are joined with new lines in ErrorList order.
                // For example, "Required" then "Too short" on one field becomes "Required" +
                // newline + "Too short".
                if (observableDictionary.ContainsKey(key))
                {
                    observableDictionary[key] = $"{observableDictionary[key]}{Environment.NewLine}{message}";
                }
                else
                {
                    observableDictionary[key] = message;
                }
            }

            return observableDictionary;
        }
    }
}
