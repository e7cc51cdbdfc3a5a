/*
 * Gathers the information needed to add a device from its serial number, the credentials that
 * reach it and its product type. The caller can cancel the work with the token.
 */
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using CameraCompanion.Cameras.AddCameras.Private.Nvr;
using CameraCompanion.Credentials;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Vapix.Users;
using Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Users;
using Telvonex.Vapix;

namespace CameraCompanion.Cameras.AddCameras.Private
{
    /// <summary>
    /// Implemented by AddDeviceInfoRetriever.
    /// </summary>
    internal interface IAddDeviceInfoRetriever
    {
        Task<AddDeviceInfo> GetAsync(SerialNumber serialNumber, NetworkCredential credential, ProductType productType, CancellationToken ct);
    }
}
