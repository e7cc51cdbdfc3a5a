/*
 * Looks up add-device information for an NVR from its serial number and credentials.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras.AddCameras.Private;
using Common;

#nullable enable

namespace CameraCompanion.Cameras.AddCameras
{
    internal interface INvrInfoRetriever
    {
        /// <summary>
        /// Nullable context is on, so a null result means no information was obtained.
        /// </summary>
        Task<AddDeviceInfo?> TryGetNvrDeviceInfoAsync(SerialNumber serialNumber, NetworkCredential credentials, CancellationToken ct);
    }
}
