/*
 * Sends telemetry about the cameras of the current site: a camera count, a configuration snapshot
 * for each camera added to the session, and error events that callers enrich with the same
 * snapshot. The constructor subscribes to session device notifications, keeping only added-device
 * ones; each batch of cameras fans out to TrackCameraChangedAsync, which sends one maintenance
 * event per camera and then one streaming-profile event per enabled recording.
 * GetCameraTrackDataAsync gathers storage, device model, recording and firmware details for a
 * camera. Each entry point that sends an event first requires a current site and returns silently
 * without one. Dispose sends a final camera count while a session is active, then ends the
 * subscription.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.SDCard;
using CameraCompanion.Devices.Storage.SDCard.Private;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.Info;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Sites;
using Common.Telemetry;
using ByteSize = ByteSizeLib.ByteSize;

namespace CameraCompanion.Telemetry.Private
{
    [SingleInstance]
    internal class SiteInformationTracker : ISiteInformationTracker, IAutoStartedPlugin, IDisposable
    {
        /// <summary>
        /// These labels are the telemetry text for recording types; Unknown also serves as the
        /// stream profile text when no recording is enabled.
        /// </summary>
        private const string Motion = "Motion";
        private const string Continuous = "Continuous";
        private const string Unknown = "Unknown";

        private readonly ISelectedStorageService selectedStorageService;
        private readonly ISiteService siteService;
        private readonly ISiteSessionService siteSession;
        private readonly ICameraService cameraService;
        private readonly IDeviceInfoCache deviceInfoCache;
        private readonly IFirmwareVersionService firmwareVersionService;
        private readonly IRecordingInfoService recordingInfoService;
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        private readonly ISupportedSdCardService supportedSdCardService;
        /// <summary>
        /// Held only so Dispose can end the notification subscription.
        /// </summary>
        private readonly IDisposable cameraSessionChangedSubscription;

        public SiteInformationTracker(ISelectedStorageService selectedStorageService, ISessionDeviceNotifier sessionDeviceNotifier,
            ISiteService siteService, ISiteSessionService siteSession, ICameraService cameraService, IDeviceInfoCache deviceInfoCache, 
            IFirmwareVersionService firmwareVersionService, IRecordingInfoService recordingInfoService, IDefaultStreamProfileService defaultStreamProfileService, 
            SupportedSdCardService supportedSdCardService)
        {
            this.selectedStorageService = selectedStorageService;
            this.siteService = siteService;
            this.siteSession = siteSession;
            this.cameraService = cameraService;
            this.deviceInfoCache = deviceInfoCache;
            this.firmwareVersionService = firmwareVersionService;
            this.recordingInfoService = recordingInfoService;
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.supportedSdCardService = supportedSdCardService;
            // Tracking starts here at construction, which is why Start is empty; the handler's
            // task is not awaited by the subscription.
            this.cameraSessionChangedSubscription = sessionDeviceNotifier.SessionDeviceChanged
                .OfType<SessionDeviceAddedNotification>()
                .WhereCameras()
                .Subscribe(n => OnCameraCollectionAddedAsync(n.Cameras).FailOnFaulted());
        }
        public void Dispose()
        {
            // The final count is only sent while a session is active.
            if(siteSession.InSession)
            {
                TrackNumberOfCameras();
            }

            cameraSessionChangedSubscription.Dispose();
        }

        public void Start()
        {
        }

        public void TrackNumberOfCameras()
        {
            // The count is read before the site check, so it is discarded if there is no current
            // site.
            var cameraCount = Convert.ToUInt32(cameraService.Cameras.Count);
            if (!siteService.TryGetCurrentSite(out var currentSite))
            {
                return;
            }

            var trackData = global::Common.Telemetry.TrackData.Create()
                .AddNumberOfCameras(cameraCount)
                .AnonymizeAndAddSiteId(currentSite);

            global::Common.Telemetry.Track.Event(TelemetryCategory.Maintenance, TelemetryLabel.NumberOfCameras, trackData);
        }

        /// <summary>
        /// Camera and storage errors take the same path and differ only in the event label.
        /// </summary>
        public Task TrackCameraErrorInformationAsync(Camera camera, global::Common.Telemetry.TrackData data)
        {
            return TrackErrorAsync(TelemetryLabel.Camera, camera, data);
        }

        public Task TrackStorageErrorInformationAsync(Camera camera, global::Common.Telemetry.TrackData data)
        {
            return TrackErrorAsync(TelemetryLabel.Storage, camera, data);
        }

        private async Task TrackErrorAsync(TelemetryLabel label, Camera camera, global::Common.Telemetry.TrackData data)
        {
            if (!siteService.TryGetCurrentSite(out var currentSite))
            {
                return;
            }

            var trackData = await GetCameraTrackDataAsync(camera, currentSite);
            // The caller's fields are appended to the camera snapshot, so the error event carries
            // both.
            trackData.Append(data);

            global::Common.Telemetry.Track.Event(TelemetryCategory.Exception, label, trackData);
        }

        private static long GetSizeInMegaBytes(long sizeInKiloBytes)
        {
            // Math.Round uses round-half-to-even by default, so a size of exactly half a megabyte
            // rounds to the even whole number.
            return Convert.ToInt64(Math.Round(ByteSize.FromKiloBytes(sizeInKiloBytes).MegaBytes));
        }

        private Task OnCameraCollectionAddedAsync(System.Collections.Immutable.IImmutableList<Camera> cameras)
        {
            // All cameras in the batch are tracked concurrently; a fault in any of them surfaces
            // in the combined task.
            return Task.WhenAll(cameras.Select(TrackCameraChangedAsync));
        }

        private async Task TrackCameraChangedAsync(Camera camera)
        {
            if (!siteService.TryGetCurrentSite(out var currentSite))
            {
                return;
            }

            var trackData = await GetCameraTrackDataAsync(camera, currentSite);
            // The snapshot event is sent before the per-recording profile events.
            global::Common.Telemetry.Track.Event(TelemetryCategory.Maintenance, TelemetryLabel.EditCamera, trackData);

            await SendResolutionAndFrameRateTrackDataAsync(camera);
        }

        private async Task<global::Common.Telemetry.TrackData> GetCameraTrackDataAsync(Camera camera, Site currentSite)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(camera);

            var storage = await selectedStorageService.GetSelectedStorageAsync(camera.Id);
            string storageFull = null;
            string storageStatus = null;
            int? storageMaxAge = null;
            long? storageUsed = null;
            long? storageTotal = null;
            // With no selected storage, all five storage fields stay null and are passed on as
            // such.
            if (storage != null)
            {
                storageFull = storage.IsStorageFull.ToString(CultureInfo.InvariantCulture);
                storageStatus = storage.StorageStatus.ToInvariantString();
                storageMaxAge = storage.CleanupMaxAge;
                // Used space is total minus free, still in kilobytes, e.g. 32,000,000 KB total and
                // 8,000,000 KB free gives 24,000,000 KB before conversion.
                storageUsed = GetSizeInMegaBytes(storage.TotalSizeInKB - storage.FreeSizeInKB);
                storageTotal = GetSizeInMegaBytes(storage.TotalSizeInKB);
            }

            var storageType = await GetStorageTypeAsync(camera, storage);
            var deviceModelInfo = await deviceInfoCache.GetDeviceInfoAsync(camera.SerialNumber);
            // Sorting by recording type fixes the order of the joined text regardless of the order
            // the service returns; no enabled recording yields "Not recording".
            var recordingInfo = (await GetEnabledRecordingInfoAsync(camera)).OrderByDescending(i => i.RecordingType).ToList();
            var recordingType = string.Join(", ", recordingInfo.Select(i => RecordingTypeToString(i.RecordingType)));
            if (string.IsNullOrEmpty(recordingType))
            {
                recordingType = "Not recording";
            }

            var streamProfile = Unknown;
            // One recording gives just its prefix ("High", "Low" or empty); several give "type :
            // prefix" pairs such as "Vmd : High", using the enum name rather than
            // RecordingTypeToString; none keeps Unknown.
            if (recordingInfo.Count == 1)
            {
                streamProfile = GetStreamProfilePrefix(recordingInfo.Single());
            }
            else if (recordingInfo.Any())
            {
                streamProfile = string.Join(", ", recordingInfo.Select(info => $"{info.RecordingType} : {GetStreamProfilePrefix(info)}"));
            }

            var trackData = global::Common.Telemetry.TrackData.Create()
                .AnonymizeAndAddSiteId(currentSite)
                .AddProductType(deviceModelInfo)
                .AddCameraModelName(deviceModelInfo.ModelName)
                .AnonymizeAndAddCameraId(camera)
                .AddStorageUsed(storageUsed)
                .AddStorageTotal(storageTotal)
                .AddStorageFull(storageFull)
                .AddStorageType(storageType, (int)camera.VideoSourceIndex)
                .AddRecordingsKeepFor(storageMaxAge)
                .AddStorageStatus(storageStatus)
                .AddIsCompanionRecorder(IsCompanionRecorder(storage))
                .AddRecordingType(recordingType)
                .AddStreamProfile(streamProfile);

            // Firmware is only added when the service already knows a version for this serial
            // number.
            if (firmwareVersionService.TryGetFirmwareVersion(camera.SerialNumber, out var firmwareVersion))
            {
                trackData.AddFirmwareVersion(firmwareVersion);
            }

            return trackData;
        }

        private async Task<string> GetStorageTypeAsync(Camera camera, IStorage storage)
        {
            if (storage == null)
            {
                return "No storage";
            }

            switch (storage)
            {
                case LocalDeviceStorage localDeviceStorage:
                    // The SD card query gets CancellationToken.None, so it cannot be cancelled
                    // from here.
                    var sdCardType = await supportedSdCardService.GetSdCardTypeAsync(camera.Device, localDeviceStorage.VapixDiskId, CancellationToken.None);
                    switch (sdCardType)
                    {
                        case SdCardType.TelvonexSdCard:
                            return "Telvonex SD card";
                        case SdCardType.ThirdPartySdCard:
                            return "Third party SD card";
                        default:
                            return "Unknown SD card";
                    }

                case NetworkShareStorage _:
                    return "Network share";
                case StreamStorage _:
                    return "Stream storage";
                default:
                    // Any other storage implementation is reported as "Unavailable".
                    return "Unavailable";
            }
        }

        private async Task SendResolutionAndFrameRateTrackDataAsync(Camera camera)
        {
            // Device info and enabled recordings are fetched once, then one Clicks event is sent
            // per enabled recording.
            var deviceModelInfo = await deviceInfoCache.GetDeviceInfoAsync(camera.SerialNumber);
            var enabledRecordingInfo = await GetEnabledRecordingInfoAsync(camera);
            foreach (var recordingInfo in enabledRecordingInfo)
            {
                var frameRate = recordingInfo.StreamProfile.FrameRate;
                var resolution = recordingInfo.StreamProfile.VideoResolution.ToDisplayString();
                var streamProfile = GetStreamProfilePrefix(recordingInfo);

                var trackData = global::Common.Telemetry.TrackData.Create()
                    .AddRecordingType(RecordingTypeToString(recordingInfo.RecordingType))
                    .AddStreamProfile(streamProfile)
                    .AddFrameRate(frameRate)
                    .AddResolution(resolution)
                    .AddCameraModelName(deviceModelInfo.ModelName)
                    .AnonymizeAndAddCameraId(camera);

                global::Common.Telemetry.Track.Event(TelemetryCategory.Clicks, TelemetryLabel.StreamingProfile, trackData);
            }
        }

        private static bool IsCompanionRecorder(IStorage storage)
        {
            // Stream and network-share storage count as companion recording; local device storage
            // does not.
            return storage is StreamStorage || storage is NetworkShareStorage;
        }

        private async Task<System.Collections.Immutable.ImmutableList<ValidRecordingInfo>> GetEnabledRecordingInfoAsync(Camera camera)
        {
            var recordingInfoList = await recordingInfoService.GetRecordingInfoListAsync(camera.Id);
            // Invalid recording info is dropped, and a recording counts as enabled when at least
            // one of its action rules is enabled.
            var validRecordingInfoList = recordingInfoList.OfType<ValidRecordingInfo>();
            var recordingInfo = validRecordingInfoList.Where(vri => vri.DeviceActionRules.ActionRules.Any(a => a.IsEnabled));
            return recordingInfo.ToImmutableList();
        }

        private static string RecordingTypeToString(RecordingType recording)
        {
            switch (recording)
            {
                case RecordingType.Continuous:
                    return Continuous;
                case RecordingType.Vmd:
                    return Motion;
                default:
                    return Unknown;
            }
        }

        private string GetStreamProfilePrefix(ValidRecordingInfo info)
        {
            if (info == null)
            {
                return string.Empty;
            }

            // Matching is by substring and the high prefix is tested first, so a name containing
            // both prefixes reports "High"; a name with neither gives an empty string.
            if (info.StreamProfile.Name.Contains(defaultStreamProfileService.DefaultHighProfileNamePrefix))
            {
                return "High";
            }

            if (info.StreamProfile.Name.Contains(defaultStreamProfileService.DefaultLowProfileNamePrefix))
            {
                return "Low";
            }

            return string.Empty;
        }
    }
}
