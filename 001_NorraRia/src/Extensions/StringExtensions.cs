using System;

namespace NorraRia.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Changes first char to upper-invariant.  ex: "foo" becomes "Foo" 
        /// </summary>
        /// <param name="input">any non-empty, non-null, string</param>
        /// <returns>Modified string</returns>
        public static string FirstCharToUpper(this string input)
        {
            // Null and empty inputs throw; a single character such as "a" becomes "A".
            switch (input)
            {
                case null:
                    throw new ArgumentNullException(nameof(input));
                case "":
                    throw new ArgumentException($"{nameof(input)} cannot be empty", nameof(input));
                default:
                    // Only the first UTF-16 char is upper-cased, using invariant rules, so the
                    // result does not depend on the current culture.
                    string value = input[0].ToString().ToUpperInvariant() + input.Substring(1);
                    return value;
            }
        }
    }
}
