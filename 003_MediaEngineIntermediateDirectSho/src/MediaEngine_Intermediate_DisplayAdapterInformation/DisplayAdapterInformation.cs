using System;

namespace MediaEngine_Intermediate_DisplayAdapterInformation
{
    /// <summary>
    /// Information class holding information about a display adapter
    /// </summary>
    public class DisplayAdapterInformation
    {
        uint m_deviceId;
        uint m_deviceIndex;
        string m_deviceDescription;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceId">Display adapter PCI device id</param>
        /// <param name="deviceIndex">Display adapter default index</param>
        /// <param name="deviceDescription">Display adapter description with device name</param>
        public DisplayAdapterInformation(uint deviceId, uint deviceIndex, String deviceDescription)
        {
            m_deviceId = deviceId;
            m_deviceIndex = deviceIndex;
            m_deviceDescription = deviceDescription;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public DisplayAdapterInformation()
        {
            m_deviceId = 0;
            m_deviceIndex = 0;
            // When no adapter is known, the default constructor reports id 0, index 0 and "N/A".
            m_deviceDescription = "N/A";
        }

        /// <summary>
        /// Display adapter PCI device id
        /// </summary>
        public uint DeviceId
        {
            get { return m_deviceId; }
            set { this.m_deviceId = value; }
        }

        /// <summary>
        /// Display adapter default index
        /// </summary>
        public uint DeviceIndex
        {
            get { return m_deviceIndex; }
            set { this.m_deviceIndex = value; }
        }

        /// <summary>
        /// Display adapter description with device name
        /// </summary>
        public string DeviceDescription
        {
            get { return m_deviceDescription; }
            set { this.m_deviceDescription = value; }
        }
    }
}
