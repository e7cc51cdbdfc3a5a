// Stand-in for System.Web.Security.Membership of the .NET Framework (not in .NET 10): only
// GeneratePassword, which Common's SecurePasswordGenerator calls.
using System.Linq;
using System.Security.Cryptography;

namespace System.Web.Security
{
    /// <summary>
    /// Generates random passwords.
    /// </summary>
    public static class Membership
    {
        private const string Alphanumerics = "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ0123456789";
        private const string Punctuations = "!@#$%^&*()_-+=[{]};:>|./?";

        /// <summary>
        /// Returns a random password of the given length holding at least the given number of
        /// non-alphanumeric characters. The length must be 1 to 128 and the count at most the length.
        /// </summary>
        public static string GeneratePassword(int length, int numberOfNonAlphanumericCharacters)
        {
            if (length < 1 || length > 128)
            {
                throw new ArgumentException("The length must be between 1 and 128.", nameof(length));
            }

            if (numberOfNonAlphanumericCharacters < 0 || numberOfNonAlphanumericCharacters > length)
            {
                throw new ArgumentException("The count must be between 0 and the length.", nameof(numberOfNonAlphanumericCharacters));
            }

            var characters = new char[length];
            for (var i = 0; i < length; i++)
            {
                var pool = i < numberOfNonAlphanumericCharacters ? Punctuations : Alphanumerics + Punctuations;
                characters[i] = pool[RandomNumberGenerator.GetInt32(pool.Length)];
            }

            // Shuffle so the guaranteed non-alphanumerics are not always in front.
            return new string(characters.OrderBy(c => RandomNumberGenerator.GetInt32(int.MaxValue)).ToArray());
        }
    }
}
