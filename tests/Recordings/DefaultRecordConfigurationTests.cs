using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.Schedules;
using Telvonex.Vapix;
using Telvonex.Vapix.ActionRules;
using Telvonex.Vapix.ActionRules.Actions.V1;
using Telvonex.Vapix.ActionRules.Events;
using Xunit;

namespace Tests.Recordings
{
    /// <summary>
    /// The install wizard's recording step for a camera that records to its own card: a disabled
    /// motion rule and an enabled continuous rule, both on the camera's default high profile.
    /// </summary>
    public class DefaultRecordConfigurationTests
    {
        [Fact]
        public async Task TheDefaultMotionAndContinuousRulesLandOnTheDevice()
        {
            var vapixCamera = new VapixDevice("camera-of-default-record-test", 80, null);
            var host = Tests.Devices.DevicesContainer.SetUp(vapixCamera.Address);
            host.Items<string>("ActionTemplates").Add(RecordToLocalStorage.TemplateId);
            host.Items<Topic>("EventTopics").Add(new Topic("Storage", Namespace.Tns1, new[] { new Topic("Disruption", Namespace.Tns1) }));
            var container = Tests.Cameras.ProgramContainer.Build(builder =>
                builder.RegisterInstance(Double<IToVapixDeviceConverter>.Answering((name, args) => vapixCamera)));
            var camera = new Camera((global::Common.SerialNumber)"ACCC8E5E0002", 0);
            var service = container.Resolve<IDefaultRecordConfigurationService>();

            await service.SetConfigurationAsync(camera.Device, camera, "SD_DISK", false, StreamProfileQuality.High, RecordingMode.Motion, CancellationToken.None);
            await service.SetConfigurationAsync(camera.Device, camera, "SD_DISK", true, StreamProfileQuality.High, RecordingMode.Continuous, CancellationToken.None);

            var rules = host.Items<ActionRule>("ActionRules").ToImmutableList();
            var read = container.Resolve<IScheduledRecordingService>().ParseToRecordConfigurations(camera.SerialNumber, rules, 0);
            var highProfile = container.Resolve<IDefaultStreamProfileService>().GetDefaultHighProfileName(camera.SerialNumber, 0);
            Assert.Equal(
                new[] { (RecordingType.Continuous, "SD_DISK", true, highProfile), (RecordingType.Vmd, "SD_DISK", false, highProfile) },
                read.Select(r => (r.RecordingType, r.StorageId, r.IsEnabled, r.StreamProfileName)));
            Assert.Equal(2, rules.Count);
        }
    }
}
