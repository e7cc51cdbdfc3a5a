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
    }

    public class CertificateStatus
    {
    }

    public class BinaryData
    {
    }

    public class CreateCertificateRequest
    {
    }

    public class SetCertificatesStatusRequest
    {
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
    }

    public class CertificateStatusSimpleList
    {
    }

    public class CreateCertificateResponse
    {
    }
}
