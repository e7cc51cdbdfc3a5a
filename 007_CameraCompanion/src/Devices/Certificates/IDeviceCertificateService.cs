/*
 * Reads a device certificate for a product type and returns it in a ServiceResponse, or reads it
 * and stores it under a site id, returning only a bool.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.DeviceService;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Devices.Certificates
{
    internal interface IDeviceCertificateService
    {
        Task<ServiceResponse<Certificate>> TryGetDeviceCertificateThumbprintAsync(Device device, ProductType productType, CancellationToken ct);

        Task<bool> TryGetAndStoreDeviceCertificateThumbprintAsync(string siteId, Device device, ProductType productType, CancellationToken ct);
    }
}
