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
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<CertificatesSimpleList>("CertificatesSimpleList"));
        }

        public Task<CertificateStatusSimpleList> GetCertificatesStatusAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<CertificateStatusSimpleList>("CertificateStatusSimpleList"));
        }

        public Task<CreateCertificateResponse> GenerateCertificatesAsync(VapixDevice device, CreateCertificateRequest request, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<CreateCertificateResponse>("CreateCertificateResponse"));
        }

        public Task SetCertificatesStatusAsync(VapixDevice device, SetCertificatesStatusRequest request, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("SetCertificatesStatusRequest", request);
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
