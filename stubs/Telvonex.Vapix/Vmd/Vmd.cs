// Stand-in for the maker's Vapix API (Telvonex.Vapix.Vmd): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Vmd
{
    public class Vmd4Configuration
    {
    }

    public class Vmd4CameraConfiguration
    {
    }

    public class Vmd4Profile
    {
    }

    public class Vmd4Trigger
    {
    }

    public class Vmd4Filter
    {
    }

    public class VmdLiteConfiguration
    {
    }

    public interface IVmd4Client
    {
        Task<Vmd4Configuration> GetConfigurationAsync(VapixDevice device, CancellationToken ct);

        Task SetConfigurationAsync(VapixDevice device, Vmd4Configuration configuration, CancellationToken ct);

        Task StartVisualConfirmationAsync(VapixDevice device, int profile, int[] transformationMatrix, CancellationToken ct);

        Task StopVisualConfirmationAsync(VapixDevice device, CancellationToken ct);
    }

    internal class Vmd4Client : IVmd4Client
    {
        public Task<Vmd4Configuration> GetConfigurationAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<Vmd4Configuration>("Vmd4Configuration"));
        }

        public Task SetConfigurationAsync(VapixDevice device, Vmd4Configuration configuration, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("Vmd4Configuration", configuration);
            return Task.CompletedTask;
        }

        public Task StartVisualConfirmationAsync(VapixDevice device, int profile, int[] transformationMatrix, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"StartVisualConfirmationAsync({profile}, {transformationMatrix})");
            return Task.CompletedTask;
        }

        public Task StopVisualConfirmationAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"StopVisualConfirmationAsync()");
            return Task.CompletedTask;
        }
    }

    public interface IVmdLiteClient
    {
        Task<VmdLiteConfiguration> GetConfigurationAsync(VapixDevice device, CancellationToken ct);

        Task SetConfigurationAsync(VapixDevice device, VmdLiteConfiguration configuration, CancellationToken ct);
    }

    internal class VmdLiteClient : IVmdLiteClient
    {
        public Task<VmdLiteConfiguration> GetConfigurationAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<VmdLiteConfiguration>("VmdLiteConfiguration"));
        }

        public Task SetConfigurationAsync(VapixDevice device, VmdLiteConfiguration configuration, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("VmdLiteConfiguration", configuration);
            return Task.CompletedTask;
        }
    }
}
