/*
 * Keeps a list of passwords already used, each stored as a SecureString, and lets callers add,
 * look up or clear them. One lock guards the list in every method. AddPassword calls
 * ContainsPassword while holding that lock, which works because a C# lock can be re-entered by the
 * same thread. Lookups turn each stored entry back into a plain string and compare in order.
 */
namespace CameraCompanion.SetupWizard.Service.Private;

using System.Collections.Generic;
using System.Security;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using global::Common.Security;

[SingleInstance]
internal sealed class UsedPasswordsLookupService : IUsedPasswordsLookupService
{
    private readonly List<SecureString> usedSecuredPasswords = new();
    private readonly object syncRoot = new();

    public void AddPassword(string password)
    {
        lock (this.syncRoot)
        {
            // Duplicates are found by exact, case-sensitive string equality and are not stored
            // twice.
            if (this.ContainsPassword(password))
            {
                Log.Debug("Password already known.");
                return;
            }

            Log.Debug("Added a password.");
            this.usedSecuredPasswords.Add(CreateSecureString(password));
        }
    }
    public bool ContainsPassword(string password)
    {
        lock (this.syncRoot)
        {
            foreach (var usedSecuredPassword in this.usedSecuredPasswords)
            {
                var unsecuredPassword =
                    SecureStringExtensions.ToUnsecureString(usedSecuredPassword);
                if (password == unsecuredPassword)
                {
                    Log.Debug("Password match.");
                    return true;
                }
            }

            return false;
        }
    }
    public void Clear()
    {
        lock (this.syncRoot)
        {
            // Each SecureString is disposed before the list is emptied.
            foreach (var usedSecuredPassword in this.usedSecuredPasswords)
            {
                usedSecuredPassword.Dispose();
            }

            this.usedSecuredPasswords.Clear();
            Log.Debug("Passwords cleared.");
        }
    }

    private static SecureString CreateSecureString(string password)
    {
        var result = new SecureString();

        foreach (var character in password)
        {
            result.AppendChar(character);
        }

        return result;
    }
}
