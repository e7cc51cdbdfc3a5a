/*
 * Tests for configuring cameras. Each test sets up a simulated host by address, builds the
 * program's Autofac container and maps a serial to that address in the IIpAddressCache. It then
 * resolves one configuration service and checks what that service writes to the host's parameters
 * or reads back from them. Services that need WPF, or that would wait in real time, are replaced
 * in the container. The last test drives the configuration locker from many tasks at once. NoWait
 * is internal so the add-devices tests can register it as well.
 */
namespace Tests.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.ApplicationWindow.Error;
    using CameraCompanion.Cameras;
    using CameraCompanion.Cameras.FocusAndZoom;
    using CameraCompanion.Cameras.ImageSettings.Private;
    using CameraCompanion.Cameras.ImageSettings.Private.Controls;
    using CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance;
    using CameraCompanion.Cameras.ImageSettings.Private.Groups.DayAndNight;
    using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
    using CameraCompanion.Cameras.TiltOrientations;
    using CameraCompanion.Common.BrowserDialog;
    using CameraCompanion.Common.ConfirmationDialog;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.Common.UI.Progress;
    using CameraCompanion.Common.Delay;
    using CameraCompanion.Configuration;
    using CameraCompanion.Configuration.WebPage.Private;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Media.StreamProfiles;
    using CameraCompanion.Media.StreamProfiles.Resolutions;
    using global::Common;
    using Telvonex.Vapix;
    using Telvonex.Vapix.Param.ParameterDefinitions;
    using Tests.Devices;
    using Xunit;

    public class ConfigureCamerasTests
    {
        [Fact]
        public async Task TheChosenMountOrientationIsWrittenToTheCamera()
        {
            DevicesContainer.SetUp("wiz-tilt.test");
            // The orientation service is replaced with this instance so the test can read what the
            // installation saved.
            var saved = new SavedOrientations();
            var container = ProgramContainer.Build(b =>
            {
                b.RegisterType<NoWait>().As<IDelayService>();
                b.RegisterInstance(saved).As<ITiltOrientationService>();
            });
            container.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo("ACCC00000020", 80, ProtocolScheme.Http, "wiz-tilt.test"));

            // Setting the ceiling orientation must do two things: write the camera's parameters
            // and save the choice through ITiltOrientationService.
            await container.Resolve<ITiltOrientationInstallation>().SetTiltOrientationAsync(new Device("ACCC00000020"), TiltOrientation.Ceiling, CancellationToken.None);

            var parameters = DeviceHost.Of("wiz-tilt.test").Parameters;
            // Both the flag saying an orientation was set and the tilt value must reach the host.
            Assert.Equal(("yes", "-90"), (parameters["System.CameraOrientationSet"], parameters["ImageSource.I0.CameraTiltOrientation"]));
            Assert.Equal(TiltOrientation.Ceiling, saved.Saved["ACCC00000020"]);
        }

        [Fact]
        public async Task TheImageSettingsShowTheCamerasValuesFromTheParametersItsFirmwareHas()
        {
            // One host has brightness only under Sensor, the other only under Video. The parser
            // must read whichever parameter the camera's firmware has.
            DevicesContainer.SetUp("wiz-image.test").Parameters["ImageSource.I0.Sensor.Brightness"] = "40";
            DevicesContainer.SetUp("wiz-image-legacy.test").Parameters["ImageSource.I0.Video.Brightness"] = "70";
            var container = ProgramContainer.Build();
            var addresses = container.Resolve<IIpAddressCache>();
            addresses.AddOrUpdate(new DeviceAddressInfo("ACCC00000021", 80, ProtocolScheme.Http, "wiz-image.test"));
            addresses.AddOrUpdate(new DeviceAddressInfo("ACCC00000022", 80, ProtocolScheme.Http, "wiz-image-legacy.test"));
            var retriever = container.Resolve<IImageSettingsParameterTreeRetriever>();
            var parser = container.Resolve<IImageSettingsGroupParser<AppearanceSettings>>();

            // Each camera's tree is retrieved and parsed for channel 0.
            var current = parser.Parse(await retriever.RetrieveAsync(new Camera("ACCC00000021", 0)), 0u, null).Brightness;
            var legacy = parser.Parse(await retriever.RetrieveAsync(new Camera("ACCC00000022", 0)), 0u, null).Brightness;

            // Both readings must be supported and keep the host's values, 40 and 70.
            Assert.Equal((true, 40), (current.IsSupported, current.Value));
            Assert.Equal((true, 70), (legacy.IsSupported, legacy.Value));
        }

        [Fact]
        public async Task AnImageSettingWithChoicesOffersTheOnesTheCameraLists()
        {
            const string IrCutFilter = "ImageSource.I0.DayNight.IrCutFilter";
            var host = DevicesContainer.SetUp("wiz-daynight.test");
            host.Parameters[IrCutFilter] = "auto";
            // The definition lists three choices, and auto is both the current value and the
            // default.
            host.Definitions[IrCutFilter] = new EnumParameter(IrCutFilter, "auto", new Dictionary<string, string> { ["auto"] = "Auto", ["yes"] = "On", ["no"] = "Off" });
            var container = ProgramContainer.Build();
            container.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo("ACCC00000024", 80, ProtocolScheme.Http, "wiz-daynight.test"));
            // The parameter tree is read from the host, and then the day-and-night group is parsed
            // from it for channel 0.
            var tree = await container.Resolve<IImageSettingsParameterTreeRetriever>().RetrieveAsync(new Camera("ACCC00000024", 0));
            var settings = container.Resolve<IImageSettingsGroupParser<DayAndNightSettings>>().Parse(tree, 0u, null);

            // As the day-and-night group provides it, without the change handler (its error dialog needs WPF).
            var setting = container.Resolve<IImageSettingViewModelProvider>().Provide(
                new ImageSettingViewModelParameter<EnumImageSetting, string>(null, "IR-cut filter", settings.IrcutFilter));

            // The choices keep the order the definition lists them in. Only the values are
            // compared here, not the labels.
            Assert.Equal(new[] { "auto", "yes", "no" }, setting.Values.Select(v => v.Value));
            Assert.Equal("auto", setting.Value);
        }

        [Fact]
        public async Task TheZoomAndFocusSetAreWhereTheCameraThenIs()
        {
            DevicesContainer.SetUp("wiz-optics.test");
            var container = ProgramContainer.Build();
            container.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo("ACCC00000025", 80, ProtocolScheme.Http, "wiz-optics.test"));
            var optics = container.Resolve<IOpticsService>();
            var camera = new Camera("ACCC00000025", 0);

            // As the image settings' zoom and focus sliders send them, one at a time (0 to 100).
            await optics.SetParametersAsync(camera, new NameValueCollection { ["azoom"] = "40" }, CancellationToken.None);
            await optics.SetParametersAsync(camera, new NameValueCollection { ["afocus"] = "75" }, CancellationToken.None);

            // Positions come back as fractions of the slider range: 40 gives 0.4 zoom and 75 gives
            // 0.75 focus.
            var positions = await optics.GetOpticsSetupPositionAsync(camera, CancellationToken.None);
            Assert.Equal((0.4f, 0.75f), (positions.Zoom, positions.Focus));
        }

        [Fact]
        public async Task TwoAddedStreamProfilesAreListedBack()
        {
            DevicesContainer.SetUp("wiz-profiles.test");
            var container = ProgramContainer.Build();
            container.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo("ACCC00000023", 80, ProtocolScheme.Http, "wiz-profiles.test"));
            var profiles = container.Resolve<IStreamProfileService>();
            var device = new Device("ACCC00000023");

            // Both profiles are created in one call.
            await profiles.CreateStreamProfilesAsync(device, ImmutableArray.Create(
                new StreamProfile("High", "Recording", 15, new Resolution(1920, 1080), "h264", null, AudioSetting.Missing),
                new StreamProfile("Low", "Live view", 5, new Resolution(640, 360), "h264", null, AudioSetting.Missing)), CancellationToken.None);

            // Names come back in the order the profiles were created.
            Assert.Equal(new[] { "High", "Low" }, await profiles.GetStreamProfileNamesAsync(device, CancellationToken.None));
            var low = await profiles.TryGetStreamProfileAsync(device, "Low", CancellationToken.None);
            // A profile fetched by name keeps its description, frame rate and resolution.
            Assert.Equal(("Live view", 5, 640), (low.Description, low.FrameRate, low.VideoResolution.Width));
        }

        [Fact]
        public async Task ACamerasWebPageOpensOnItsViewPage()
        {
            // The browser dialog double records the address it is asked to open in this variable.
            Uri opened = null;
            var container = ProgramContainer.Build(b =>
            {
                // The browser dialog, the warning shown before it, the progress dialog and the main window's
                // error overlay are WPF's.
                b.RegisterInstance(Tests.Recordings.Double<IErrorOverlayService>.Answering((name, args) => null));
                b.RegisterInstance(Tests.Recordings.Double<IProgressService>.Answering((name, args) => null));
                b.RegisterInstance(Tests.Recordings.Double<IShowBrowserDialogService>.Answering((name, args) => opened = ((BrowserDialogParameters)args[0]).Path));
                b.RegisterInstance(Tests.Recordings.Double<IConfirmationDialogService>.Answering((name, args) => null));
            });
            container.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo("ACCC00000024", 80, ProtocolScheme.Http, "wiz-page.test"));
            // The command acts on the selected device, so the device is selected first.
            container.Resolve<IDeviceSelectionPublisher>().NotifySelectionChange("ACCC00000024");

            await container.Resolve<OpenDeviceWebPageCommand>().ExecuteAsync();

            // The page opens at the root path with the view fragment.
            Assert.Equal(("/", "#view"), (opened.AbsolutePath, opened.Fragment));
        }

        /// <summary>
        /// Configurations of one device's cameras 3 and 5 that come at once, some taking the cameras'
        /// locks in the order 3, 5 and some in the order 5, 3: each gets its turn.
        /// </summary>
        [Fact]
        public async Task ConfigurationsLockingTheSameCamerasInEitherOrderAllGetTheirTurn()
        {
            var locker = ProgramContainer.Build().Resolve<IConfigurationLocker<string>>();

            // Even-numbered tasks ask for cameras 3 then 5, odd-numbered ones for 5 then 3, so
            // half request the locks in each order.
            var configurations = Enumerable.Range(0, 2000).Select(i => Task.Run(async () =>
            {
                // The body is empty: the lock is taken and released at once by disposing it.
                using (await locker.LockAsync(i % 2 == 0 ? new[] { "3", "5" } : new[] { "5", "3" }, CancellationToken.None))
                {
                }
            }));

            // If two tasks each held one camera while waiting for the other, some would never
            // finish. WaitAsync turns such a hang into a TimeoutException after 30 seconds instead
            // of stalling the run.
            await Task.WhenAll(configurations).WaitAsync(TimeSpan.FromSeconds(30));
        }

        /// <summary>The site's record of each device's orientation (the cloud's device service, which this test leaves out).</summary>
        private sealed class SavedOrientations : ITiltOrientationService
        {
            /// <summary>
            /// Keyed by the serial's string form, which the test reads back directly.
            /// </summary>
            public Dictionary<string, TiltOrientation> Saved { get; } = new Dictionary<string, TiltOrientation>();

            /// <summary>
            /// Reading a serial that was never saved throws KeyNotFoundException from the
            /// dictionary.
            /// </summary>
            public Task<TiltOrientation> GetAsync(SerialNumber serialNumber, CancellationToken ct) => Task.FromResult(this.Saved[serialNumber]);

            public Task<bool> AddOrUpdateAsync(SerialNumber serialNumber, TiltOrientation tiltOrientation, CancellationToken ct)
            {
                // A later save for the same serial overwrites the earlier one, and every save
                // reports success.
                this.Saved[serialNumber] = tiltOrientation;
                return Task.FromResult(true);
            }
        }

        /// <summary>The time the camera is given to apply a change passes at once (unless the wait is cancelled).</summary>
        internal sealed class NoWait : IDelayService
        {
            /// <summary>
            /// Returns at once, with nothing to cancel.
            /// </summary>
            public Task WaitAsync(TimeSpan time) => Task.CompletedTask;

            public Task WaitAsync(TimeSpan time, CancellationToken ct) => ct.IsCancellationRequested ? Task.FromCanceled(ct) : Task.CompletedTask;

            /// <summary>
            /// Returns at once, even if the token is already cancelled.
            /// </summary>
            public void Wait(TimeSpan time, CancellationToken ct)
            {
            }
        }
    }
}
