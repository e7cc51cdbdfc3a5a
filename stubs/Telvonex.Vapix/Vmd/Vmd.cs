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
    /// <summary>The cameras and profiles that VMD4 and VMD Lite configurations share.</summary>
    public abstract class Vmd4CompatibleConfiguration
    {
        protected Vmd4CompatibleConfiguration(IList<Vmd4CameraConfiguration> cameras, IList<Vmd4Profile> profiles)
        {
            this.Cameras = cameras ?? new List<Vmd4CameraConfiguration>();
            this.Profiles = profiles ?? new List<Vmd4Profile>();
        }

        public IList<Vmd4CameraConfiguration> Cameras { get; }

        public IList<Vmd4Profile> Profiles { get; }
    }

    public class Vmd4Configuration : Vmd4CompatibleConfiguration
    {
        public Vmd4Configuration(IList<Vmd4CameraConfiguration> cameras, IList<Vmd4Profile> profiles)
            : base(cameras, profiles)
        {
        }
    }

    public class Vmd4CameraConfiguration
    {
        public Vmd4CameraConfiguration(bool active, int id, int rotation = 0)
        {
            this.Active = active;
            this.Id = id;
            this.Rotation = rotation;
        }

        public bool Active { get; }

        public int Id { get; }

        public int Rotation { get; }
    }

    public class Vmd4Profile
    {
        public Vmd4Profile(string name, int camera, int uid, IList<Vmd4Trigger> triggers, IList<Vmd4Filter> filters, uint eventDuration)
            : this(name, camera, uid, triggers, filters, (int)eventDuration)
        {
        }

        public Vmd4Profile(string name, int camera, int uid, IList<Vmd4Trigger> triggers, IList<Vmd4Filter> filters, int? eventDuration = null)
        {
            this.Name = name;
            this.Camera = camera;
            this.Uid = uid;
            this.Triggers = triggers ?? new List<Vmd4Trigger>();
            this.Filters = filters ?? new List<Vmd4Filter>();
            this.EventDuration = eventDuration;
        }

        public string Name { get; }

        public int Camera { get; }

        public int Uid { get; }

        public IList<Vmd4Trigger> Triggers { get; }

        public IList<Vmd4Filter> Filters { get; }

        public int? EventDuration { get; }
    }

    public class Vmd4Trigger
    {
        public Vmd4Trigger(string type, IList<List<double>> data)
        {
            this.Type = type;
            this.Data = data;
        }

        public string Type { get; }

        public IList<List<double>> Data { get; }
    }

    public class Vmd4Filter
    {
        public Vmd4Filter(string type, bool active, object data)
        {
            this.Type = type;
            this.Active = active;
            this.Data = data;
        }

        public string Type { get; }

        public bool Active { get; }

        public object Data { get; }
    }

    public class VmdLiteConfiguration : Vmd4CompatibleConfiguration
    {
        public VmdLiteConfiguration()
            : this(null, null)
        {
        }

        public VmdLiteConfiguration(IList<Vmd4CameraConfiguration> cameras, IList<Vmd4Profile> profiles)
            : base(cameras, profiles)
        {
        }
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
            return Task.FromResult(state.Load("Vmd4Configuration", new Vmd4Configuration(null, null)));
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
            return Task.FromResult(state.Load("VmdLiteConfiguration", new VmdLiteConfiguration()));
        }

        public Task SetConfigurationAsync(VapixDevice device, VmdLiteConfiguration configuration, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("VmdLiteConfiguration", configuration);
            return Task.CompletedTask;
        }
    }
}
