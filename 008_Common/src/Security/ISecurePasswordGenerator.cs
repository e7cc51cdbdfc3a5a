/*
 * Generates a SecureString password of a given length with a given count of non-alphanumeric
 * characters.
 */
using System.Security;

namespace Common.Security
{
    public interface ISecurePasswordGenerator
    {
        SecureString CreateSecurePassword(int length, int nonAlphanumericCount);
    }
}
