/*
 * Computes a SHA-256 digest of the license agreement file, whose path comes from
 * LicenseAgreementHelper, and returns it as a Base64 string that the wizard compares against the
 * hash stored in the registry.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard.Private
{
    internal class LicenseAgreementHashProvider : ILicenseAgreementHashProvider
    {
        /// <inheritdoc />
        public bool TryGetHash(out string hash)
        {
            // Stays null on every false return.
            hash = null;
            try
            {
                // This only builds a path and does not check that the file exists, so a missing
                // file surfaces as an exception from File.OpenRead.
                if (!LicenseAgreementHelper.TryGetPath(out var filePath))
                {
                    return false;
                }

                using (var sha = SHA256.Create())
                using (var stream = File.OpenRead(filePath))
                {
                    // SHA-256 gives 32 bytes, which encode to a 44-character Base64 string.
                    hash = Convert.ToBase64String(sha.ComputeHash(stream));
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Any non-fatal exception, such as a missing or unreadable file, returns false
                // with hash left null.
                Log.Error("Could not find LicenseAgreement on file.");
                return false;
            }

            return true;
        }
    }
}
