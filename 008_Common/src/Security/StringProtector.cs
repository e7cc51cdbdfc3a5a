/*
 * Encrypts and decrypts strings with Windows DPAPI through ProtectedData, encoding text as UTF-16
 * bytes and ciphertext as Base64. The public methods only choose a scope and delegate to two
 * private helpers, which share a fixed entropy array. On a CryptographicException the helpers log
 * the error, send a follow-up telemetry event and return null instead of throwing.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Common.Telemetry;

namespace Common.Security
{
  internal class StringProtector : IStringProtector
  {
    /// <summary>
    /// The same entropy bytes must be passed on unprotect as on protect, or decryption fails.
    /// </summary>
    private static readonly byte[] EntropyBytes =
    {
      0, 0, 0, 0, 0, 0, 0, 0
    };

    /// <inheritdoc />
    public string ProtectWithCurrentUser(string unprotectedText)
    {
      return ProtectString(unprotectedText, DataProtectionScope.CurrentUser);
    }

    /// <inheritdoc />
    public string ProtectWithLocalComputer(string unprotectedText)
    {
      return ProtectString(unprotectedText, DataProtectionScope.LocalMachine);
    }

    /// <inheritdoc />
    public string UnprotectWithCurrentUser(string protectedText)
    {
      return UnprotectString(protectedText, DataProtectionScope.CurrentUser);
    }

    /// <inheritdoc />
    public string UnprotectWithLocalComputer(string protectedText)
    {
      return UnprotectString(protectedText, DataProtectionScope.CurrentUser);
    }

    private static string UnprotectString(string protectedText, DataProtectionScope scope)
    {
      // Null and empty input both give null, whereas ProtectString turns an empty string into a
      // non-empty Base64 value.
      if (string.IsNullOrEmpty(protectedText))
      {
        return null;
      }

      try
      {
        // Text that is not valid Base64 raises a FormatException from Convert, which the catch
        // below does not handle.
        var unprotected = ProtectedData.Unprotect(Convert.FromBase64String(protectedText), EntropyBytes, scope);
        return Encoding.Unicode.GetString(unprotected);
      }
      catch (CryptographicException e)
      {
        var message = $"Could not unprotect string {e}";
        Log.Error(message);
        Track.FollowUpEvent(message, null, nameof(UnprotectString), TelemetryLabel.FollowUp);
      }

      return null;
    }

    private static string ProtectString(string unprotectedText, DataProtectionScope scope)
    {
      if (unprotectedText == null)
      {
        return null;
      }

      try
      {
        var encrypted = ProtectedData.Protect(Encoding.Unicode.GetBytes(unprotectedText), EntropyBytes, scope);
        return Convert.ToBase64String(encrypted);
      }
      catch (CryptographicException e)
      {
        var message = $"Could not protect string {e}";
        Log.Error(message);
        Track.FollowUpEvent(message, null, nameof(ProtectString), TelemetryLabel.FollowUp);
      }

      return null;
    }
  }
}
