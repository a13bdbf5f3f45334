/*
 * String extension helpers: text between two markers, truncation at a word boundary with an
 * ellipsis, equality that rejects null or empty, capitalising the first letter, and adding "s" for
 * counts other than one.
 */
using System;

namespace Renvevik.App.Core.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// Returns the text between the first StartString and the next EndString, or null when
        /// StartString is absent. For "a[b]c" with "[" and "]": ipos is 2, endPos is 3, result "b".
        /// A missing EndString makes IndexOf return -1, so the rest of the string is returned.
        /// </summary>
        public static string Substring(this string str, string StartString, string EndString)
        {
            if (str.Contains(StartString))
            {
                int ipos = str.IndexOf(StartString) + StartString.Length;
                int endPos = str.IndexOf(EndString, ipos);
                if (endPos < ipos)
                    endPos = str.Length;
                return str.Substring(ipos, endPos - ipos);
            }
            return null;
        }

        public static string TruncateAtWord(this string value, int length)
        {
            if (value == null || value.Trim().Length <= length)
                return value;

            int pos = value.Trim().LastIndexOf(" ");
            // Walks back one word at a time until the kept text plus "..." fits. For "hello big
            // world" with length 10, pos goes from 9 to 5, giving "hello...".
            while (pos + 3 > length)
            {
                pos = value.Substring(0, pos).Trim().LastIndexOf(" ");
            }

            if (pos > 0)
                return value.Substring(0, pos) + "...";

            // No usable space, for example "abcdefghijkl" with length 8: cut hard to length - 3
            // characters, giving "abcde...".
            return value.Substring(0, length - 3) + "...";
        }

        public static bool IsNotNullAndEquals(this string str1, string str2)
        {
            // A null or empty str1 gives false even when str2 is also empty.
            return !string.IsNullOrEmpty(str1) && str1.Equals(str2);
        }

        public static string ToSentenceCase(this string input)
        {
            return (input.Length > 0 ? input[0].ToString().ToUpper() : string.Empty) +
                            (input.Length > 1 ? input.Substring(1) : string.Empty);
        }

        public static string Pluralise(this string input, long number) {
          // Any count other than 1, including 0, adds "s": "gig" with 0 gives "gigs".
          return number == 1 ? input : input + "s";
        }
    }
}
