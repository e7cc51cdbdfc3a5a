/*
 * Removes characters that are not allowed in file or path names, plus '=', from a file name, and
 * substitutes a default site name when only the template's fixed text is left.
 */
using CameraCompanion.Properties;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace CameraCompanion.Sites.ConfigurationSheet.Private
{
    internal static class ConfigurationSheetControlViewModelHelper
    {
        public static string RemoveInvalidCharacters(string fileName, string fileNameTemplate)
        {
            // The two lists overlap, but that is harmless because each Replace removes every
            // occurrence.
            var invalidChars = new List<char>(Path.GetInvalidFileNameChars());
            invalidChars.AddRange(Path.GetInvalidPathChars());

            // Timestamped names might contain = in the res.
            invalidChars.Add('=');

            foreach (var invalidChar in invalidChars)
            {
                fileName = fileName.Replace(invalidChar.ToString(CultureInfo.InvariantCulture), string.Empty);
            }

            // If no valid characters remain, save with default name.
            if (fileName.Equals(string.Format(CultureInfo.InvariantCulture, fileNameTemplate, string.Empty), System.StringComparison.Ordinal))
            {
                // With the template "{0}.pdf" and a site named "???", stripping leaves ".pdf", so
                // the default name is prefixed to it.
                return Resources.Default_Companion_Site_Name + fileName;
            }

            return fileName;
        }
    }
}
