// Stand-in for the maker's Vapix API (Telvonex.Vapix.DeviceService): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.DeviceService
{
    public class Certificate
    {
        public Certificate(string certificateIdField, BinaryData certificate1Field)
        {
            this.CertificateIdField = certificateIdField;
            this.Certificate1Field = certificate1Field;
        }

        public string CertificateIdField { get; }

        /// <summary>The certificate's DER bytes.</summary>
        public BinaryData Certificate1Field { get; }
    }

    public class CertificateStatus
    {
        public CertificateStatus(string certificateId, bool isActive)
        {
            this.CertificateIdField = certificateId;
            this.StatusField = isActive;
        }

        public string CertificateIdField { get; }

        public bool StatusField { get; }
    }

    public class BinaryData
    {
        public BinaryData(byte[] dataField)
        {
            this.DataField = dataField;
        }

        public byte[] DataField { get; }

        public static implicit operator byte[](BinaryData data)
        {
            return data?.DataField;
        }
    }

    public class CreateCertificateRequest
    {
        public CreateCertificateRequest(string id, string subjectCommonName, DateTime validFrom, DateTime validTo)
        {
            this.Id = id;
            this.SubjectCommonName = subjectCommonName;
            this.ValidFrom = validFrom;
            this.ValidTo = validTo;
        }

        public string Id { get; }

        public string SubjectCommonName { get; }

        public DateTime ValidFrom { get; }

        public DateTime ValidTo { get; }
    }

    public class SetCertificatesStatusRequest
    {
        public SetCertificatesStatusRequest(IList<CertificateStatus> statuses)
        {
            this.Statuses = statuses;
        }

        public IList<CertificateStatus> Statuses { get; }
    }

    public interface ICertificateClient
    {
        Task<CertificatesSimpleList> GetCertificatesAsync(VapixDevice device, CancellationToken ct);

        Task<CertificateStatusSimpleList> GetCertificatesStatusAsync(VapixDevice device, CancellationToken ct);

        Task<CreateCertificateResponse> GenerateCertificatesAsync(VapixDevice device, CreateCertificateRequest request, CancellationToken ct);

        Task SetCertificatesStatusAsync(VapixDevice device, SetCertificatesStatusRequest request, CancellationToken ct);
    }

    internal class CertificateClient : ICertificateClient
    {
        public Task<CertificatesSimpleList> GetCertificatesAsync(VapixDevice device, CancellationToken ct)
        {
            var certificates = DeviceHost.Authorized(device).Items<Certificate>("Certificates");
            lock (certificates)
            {
                return Task.FromResult(new CertificatesSimpleList(certificates.ToList()));
            }
        }

        public Task<CertificateStatusSimpleList> GetCertificatesStatusAsync(VapixDevice device, CancellationToken ct)
        {
            var statuses = DeviceHost.Authorized(device).Items<CertificateStatus>("CertificateStatuses");
            lock (statuses)
            {
                return Task.FromResult(new CertificateStatusSimpleList(statuses.ToList()));
            }
        }

        /// <summary>Makes a self-signed certificate for the subject asked for, as the device would, and keeps it.</summary>
        public Task<CreateCertificateResponse> GenerateCertificatesAsync(VapixDevice device, CreateCertificateRequest request, CancellationToken ct)
        {
            var certificates = DeviceHost.Authorized(device).Items<Certificate>("Certificates");
            using (var key = global::System.Security.Cryptography.RSA.Create(2048))
            {
                var certificateRequest = new global::System.Security.Cryptography.X509Certificates.CertificateRequest(
                    "CN=" + request.SubjectCommonName, key, global::System.Security.Cryptography.HashAlgorithmName.SHA256, global::System.Security.Cryptography.RSASignaturePadding.Pkcs1);
                using (var certificate = certificateRequest.CreateSelfSigned(request.ValidFrom, request.ValidTo))
                {
                    var data = new BinaryData(certificate.RawData);
                    lock (certificates)
                    {
                        certificates.RemoveAll(c => c.CertificateIdField == request.Id);
                        certificates.Add(new Certificate(request.Id, data));
                    }

                    return Task.FromResult(new CreateCertificateResponse(request.Id, data));
                }
            }
        }

        /// <summary>Sets the certificates' statuses; with one active, the device answers HTTPS.</summary>
        public Task SetCertificatesStatusAsync(VapixDevice device, SetCertificatesStatusRequest request, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            var statuses = state.Items<CertificateStatus>("CertificateStatuses");
            lock (statuses)
            {
                foreach (var status in request.Statuses)
                {
                    statuses.RemoveAll(s => s.CertificateIdField == status.CertificateIdField);
                    statuses.Add(status);
                }
            }

            if (request.Statuses.Any(s => s.StatusField))
            {
                DeviceHost.ServeHttps(state);
            }

            return Task.CompletedTask;
        }
    }

    public class CertificatesSimpleList
    {
        public CertificatesSimpleList(IEnumerable<Certificate> certificates)
        {
            this.Certificates = certificates.ToList();
        }

        public IList<Certificate> Certificates { get; }
    }

    public class CertificateStatusSimpleList
    {
        public CertificateStatusSimpleList(IEnumerable<CertificateStatus> statuses)
        {
            this.CertificateStatuses = statuses.ToList();
        }

        public IList<CertificateStatus> CertificateStatuses { get; }
    }

    public class CreateCertificateResponse
    {
        public CreateCertificateResponse(string certificateIdField, BinaryData certificate1Field)
        {
            this.CertificateIdField = certificateIdField;
            this.Certificate1Field = certificate1Field;
        }

        public string CertificateIdField { get; }

        /// <summary>The certificate's DER bytes.</summary>
        public BinaryData Certificate1Field { get; }
    }
}
