/*
 * Generates a random password with the membership API and copies it, character by character, into
 * a SecureString that is made read-only before it is returned.
 */
using System.Security;
using System.Web.Security;
using Telvonex.Core.Contracts;
using Common.Security;

namespace Common.Security.Private
{
  /// <inheritdoc />
  internal class SecurePasswordGenerator : ISecurePasswordGenerator
  {
    /// <inheritdoc />
    public SecureString CreateSecurePassword(int length, int nonAlphanumericCount)
    {
      Parameter.Requires(length > 0);
      Parameter.Requires(nonAlphanumericCount >= 0);

      // Membership.GeneratePassword also rejects lengths above 128 and more non-alphanumeric
      // characters than the length.
      var plainTextPassword = Membership.GeneratePassword(length, nonAlphanumericCount);
      var securePassword = new SecureString();

      foreach (var plainTextChar in plainTextPassword)
      {
        securePassword.AppendChar(plainTextChar);
      }

      securePassword.MakeReadOnly();

      return securePassword;
    }
  }
}
