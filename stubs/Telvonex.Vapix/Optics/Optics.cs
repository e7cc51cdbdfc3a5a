// Stand-in for the maker's Vapix API (Telvonex.Vapix.Optics): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Optics
{
    public class OpticsSetupPositions
    {
        public OpticsSetupPositions(float zoom, float focus)
        {
            this.Zoom = zoom;
            this.Focus = focus;
        }

        public float Zoom { get; }

        public float Focus { get; }
    }

    public class OpticsSetupCapabilities
    {
        public OpticsSetupCapabilities(bool isOpticsSetupCgiSupported, bool isAutofocusSupported)
        {
            this.IsOpticsSetupCgiSupported = isOpticsSetupCgiSupported;
            this.IsAutofocusSupported = isAutofocusSupported;
        }

        public bool IsOpticsSetupCgiSupported { get; }

        public bool IsAutofocusSupported { get; }
    }

    public interface IOpticsClient
    {
        Task SetParametersAsync(VapixVideoSource source, NameValueCollection parameters, CancellationToken ct);

        Task PerformAutofocusAsync(VapixVideoSource source, CancellationToken ct);

        Task<OpticsSetupPositions> GetPositionsAsync(VapixVideoSource source, CancellationToken ct);

        Task<OpticsSetupCapabilities> GetOpticsSetupCapabilitiesAsync(VapixVideoSource source, CancellationToken ct);
    }

    internal class OpticsClient : IOpticsClient
    {
        public Task SetParametersAsync(VapixVideoSource source, NameValueCollection parameters, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(source.Device);
            state.Save("NameValueCollection", parameters);
            return Task.CompletedTask;
        }

        public Task PerformAutofocusAsync(VapixVideoSource source, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(source.Device);
            state.Record($"PerformAutofocusAsync()");
            return Task.CompletedTask;
        }

        public Task<OpticsSetupPositions> GetPositionsAsync(VapixVideoSource source, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(source.Device);
            return Task.FromResult(state.Load("OpticsSetupPositions", new OpticsSetupPositions(0, 0)));
        }

        public Task<OpticsSetupCapabilities> GetOpticsSetupCapabilitiesAsync(VapixVideoSource source, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(source.Device);
            return Task.FromResult(state.Load("OpticsSetupCapabilities", new OpticsSetupCapabilities(false, false)));
        }
    }
}
