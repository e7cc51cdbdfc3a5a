/*
 * Reads, creates and activates certificates on a device through the VAPIX certificate client,
 * converting the Device to a VAPIX device on each call. The listing calls unwrap the client's
 * simple-list results into plain sequences. Generation uses the fixed certificate ID and a subject
 * common name built from the device serial number. Activation marks one certificate ID as active
 * by sending a one-entry status list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.DeviceService;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Wrappers.Vapix.DeviceService.Private
{
    internal sealed class CertificateClientWrapper : ICertificateClientWrapper
    {
        /// <summary>
        /// Public so other code can refer to the ID that generated certificates receive. Generating
        /// twice for one device requests the same ID again.
        /// </summary>
        public const string DefaultDeviceCertificateId = "Default (self-signed)";

        private const string DefaultSubjectCnPrefix = "telvonex-";

        private readonly ICertificateClient certificateClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public CertificateClientWrapper(ICertificateClient certificateClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.certificateClient = certificateClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        private static DateTime CertificateExpirationDate => new DateTime(2038, 1, 19, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Recomputed on every read as midnight UTC of the previous day. A call at 15:30 UTC
        /// therefore gives a start 39.5 hours earlier.
        /// </summary>
        private static DateTime CertificateStartDate => DateTime.UtcNow.Date.AddDays(-1);

        public async Task<IEnumerable<Certificate>> GetCertificatesAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            var certificatesSimpleList = await certificateClient.GetCertificatesAsync(toVapixDeviceConverter.ToVapixDevice(device), ct);
            return certificatesSimpleList.Certificates;
        }

        public async Task<IEnumerable<CertificateStatus>> GetCertificatesStatusAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            var certificateStatusSimpleList = await certificateClient.GetCertificatesStatusAsync(toVapixDeviceConverter.ToVapixDevice(device), ct);
            return certificateStatusSimpleList.CertificateStatuses;
        }

        public async Task<Certificate> GenerateCertificateAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            // The subject common name is the prefix plus the lowercased serial, so serial AB12CD
            // gives telvonex-ab12cd.
            var request = new CreateCertificateRequest(
                DefaultDeviceCertificateId,
                DefaultSubjectCnPrefix + device.SerialNumber.ToString().ToLowerInvariant(),
                CertificateStartDate, CertificateExpirationDate);

            var response = await certificateClient.GenerateCertificatesAsync(toVapixDeviceConverter.ToVapixDevice(device), request, ct);
            // Only the ID and certificate fields of the response are kept.
            return new Certificate(response.CertificateIdField, response.Certificate1Field);
        }

        public async Task ActivateCertificateAsync(
            Device device, string certificateId, ProductType productType, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(certificateId, nameof(certificateId));

            // Only the named certificate is sent, flagged active. Statuses of other certificates
            // are not part of the request.
            var certificateStatus = new CertificateStatus(certificateId, isActive: true);
            var request = new SetCertificatesStatusRequest(new List<CertificateStatus> { certificateStatus });
            await certificateClient.SetCertificatesStatusAsync(toVapixDeviceConverter.ToVapixDevice(device), request, ct);
        }
    }
}
