/*
 * Gives a device host two running applications and starts the running-applications service. It
 * then feeds the service a status event for one of them before any lookup, and the lookup that
 * follows must still list both names. The full program container is used, with a converter double
 * that sends every device to the one host.
 */
namespace Tests.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.ApplicationStartup.Services;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.Applications.Acaps;
    using CameraCompanion.Metadata.ApplicationEvent.Private;
    using CameraCompanion.Metadata.Private;
    using global::Common;
    using Telvonex.Vapix;
    using Telvonex.Vapix.Applications;
    using Tests.Cameras;
    using Tests.Recordings;
    using Xunit;

    /// <summary>
    /// The running applications of a camera as the program's service keeps them from the device
    /// stand-in and the camera's application events.
    /// </summary>
    public class RunningApplicationsTests
    {
        [Fact]
        public async Task AnApplicationEventBeforeTheFirstLookupLeavesTheOtherApplicationsListed()
        {
            // A new GUID in the address keeps this test's applications in their own host record.
            var vapixDevice = new VapixDevice("running-apps-test-" + Guid.NewGuid(), 80, null);
            var applications = DevicesContainer.SetUp(vapixDevice.Address).Items<CameraApplicationV2>("Applications");
            applications.Add(new CameraApplicationV2("AppA", "A", "1.0", ApplicationStatus.Running));
            applications.Add(new CameraApplicationV2("AppB", "B", "1.0", ApplicationStatus.Running));
            var container = ProgramContainer.Build(b => b.RegisterInstance(Double<IToVapixDeviceConverter>.Answering((name, args) => vapixDevice)));
            var serialNumber = (SerialNumber)"ACCC8E5E0033";
            var running = container.Resolve<IRunningCameraApplicationsService>();
            ((IAutoStartedPlugin)running).Start();
            // The AppB event arrives before GetNamesAsync has ever asked the host, which is the
            // order the test name describes.
            container.Resolve<CameraApplicationEventProcessor>().ProcessEvent(new MetadataEvent(serialNumber, "tnsaxis:CameraApplicationPlatform/AppB/Status",
                DateTime.Now, "Initialized", new Dictionary<string, string>(), new Dictionary<string, string>(), new Dictionary<string, string>()));

            var response = await running.GetNamesAsync(new Device(serialNumber), CancellationToken.None);

            // TryGetResult returns false when the lookup gave no result, and the assertion fails
            // in that case.
            Assert.True(response.TryGetResult(out var names));
            // The names are sorted ordinally so that the order the service returns them in does
            // not matter.
            Assert.Equal(new[] { "AppA", "AppB" }, names.OrderBy(n => n, StringComparer.Ordinal));
        }
    }
}
