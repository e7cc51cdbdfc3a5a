namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    using Telvonex.Core.Contracts;
    using System.Globalization;

    /// <summary>
    ///     Converts data size from <see cref="long"/> to string.
    /// </summary>
    internal static class DataSizeToString
    {
        /// <summary>
        ///     Converts a data size to a string adding a unit.
        /// </summary>
        /// <param name="size">The data size in bytes. Must be >= 0.</param>
        /// <example>Returns string "324 B" if size is 324./></example>
        /// <example>Returns string "121 KB"  if size is 123456./></example>
        /// <example>Returns string "11.7 MB"  if size is 12225345./></example>
        /// <example>Returns string "1.18 GB"  if size is 1266345678./></example>
        /// <example>Returns string "1.58 TB"  if size is 1738772578633./></example>
        public static string FromBytes(long size)
        {
            // Negative sizes are rejected before the cast to ulong, where they would wrap to huge
            // values.
            Parameter.Requires(size >= 0, "The size must not be negative.");
            return FromBytes((ulong) size);
        }

        /// <summary>
        ///     Converts a data size to a string adding a unit.
        /// </summary>
        /// <param name="size">The data size in bytes. Must be >= 0.</param>
        /// <example>Returns string "324 B" if size is 324./></example>
        /// <example>Returns string "121 KB"  if size is 123456./></example>
        /// <example>Returns string "11.7 MB"  if size is 12225345./></example>
        /// <example>Returns string "1.18 GB"  if size is 1266345678./></example>
        public static string FromBytes(int size)
        {
            Parameter.Requires(size >= 0, "The size must not be negative.");
            return FromBytes((ulong)size);
        }

        /// <summary>
        ///     Converts a data size to a string adding a unit.
        /// </summary>
        /// <param name="size">The data size in bytes.</param>
        /// <example>Returns string "324 B" if size is 324./></example>
        /// <example>Returns string "121 KB"  if size is 123456./></example>
        /// <example>Returns string "11.7 MB"  if size is 12225345./></example>
        /// <example>Returns string "1.18 GB"  if size is 1266345678./></example>
        /// <example>Returns string "1.58 TB"  if size is 1738772578633./></example>
        public static string FromBytes(ulong size)
        {
            // Binary units: 1 TB here is 1024^4 bytes, and GB, MB and KB below are 1024^3, 1024^2
            // and 1024.
            if (size >= 1099511627776UL)
            {
                double tbSize = size / 1099511627776.0;
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} TB",
                    GetFractionString(tbSize));
            }

            if (size >= 1073741824UL)
            {
                // Example: 1266345678 / 1073741824 = 1.179..., shown as "1.18 GB".
                double gbSize = size / 1073741824.0;
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} GB",
                    GetFractionString(gbSize));
            }

            if (size >= 1048576UL)
            {
                double mbSize = size / 1048576.0;
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} MB",
                    GetFractionString(mbSize));
            }

            if (size >= 1024UL)
            {
                double kbSize = size / 1024.0;
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} KB",
                    GetFractionString(kbSize));
            }

            // Below 1024 the byte count is shown as a whole number with no fraction.
            return string.Format(CultureInfo.InvariantCulture, "{0} B", size);
        }
        
        private static string GetFractionString(double d)
        {
            return d.ToString(GetFractionFormatString(d), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Keeps about three significant digits: 121 becomes "121", 11.66 becomes "11.7" and 1.179
        /// becomes "1.18".
        /// </summary>
        private static string GetFractionFormatString(double d)
        {
            // A value just under 1024 such as 1023.9 rounds to "1024 KB" and is not promoted to
            // the next unit.
            if (d >= 100.0)
            {
                return "F0";
            }

            if (d >= 10.0)
            {
                return "F1";
            }

            return "F2";
        }
    }
}
