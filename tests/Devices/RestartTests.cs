namespace Tests.Devices
{
    using System;
    using System.Collections.Immutable;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.ApplicationStartup.Services;
    using CameraCompanion.ApplicationWindow.Error;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.Configuration;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.VideoSources;
    using CameraCompanion.NorraRia.Devices;
    using CameraCompanion.Session;
    using CameraCompanion.Session.Private;
    using CameraCompanion.Sites.Access.User;
    using CameraCompanion.Devices.Restart;
    using CameraCompanion.Wrappers.Vapix.Param;
    using global::Common;
    using global::NorraRia.Common;
    using Telvonex.Vapix;
    using Tests.Cameras;
    using Tests.Recordings;
    using Xunit;

    public class RestartTests
    {
        [Fact]
        public async Task ARestartedDeviceComesBack()
        {
            var host = DevicesContainer.SetUp("restart.test");
            host.Parameters["Brand.ProdNbr"] = "M3000";
            // The main window's error overlay and error dialogs (WPF, which does not load here) show nothing.
            var c = ProgramContainer.Build(b =>
            {
                b.RegisterInstance(Double<IErrorOverlayService>.Answering((name, args) => null));
                b.RegisterInstance(Double<IConfigurationErrorHandler>.Answering((name, args) => null));
            }).WithoutCloud();
            // The site's session holds the device, as opening the site gives it.
            ((IAutoStartedPlugin)c.Resolve<ISessionDeviceMediator>()).Start();
            c.Resolve<ISiteSessionService>().StartSession(UserAccessLevel.Administrator, new[]
            {
                new StartSessionDevice(new DeviceId("d-70"), new SerialNumber("ACCC00000070"), "agent-70", "Entrance", "M3000", "restart.test", "11.0.0", 80,
                    ProtocolScheme.Http, ProductType.Camera, NetworkStatus.Connected, NetworkStatus.Connected, ImmutableList<VideoSourceModel>.Empty, 1,
                    MaintenanceOperationStatus.None, false),
            }, CancellationToken.None);
            var clock = Stopwatch.StartNew();
            while (!c.Resolve<IDeviceService>().IsSerialNumberInSession(new SerialNumber("ACCC00000070")) && clock.Elapsed < TimeSpan.FromSeconds(20))
            {
                await Task.Delay(20);
            }

            await c.Resolve<IRestartService>().RestartAsync(new SerialNumber("ACCC00000070"));

            while (host.Restarts == 0 && clock.Elapsed < TimeSpan.FromSeconds(20))
            {
                await Task.Delay(20);
            }

            Assert.Equal(1, host.Restarts);
            var parameters = c.Resolve<IParamClientWrapper>();
            var device = new Device("ACCC00000070");
            while (host.IsRestarting && clock.Elapsed < TimeSpan.FromSeconds(20))
            {
                await Task.Delay(20);
            }

            Assert.Equal("M3000", (await parameters.GetParametersAsync(device, new[] { "Brand.ProdNbr" }, CancellationToken.None))["Brand.ProdNbr"]);
        }
    }
}
