using CameraCompanion.Devices;
using System;

namespace CameraCompanion.Metadata
{
    /// <summary>
    /// A metadata service that does not affect the working of other metadata services and notifiers.
    /// </summary>
    public interface ITemporaryMetadataService
    {
        /// <summary>
        /// Fetches the metadata document from the device.
        /// </summary>
        /// <param name="device">Child device.</param>
        /// <returns>An <see cref="IDisposable"/> object to stop and release all filter threads in the service.</returns>
        IDisposable CreateMetadataThread(Device device);
    }
}
