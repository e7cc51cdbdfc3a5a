using CameraCompanion.Devices.Storage;

namespace CameraCompanion.Sites.ConfigurationSheet
{
    /// <summary>
    /// Camera Storage Data
    /// </summary>
    internal sealed class CameraStorageData
    {
        /// <summary>
        /// Values are stored as given, with no null checks on any of them.
        /// </summary>
        public CameraStorageData(IStorage storage, string nvrName, string nvrAddress, bool nvrSupportsDiskCgi)
        {
            Storage = storage;
            NvrName = nvrName;
            NvrAddress = nvrAddress;
            // Records whether the NVR exposes the disk CGI. The caller supplies this flag; it is
            // not probed here.
            NvrSupportsDiskCgi = nvrSupportsDiskCgi;
        }

        /// <summary>
        /// Device storage
        /// </summary>
        public IStorage Storage { get; }

        /// <summary>
        /// Nvr name
        /// </summary>
        public string NvrName { get; }

        /// <summary>
        /// Nvr address
        /// </summary>
        public string NvrAddress { get; }

        /// <summary>
        /// Whether the Nvr supports the disk CGI
        /// </summary>
        public bool NvrSupportsDiskCgi { get; }
    }
}
