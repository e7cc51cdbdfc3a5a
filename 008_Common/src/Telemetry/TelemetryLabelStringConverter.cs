/*
 * Maps TelemetryLabel enum values to the label strings that Track sends with telemetry events. The
 * mapping is a single static table, built when the class is first used. Track calls GetString for
 * ProgramStart, ProgramExit and the Event overload that takes a TelemetryLabel. FollowUpEvent and
 * the string-label Event overload do not go through this table.
 */
using System.Collections.Generic;

namespace Common.Telemetry;

/// <summary>
/// Internal, so only code in this assembly can resolve labels through this table.
/// </summary>
internal static class TelemetryLabelStringConverter
{
    /// <summary>
    /// The collection initializer calls Dictionary.Add for each pair, so listing a label twice
    /// throws ArgumentException during static initialization. Every later use of the class then
    /// fails with TypeInitializationException. The values are the exact strings sent as event
    /// labels, so editing one changes what is reported for that event from then on. The values mix
    /// sentence case and PascalCase, and several differ from their enum names. For example,
    /// RestartOffline maps to "RestartInOfflineSite" and OfflineDeviceInvalidCredentials maps to
    /// "AmountOfInvalidCredentialDevices". Adding a new TelemetryLabel value also requires an entry
    /// here before Track.Event is called with it.
    /// </summary>
    private static readonly Dictionary<TelemetryLabel, string> Dictionary = new Dictionary<TelemetryLabel, string>
    {
        {
            TelemetryLabel.ProgramStart,
            "Program start"
        },
        {
            TelemetryLabel.ProgramExit,
            "Program exit"
        },
        {
            TelemetryLabel.Test,
            "Test"
        },
        {
            TelemetryLabel.CommandEvent,
            "Command event"
        },
        {
            TelemetryLabel.CameraInformation,
            "Camera information"
        },
        {
            TelemetryLabel.DeviceInformation,
            "Device information"
        },
        {
            TelemetryLabel.NumberOfCameras,
            "Number of cameras"
        },
        {
            TelemetryLabel.NumberOfNonCameraDevices,
            "Number of non camera devices"
        },
        {
            TelemetryLabel.NonCameraDeviceInformation,
            "Non camera device information"
        },
        {
            TelemetryLabel.CameraRemoved,
            "Camera removed"
        },
        {
            TelemetryLabel.CameraError,
            "Camera error"
        },
        {
            TelemetryLabel.AddDevicesOutcome,
            "Add devices outcome"
        },
        {
            TelemetryLabel.PeriodicTelemetry,
            "Periodic telemetry"
        },
        {
            TelemetryLabel.SiteLoginResult,
            "Site login result"
        },
        {
            TelemetryLabel.DeviceLoginResult,
            "Device login result"
        },
        {
            TelemetryLabel.StorageError,
            "Storage error"
        },
        {
            TelemetryLabel.ConfigurationViewSubmenuUsed,
            "Configuration view submenu used"
        },
        {
            TelemetryLabel.SwitchedSite,
            "Switched site"
        },
        {
            TelemetryLabel.CustomizeSettings,
            "Customize settings"
        },
        {
            TelemetryLabel.InvestigationModeOpened,
            "Investigation mode opened"
        },
        {
            TelemetryLabel.WorkspaceChanged,
            "Workspace changed"
        },
        { TelemetryLabel.ViewChanged, "View changed" },
        {
            TelemetryLabel.DeviceCommunication,
            "Device communication"
        },
        {
            TelemetryLabel.CloudBridgeError,
            "Cloud Bridge Error"
        },
        {
            TelemetryLabel.CloudBridgeDeviceError,
            "Cloud Bridge device error"
        },
        { TelemetryLabel.UpdateError, "Update error" },
        {
            TelemetryLabel.ApplyUpdateInformation,
            "Apply update information"
        },
        {
            TelemetryLabel.DownloadUpdateInformation,
            "Download update information"
        },
        {
            TelemetryLabel.CheckForUpdateInformation,
            "Check for update information"
        },
        {
            TelemetryLabel.CloseApplicationAttemptDuringUpdate,
            "Close application attempt during update"
        },
        {
            TelemetryLabel.InstallSequenceMeasurements,
            "Install sequence measurements"
        },
        {
            TelemetryLabel.OnboardingMeasurements,
            "Onboarding measurements"
        },
        { TelemetryLabel.ExportFunctionUsed, "Export function used" },
        { TelemetryLabel.CameraInstallError, "Camera install error" },
        {
            TelemetryLabel.StorageInstallationError,
            "Storage installation error"
        },
        { TelemetryLabel.OnboardingError, "Onboarding error" },
        {
            TelemetryLabel.TimeInstallationError,
            "Time installation error"
        },
        { TelemetryLabel.StreamLoadTime, "Stream load time" },
        {
            TelemetryLabel.InitialSetupError,
            "Initial setup error"
        },
        { TelemetryLabel.CreateSiteError, "Create site error" },
        { TelemetryLabel.HyperLinkError, "Hyper link error" },
        {
            TelemetryLabel.InvalidateSessionError,
            "Invalidate Session Error"
        },
        {
            TelemetryLabel.StoreDeviceCertificateThumbprint,
            "Store device certificate thumbprint"
        },
        {
            TelemetryLabel.CreateDeviceCertificate,
            "Create device certificate"
        },
        { TelemetryLabel.OfflineSiteUsage, "OfflineSiteUsage" },
        {
            TelemetryLabel.OfflineSiteActivation,
            "OfflineSiteActivation"
        },
        {
            TelemetryLabel.OfflineRestartOnline,
            "OfflineRestartOnline"
        },
        {
            TelemetryLabel.EnterOfflineSite,
            "EnterOfflineSite"
        },
        {
            TelemetryLabel.RestartOffline,
            "RestartInOfflineSite"
        },
        {
            TelemetryLabel.OfflineDeviceInvalidCredentials,
            "AmountOfInvalidCredentialDevices"
        },
        {
            TelemetryLabel.OfflineInaccessibleDevices,
            "OfflineInaccessibleDevices"
        },
        {
            TelemetryLabel.DeviceRestoreNeeded,
            "Device restore needed"
        },
        {
            TelemetryLabel.CrossCertificateUsage,
            "Cross certificate used."
        },
        {
            TelemetryLabel.OfflineStackTrace,
            "OfflineStackTrace"
        },
        {
            TelemetryLabel.InitialProgramStart,
            "Initial program start"
        },
        {
            TelemetryLabel.CloudBridgeCopyToParentDirectoryError,
            "Could not copy Cloud Bridge to parent directory"
        },
        {
            TelemetryLabel.PushToTalkUsage,
            "Push To Talk used"
        },
        {
            TelemetryLabel.DoorStationCallAnswered,
            "Door station call answered"
        },
        {
            TelemetryLabel.DoorStationCallIncoming,
            "Door station call incoming"
        },
        {
            TelemetryLabel.PushToTalkHotKeyParseError,
            "Push To Talk hot key parsing error"
        },
        {
            TelemetryLabel.AddManuallyUsage,
            "Add manually used"
        },
        { TelemetryLabel.FollowUp, "Follow up warning/error" },
        {
            TelemetryLabel.RetryReason,
            "RetryReason"
        },
        {
            TelemetryLabel.FailedToSetupStatusLedIndication,
            "Failed to update LED action rule on device"
        },
        {
            TelemetryLabel.FailedToGetCaptureModeParameters,
            "Failed to get capture mode parameters"
        },
        {
            TelemetryLabel.FailedToSetCaptureFrequency,
            "Failed to set capture frequency parameters"
        },
        {
            TelemetryLabel.FailedToSetTiltOrientation,
            "Failed to set tilt orientation parameters"
        },
        {
            TelemetryLabel.CameraImageIndexChanged,
            "Camera Image Index Changed"
        },
        {
            TelemetryLabel.RegisterDeploymentAgent,
            "RegisterDeploymentAgent"
        },
        {
            TelemetryLabel.SetProxyForDeploymentAgent,
            "SetProxyForDeploymentAgent"
        },
        {
            TelemetryLabel.GetProxyForDeploymentAgent,
            "GetProxyForDeploymentAgent"
        },
        { TelemetryLabel.ClaimAgent, "ClaimAgent" },
        {
            TelemetryLabel.WaitForClaimedAgent,
            "WaitForClaimedAgent"
        },
        {
            TelemetryLabel.InstallDeploymentAgent,
            "InstallDeploymentAgent"
        },
        {
            TelemetryLabel.UninstallDeploymentAgent,
            "UninstallDeploymentAgent"
        },
        {
            TelemetryLabel.StartDeploymentAgent,
            "StartDeploymentAgent"
        },
        {
            TelemetryLabel.DeviceWebPageConfigurationUsage,
            "Device configuration through web page used"
        },
        {
            TelemetryLabel.RecordingExport,
            "RecordingExport"
        },
        {
            TelemetryLabel.StorageInstallation,
            "StorageInstallation"
        },
        {
            TelemetryLabel.StorageDialog,
            "StorageDialog"
        },
        {
            TelemetryLabel.ProfileConfigurationResult,
            "Profile configuration result"
        },
        {
            TelemetryLabel.Retry,
            "Call retry"
        },
        {
            TelemetryLabel.VmdInstallationResult,
            "VmdInstallationResult"
        },
        {
            TelemetryLabel.MissingVmdAcap,
            "Missing VMD ACAP"
        },
        {
            TelemetryLabel.EventListButtonClick,
            "Event list button click"
        },
        {
            TelemetryLabel.EventListEventClick,
            "Event list event click"
        },
        {
            TelemetryLabel.MarkAllEventsAsSeenClick,
            "Mark all events as seen click"
        },
        {
            TelemetryLabel.ThirdPartySdCardAdded,
            "Third party SD card added"
        },
        {
            TelemetryLabel.StreamProfile,
            "StreamProfile"
        },
        {
            TelemetryLabel.SessionTokens,
            "Session tokens"
        },
        {
            TelemetryLabel.UserInteraction,
            "UserInteraction"
        },
        {
            TelemetryLabel.FailedToCreateLicenseHash,
            "Failed to create license hash"
        },
        {
            TelemetryLabel.Investigate,
            "Investigate"
        },
        {
            TelemetryLabel.ThemeChange,
            "ThemeChange"
        },
        {
            TelemetryLabel.StreamTime,
            "Stream time"
        },
        {
            TelemetryLabel.UIThreadDelay,
            "UI thread delay"
        },
        {
            TelemetryLabel.LicenseAgreementFileNotFound,
            "LicenseAgreementFileNotFound"
        },
        {
            TelemetryLabel.AdvancedSettingsUsingWebRtc,
            "AdvancedSettingsUsingWebRtc"
        },
        {
            TelemetryLabel.CloudBridge,
            "CloudBridge"
        },
        { TelemetryLabel.Authentication, "Authentication" },
        { TelemetryLabel.ButtonAnswerCallClicked, "ButtonAnswerCallClicked" },
        { TelemetryLabel.Camera, "Camera" },
        { TelemetryLabel.CloudBridgeClientFailure, "CloudBridgeClientFailure" },
        { TelemetryLabel.CloudBridgeFailed, "CloudBridgeFailed" },
        { TelemetryLabel.CloudBridgeMoveError, "CloudBridgeMoveError" },
        { TelemetryLabel.CommAgentClaimCommunicationAgent, "CommAgentClaimCommunicationAgent" },
        { TelemetryLabel.CommAgentWaitForClaimedAgent, "CommAgentWaitForClaimedAgent" },
        { TelemetryLabel.CompanionInitialSetupFailed, "CompanionInitialSetupFailed" },
        { TelemetryLabel.CrossCertificateTrusted, "CrossCertificateTrusted" },
        { TelemetryLabel.DeviceInfoNotAvailable, "DeviceInfoNotAvailable" },
        { TelemetryLabel.DeviceInstallationCompleted, "DeviceInstallationCompleted" },
        { TelemetryLabel.EditCamera, "EditCamera" },
        { TelemetryLabel.EnterOfflineUsage, "EnterOfflineUsage" },
        { TelemetryLabel.ErrorSetTiltOrientation, "ErrorSetTiltOrientation" },
        { TelemetryLabel.ExceptionOccurred, "ExceptionOccurred" },
        { TelemetryLabel.ExportPreparation, "ExportPreparation" },
        { TelemetryLabel.FilterThreadProvider, "FilterThreadProvider" },
        { TelemetryLabel.Firmware_Upgrade_InstallError, "Firmware_Upgrade_InstallError" },
        { TelemetryLabel.Firmware_Upgrade_NumberOfDevicesToUpgrade_Outcome, "Firmware_Upgrade_NumberOfDevicesToUpgrade_Outcome" },
        { TelemetryLabel.GetAgentProxy, "GetAgentProxy" },
        { TelemetryLabel.GetDeviceFromConnect, "GetDeviceFromConnect" },
        { TelemetryLabel.HdmiCaptureModeParametersUnavailable, "HdmiCaptureModeParametersUnavailable" },
        { TelemetryLabel.ImageSelection, "ImageSelection" },
        { TelemetryLabel.IncomingCallNotification, "IncomingCallNotification" },
        { TelemetryLabel.IneligibleCamerasDialog, "IneligibleCamerasDialog" },
        { TelemetryLabel.Installation_Storage, "Installation_Storage" },
        { TelemetryLabel.NvrInstallationStorageFailure, "NvrInstallationStorageFailure" },
        { TelemetryLabel.NvrStorageInstall, "NvrStorageInstall" },
        { TelemetryLabel.OfflineAccessResult, "OfflineAccessResult" },
        { TelemetryLabel.OfflineSite, "OfflineSite" },
        { TelemetryLabel.Offline_restart_lens_notification, "Offline_restart_lens_notification" },
        { TelemetryLabel.OnboardingTimeMeasuredLocal, "OnboardingTimeMeasuredLocal" },
        { TelemetryLabel.Open, "Open" },
        { TelemetryLabel.OpenAddCamerasManually, "OpenAddCamerasManually" },
        { TelemetryLabel.OpenAdvancedSettings, "OpenAdvancedSettings" },
        { TelemetryLabel.OpenViewDuration, "OpenViewDuration" },
        { TelemetryLabel.Recorder_Storage_Create_Failed, "Recorder_Storage_Create_Failed" },
        { TelemetryLabel.RestartOfflineUsage, "RestartOfflineUsage" },
        { TelemetryLabel.RestoreDevice, "RestoreDevice" },
        { TelemetryLabel.RetryResult, "RetryResult" },
        { TelemetryLabel.SaveSiteConfiguration, "SaveSiteConfiguration" },
        { TelemetryLabel.SetAgentProxy, "SetAgentProxy" },
        { TelemetryLabel.ShowOutdatedVersionDialog, "ShowOutdatedVersionDialog" },
        { TelemetryLabel.SiteConnectPitReplaced, "SiteConnectPitReplaced" },
        { TelemetryLabel.Storage, "Storage" },
        { TelemetryLabel.StorageChangedByStorageDialog, "StorageChangedByStorageDialog" },
        { TelemetryLabel.StreamingProfile, "StreamingProfile" },
        { TelemetryLabel.SubMenuUsed, "SubMenuUsed" },
        { TelemetryLabel.TimeInLiveView, "TimeInLiveView" },
        { TelemetryLabel.TriggerRecordingExport, "TriggerRecordingExport" },
        { TelemetryLabel.TwoWayAudio_ParsePushToTalkFailed, "TwoWayAudio_ParsePushToTalkFailed" },
        { TelemetryLabel.TwoWayAudio_PushToTalk, "TwoWayAudio_PushToTalk" },
        { TelemetryLabel.UnsupportedSDCardWarningDisplayed, "UnsupportedSDCardWarningDisplayed" },
        { TelemetryLabel.VapixRequest, "VapixRequest" },
        { TelemetryLabel.VideoLoaded, "VideoLoaded" },
        { TelemetryLabel.VmdOperation, "VmdOperation" },
        { TelemetryLabel.WorkspaceSwitching, "WorkspaceSwitching" },
        { TelemetryLabel.CompanionProcessTime, "CompanionProcessTime" },
        { TelemetryLabel.Removed, "Removed" }
    };

    /// <summary>
    /// Resolves a label to its outgoing string; for example, TelemetryLabel.Retry yields "Call
    /// retry" and TelemetryLabel.FollowUp yields "Follow up warning/error".
    /// </summary>
    internal static string GetString(TelemetryLabel label)
    {
        // The indexer throws KeyNotFoundException for a label with no entry; there is no fallback
        // to the enum name or to null.
        return Dictionary[label];
    }
}
