/*
 * Registers door-station event topics for a device and then sets its door-station schedule,
 * returning true only when both steps succeed. The steps run in order and stop at the first
 * failure, which is logged before false is returned, so the schedule is never attempted if adding
 * topics fails.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Contracts.Private;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using CameraCompanion.NorraRia.Devices.Events;
using CameraCompanion.Configuration.Notifications;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Schedules;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.Notifications
{
    /// <summary>
    ///     Class for setting up notifications for Door Stations in the Setup Wizard
    /// </summary>
    internal class DoorStationNotificationInstaller : IDoorStationNotificationInstaller
    {
        private readonly IDeviceEventConfigurationService deviceEventConfigurationService;
        private readonly IScheduleService scheduleService;

        public DoorStationNotificationInstaller(IDeviceEventConfigurationService deviceEventConfigurationService,
            IScheduleService scheduleService)
        {
            this.deviceEventConfigurationService = deviceEventConfigurationService;
            this.scheduleService = scheduleService;
        }

        public async Task<bool> SetupAsync(Device device, CancellationToken ct)
        {
            // The device is checked here because its SerialNumber is read in the next call.
            Parameter.RequiresNotNull(device, nameof(device));

            if (!await deviceEventConfigurationService.AddEventTopicsAsync(device.SerialNumber, NotificationEventType.DoorStation, 0u, ct))
            {
                Log.Error($"Failed to add Door Station event topics for {device}");
                return false;
            }

            // Topics added by the step above stay in place if this step fails, because nothing
            // here removes them.
            if (!await scheduleService.SetDoorStationScheduleAsync(device, ct))
            {
                Log.Error($"Failed to add Door Station event topic schedule for {device}.");
                return false;
            }

            return true;
        }
    }
}
