namespace Tests.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.Api;
    using CameraCompanion.Devices.Attributes;
    using CameraCompanion.Devices.Chipset;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.ProductInfo;
    using global::Common;
    using Telvonex.Vapix;
    using Telvonex.Vapix.Users;

    /// <summary>
    /// Builds the program's services of the given namespaces by Autofac scanning, as the program
    /// joins them, over all of the Vapix stand-in; each device stands at its own address in the
    /// device host.
    /// </summary>
    internal static class DevicesContainer
    {
        private static int count;

        public static T Resolve<T>(params string[] namespaces)
        {
            return Build(_ => { }, namespaces).Resolve<T>();
        }

        public static IContainer Build(Action<ContainerBuilder> registerDoubles, params string[] namespaces)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAssemblyTypes(typeof(VapixDevice).Assembly).Where(t => t.GetConstructors().Length > 0).AsSelf().AsImplementedInterfaces();
            builder.RegisterTypes(ProgramTypes().Where(t => (t.Attributes & System.Reflection.TypeAttributes.VisibilityMask) <= System.Reflection.TypeAttributes.Public && namespaces.Contains(t.Namespace) && !t.IsAbstract).ToArray())
                .AsSelf()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<AtOwnAddress>().As<IToVapixDeviceConverter>();
            registerDoubles(builder);
            return builder.Build();
        }

        /// <summary>
        /// The program's types that load here: those beneath WPF types do not.
        /// </summary>
        private static Type[] ProgramTypes()
        {
            try
            {
                return typeof(Device).Assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        /// <summary>
        /// A device not seen before, and its state in the device host.
        /// </summary>
        public static Device NewDevice(out DeviceRecord host)
        {
            var device = new Device(new SerialNumber("ACCC8E" + Interlocked.Increment(ref count).ToString("D6")));
            host = SetUp(AtOwnAddress.AddressOf(device));
            return device;
        }

        /// <summary>
        /// The device at an address with its first user set up (root, by default with the program's
        /// default password): a factory-new device answers nothing else.
        /// </summary>
        public static DeviceRecord SetUp(string address, string password = "pass")
        {
            var host = DeviceHost.Of(address);
            var users = host.Get<List<User>>();
            lock (users)
            {
                if (users.Count == 0)
                {
                    users.Add(new User("root", UserGroup.Root, true, password));
                }
            }

            return host;
        }

        /// <summary>
        /// Test double of the program's device converter: each serial number at its own address.
        /// </summary>
        private sealed class AtOwnAddress : IToVapixDeviceConverter
        {
            public static string AddressOf(Device device) => "device-" + device.SerialNumber + ".test";

            public VapixDevice ToVapixDevice(Device device) => new VapixDevice(AddressOf(device), 80, new NetworkCredential("root", "pass"));

            public VapixVideoSource ToVapixVideoSource(Camera camera) => this.ToVapixVideoSource(camera.SerialNumber, camera.VideoSourceIndex);

            public VapixVideoSource ToVapixVideoSource(SerialNumber serialNumber, uint videoSourceIndex) => new VapixVideoSource(this.ToVapixDevice(new Device(serialNumber)), (int)videoSourceIndex);
        }
    }

    /// <summary>
    /// Test double of the program's store of device attributes: what storage the device has.
    /// </summary>
    internal sealed class Attributes : IDeviceAttributesStore
    {
        private readonly bool localStorage;
        private readonly bool networkStorage;

        public Attributes(bool localStorage, bool networkStorage)
        {
            this.localStorage = localStorage;
            this.networkStorage = networkStorage;
        }

        public Task<DeviceAttributes> GetAttributesAsync(SerialNumber serialNumber, ProductType productType) =>
            Task.FromResult(new DeviceAttributes(serialNumber, null, default(Architecture), this.localStorage, this.networkStorage, true, true));

        public Task<DeviceAttributes> GetAttributesAsync(Device device, ProductType productType) => this.GetAttributesAsync(device.SerialNumber, productType);
    }

    /// <summary>
    /// Test double of the program's connectivity check: every device answers.
    /// </summary>
    internal sealed class Reachable : IConnectivityService
    {
        public Task<ConnectivityResult> CheckConnectivityAsync(ProductType productType, Device device, CancellationToken ct) => Task.FromResult(ConnectivityResult.Ok);
    }

    /// <summary>
    /// Test double of the program's API discovery: the device offers no optional API.
    /// </summary>
    internal sealed class NoApis : IApiService
    {
        public Task<bool> IsApiAvailableAsync(Device device, string apiId, CancellationToken ct, Version minVersion = null) => Task.FromResult(false);

        public void Start()
        {
        }
    }
}
