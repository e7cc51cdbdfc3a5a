using System.Globalization;
using System.Linq;

namespace CameraCompanion.SetupWizard.ReadyToInstall
{
    /// <summary>
    /// Formats a number of kilobytes with the appropriate suffix.
    /// </summary>
    internal static class StorageSizeFormatter
    {
        private static readonly string[] SizeUnits = { "KB", "MB", "GB", "TB" };

        /// <summary>
        /// Formats an <paramref name="sizeInKilobytes"/> value with the appropriate suffix.
        /// </summary>
        /// <param name="sizeInKilobytes">The value to format.</param>
        /// <returns>The formatted value as a string.</returns>
        public static string Format(long sizeInKilobytes)
        {
            double size = sizeInKilobytes;
            // The last unit is left out of the loop so that TB is used for any size beyond it
            // rather than going past the array.
            foreach (string sizeUnit in SizeUnits.Take(SizeUnits.Length - 1))
            {
                // Keep attempting to convert to a bigger unit whilst the value is too large to be displayed in a human-friendly way.
                if (size < 500)
                {
                    return FormatSize(size, sizeUnit);
                }

                // Decimal steps of 1000 are used, not 1024; for example 750000 KB becomes 750 MB,
                // and 1500000 KB becomes 1.5 GB.
                size /= 1000.0;
            }

            return FormatSize(size, SizeUnits.Last());
        }

        private static string FormatSize(double size, string unit)
        {
            // Values below 10 keep one decimal, for example 1.5 GB, while larger ones are rounded
            // to whole numbers, for example 499 MB.
            string format = size < 10 ? "{0:F1} {1}" : "{0:F0} {1}";
            return string.Format(CultureInfo.CurrentCulture, format, size, unit);
        }
    }
}
