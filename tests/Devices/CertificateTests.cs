/*
 * Checks that the certificate service, resolved from the devices container with the program's
 * certificate, device-service, parameter and delay registrations, sets up a certificate on a
 * camera that has none. The device host records what the service did: the certificates, their
 * statuses and the parameters set. The CloudDevices double records the folder and thumbprint
 * handed to the cloud. NoSession never ends the session and refuses the direct-device conversion,
 * so any call to it fails the test.
 */
namespace Tests.Devices
{
    using System;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.Cameras.TiltOrientations;
    using CameraCompanion.Common.Service;
    using CameraCompanion.Devices.Certificates;
    using CameraCompanion.Devices.Certificates.Private;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.NorraRia.Devices;
    using CameraCompanion.OfflineMode;
    using CameraCompanion.OfflineMode.Private;
    using CameraCompanion.Session;
    using CameraCompanion.Session.Notifications;
    using CameraCompanion.Wrappers.Connect.Devices;
    using global::Common;
    using Telvonex.Vapix;
    using Telvonex.Vapix.DeviceService;
    using Xunit;

    /// <summary>
    /// The device certificate service as the program registers it, over the Vapix certificate and
    /// parameter clients and the device host; the cloud's device list and the session are doubles.
    /// </summary>
    public class CertificateTests
    {
        [Fact]
        public async Task ACameraWithoutCertificateGetsOneActiveWithHttpsAndItsThumbprintIsStored()
        {
            // NewDevice also returns the host, whose stored items and parameters the asserts read
            // back.
            var device = DevicesContainer.NewDevice(out var host);
            var cloud = new CloudDevices();
            // The registrations in the lambda supply the doubles; the strings name the namespaces
            // passed to DevicesContainer.Build.
            var service = DevicesContainer.Build(
                b =>
                {
                    b.RegisterInstance(cloud).As<IDevicesClientWrapper>();
                    b.RegisterType<Reachable>().As<IConnectivityService>();
                    // One registration serves both the session notifier and the device converter
                    // interfaces.
                    b.RegisterType<NoSession>().As<ISessionNotifier>().As<IToNonCloudBridgeVapixDeviceConverter>();
                    b.RegisterType<ProtocolSchemeChangedMediator>().As<IProtocolSchemePublisher>();
                    b.RegisterType<ThumbprintCertificateCache>().As<IThumbprintCertificateCache>();
                },
                "CameraCompanion.Devices.Certificates.Private",
                "CameraCompanion.Wrappers.Vapix.DeviceService.Private",
                "CameraCompanion.Wrappers.Vapix.Param",
                "CameraCompanion.Common.Delay.Private").Resolve<IDeviceCertificateService>();

            // The folder id "site-1" must come back with the thumbprint in the cloud's
            // UpdateDeviceAsync call.
            Assert.True(await service.TryGetAndStoreDeviceCertificateThumbprintAsync("site-1", device, ProductType.Camera, CancellationToken.None));

            // The camera started with no certificates and must end with exactly one.
            var certificate = Assert.Single(host.Items<Certificate>("Certificates"));
            // Exactly one certificate status is recorded, and its StatusField is true.
            Assert.True(Assert.Single(host.Items<CertificateStatus>("CertificateStatuses")).StatusField);
            // The thumbprint stored in the cloud must equal the one extracted from the certificate
            // on the device, under the same folder id.
            Assert.Equal(("site-1", certificate.ExtractThumbprint()), cloud.Stored);
            // Counts the parameters whose names contain BoaGroupPolicy, matched ordinally so case
            // counts, and whose value is "both"; exactly three must match.
            Assert.Equal(3, host.Parameters.Count(p => p.Key.Contains("BoaGroupPolicy", StringComparison.Ordinal) && p.Value == "both"));
        }

        /// <summary>
        /// Test double of the cloud's device list: keeps the thumbprint stored for a device.
        /// </summary>
        private sealed class CloudDevices : IDevicesClientWrapper
        {
            /// <summary>
            /// The last folder id and thumbprint passed to UpdateDeviceAsync; both are null until
            /// the first call.
            /// </summary>
            public (string Site, string Thumbprint) Stored { get; private set; }

            public Task<bool> UpdateDeviceAsync(SerialNumber serialNumber, string folderId, CancellationToken ct, string name = null, string videoSourceProvider = null,
                string recordedVideoProvider = null, int? videoSourceCount = null, string certificateThumbprint = null, TiltOrientation? tiltOrientation = null)
            {
                // Keeps only the folder and thumbprint, ignores the other optional fields, and
                // always reports success.
                this.Stored = (folderId, certificateThumbprint);
                return Task.FromResult(true);
            }

            /// <summary>
            /// Every other member throws NotSupportedException, so any use of them by the service
            /// fails the test.
            /// </summary>
            public Task<IImmutableList<NorraRiaDeviceInfo>> TryGetDevicesAsync(string folderId, CancellationToken ct) => throw new NotSupportedException();

            public Task<ServiceResponse<NorraRiaDeviceInfo>> GetDeviceAsync(SerialNumber serialNumber, CancellationToken ct) => throw new NotSupportedException();

            public Task<ServiceResponse<NorraRiaDeviceInfo>> AddDeviceAsync(SerialNumber serialNumber, string name, string address, NetworkCredential credentials, string communicationAgentId, CancellationToken ct) => throw new NotSupportedException();

            public Task<bool> RemoveDeviceAsync(SerialNumber serialNumber, CancellationToken ct) => throw new NotSupportedException();

            public Task<bool> AddDeviceEventTopicAsync(SerialNumber serialNumber, string eventTopic, CancellationToken ct) => throw new NotSupportedException();

            public Task<IImmutableList<DeviceEventTopicInfo>> GetDeviceEventTopicsAsync(SerialNumber serialNumber, CancellationToken ct) => throw new NotSupportedException();

            public Task<bool> RemoveDeviceEventTopicAsync(SerialNumber serialNumber, string topicId, CancellationToken ct) => throw new NotSupportedException();
        }

        /// <summary>
        /// Test double of the session, which never ends here, and of the direct device address,
        /// which a certificate's setup never asks for.
        /// </summary>
        private sealed class NoSession : ISessionNotifier, IObservable<SessionNotification>, IDisposable, IToNonCloudBridgeVapixDeviceConverter
        {
            /// <summary>
            /// The notifier is its own observable and its own subscription: subscribing returns
            /// this, disposing does nothing, and no notification is ever pushed.
            /// </summary>
            public IObservable<SessionNotification> SessionChanged => this;

            public IDisposable Subscribe(IObserver<SessionNotification> observer) => this;

            public void Dispose()
            {
            }

            /// <summary>
            /// Throws, so a certificate setup that asked for the direct device address would fail.
            /// </summary>
            public VapixDevice ToVapixDevice(ConnectionInfo connectionInfo, NetworkCredential credentials) => throw new NotSupportedException();
        }
    }
}
