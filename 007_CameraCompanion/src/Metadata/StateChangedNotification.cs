namespace CameraCompanion.Metadata
{
    using global::Common;

    /// <summary>
    /// Notification regarding events related to device state.
    /// </summary>
    public class StateChangedNotification
    {
        /// <summary>
        /// Creates a notification about a changed device state.
        /// </summary>
        /// <param name="serialNumber">The serialnumber of the device</param>
        /// <param name="isConnected">Flag indicating if the device is connected or not</param>
        public StateChangedNotification(SerialNumber serialNumber, bool isConnected)
        {
            // The serial number is stored without a null or blank check, unlike in the other
            // notification types.
            SerialNumber = serialNumber;
            IsConnected = isConnected;
        }

        /// <summary>
        /// Gets the (unique) serialnumber identifying the device associated with this event.
        /// </summary>
        public SerialNumber SerialNumber { get; }

        /// <summary>
        /// Gets a flag indicating if the device is connected or not
        /// </summary>
        public bool IsConnected { get; }
    }
}
