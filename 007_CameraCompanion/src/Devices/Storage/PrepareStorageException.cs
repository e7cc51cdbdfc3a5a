/*
 * Exception for failures while preparing storage; the interpolated message is formatted with the
 * invariant culture, so numbers and dates render the same on every machine.
 */
using System;
using System.Globalization;

namespace CameraCompanion.Devices.Storage
{
    public class PrepareStorageException: Exception
    {
        /// <summary>
        /// A null message stays null, so the base Exception supplies its default text.
        /// </summary>
        public PrepareStorageException(FormattableString message = null, Exception innerException = null)
            : base(message?.ToString(CultureInfo.InvariantCulture), innerException)
        {
        }
    }
}
