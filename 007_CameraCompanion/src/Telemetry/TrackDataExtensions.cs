/*
 * Fluent extension methods that add named values to a TrackData under fixed keys, so callers can
 * chain calls such as TrackData.Create().AddX(...).AddY(...). The keys are private constants. Most
 * are readable phrases, while those written with nameof send the identifier itself, such as
 * "SiteId". Several methods replace a missing or blank input with "Unavailable", and site, camera,
 * device and storage identifiers pass through TelemetryGuidAnonymizer before they are added.
 * Enum-like values are formatted with ToInvariantString, so the text does not depend on the
 * locale.
 */
using System;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.LiveView;
using CameraCompanion.Sites;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Sites.LogIn;
using TelvonexVideoElementLib;
using Common;
using Common.Telemetry;

namespace CameraCompanion.Telemetry
{
    internal static class TrackDataExtensions
    {
        /// <summary>
        /// The string values below are the keys actually sent. Renaming a constant keeps its key
        /// only where the value is a literal; with nameof, the key changes too.
        /// </summary>
        private const string AccLanguage = nameof(AccLanguage);
        private const string SiteId = nameof(SiteId);
        private const string DeviceType = "Device type";
        private const string FirmwareVersion = "Firmware version";
        private const string NvrFirmwareVersion = "NVR firmware version";
        private const string CameraModelName = "Camera model name";
        private const string CameraId = nameof(CameraId);
        private const string StorageUsedMB = "Storage used (MB)";
        private const string StorageTotalMB = "Storage total (MB)";
        private const string StorageFull = "Storage full";
        /// <summary>
        /// The unit is part of the key text: the value passed in is a day count.
        /// </summary>
        private const string RecordingsKeepForDays = "Storage keeps recordings for (d)";
        private const string StorageStatus = "Storage status";
        private const string DeviceName = "Device name";
        private const string DevicesConnected = "Devices connected";
        private const string DeviceId = nameof(DeviceId);
        private const string NumberOfCameras = "Number of cameras";
        private const string NumberOfNonCameraDevices = "Number of non camera devices";
        private const string StorageOk = "Storage ok";
        private const string StorageIsMounted = "Storage is mounted";
        private const string StorageIsConnected = "Storage is connected";
        private const string StorageDatabaseIsOk = "Storage database is ok";
        private const string StorageIsFailed = "Storage is failed";
        private const string StorageIsLocked = "Storage is locked";
        private const string StorageIsReadOnly = "Storage is read only";
        private const string ErrorMessage = "Error message";
        private const string ErrorDetails = "Error details";
        private const string ExceptionMessage = "Exception message";
        private const string ExceptionStackTrace = "Exception stack trace";
        private const string VideoErrorCategory = "Video error category";
        /// <summary>
        /// Seconds, added by AddTimeSpent as an invariant string.
        /// </summary>
        private const string TimeSpent = "Time spent (s)";
        private const string AccessLevel = "Access level";
        /// <summary>
        /// Shared by AddSiteLoginResult and AddDeviceLoginResult, so both write the same key.
        /// </summary>
        private const string Result = "Result";
        private const string AmountOfDevicesSelected = "Number of devices selected";
        private const string AmountOfDevicesSucceeded = "Number of devices succeeded";
        private const string AmountOfDevicesGotError = "Number of devices got error";
        private const string AmountOfDevicesFailed = "Number of devices failed";
        private const string CpuUsage = "Cpu usage (%)";
        private const string TotalVirtualMemoryUsage = "Total virtual memory usage (MB)";
        private const string WorkingSetMemoryUsed = "Working set memory used (MB)";
        private const string PrivateMemoryUsed = "Private memory used (MB)";
        private const string Uptime = "Uptime (min)";
        private const string ConfigurationStatus = "Configuration status";
        private const string AutoStartInSplitView = "Autostart in split view";
        private const string SequenceItemDuration = "Sequence item duration";
        private const string HardwareRenderingEnabled = "Hardware rendering enabled";
        private const string HardwareDecodingEnabled = "Hardware decoding enabled";
        private const string OpenSnapshotDirectoryEnabled = "Open snapshot directory enabled";
        private const string OpenRecordingsDirectoryEnabled = "Open recordings directory enabled";
        private const string ExportFormat = "Export format";
        private const string PreviousWorkspace = "Previous workspace";
        private const string View = "View";
        /// <summary>
        /// The key text differs from the constant's name; the string is what is sent.
        /// </summary>
        private const string IsCompanionRecorder = "Storage is ACR";
        private const string CommunicationMode = "Communication Mode";
        private const string HolepunchError = "Holepunch Error";
        private const string HolepunchSuccessCounter = "Holepunch Success Counter";
        private const string HolepunchErrorCounter = "Holepunch Error Counter";
        private const string P2PError = "P2P Error";
        private const string P2PErrorsCounter = "P2P Errors Counter";
        private const string EnforcedTurn = "Enforced Turn";
        private const string ExitCode = "Exit code";
        private const string ApplicationVersion = "Application version";
        /// <summary>
        /// Seconds, added by AddTime as a raw double, unlike TimeSpent.
        /// </summary>
        private const string Time = "Time";
        private const string NumberOfReleases = "Number of releases";
        private const string AllDeltas = "All packages are deltas";
        private const string TotalDurationSeconds = "Total duration (s)";
        private const string NumberOfCamerasExporting = "Amount of cameras";
        /// <summary>
        /// The key reads "Amount of cameras" although the constant is named
        /// NumberOfCamerasExporting.
        /// </summary>
        private const string NumberOfClips = "Number of clips";
        private const string IsNvr = "Is NVR";
        private const string FirstTime = "First time";
        private const string NumberOfRetriesToStoreDeviceCertificateThumbprint = "Number of retries to store device certificate thumbprint";
        private const string NumberOfRetriesToCreateDeviceCertificate = "Number of retries to create device certificate thumbprint";
        private const string ImageIndex = nameof(ImageIndex);
        private const string StorageDeviceId = nameof(StorageDeviceId);
        private const string RecordingType = nameof(RecordingType);
        private const string Resolution = nameof(Resolution);
        private const string FrameRate = "Frame Rate";
        private const string StreamProfile = nameof(StreamProfile);
        private const string CanExportRecordingsToExternal = nameof(CanExportRecordingsToExternal);
        private const string IsExportingRecordingsToExternal = nameof(IsExportingRecordingsToExternal);
        /// <summary>
        /// Used only as a prefix; AddStorageType appends the video source index.
        /// </summary>
        private const string StorageType = "StorageTypeInstalled";

