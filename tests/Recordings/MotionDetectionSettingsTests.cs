/*
 * Checks OpenVmdSettingsCommand.HasVmdCapabilitiesAsync inside the program container with a few
 * registrations replaced. The dialog and command services answer null or themselves. Every device
 * converts to one VapixDevice. The camera service knows a single camera and its device. Each test
 * then sets up the device host at that VapixDevice's address. It either sets the VMDLite property,
 * or turns VMDLite off and installs a VMD4 application with a given status, refreshed through the
 * installed applications cache. A serial the camera service does not know yields false even when
 * the host reports VMD Lite.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using CameraCompanion.Cameras;
using CameraCompanion.Common.UI.Commands;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Applications.Acaps;
using CameraCompanion.Recordings.MotionDetection;
using CameraCompanion.Recordings.MotionDetection.Private;
using CameraCompanion.Sites.Access.User;
using Telvonex.Vapix;
using Telvonex.Vapix.Applications;
using Xunit;

namespace Tests.Recordings
{
    /// <summary>
    /// The motion detection settings open for a camera that runs VMD4 or that supports VMD Lite,
    /// as the program's open command decides from the device stand-in (the dialog it opens is a WPF
    /// window and does not run here).
    /// </summary>
    public class MotionDetectionSettingsTests
    {
        /// <summary>
        /// The GUID keeps each test instance's device address distinct, so hosts set up by
        /// different tests do not share parameters or applications.
        /// </summary>
        private readonly VapixDevice vapixCamera = new VapixDevice("camera-of-vmd-settings-test-" + System.Guid.NewGuid(), 80, null);
        private readonly Camera camera = new Camera((global::Common.SerialNumber)"ACCC8E5E0014", 0);
        private readonly IContainer container;

        public MotionDetectionSettingsTests()
        {
            var cameras = ImmutableList.Create(this.camera);
            // Declared before the lambda so the lambda can capture it and return the same object
            // from every Register call, letting chained registrations go on.
            IDeviceCommandService commands = null;
            commands = Double<IDeviceCommandService>.Answering((name, args) => name.StartsWith("Register") ? commands : null);
            this.container = Tests.Cameras.ProgramContainer.Build(builder =>
            {
                // The dialog and the command's status gate (through the error overlay) reach WPF,
                // which does not run here.
                builder.RegisterInstance(Double<IVmdDialogService>.Answering((name, args) => null));
                builder.RegisterInstance(commands);
                builder.RegisterInstance(Double<IToVapixDeviceConverter>.Answering((name, args) => this.vapixCamera));
                builder.RegisterInstance(Double<ICameraService>.Answering((name, args) =>
                {
                    // Only this camera's serial is found; its device goes into the out argument at
                    // args[1].
                    if (name == nameof(ICameraService.TryGetDevice) && Equals(args[0], this.camera.SerialNumber))
                    {
                        args[1] = this.camera.Device;
                        return true;
                    }

                    // The Cameras getter lists the one camera; every other member answers null.
                    return name == "get_Cameras" ? cameras : null;
                }));
            });
            // Every test runs as an administrator.
            this.container.Resolve<ICurrentUserAccessLevelService>().CurrentUserAccessLevel = UserAccessLevel.Administrator;
        }

        [Theory]
        [InlineData("yes", true)]
        [InlineData("no", false)]
        public async Task TheSettingsOpenForACameraThatSupportsVmdLite(string vmdLite, bool opens)
        {
            // Only the VMDLite property is set, so "yes" or "no" alone decides the result.
            Tests.Devices.DevicesContainer.SetUp(this.vapixCamera.Address).Parameters["Properties.Motion.VMDLite"] = vmdLite;

            Assert.Equal(opens, await this.container.Resolve<OpenVmdSettingsCommand>().HasVmdCapabilitiesAsync(this.camera.SerialNumber));
        }

        [Theory]
        [InlineData(ApplicationStatus.Running, true)]
        [InlineData(ApplicationStatus.Stopped, false)]
        public async Task TheSettingsOpenForACameraRunningVmd4(ApplicationStatus status, bool opens)
        {
            var host = Tests.Devices.DevicesContainer.SetUp(this.vapixCamera.Address);
            // VMD Lite is off, so only the VMD4 application's status can make the command report
            // capabilities.
            host.Parameters["Properties.Motion.VMDLite"] = "no";
            host.Items<CameraApplicationV2>("Applications").Add(new CameraApplicationV2(OpenVmdSettingsCommand.Vmd4Name, "Motion detection", "4.0", status));
            // The cache must be initialised with the camera before RefreshAsync, which reads the
            // host's Applications list, so that the command sees the installed VMD4.
            var applications = (ICachePlugin)this.container.Resolve<IInstalledApplicationsCache>();
            applications.Initialize(new[] { this.camera });
            await applications.RefreshAsync(this.camera, CancellationToken.None);

            Assert.Equal(opens, await this.container.Resolve<OpenVmdSettingsCommand>().HasVmdCapabilitiesAsync(this.camera.SerialNumber));
        }

        [Fact]
        public async Task AnUnknownDeviceHasNoVmdLiteSupport()
        {
            Tests.Devices.DevicesContainer.SetUp(this.vapixCamera.Address).Parameters["Properties.Motion.VMDLite"] = "yes";

            // This serial is unknown to the camera service, so the device lookup does not find it,
            // whatever the host reports.
            Assert.False(await this.container.Resolve<OpenVmdSettingsCommand>().HasVmdCapabilitiesAsync((global::Common.SerialNumber)"ACCC8E5E0099"));
        }
    }
}
