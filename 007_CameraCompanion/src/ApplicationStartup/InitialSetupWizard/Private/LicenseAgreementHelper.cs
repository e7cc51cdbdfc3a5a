using System;
using System.IO;
using System.Reflection;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard.Private
{
    /// <summary>
    /// Contains static helper methods associated with <see cref="ILicenseAgreementHashProvider" />.
    /// </summary>
    internal static class LicenseAgreementHelper
    {
        /// <summary>
        /// Tries to get the path for our license agreement.
        /// </summary>
        /// <param name="filePath">the filepath, if the path was found.</param>
        /// <returns>A bool whether the path was found.</returns>
        public static bool TryGetPath(out string filePath)
        {
            filePath = null;
            try
            {
                // The file is expected next to the executing assembly, not in the working
                // directory.
                var directory = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;
                // DirectoryName is null for a root path, so no path can be built.
                if (directory != null)
                {
                    filePath = Path.Combine(directory, "LicenseAgreement.rtf");
                    // True means only that a path was built. The file may still not exist;
                    // File.OpenRead in the caller detects that.
                    return true;
                }

                Log.Warn("Unable to read license agreement from empty directory.");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Error when creating path for license agreement. {e}");
            }

            return false;
        }
    }
}
