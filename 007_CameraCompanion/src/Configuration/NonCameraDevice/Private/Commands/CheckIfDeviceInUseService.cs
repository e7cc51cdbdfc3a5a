/*
 * Decides whether a companion device can be removed without breaking other devices on the current
 * site, and tells the user when it cannot. The device list for the current site is fetched once
 * and reused for two checks. The first finds other devices that share this device's agent. The
 * second, for PritaRo devices only, finds other devices whose recorded video provider is this
 * device's serial number. Any match, or a failed fetch, ends in a message box and a true result;
 * false means nothing else depends on the device.
 */
namespace CameraCompanion.Configuration.NonCameraDevice.Private.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using CameraCompanion.NorraRia.Devices;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Properties;
    using CameraCompanion.Recordings.RecordedVideoProvider;
    using CameraCompanion.Sites;
    using CameraCompanion.Wrappers.Connect.Devices;

    internal class CheckIfDeviceInUseService : ICheckIfDeviceInUseService
    {
        private readonly IViewService viewService;

        private readonly IDevicesClientWrapper deviceClientWrapper;

        private readonly ISiteService siteService;

        private readonly IRecordedVideoProviderService recordedVideoProviderService;

        public CheckIfDeviceInUseService(IViewService viewService, IDevicesClientWrapper deviceClientWrapper, IRecordedVideoProviderService recordedVideoProviderService, ISiteService siteService)
        {
            this.viewService = viewService;
            this.deviceClientWrapper = deviceClientWrapper;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.siteService = siteService;
        }

        /// <summary>
        /// Returns true when removal should not go ahead. Both dependency lists are built before
        /// any message is shown, so the user gets one combined message box rather than one box per
        /// check.
        /// </summary>
        public async Task<bool> PromptUserIfInUseByOtherDevicesAsync(CompanionDevice companionDevice, CancellationToken ct)
        {
            Log.Info($"Checking if agent for {companionDevice.SerialNumber} is used by other devices.");

            IImmutableList<NorraRiaDeviceInfo> deviceInfoList = null;
            if (this.siteService.TryGetCurrentSite(out var currentSite))
            {
                deviceInfoList = await this.deviceClientWrapper.TryGetDevicesAsync(currentSite.Id, ct);
            }

            // A null list covers two cases: there is no current site, or the fetch gave nothing.
            // Either way the answer is true after an error box, so removal is not cleared without
            // the device list.
            if (deviceInfoList == null)
            {
                this.viewService.ShowMessageBox(Resources.CouldNotGetAllDevices_Message, Resources.GenericError_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                Log.Warn($"Failed to get all devices before removing {companionDevice}.");
                return true;
            }

            // The serial-number test leaves out the device itself, since it always shares its own
            // agent. Example: removing X when devices X, Y and Z all have agent 7 gives Y and Z.
            var devicesUsingAgent = deviceInfoList.Where(w => w.AgentId == companionDevice.AgentId
                                                              && w.SerialNumber != companionDevice.SerialNumber).ToImmutableArray();

            var devicesUsingRecordedVideoProvider = await this.GetDevicesUsingRecordedVideoProviderAsync(companionDevice, deviceInfoList, ct);

            if (devicesUsingAgent.IsEmpty && devicesUsingRecordedVideoProvider.IsEmpty())
            {
                return false;
            }

            // Logging only. The logged serial numbers are deduplicated, while the message box
            // below lists device names.
            if (devicesUsingAgent.Any())
            {
                var serialNumbers = string.Join(", ", devicesUsingAgent.Select(d => d.SerialNumber).Distinct());
                Log.Info($"Agent for {companionDevice.SerialNumber} is used by {serialNumbers}.");
            }

            if (devicesUsingRecordedVideoProvider.Any())
            {
                var serialNumbers = string.Join(", ", devicesUsingRecordedVideoProvider.Select(d => d.SerialNumber).Distinct());
                Log.Info($"{companionDevice.SerialNumber} is used as recorded video provider by {serialNumbers}.");
            }

            // Union puts the recorded-video dependents first and then the agent dependents. It
            // drops entries that compare equal, so a device found by both checks appears once when
            // its two info objects compare equal.
            this.viewService.ShowMessageBox(
                DevicesInUseMessage(devicesUsingRecordedVideoProvider.Union(devicesUsingAgent)),
                Resources.GenericError_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Information);

            return true;
        }

        /// <summary>
        /// Queries the recorded video provider of every other device one at a time and awaits each
        /// before the next, so the time grows with the number of devices on the site.
        /// </summary>
        private async Task<IImmutableList<NorraRiaDeviceInfo>> GetDevicesUsingRecordedVideoProviderAsync(
            CompanionDevice deviceToRemove, IEnumerable<NorraRiaDeviceInfo> deviceInfoList, CancellationToken ct)
        {
            if (deviceToRemove.ProductType != ProductType.PritaRo)
            {
                return ImmutableArray<NorraRiaDeviceInfo>.Empty;
            }

            // This NVR can be recording provider for other devices, remind users if this is the case
            var results = ImmutableList.CreateBuilder<NorraRiaDeviceInfo>();
            foreach (var device in deviceInfoList)
            {
                // Skip this NVR
                if (device.SerialNumber == deviceToRemove.SerialNumber)
                {
                    continue;
                }

                var recordedVideoProvider = await this.recordedVideoProviderService.GetAsync(device.SerialNumber, ct);
                // A match means that device records through the one being removed.
                if (recordedVideoProvider == deviceToRemove.SerialNumber)
                {
                    results.Add(device);
                }
            }

            return results.ToImmutable();
        }

        private static string DevicesInUseMessage(IEnumerable<NorraRiaDeviceInfo> devicesInUse)
        {
            // Puts a line break before each device name. For names A and B this gives a newline,
            // A, a newline, B, so every name sits on its own line in the formatted message. An
            // empty input gives an empty string.
            var deviceSerialNumbersList = devicesInUse.Aggregate(string.Empty, (current, device) => current + Environment.NewLine + device.Name);
            return Resources.AgentUsedByMultipleDevices_Message.FormatUI(deviceSerialNumbersList);
        }
    }
}