        /// <summary>
        /// Adds seven cloud bridge fields. The intermediate Add results are discarded, so this
        /// relies on Add changing trackData itself; only the last result is returned.
        /// </summary>
        public static TrackData AddCloudBridgeData(this TrackData trackData,
            CloudBridgeDevice cloudBridgeDevice)
        {
            // The communication mode is sent as its enum name via ToString.
            trackData.Add(CommunicationMode, cloudBridgeDevice.CommunicationMode.ToString());
            trackData.Add(HolepunchError, cloudBridgeDevice.HolepunchError);
            trackData.Add(HolepunchSuccessCounter, cloudBridgeDevice.HolepunchSuccessCounter);
            trackData.Add(HolepunchErrorCounter, cloudBridgeDevice.HolepunchErrorCounter);
            trackData.Add(P2PError, cloudBridgeDevice.P2PError);
            trackData.Add(P2PErrorsCounter, cloudBridgeDevice.P2PErrorsCounter);
            return trackData.Add(EnforcedTurn, cloudBridgeDevice.EnforcedTurn);
        }

        /// <summary>
        /// The image index is sent as its unsigned 32-bit number.
        /// </summary>
        public static TrackData AddImageIndex(this TrackData trackData, ImageIndex imageIndex)
        {
            return trackData.Add(ImageIndex, imageIndex.ToUInt32());
        }

        /// <summary>
        /// The site is never sent directly; only the Value of the generated site id is added.
        /// </summary>
        public static TrackData AnonymizeAndAddSiteId(this TrackData trackData, Site site)
        {
            return trackData.Add(SiteId, TelemetryGuidAnonymizer.GenerateSiteId(site).Value);
        }

        /// <summary>
        /// A null device info gives "Unavailable" instead of a null dereference.
        /// </summary>
        public static TrackData AddProductType(this TrackData trackData, DeviceInfo deviceModelInfo)
        {
            return deviceModelInfo == null
                ? trackData.Add(DeviceType, "Unavailable")
                : trackData.Add(DeviceType, deviceModelInfo.ProductType.ToInvariantString());
        }

