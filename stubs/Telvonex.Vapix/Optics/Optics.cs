// Stand-in for the maker's Vapix API (Telvonex.Vapix.Optics): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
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
        /// <summary>Moves the source's zoom (azoom) and focus (afocus) to the positions sent, fractions of their range.</summary>
        public Task SetParametersAsync(VapixVideoSource source, NameValueCollection parameters, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(source.Device);
            lock (state)
            {
                var positions = Positions(state, source);
                state.Save(PositionsKey(source), new OpticsSetupPositions(Position(parameters["azoom"]) ?? positions.Zoom, Position(parameters["afocus"]) ?? positions.Focus));
            }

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
            return Task.FromResult(Positions(DeviceHost.Authorized(source.Device), source));
        }

        public Task<OpticsSetupCapabilities> GetOpticsSetupCapabilitiesAsync(VapixVideoSource source, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(source.Device);
            return Task.FromResult(state.Load("OpticsSetupCapabilities", new OpticsSetupCapabilities(false, false)));
        }

        /// <summary>Where the source's zoom and focus are (at the start of their range until moved).</summary>
        private static OpticsSetupPositions Positions(DeviceRecord state, VapixVideoSource source)
        {
            return state.Load(PositionsKey(source), new OpticsSetupPositions(0, 0));
        }

        private static string PositionsKey(VapixVideoSource source) => "OpticsSetupPositions:" + source.VideoSourceIndex;

        private static float? Position(string value)
        {
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var position) ? position : (float?)null;
        }
    }
}
