using System;

namespace CameraCompanion.Devices.Storage.Disks
{
    /// <summary>
    /// Class representing an exception thrown by the device disk system.
    /// </summary>
    public class DeviceDiskException : Exception
    {
        /// <summary>
        /// The message is formatted with the invariant culture, so logged text does not depend on
        /// the user's locale.
        /// </summary>
        public DeviceDiskException(FormattableString message = null, Exception innerException = null)
            : base(message?.ToInvariantString(), innerException)
        {
        }
    }
}