        /// <summary>
        /// Overload for a bare ProductType; it writes the same DeviceType key with no null
        /// handling.
        /// </summary>
        public static TrackData AddProductType(this TrackData trackData, ProductType productType)
        {
            return trackData.Add(DeviceType, productType.ToInvariantString());
        }

        /// <summary>
        /// Null, empty or whitespace input is sent as "Unavailable". For example, "  " becomes
        /// "Unavailable", while "1.2.3" is sent as is.
        /// </summary>
        public static TrackData AddFirmwareVersion(this TrackData trackData, string firmwareVersion)
        {
            return string.IsNullOrWhiteSpace(firmwareVersion)
                ? trackData.Add(FirmwareVersion, "Unavailable")
                : trackData.Add(FirmwareVersion, firmwareVersion);
        }

        /// <summary>
        /// Same rule as AddFirmwareVersion, but under the NVR key, so both versions can appear in
        /// one event.
        /// </summary>
        public static TrackData AddNvrFirmwareVersion(this TrackData trackData, string firmwareVersion)
        {
            return string.IsNullOrWhiteSpace(firmwareVersion)
                ? trackData.Add(NvrFirmwareVersion, "Unavailable")
                : trackData.Add(NvrFirmwareVersion, firmwareVersion);
        }

        /// <summary>
        /// Blank model names are sent as "Unavailable".
        /// </summary>
        public static TrackData AddCameraModelName(this TrackData trackData, string cameraModelName)
        {
            return string.IsNullOrWhiteSpace(cameraModelName)
                ? trackData.Add(CameraModelName, "Unavailable")
                : trackData.Add(CameraModelName, cameraModelName);
        }

        /// <summary>
        /// Both the serial number and the video source index go into the generated camera id.
        /// </summary>
        public static TrackData AnonymizeAndAddCameraId(this TrackData trackData, SerialNumber serialNumber, uint videoSourceIndex)
        {
            return trackData.Add(CameraId, TelemetryGuidAnonymizer.GenerateCameraId(serialNumber, videoSourceIndex).Value);
        }

        /// <summary>
        /// Overload that builds the camera id from a Camera object; it writes the same CameraId
        /// key.
        /// </summary>
        public static TrackData AnonymizeAndAddCameraId(this TrackData trackData, Camera camera)
        {
            return trackData.Add(CameraId, TelemetryGuidAnonymizer.GenerateCameraId(camera).Value);
        }

        /// <summary>
        /// The nullable value is passed on as is, with no "Unavailable" substitution, unlike the
        /// string helpers.
        /// </summary>
        public static TrackData AddStorageUsed(this TrackData trackData, long? storageUsed)
        {
            return trackData.Add(StorageUsedMB, storageUsed);
        }

        public static TrackData AddStorageTotal(this TrackData trackData, long? storageTotal)
        {
            return trackData.Add(StorageTotalMB, storageTotal);
        }

        public static TrackData AddStorageFull(this TrackData trackData, string storageFull)
        {
            return trackData.Add(StorageFull, storageFull);
        }

        /// <summary>
        /// One key per video source: index 2 gives "StorageTypeInstalled-2", so several sources can
        /// be recorded in the same TrackData without clashing.
        /// </summary>
        public static TrackData AddStorageType(this TrackData trackData, string storageType, int videoSourceIndex)
        {
            return trackData.Add($"{StorageType}-{videoSourceIndex}", storageType);
        }

        /// <summary>
        /// Nullable day count, passed through unchanged.
        /// </summary>
        public static TrackData AddRecordingsKeepFor(this TrackData trackData, int? recordingsKeepFor)
        {
            return trackData.Add(RecordingsKeepForDays, recordingsKeepFor);
        }

        public static TrackData AddStorageStatus(this TrackData trackData, string storageStatus)
        {
            return trackData.Add(StorageStatus, storageStatus);
        }

        /// <summary>
        /// A null brand info gives "Unavailable"; otherwise the product's full name is sent.
        /// </summary>
        public static TrackData AddDeviceName(this TrackData trackData, DeviceBrandInfo deviceBrandInfo)
        {
            return deviceBrandInfo == null
                ? trackData.Add(DeviceName, "Unavailable")
                : trackData.Add(DeviceName, deviceBrandInfo.ProductFullName);
        }

