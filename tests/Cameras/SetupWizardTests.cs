/*
 * Tests of the wizard's onboarding wait and of a full install of two cameras to an existing site.
 * ReplaceWindowsServices and PrepareInstallAsync are internal and static so other test classes can
 * reuse them when they start a program session. The full test logs in with one earlier camera and
 * sets up two simulated cameras on loopback addresses. It then starts the install through
 * ISetupSiteService and waits for the Completed progress notification. Last, it checks the cloud's
 * device list, the storage refresh of the earlier camera, and the settings on each camera's host.
 */
namespace Tests.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.ApplicationWindow.Error;
    using CameraCompanion.Cameras.TiltOrientations;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.Common.Delay;
    using CameraCompanion.Common.Service;
    using CameraCompanion.Configuration;
    using CameraCompanion.Devices.Cache;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.Firmware;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Installation;
    using CameraCompanion.Devices.Storage;
    using CameraCompanion.Devices.Storage.CompanionStorageService.Private;
    using CameraCompanion.Devices.Storage.SDCard;
    using CameraCompanion.SetupWizard;
    using CameraCompanion.SetupWizard.Finish;
    using CameraCompanion.SetupWizard.InstallCameras;
    using CameraCompanion.SetupWizard.InstallCameras.Private;
    using CameraCompanion.SetupWizard.Onboarding.Private;
    using CameraCompanion.SetupWizard.Passphrase;
    using CameraCompanion.Settings;
    using CameraCompanion.Sites;
    using CameraCompanion.Wrappers.Connect.Devices;
    using global::Common;
    using global::Common.Mediating;
    using global::Common.Settings;
    using Telvonex.Firmware.FirmwareInfo;
    using Telvonex.Vapix;
    using Telvonex.Vapix.ActionRules;
    using Telvonex.Vapix.ActionRules.Actions.V1;
    using Telvonex.Vapix.ActionRules.Events;
    using Telvonex.Vapix.Applications;
    using Telvonex.Vapix.DateAndTime;
    using Telvonex.Vapix.Disks;
    using Telvonex.Vapix.Shares;
    using Telvonex.Vapix.Users;
    using Tests.Devices;
    using Tests.Sites;
    using Xunit;

    /// <summary>
    /// Tests in the same xUnit collection never run in parallel with one another.
    /// </summary>
    [Collection("Track")]
    public sealed class SetupWizardTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temporary folder, which Dispose deletes with everything
        /// in it.
        /// </summary>
        private readonly string dataFolder = Directory.CreateTempSubdirectory("wizard").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        /// <summary>
        /// What the wizard's install reaches and this machine cannot load: the main window's error
        /// overlay and error dialogs (WPF) show nothing, the finish page's device statuses (each with its
        /// camera's snapshot, a WPF image) are not kept, the program's waits are not waited, and
        /// Windows' user region (kernel32) is the culture's region, as when Windows fails.
        /// </summary>
        internal static void ReplaceWindowsServices(ContainerBuilder b)
        {
            // Each of these answers null to every call.
            b.RegisterInstance(Tests.Recordings.Double<IErrorOverlayService>.Answering((name, args) => null));
            b.RegisterInstance(Tests.Recordings.Double<IConfigurationErrorHandler>.Answering((name, args) => null));
            b.RegisterInstance(Tests.Recordings.Double<IInstallationStatusService>.Answering((name, args) => null));
            b.RegisterType<ConfigureCamerasTests.NoWait>().As<IDelayService>();
            // Every call to the location service answers with the GeoId of the current culture's
            // region.
            b.RegisterInstance(Tests.Recordings.Double<ILocationService>.Answering((name, args) => System.Globalization.RegionInfo.CurrentRegion.GeoId));
        }

        /// <summary>
        /// The current site to install to, a new one "Home" unless given, with the relay the program starts beside itself once
        /// signed in, the folder the agents are downloaded to (which the first download makes) and this
        /// machine as the time server (where none answers).
        /// </summary>
        internal static async Task<Site> PrepareInstallAsync(ProgramSession session, Site site = null)
        {
            // A site named "Home" is created only when the caller passes none.
            site ??= await session.CreateCurrentSiteAsync("Home");
            await session.StartRelayAsync();
            // CreateDirectory does nothing if the folder already exists, so repeated calls are
            // harmless.
            Directory.CreateDirectory(CameraCompanion.ApplicationUtilities.ApplicationPaths.Applications);
            session.Resolve<ISettingsService>().WriteSetting(session.Resolve<INtpServerSetting>(), "127.0.0.1");
            return site;
        }

        [Fact]
        public async Task OnboardingSucceedsOnlyWhenTheAddedDeviceAlsoConnects()
        {
            var added = Task.FromResult(new ServiceResponse<string>("device"));

            // The add succeeded but the connect task failed, so the whole result is still a
            // failure.
            var neverConnected = await RemoteCallTaskHelper.WaitForCompletedAsync(added,
                Task.FromResult(ServiceResponse<bool>.FailedResponse), new CancellationTokenSource());
            Assert.False(neverConnected.Success);

            // A refused add stops the wait for the device at once.
            var waitForDevice = new CancellationTokenSource();
            // The connect task is an infinite delay on waitForDevice's token, so this await can
            // end only if the helper cancels that source.
            var refused = await RemoteCallTaskHelper.WaitForCompletedAsync(Task.FromResult(ServiceResponse<string>.FailedResponse),
                Task.Delay(Timeout.Infinite, waitForDevice.Token), waitForDevice);
            Assert.False(refused.Success);

            var connected = await RemoteCallTaskHelper.WaitForCompletedAsync(added, Task.CompletedTask, new CancellationTokenSource());
            // When both tasks succeed, the result carries the value from the add response.
            Assert.True(connected.TryGetResult(out var device) && device == "device");
        }

        /// <summary>
        /// The setup wizard's installation to the site the user is in, which holds a camera already; once it
        /// completes, the companion storage of the site's cameras is refreshed at the cloud (by the plugin the
        /// program's start runs).
        /// </summary>
        [Fact]
        public async Task TwoCamerasInstalledToASiteJoinItAtTheCloudWithThePasswordTimeStorageOrientationAndMotionDetectionChosen()
        {
            // The session is disposed asynchronously when the test ends.
            await using var session = await ProgramSession.StartAsync(dataFolder, replace: ReplaceWindowsServices);
            DevicesContainer.SetUp("wiz-earlier.test").Parameters["Brand.ProdType"] = "Network Camera";
            // LogInWithDevicesAsync returns a map from serial to device ID. The ID is used later
            // to leave this camera out of the cloud list and to look for its storage refresh.
            var earlier = (await session.LogInWithDevicesAsync(("ACCC00000046", "wiz-earlier.test")))["ACCC00000046"];
            // After login there is a current site, and the install targets it, so the earlier
            // camera and the new ones end up on the same site.
            Assert.True(session.Resolve<ISiteService>().TryGetCurrentSite(out var current));
            var site = await PrepareInstallAsync(session, current);
            session.Resolve<CompanionStorageConfigurationService>().Start();
            var statuses = new List<DeviceInstallStatusNotification>();
            // The lock guards the list because notifications may arrive on other threads while the
            // install runs.
            session.Resolve<IMediator>().DataObservable<DeviceInstallStatusNotification>().Subscribe(s => { lock (statuses) statuses.Add(s); });
            var completed = new TaskCompletionSource();
            // TrySetResult ignores any Completed notification after the first.
            session.Resolve<IMediator>().DataObservable<InstallationProgressNotification>().Subscribe(n => { if (n.Progress == InstallationProgress.Completed) completed.TrySetResult(); });
            var cameras = new List<WizardCamera>();
            // Cameras on this machine's addresses, where the agent the program installs on each answers.
            foreach (var (serial, address) in new[] { ("ACCC00000044", "127.0.26.1"), ("ACCC00000045", "127.0.26.2") })
            {
                // Each host is set up as a camera with local storage: a mounted ext4 SD disk with
                // its capabilities, the record-to-local-storage action template, and a storage
                // disruption event topic. These are what the install's storage and recording steps
                // read.
                var host = DevicesContainer.SetUp(address);
                host.Parameters["Properties.Firmware.Version"] = "11.0.0";
                host.Parameters["Properties.Image.Resolution"] = "1920x1080,1280x720,640x360";
                host.Parameters["Properties.Image.Format"] = "jpeg,mjpeg,h264";
                host.Parameters["Properties.System.HardwareID"] = "7A1";
                host.Parameters["Properties.LocalStorage.LocalStorage"] = "yes";
                host.Parameters["Brand.ProdNbr"] = "M3000";
                host.Parameters["Properties.System.SerialNumber"] = serial;
                host.Items<Disk>("Disks").Add(new Disk("SD_DISK", "SD card", DiskStatus.Mounted, DiskFileSystem.Ext4, 1000, 900, "S0"));
                host.Save("DiskCapabilities:SD_DISK", new DiskCapabilities(false, new[] { new FileSystemCapabilities(DiskFileSystem.Ext4, true) }));
                host.Items<string>("ActionTemplates").Add(RecordToLocalStorage.TemplateId);
                host.Items<Topic>("EventTopics").Add(new Topic("Storage", Namespace.Tns1, new[] { new Topic("Disruption", Namespace.Tns1) }));
                session.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo(serial, 80, ProtocolScheme.Http, address));
                // The camera's fields agree with its host: firmware "11.0.0", hardware ID "7A1",
                // local storage support, and Ceiling orientation, which is later checked as "-90"
                // on the host.
                var camera = new WizardCamera("Entrance " + serial, serial, new NetworkCredential("root", "pass"), new ConnectionInfo(80, ProtocolScheme.Http, address), "M3000", false, 1, "11.0.0",
                    new HardwareId("7A1"), new DeviceCapabilities(hasLocalStorageSupport: true), ProductType.Camera, new NameValueCollection(), ImmutableArray<ActionRule>.Empty,
                    ImmutableArray<NetworkShare>.Empty, ImmutableArray<Disk>.Empty, TiltOrientation.Ceiling, ImmutableArray<FirmwareDeployment>.Empty, false, true);
                // The storage information wraps the host's own SD disk, so the chosen storage is
                // SD_DISK.
                camera.StorageInformationProvider = new SimpleStorageProvider(new SdCardStorageInformation(host.Items<Disk>("Disks")[0]));
                cameras.Add(camera);
            }

            // Start does not return a task, so completion is seen only through the progress
            // notification awaited below.
            session.Resolve<ISetupSiteService>().Start(cameras.ToImmutableArray<WizardDevice>(), site, DevicePassword.FromString("N3w-secret"),
                new Dictionary<SerialNumber, DiskEncryptionInformation>(), false, CancellationToken.None);
            // WaitAsync throws a TimeoutException after three minutes instead of hanging.
            await completed.Task.WaitAsync(TimeSpan.FromMinutes(3));

            Assert.DoesNotContain(statuses, s => s.StatusType == StatusType.FatalError || s.StatusType == StatusType.Error);
            var atCloud = await session.Resolve<IDevicesClientWrapper>().TryGetDevicesAsync(site.Id, CancellationToken.None);
            // The cloud lists all devices on the site. The earlier camera is left out by ID, and
            // the rest are sorted by serial so the comparison does not depend on order.
            Assert.Equal(new[] { ("ACCC00000044", "M3000"), ("ACCC00000045", "M3000") },
                atCloud.Where(d => d.Id != earlier).Select(d => ((string)d.SerialNumber, d.Model)).OrderBy(d => d.Item1));
            // The refresh is not awaited by the install, so this polls up to 100 times at 100 ms,
            // about 10 seconds, before the assertion.
            for (var i = 0; i < 100 && !session.Service.StorageRefreshes.Contains(earlier); i++)
            {
                await Task.Delay(100);
            }

            Assert.Contains(earlier, session.Service.StorageRefreshes);
            foreach (var address in new[] { "127.0.26.1", "127.0.26.2" })
            {
                var host = DeviceHost.Of(address);
                // The root user's password is the passphrase given to Start.
                Assert.Equal("N3w-secret", Assert.Single(host.Get<List<User>>(), u => u.Name == "root").Password);
                Assert.Equal(("NTP", "127.0.0.1"), (host.Parameters["Time.SyncSource"], host.Parameters["Time.NTP.Server"]));
                // The camera clock must be within one minute of local time in either direction.
                Assert.InRange(DateTime.Now - DeviceClock.Get(host).LocalDateTime, TimeSpan.FromMinutes(-1), TimeSpan.FromMinutes(1));
                // The cleanup policy is set on storage "S0", the group of the SD disk set up
                // above.
                Assert.Equal("fifo", host.Parameters["Storage.S0.CleanupPolicyActive"]);
                Assert.Contains(host.Items<ActionRule>("ActionRules"), r => r.Action is RecordToLocalStorage { StorageId: "SD_DISK" });
                // The Ceiling orientation chosen for the camera shows on the host as "-90".
                Assert.Equal("-90", host.Parameters["ImageSource.I0.CameraTiltOrientation"]);
                // Motion detection counts as installed only when its application is running and
                // its configuration has been saved.
                Assert.Contains(host.Items<CameraApplicationV2>("Applications"), a => a.ApplicationId == CloudService.CloudServiceStandIn.VmdApplicationId && a.Status == ApplicationStatus.Running);
                Assert.NotNull(host.Load<Telvonex.Vapix.Vmd.Vmd4Configuration>("Vmd4Configuration"));
            }
        }
    }
}
