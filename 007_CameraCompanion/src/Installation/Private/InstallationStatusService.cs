/*
 * Tracks the per-device install status of each running installation, keyed by installation id.
 * BeginTrackStatusForInstallation builds one status view model per device and subscribes to device
 * status notifications for those serial numbers. Each such notification updates the matching view
 * model, and any status other than Trace also sends error telemetry. A subscription made in the
 * constructor waits for the Completed progress notification of a tracked id, then logs and tracks
 * the outcome and stops that installation's device subscription. Entries leave the dictionary only
 * through RemoveInstallationTracker, so statuses can still be read after completion until then.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.SetupWizard;
using CameraCompanion.SetupWizard.Finish;
using CameraCompanion.SetupWizard.Finish.ViewModel.Status;
using CameraCompanion.SetupWizard.InstallCameras.Private.TimeMeasurements;
using CameraCompanion.Telemetry;
using Common;
using Common.Extensions;
using Common.Mediating;
using Common.Telemetry;

namespace CameraCompanion.Installation.Private
{
    [SingleInstance]
    internal sealed class InstallationStatusService : IInstallationStatusService
    {
        private readonly IMediator mediator;
        private readonly ISnapshotService snapshotService;

        private readonly IDictionary<Guid, Installation> installationDictionary =
            new Dictionary<Guid, Installation>();

        public InstallationStatusService(IMediator mediator, ISnapshotService snapshotService)
        {
            this.mediator = mediator;
            this.snapshotService = snapshotService;

            // The ContainsKey filter drops Completed notifications for ids this service never
            // tracked or has already removed.
            mediator.DataObservable<InstallationProgressNotification>()
                .Where(n => n.Progress == InstallationProgress.Completed && installationDictionary.ContainsKey(n.InstallationId))
                .Subscribe(HandleInstallationFinished);
        }

        public void BeginTrackStatusForInstallation(
            Guid installationId,
            IImmutableList<WizardDevice> devices,
            CancellationToken ct)
        {
            // Filters by serial number only, so every installation currently tracking a serial
            // handles its notifications. The subscription exists before the entry is added, so a
            // notification handled in between finds no entry, and only its error telemetry runs.
            var subscription = mediator.DataObservable<DeviceInstallStatusNotification>()
                .Where(n => devices.Any(d => d.SerialNumber == n.SerialNumber))
                .Subscribe(n => HandleInstallationProgress(installationId, devices, n));

            var deviceStatuses = devices.Select(d => CreateDeviceStatusViewModel(d, ct)).ToImmutableArray();
            var installation = new Installation(subscription, deviceStatuses);

            // Dictionary.Add throws if the id is already tracked, so each installation id can be
            // started only once.
            installationDictionary.Add(installationId, installation);
        }

        public void RemoveInstallationTracker(Guid installationId)
        {
            // An unknown id is a no-op.
            var installation = installationDictionary.ContainsKey(installationId) ? installationDictionary[installationId] : null;

            if (installation != null)
            {
                // The isDisposed flag in Installation makes this harmless when
                // HandleInstallationFinished has already disposed the same instance.
                installation.Dispose();
                installationDictionary.Remove(installationId);
            }
        }

        public IImmutableList<DeviceInstallStatusViewModel> GetDeviceStatuses(Guid installationId)
        {
            var installation = installationDictionary.ContainsKey(installationId) ? installationDictionary[installationId] : null;

            if (installation != null)
            {
                // Builds a new immutable array over the same view model objects, so callers still
                // see later status changes on them.
                return ImmutableArray.ToImmutableArray(installation.DeviceStatuses);
            }

            // An unknown id is logged and answered with an empty array instead of an exception.
            Log.Warn($"Could not find installation with key {installationId} in installationDictionary.");
            return ImmutableArray<DeviceInstallStatusViewModel>.Empty;
        }

        private DeviceInstallStatusViewModel CreateDeviceStatusViewModel(WizardDevice device, CancellationToken ct)
        {
            // Only WizardCamera devices get a camera view model, with the snapshot call made here
            // using the token passed to BeginTrackStatusForInstallation. Other devices get the
            // base view model without an image.
            if (device is WizardCamera camera)
            {
                return new CameraInstallStatusViewModel(
                    device.SerialNumber,
                    device.Name,
                    device.ProductType,
                    snapshotService.TryGetSnapshotAsBitmapAsync(camera.ToCamera(0), ct));
            }

            return new DeviceInstallStatusViewModel(device.SerialNumber, device.Name, device.ProductType);
        }

        private void HandleInstallationFinished(InstallationProgressNotification notification)
        {
            // Only the subscription is released; the view models stay in the dictionary for
            // GetDeviceStatuses.
            if (installationDictionary.TryGetValue(notification.InstallationId, out var installation))
            {
                LogAndTrackAddDevicesOutcomeEvent(installation.DeviceStatuses, notification.InstallationId);
                installation.Dispose();
            }
        }

        private void HandleInstallationProgress(Guid installationId, IImmutableList<WizardDevice> devices, DeviceInstallStatusNotification notification)
        {
            // Zero matches cannot happen because the subscription filter already required the
            // serial to be in devices; Single throws if devices holds that serial twice.
            var device = devices.Single(d => d.SerialNumber == notification.SerialNumber);

            // Any non-Trace status is reported as an install error.
            if (notification.StatusType != StatusType.Trace)
            {
                TrackInstallError(device, installationId, notification);
            }

            if (installationDictionary.TryGetValue(installationId, out var installation))
            {
                // There is one view model per device, created in the same order in
                // BeginTrackStatusForInstallation, so this lookup mirrors the one above.
                var deviceStatus = installation.DeviceStatuses.Single(d => d.SerialNumber == device.SerialNumber);

                deviceStatus.SetDeviceInstallationStatus(
                    notification.NewStatus,
                    notification.StatusType,
                    notification.AdditionalData,
                    notification.SkipConnectionStatus);
            }
        }

        private static void TrackInstallError(WizardDevice device, Guid installationId, DeviceInstallStatusNotification notification)
        {
            // The model name is written under both the camera-model and model keys. The error
            // message is the new status as text, and AddReason turns a blank Reason into
            // "Unknown".
            TrackData trackData = TrackData.Create()
                .AddFirmwareVersion(device.FirmwareVersion)
                .AddCameraModelName(device.ModelName)
                .AddModelName(device.ModelName)
                .AddProductType(device.ProductType)
                .AnonymizeAndAddSerialNumber(device.SerialNumber)
                .AnonymizeAndAddCameraId(device.SerialNumber, notification.Source)
                .AddInstallationId(installationId)
                .AddErrorMessage(notification.NewStatus.ToString())
                .AddReason(notification.Reason);

            Track.Event(TelemetryCategory.Error, TelemetryLabel.Firmware_Upgrade_InstallError, trackData);
        }

        private static void LogAndTrackAddDevicesOutcomeEvent(IImmutableList<DeviceInstallStatusViewModel> installStatuses, Guid installationId)
        {
            // Each view model falls into exactly one group: Failed takes precedence, then
            // HasError, otherwise success. Example: 5 devices with 3 clean, 1 with an error and 1
            // failed give "3 of 5 devices installed without any errors." followed by both lists,
            // logged as an error.
            var successResults = installStatuses.Where(s => !s.HasError && !s.Failed).ToImmutableArray();
            var failedResults = installStatuses.Where(s => s.HasError && !s.Failed).ToImmutableArray();
            var errorInStatusResult = installStatuses.Where(s => s.Failed).ToImmutableArray();

            var message = $"Installation finished. {successResults.Length} of {installStatuses.Count} devices installed without any errors.";
            if (failedResults.Any())
            {
                message += Environment.NewLine + "Devices installed with an error:" + Environment.NewLine + failedResults
                    .Select(s => $"{s.SerialNumber} Error(s): {s.Errors.Select(e => e.ToString()).Aggregate((e1, e2) => $"{e1}, {e2}")} {Environment.NewLine}")
                    .Aggregate((d1, d2) => $"{d1}{d2}");
            }
            if (errorInStatusResult.Any())
            {
                message += Environment.NewLine + "Devices failed to add:" + Environment.NewLine + errorInStatusResult
                    .Select(s => $"{s.SerialNumber} Error(s): {s.Errors.Select(e => e.ToString()).Aggregate((e1, e2) => $"{e1}, {e2}")} {Environment.NewLine}")
                    .Aggregate((d1, d2) => $"{d1}{d2}");
            }

            // Info is used only when both the error list and the failed list are empty.
            if (failedResults.Any() || errorInStatusResult.Any())
            {
                Log.Error(message);
            }
            else
            {
                Log.Info(message);
            }

            // The three group counts always add up to the selected count.
            TrackData trackData = TrackData.Create()
                .AddNumberOfDevicesSelected(Convert.ToUInt32(installStatuses.Count))
                .AddNumberOfDevicesSucceeded(Convert.ToUInt32(successResults.Length))
                .AddNumberOfDevicesGotErrorSiteCreation(Convert.ToUInt32(failedResults.Length))
                .AddNumberOfDevicesFailedOnSiteCreation(Convert.ToUInt32(errorInStatusResult.Length))
                .AddInstallationId(installationId);

            Track.Event(TelemetryCategory.Valuable, TelemetryLabel.Firmware_Upgrade_NumberOfDevicesToUpgrade_Outcome, trackData);
        }

        private class Installation : IDisposable
        {
            /// <summary>
            /// Makes Dispose idempotent, because both the finish handler and
            /// RemoveInstallationTracker dispose the same instance.
            /// </summary>
            private bool isDisposed;
            private readonly IDisposable subscription;

            public Installation(IDisposable subscription, IImmutableList<DeviceInstallStatusViewModel> deviceStatuses)
            {
                this.subscription = subscription;
                DeviceStatuses = deviceStatuses;
            }

            public IImmutableList<DeviceInstallStatusViewModel> DeviceStatuses { get; }

            public void Dispose()
            {
                if (isDisposed)
                {
                    return;
                }

                isDisposed = true;

                subscription.Dispose();
            }
        }
    }
}