        /// <summary>
        /// A null serial number gives "Unavailable"; otherwise only the anonymized id is sent.
        /// </summary>
        public static TrackData AnonymizeAndAddSerialNumber(this TrackData trackData, SerialNumber? serialNumber)
        {
            return serialNumber == null
                ? trackData.Add(DeviceId, "Unavailable")
                : trackData.Add(DeviceId, TelemetryGuidAnonymizer.GenerateId(serialNumber).Value);
        }

        /// <summary>
        /// Same anonymization as AnonymizeAndAddSerialNumber, but under StorageDeviceId, so a
        /// device id and a storage id can coexist in one event.
        /// </summary>
        public static TrackData AnonymizeAndAddStorageSerialNumber(this TrackData trackData, SerialNumber serialNumber)
        {
            return serialNumber == null
                ? trackData.Add(StorageDeviceId, "Unavailable")
                : trackData.Add(StorageDeviceId, TelemetryGuidAnonymizer.GenerateId(serialNumber).Value);
        }

        public static TrackData AddDevicesConnected(this TrackData trackData, uint devicesConnected)
        {
            return trackData.Add(DevicesConnected, devicesConnected);
        }

        public static TrackData AddNumberOfCameras(this TrackData trackData, uint numberOfCameras)
        {
            return trackData.Add(NumberOfCameras, numberOfCameras);
        }

        public static TrackData AddNumberOfNonCameraDevices(this TrackData trackData, uint numberOfNonCameraDevices)
        {
            return trackData.Add(NumberOfNonCameraDevices, numberOfNonCameraDevices);
        }

        /// <summary>
        /// Whole duration in seconds as an invariant string: 1 min 30 s gives "90", and 1.5 s gives
        /// "1.5".
        /// </summary>
        public static TrackData AddTimeSpent(this TrackData trackData, TimeSpan timeSpent)
        {
            return trackData.Add(TimeSpent, timeSpent.TotalSeconds.ToInvariantString());
        }

        public static TrackData AddAccLanguage(this TrackData trackData, string accLanguage)
        {
            return trackData.Add(AccLanguage, accLanguage);
        }

        /// <summary>
        /// Overload that records seven individual boolean flags from the storage instead of one
        /// status string. The chain's result is dropped and trackData is returned.
        /// </summary>
        public static TrackData AddStorageStatus(this TrackData trackData, IStorage storage)
        {
            trackData.Add(StorageOk, storage.IsOk)
                .Add(StorageIsMounted, storage.IsMounted)
                .Add(StorageIsConnected, storage.IsConnected)
                .Add(StorageDatabaseIsOk, storage.IsDatabaseOk)
                .Add(StorageIsFailed, storage.IsFailed)
                .Add(StorageIsLocked, storage.IsStorageLocked)
                .Add(StorageIsReadOnly, storage.IsStorageReadOnly);

            return trackData;
        }

        public static TrackData AddErrorMessage(this TrackData trackData, string errorMessage)
        {
            return trackData.Add(ErrorMessage, errorMessage);
        }

        public static TrackData AddErrorDetails(this TrackData trackData, string errorDetails)
        {
            return trackData.Add(ErrorDetails, errorDetails);
        }

        public static TrackData AddExceptionMessage(this TrackData trackData, string exceptionMessage)
        {
            return trackData.Add(ExceptionMessage, exceptionMessage);
        }

        public static TrackData AddExceptionStackTrace(this TrackData trackData, string exceptionStackTrace)
        {
            return trackData.Add(ExceptionStackTrace, exceptionStackTrace);
        }

        /// <summary>
        /// Configuration status sent as invariant text.
        /// </summary>
        public static TrackData AddConfigurationStatus(this TrackData trackData, ConfigurationStatus configurationStatus)
        {
            return trackData.Add(ConfigurationStatus, configurationStatus.ToInvariantString());
        }

        /// <summary>
        /// Only the exception's category is sent, not its message.
        /// </summary>
        public static TrackData AddVideoError(this TrackData trackData, TelvonexVideoException exception)
        {
            return trackData.Add(VideoErrorCategory, exception.Category.ToInvariantString());
        }

        /// <summary>
        /// Writes the Result key. Calling this together with AddDeviceLoginResult on one TrackData
        /// targets the same key.
        /// </summary>
        public static TrackData AddSiteLoginResult(this TrackData trackData, LogInResult result)
        {
            return trackData.Add(Result, result.ToInvariantString());
        }

