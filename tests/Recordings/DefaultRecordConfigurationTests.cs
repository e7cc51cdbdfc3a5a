/*
 * Two tests of the default recording setup. The first runs the default record configuration
 * service against one VapixDevice served by DevicesContainer, then reads the rules it wrote back
 * through the scheduled recording service. The second starts a full ProgramSession with a camera
 * that reports an SD card, installs the default profiles and rules, and adds a weekly schedule. It
 * then turns motion recording on for that schedule through the profile dialog's view model and the
 * motion settings service, and reads the result back through a new dialog. Both tests run in the
 * Track collection, so never in parallel with its other tests.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using CameraCompanion.Cameras;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Configuration.Private.Cameras.Private.Recordings;
using CameraCompanion.Configuration.Private.Cameras.Private.Recordings.ProfileDialog;
using CameraCompanion.Devices.Cache.RefreshCommand;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.Schedules;
using Telvonex.Vapix;
using Telvonex.Vapix.ActionRules;
using Telvonex.Vapix.ActionRules.Actions.V1;
using Telvonex.Vapix.ActionRules.Events;
using Telvonex.Vapix.Disks;
using Tests.Sites;
using Xunit;

namespace Tests.Recordings
{
    /// <summary>
    /// The install wizard's recording step for a camera that records to its own card: a disabled
    /// motion rule and an enabled continuous rule, both on the camera's default high profile; and
    /// those rules as the recording settings' profile dialog reads and saves them.
    /// </summary>
    [Collection("Track")]
    public sealed class DefaultRecordConfigurationTests : IDisposable
    {
        /// <summary>
        /// Only the second test uses this folder, as the session's data folder; Dispose removes it
        /// after each test.
        /// </summary>
        private readonly string dataFolder = Directory.CreateTempSubdirectory("recording-settings").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        [Fact]
        public async Task TheDefaultMotionAndContinuousRulesLandOnTheDevice()
        {
            var vapixCamera = new VapixDevice("camera-of-default-record-test", 80, null);
            // SetUp is given the device's address, so the host answers for this camera.
            var host = Tests.Devices.DevicesContainer.SetUp(vapixCamera.Address);
            // The host lists the RecordToLocalStorage template among its action templates and a
            // Storage topic with a Disruption child among its event topics.
            host.Items<string>("ActionTemplates").Add(RecordToLocalStorage.TemplateId);
            host.Items<Topic>("EventTopics").Add(new Topic("Storage", Namespace.Tns1, new[] { new Topic("Disruption", Namespace.Tns1) }));
            // Every conversion to a VAPIX device returns the one device above, whatever the
            // arguments.
            var container = Tests.Cameras.ProgramContainer.Build(builder =>
                builder.RegisterInstance(Double<IToVapixDeviceConverter>.Answering((name, args) => vapixCamera)));
            var camera = new Camera((global::Common.SerialNumber)"ACCC8E5E0002", 0);
            var service = container.Resolve<IDefaultRecordConfigurationService>();

            // Motion is set first with enabled false, then continuous with enabled true, both on
            // SD_DISK at high quality.
            await service.SetConfigurationAsync(camera.Device, camera, "SD_DISK", false, StreamProfileQuality.High, RecordingMode.Motion, CancellationToken.None);
            await service.SetConfigurationAsync(camera.Device, camera, "SD_DISK", true, StreamProfileQuality.High, RecordingMode.Continuous, CancellationToken.None);

            // The rules are taken from the host's list and parsed back into record configurations
            // for the camera's serial.
            var rules = host.Items<ActionRule>("ActionRules").ToImmutableList();
            var read = container.Resolve<IScheduledRecordingService>().ParseToRecordConfigurations(camera.SerialNumber, rules, 0);
            var highProfile = container.Resolve<IDefaultStreamProfileService>().GetDefaultHighProfileName(camera.SerialNumber, 0);
            // Parsing must give continuous before motion, each on SD_DISK with its enabled flag
            // and the default high profile name, and the host must hold exactly two rules, one per
            // call.
            Assert.Equal(
                new[] { (RecordingType.Continuous, "SD_DISK", true, highProfile), (RecordingType.Vmd, "SD_DISK", false, highProfile) },
                read.Select(r => (r.RecordingType, r.StorageId, r.IsEnabled, r.StreamProfileName)));
            Assert.Equal(2, rules.Count);
        }

        /// <summary>
        /// A site camera with the wizard's default profiles and rules and a schedule: its motion
        /// recording is turned on for the schedule in the motion profile dialog and saved, and the
        /// dialog then opens on it.
        /// </summary>
        [Fact]
        public async Task MotionRecordingOnAScheduleIsSavedAndReadBack()
        {
            const string Serial = "ACCC00000099";
            var ct = CancellationToken.None;
            var host = Tests.Devices.DevicesContainer.SetUp(Serial + ".test");
            // These parameters describe the device as a camera with one image source, these
            // resolutions and formats, and local storage.
            foreach (var (name, value) in new[] { ("Brand.ProdType", "Network Camera"), ("Brand.ProdShortName", "M3000"), ("Properties.System.HardwareID", "7A1"),
                ("Properties.System.SerialNumber", Serial), ("ImageSource.NbrOfSources", "1"), ("Properties.Image.Resolution", "1920x1080,1280x720,640x360"),
                ("Properties.Image.Format", "jpeg,mjpeg,h264"), ("Properties.LocalStorage.LocalStorage", "yes") })
            {
                host.Parameters[name] = value;
            }

            // A mounted SD card with the id SD_DISK, which the configuration below records to.
            host.Items<Disk>("Disks").Add(new Disk("SD_DISK", "SD card", DiskStatus.Mounted, DiskFileSystem.Ext4, 1000, 900, "S0"));
            host.Items<string>("ActionTemplates").Add(RecordToLocalStorage.TemplateId);
            host.Items<Topic>("EventTopics").Add(new Topic("Storage", Namespace.Tns1, new[] { new Topic("Disruption", Namespace.Tns1) }));
            // The schedule list's progress dialog (WPF, which does not load here) shows nothing.
            await using var session = await ProgramSession.StartAsync(this.dataFolder, replace: b => b.RegisterInstance(Double<IProgressService>.Answering((name, args) => null)));
            await session.LogInWithDevicesAsync((Serial, Serial + ".test"));
            var cameras = session.Resolve<ICameraService>();
            // The camera appears asynchronously after login, so this polls every 50 ms for up to
            // 100 tries, about five seconds, before the single-camera assertion.
            for (var i = 0; i < 100 && cameras.GetCamerasForDevice((global::Common.SerialNumber)Serial).Count == 0; i++)
            {
                await Task.Delay(50);
            }

            var camera = Assert.Single(cameras.GetCamerasForDevice((global::Common.SerialNumber)Serial));
            await session.Resolve<IStreamProfilesConfigurationService>().InstallMissingDefaultProfilesAsync(
                new StreamProfileParameters(camera.Device, ProductType.Camera, camera, ProductType.Camera), ct);
            var defaults = session.Resolve<IDefaultRecordConfigurationService>();
            await defaults.SetConfigurationAsync(camera.Device, camera, "SD_DISK", false, StreamProfileQuality.High, RecordingMode.Motion, ct);
            await defaults.SetConfigurationAsync(camera.Device, camera, "SD_DISK", true, StreamProfileQuality.High, RecordingMode.Continuous, ct);
            // A Monday schedule from 22:00 to 06:00; the returned id is what the dialog must later
            // show as active.
            var nights = await session.Resolve<IRecordScheduleService>().AddRecordScheduleAsync(camera.Device,
                new WeeklySchedule("Nights", TimeSpan.FromHours(22), TimeSpan.FromHours(6), Array.AsReadOnly(new[] { DayOfWeek.Monday }), null));
            var refresher = session.Resolve<IConfigurationCacheRefresher>();
            // Refreshes the camera's configuration cache so the dialog built next sees the new
            // rules and the schedule.
            await refresher.RefreshAsync(camera.SerialNumber);

            var dialogs = session.Resolve<IProfileDialogViewModelFactory>();
            var dialog = await dialogs.TryCreateProfileDialogViewModelAsync(camera, RecordingMode.Motion);
            // The profile choice loads its profiles as its view shows.
            await dialog.ProfileSelectionControlViewModel.OnLoadedAsync();
            // Before saving, the dialog's state is set to motion recording on, schedules selected,
            // and only the Nights schedule active.
            dialog.IsEnabled = true;
            dialog.ScheduleControlViewModel.IsSchedulesChecked = true;
            dialog.ScheduleControlViewModel.Schedules.Single(s => s.Id == nights).IsActive = true;
            // Saved as the dialog's OK saves it, then the camera's caches refreshed as after it.
            await session.Resolve<IMotionSettingsService>().UpdateRecordConfigurationAsync(camera, dialog);
            await refresher.RefreshAsync(camera.SerialNumber);

            // A new dialog is built from the refreshed cache, so it shows only what was saved and
            // nothing of the first dialog's state.
            var read = await dialogs.TryCreateProfileDialogViewModelAsync(camera, RecordingMode.Motion);
            Assert.Equal((true, true, RecordingType.Vmd), (read.IsEnabled, read.IsSchedulesChecked, read.SelectedRecordingType));
            Assert.Equal(new[] { nights }, read.ActiveScheduleIds);
        }
    }
}
