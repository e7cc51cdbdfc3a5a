namespace Telvonex.MediaEngine.Services.DisplayAdapter
{
    /// <summary>
    /// Class DisplayAdapterInformation.
    /// </summary>
    public class DisplayAdapterInformation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayAdapterInformation" /> class.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="deviceIndex">Index of the device.</param>
        /// <param name="deviceDescription">The device description.</param>
        public DisplayAdapterInformation(uint deviceId, uint deviceIndex, string deviceDescription)
        {
            // Nothing is validated, and the description may be null. The setters are private, so
            // the values are fixed after construction.
            this.DeviceId = deviceId;
            this.DeviceIndex = deviceIndex;
            this.DeviceDescription = deviceDescription;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the device identifier.
        /// </summary>
        /// <value>The device identifier.</value>
        public uint DeviceId { get; private set; }

        /// <summary>
        /// Gets the index of the device.
        /// </summary>
        /// <value>The index of the device.</value>
        public uint DeviceIndex { get; private set; }

        /// <summary>
        /// Gets the device description.
        /// </summary>
        /// <value>The device description.</value>
        public string DeviceDescription { get; private set; }
        #endregion
    }
}