        public static TrackData AddAccessLevel(this TrackData trackData, UserAccessLevel accessLevel)
        {
            return trackData.Add(AccessLevel, accessLevel.ToInvariantString());
        }

        /// <summary>
        /// Takes the result as ready-made text, unlike the LogInResult overload path.
        /// </summary>
        public static TrackData AddDeviceLoginResult(this TrackData trackData, string result)
        {
            return trackData.Add(Result, result);
        }

        public static TrackData AddNumberOfDevicesSelected(this TrackData trackData, uint numberOfDevicesSelected)
        {
            return trackData.Add(AmountOfDevicesSelected, numberOfDevicesSelected);
        }

        public static TrackData AddNumberOfDevicesSucceeded(this TrackData trackData, uint numberOfDevicesSucceeded)
        {
            return trackData.Add(AmountOfDevicesSucceeded, numberOfDevicesSucceeded);
        }

        /// <summary>
        /// Count of devices that reported an error during site creation.
        /// </summary>
        public static TrackData AddNumberOfDevicesGotErrorSiteCreation(this TrackData trackData, uint numberOfDevicesGotError)
        {
            return trackData.Add(AmountOfDevicesGotError, numberOfDevicesGotError);
        }

        /// <summary>
        /// Count of devices that failed during site creation; it has a separate key from the error
        /// count.
        /// </summary>
        public static TrackData AddNumberOfDevicesFailedOnSiteCreation(this TrackData trackData, uint numberOfFailedDevicesOnSiteCreation)
        {
            return trackData.Add(AmountOfDevicesFailed, numberOfFailedDevicesOnSiteCreation);
        }

        /// <summary>
        /// These configuration helpers take values already formatted by the caller, as
        /// CustomizedSettingsTracker does with invariant culture.
        /// </summary>
        public static TrackData AddAutoStartConfigurationSetting(this TrackData trackData, string value)
        {
            return trackData.Add(AutoStartInSplitView, value);
        }

        public static TrackData AddHardwareRenderingConfigurationSetting(this TrackData trackData, string value)
        {
            return trackData.Add(HardwareRenderingEnabled, value);
        }

        public static TrackData AddSequenceDurationConfigurationSetting(this TrackData trackData, string value)
        {
            return trackData.Add(SequenceItemDuration, value);
        }

        public static TrackData AddOpenSnapshotFolderConfigurationSetting(this TrackData trackData, string value)
        {
            return trackData.Add(OpenSnapshotDirectoryEnabled, value);
        }

        public static TrackData AddHardwareDecodingConfigurationSetting(this TrackData trackData, string value)
        {
            return trackData.Add(HardwareDecodingEnabled, value);
        }

        public static TrackData AddOpenRecordingsFolderConfigurationSetting(this TrackData trackData, string value)
        {
            return trackData.Add(OpenRecordingsDirectoryEnabled, value);
        }

        /// <summary>
        /// Format text is sent as given.
        /// </summary>
        public static TrackData AddExportFormatConfigurationSetting(this TrackData trackData, string format)
        {
            return trackData.Add(ExportFormat, format);
        }

        /// <summary>
        /// Raw double percentage, not rounded.
        /// </summary>
        public static TrackData AddCpuUsage(this TrackData trackData, double cpuUsage)
        {
            return trackData.Add(CpuUsage, cpuUsage);
        }

        /// <summary>
        /// Memory helpers take megabytes as doubles and do not round.
        /// </summary>
        public static TrackData AddTotalVirtualMemoryUsage(this TrackData trackData, double memoryUsed)
        {
            return trackData.Add(TotalVirtualMemoryUsage, memoryUsed);
        }

        public static TrackData AddPrivateMemoryUsage(this TrackData trackData, double memoryUsed)
        {
            return trackData.Add(PrivateMemoryUsed, memoryUsed);
        }

        public static TrackData AddWorkingSetMemoryUsage(this TrackData trackData, double memoryUsed)
        {
            return trackData.Add(WorkingSetMemoryUsed, memoryUsed);
        }

