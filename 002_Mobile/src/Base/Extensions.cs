/*
 * String helpers: one strips characters outside an allowed set of letters, digits, whitespace and
 * punctuation, and the other turns curly quotes into straight ones.
 */
using System.Text.RegularExpressions;

namespace Mobile.Base
{
    public static class Extensions
    {
        public static string RemoveInvalidCharacters(this string original)
        {
            // Example: "café" becomes "caf", since é is not an ASCII letter.
            return Regex.Replace(original, "[^0-9a-zA-Z\\s!\"#$%&'*()+,-./:;<=>?@\\[\\]\\\\^_`{|}~\\t\\r\\n]+", "");
        }

        public static string ReplaceWeirdCharacters(this string original)
        {
            return original
                .Replace('‘', '\'')
                .Replace('’', '\'')
                .Replace('“', '"')
                .Replace('”', '"');
        }
    }
}
