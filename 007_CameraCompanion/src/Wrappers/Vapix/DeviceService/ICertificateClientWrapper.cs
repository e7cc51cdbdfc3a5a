/*
 * Lists certificates and their status on a Device, generates a new certificate, and activates one
 * by id. Activation also takes the ProductType, which the other calls do not.
 */
namespace CameraCompanion.Wrappers.Vapix.DeviceService
{
    using Telvonex.Vapix.DeviceService;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.ProductInfo;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public interface ICertificateClientWrapper
    {
        Task<IEnumerable<Certificate>> GetCertificatesAsync(Device device, CancellationToken ct);
        Task<IEnumerable<CertificateStatus>> GetCertificatesStatusAsync(Device device, CancellationToken ct);
        Task<Certificate> GenerateCertificateAsync(Device device, CancellationToken ct);
        Task ActivateCertificateAsync(Device device, string certificateId, ProductType productType, CancellationToken ct);
    }
}