        /// <summary>
        /// Math.Round defaults to rounding halves to even: 12.4 becomes 12, 2.5 becomes 2 and 3.5
        /// becomes 4.
        /// </summary>
        public static TrackData AddUptime(this TrackData trackData, double minutes)
        {
            return trackData.Add(Uptime, Math.Round(minutes));
        }

        public static TrackData AddPreviousWorkspace(this TrackData trackData, string previousWorkspace)
        {
            return trackData.Add(PreviousWorkspace, previousWorkspace);
        }

        public static TrackData AddView(this TrackData trackData, string view)
        {
            return trackData.Add(View, view);
        }

        public static TrackData AddIsCompanionRecorder(this TrackData trackData, bool isCompanionRecorder)
        {
            return trackData.Add(IsCompanionRecorder, isCompanionRecorder);
        }

        public static TrackData AddExitCode(this TrackData trackData, int exitCode)
        {
            return trackData.Add(ExitCode, exitCode);
        }

        public static TrackData AddApplicationVersion(this TrackData trackData, string applicationVersion)
        {
            return trackData.Add(ApplicationVersion, applicationVersion);
        }

        /// <summary>
        /// Adds total seconds as a number: 2 min gives 120.
        /// </summary>
        public static TrackData AddTime(this TrackData trackData, TimeSpan time)
        {
            return trackData.Add(Time, time.TotalSeconds);
        }

        /// <summary>
        /// The count goes under the "Number of releases" key.
        /// </summary>
        public static TrackData AddNumberOfReleases(this TrackData trackData, int numberOfDownloads)
        {
            return trackData.Add(NumberOfReleases, numberOfDownloads);
        }

        /// <summary>
        /// True when every package is a delta.
        /// </summary>
        public static TrackData AddAllDeltas(this TrackData trackData, bool allDeltas)
        {
            return trackData.Add(AllDeltas, allDeltas);
        }

        /// <summary>
        /// Export duration in seconds as a raw double.
        /// </summary>
        public static TrackData AddExportedVideoDuration(this TrackData trackData, double totalDurationSeconds)
        {
            return trackData.Add(TotalDurationSeconds, totalDurationSeconds);
        }

        public static TrackData AddNumberOfCamerasExporting(this TrackData trackData, int number)
        {
            return trackData.Add(NumberOfCamerasExporting, number);
        }

        public static TrackData AddNumberOfClips(this TrackData trackData, int number)
        {
            return trackData.Add(NumberOfClips, number);
        }

        public static TrackData AddIsNvr(this TrackData trackData, bool isNvr)
        {
            return trackData.Add(IsNvr, isNvr);
        }

        public static TrackData AddFirstTime(this TrackData trackData, bool firstTime)
        {
            return trackData.Add(FirstTime, firstTime);
        }

        /// <summary>
        /// Retry counts for the two certificate steps use separate keys.
        /// </summary>
        public static TrackData AddNumberOfRetriesToStoreDeviceCertificateThumbprint(this TrackData trackData, uint count)
        {
            return trackData.Add(NumberOfRetriesToStoreDeviceCertificateThumbprint, count);
        }

        public static TrackData AddNumberOfRetriesToCreateDeviceCertificate(this TrackData trackData, uint count)
        {
            return trackData.Add(NumberOfRetriesToCreateDeviceCertificate, count);
        }

        public static TrackData AddRecordingType(this TrackData trackData, string recordingType)
        {
            return trackData.Add(RecordingType, recordingType);
        }

        public static TrackData AddResolution(this TrackData trackData, string resolution)
        {
            return trackData.Add(Resolution, resolution);
        }

        /// <summary>
        /// A frame rate of 0 is reported as "Max"; any other value becomes invariant text, so 15
        /// gives "15".
        /// </summary>
        public static TrackData AddFrameRate(this TrackData trackData, int frameRate)
        {
            return trackData.Add(FrameRate, frameRate == 0 ? "Max" : frameRate.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static TrackData AddStreamProfile(this TrackData trackData, string streamProfile)
        {
            return trackData.Add(StreamProfile, streamProfile);
        }

        /// <summary>
        /// Adds both export flags in one call under their two keys.
        /// </summary>
        public static TrackData AddRecordingExport(this TrackData trackData, bool canExportToExternal, bool isExportingToExternal)
        {
            return trackData
                .Add(CanExportRecordingsToExternal, canExportToExternal)
                .Add(IsExportingRecordingsToExternal, isExportingToExternal);
        }
    }
}
