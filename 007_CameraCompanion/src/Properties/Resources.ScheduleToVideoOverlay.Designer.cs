namespace CameraCompanion.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

        public static string ScheduleControl_Schedules {
            get {
                return ResourceManager.GetString("ScheduleControl_Schedules", resourceCulture);
            }
        }
        public static string SDCardCameraControl_Replace {
            get {
                return ResourceManager.GetString("SDCardCameraControl_Replace", resourceCulture);
            }
        }
        public static string SDCardControl_Size {
            get {
                return ResourceManager.GetString("SDCardControl_Size", resourceCulture);
            }
        }
        public static string SDCardEncryptionCheckBoxMessage {
            get {
                return ResourceManager.GetString("SDCardEncryptionCheckBoxMessage", resourceCulture);
            }
        }
        public static string SDCardEncryptionTitle {
            get {
                return ResourceManager.GetString("SDCardEncryptionTitle", resourceCulture);
            }
        }
        public static string SDCardStorageControl_ConfirmPassphrase {
            get {
                return ResourceManager.GetString("SDCardStorageControl_ConfirmPassphrase", resourceCulture);
            }
        }
        public static string SDCardStorageControl_Passphrase {
            get {
                return ResourceManager.GetString("SDCardStorageControl_Passphrase", resourceCulture);
            }
        }
        public static string SearchStatus_Failed {
            get {
                return ResourceManager.GetString("SearchStatus_Failed", resourceCulture);
            }
        }
        public static string SearchStatus_Incapable {
            get {
                return ResourceManager.GetString("SearchStatus_Incapable", resourceCulture);
            }
        }
        public static string SearchStatus_InvalidCredentials {
            get {
                return ResourceManager.GetString("SearchStatus_InvalidCredentials", resourceCulture);
            }
        }
        public static string SearchStatus_NoContact {
            get {
                return ResourceManager.GetString("SearchStatus_NoContact", resourceCulture);
            }
        }
        public static string SecureDevices_Title {
            get {
                return ResourceManager.GetString("SecureDevices_Title", resourceCulture);
            }
        }
        public static string SelectDevices_Title {
            get {
                return ResourceManager.GetString("SelectDevices_Title", resourceCulture);
            }
        }
        public static string SelectedValueValidator_ErrorMessage {
            get {
                return ResourceManager.GetString("SelectedValueValidator_ErrorMessage", resourceCulture);
            }
        }
        public static string SelectLanguageWizard_SelectLanguage {
            get {
                return ResourceManager.GetString("SelectLanguageWizard_SelectLanguage", resourceCulture);
            }
        }
        public static string SelectLanguageWizard_WelcomeTitle {
            get {
                return ResourceManager.GetString("SelectLanguageWizard_WelcomeTitle", resourceCulture);
            }
        }
        public static string SequenceItemControl_2x2 {
            get {
                return ResourceManager.GetString("SequenceItemControl_2x2", resourceCulture);
            }
        }
        public static string SequenceItemControl_3x3 {
            get {
                return ResourceManager.GetString("SequenceItemControl_3x3", resourceCulture);
            }
        }
        public static string SequenceItemControl_4x4 {
            get {
                return ResourceManager.GetString("SequenceItemControl_4x4", resourceCulture);
            }
        }
        public static string SequenceItemControl_5x5 {
            get {
                return ResourceManager.GetString("SequenceItemControl_5x5", resourceCulture);
            }
        }
        public static string SequenceItemControl_Adjust {
            get {
                return ResourceManager.GetString("SequenceItemControl_Adjust", resourceCulture);
            }
        }
        public static string SequenceItemControl_Exit {
            get {
                return ResourceManager.GetString("SequenceItemControl_Exit", resourceCulture);
            }
        }
        public static string SequenceItemControl_ShowAsSequence {
            get {
                return ResourceManager.GetString("SequenceItemControl_ShowAsSequence", resourceCulture);
            }
        }
        public static string SequenceSettingsControl_DelayUnit {
            get {
                return ResourceManager.GetString("SequenceSettingsControl_DelayUnit", resourceCulture);
            }
        }
        public static string SequenceSettingsControl_Description {
            get {
                return ResourceManager.GetString("SequenceSettingsControl_Description", resourceCulture);
            }
        }
        public static string SignOutConfirmationText {
            get {
                return ResourceManager.GetString("SignOutConfirmationText", resourceCulture);
            }
        }
        public static string SignOutService_Leave_session {
            get {
                return ResourceManager.GetString("SignOutService_Leave_session", resourceCulture);
            }
        }
        public static string SignOutService_Leaving_session {
            get {
                return ResourceManager.GetString("SignOutService_Leaving_session", resourceCulture);
            }
        }
        public static string SignOutService_Sign_out {
            get {
                return ResourceManager.GetString("SignOutService_Sign_out", resourceCulture);
            }
        }
        public static string SignOutService_Signing_out {
            get {
                return ResourceManager.GetString("SignOutService_Signing_out", resourceCulture);
            }
        }
        public static string SignOutService_SignOut_Error_Caption {
            get {
                return ResourceManager.GetString("SignOutService_SignOut_Error_Caption", resourceCulture);
            }
        }
        public static string SignOutService_SignOut_Error_Message {
            get {
                return ResourceManager.GetString("SignOutService_SignOut_Error_Message", resourceCulture);
            }
        }
        public static string Site_ConfigSheet_Title {
            get {
                return ResourceManager.GetString("Site_ConfigSheet_Title", resourceCulture);
            }
        }
        public static string Site_Name_Title {
            get {
                return ResourceManager.GetString("Site_Name_Title", resourceCulture);
            }
        }
        public static string Site_OfflineMode_Title {
            get {
                return ResourceManager.GetString("Site_OfflineMode_Title", resourceCulture);
            }
        }
        public static string Site_RemoveSite_Title {
            get {
                return ResourceManager.GetString("Site_RemoveSite_Title", resourceCulture);
            }
        }
        public static string Site_Users_Title {
            get {
                return ResourceManager.GetString("Site_Users_Title", resourceCulture);
            }
        }
        public static string SiteAnalyticsPolicyViewModel_ErrorMessage_Message {
            get {
                return ResourceManager.GetString("SiteAnalyticsPolicyViewModel_ErrorMessage_Message", resourceCulture);
            }
        }
        public static string SiteAnalyticsPolicyViewModel_ErrorMessage_Title {
            get {
                return ResourceManager.GetString("SiteAnalyticsPolicyViewModel_ErrorMessage_Title", resourceCulture);
            }
        }
        public static string SiteCollaboratorsView_CouldNotRetrieve {
            get {
                return ResourceManager.GetString("SiteCollaboratorsView_CouldNotRetrieve", resourceCulture);
            }
        }
        public static string SiteControlViewModel_Title {
            get {
                return ResourceManager.GetString("SiteControlViewModel_Title", resourceCulture);
            }
        }
        public static string SiteControlViewModel_ToolTip {
            get {
                return ResourceManager.GetString("SiteControlViewModel_ToolTip", resourceCulture);
            }
        }
        public static string SiteDeviceAnalyticsPolicyView_Description {
            get {
                return ResourceManager.GetString("SiteDeviceAnalyticsPolicyView_Description", resourceCulture);
            }
        }
        public static string SiteDeviceAnalyticsPolicyView_Title {
            get {
                return ResourceManager.GetString("SiteDeviceAnalyticsPolicyView_Title", resourceCulture);
            }
        }
        public static string SiteDeviceAnalyticsPolicyView_ToggleText {
            get {
                return ResourceManager.GetString("SiteDeviceAnalyticsPolicyView_ToggleText", resourceCulture);
            }
        }
        public static string SiteExportViewModel_TunnelCamerasNotSupported_Caption {
            get {
                return ResourceManager.GetString("SiteExportViewModel_TunnelCamerasNotSupported_Caption", resourceCulture);
            }
        }
        public static string SiteExportViewModel_TunnelCamerasNotSupported_MessageText {
            get {
                return ResourceManager.GetString("SiteExportViewModel_TunnelCamerasNotSupported_MessageText", resourceCulture);
            }
        }
        public static string SiteOfflineMode_Description {
            get {
                return ResourceManager.GetString("SiteOfflineMode_Description", resourceCulture);
            }
        }
        public static string SiteOfflineMode_NoSites {
            get {
                return ResourceManager.GetString("SiteOfflineMode_NoSites", resourceCulture);
            }
        }
        public static string SiteOfflineMode_Text {
            get {
                return ResourceManager.GetString("SiteOfflineMode_Text", resourceCulture);
            }
        }
        public static string SiteOfflineMode_Title {
            get {
                return ResourceManager.GetString("SiteOfflineMode_Title", resourceCulture);
            }
        }
        public static string SitesView_EnterSite {
            get {
                return ResourceManager.GetString("SitesView_EnterSite", resourceCulture);
            }
        }
        public static string SitesView_GetStarted {
            get {
                return ResourceManager.GetString("SitesView_GetStarted", resourceCulture);
            }
        }
        public static string SitesView_WelcomeTo {
            get {
                return ResourceManager.GetString("SitesView_WelcomeTo", resourceCulture);
            }
        }
        public static string SitesViewModel_FailedToContactServerMessage {
            get {
                return ResourceManager.GetString("SitesViewModel_FailedToContactServerMessage", resourceCulture);
            }
        }
        public static string SiteSwitch_NoMatch {
            get {
                return ResourceManager.GetString("SiteSwitch_NoMatch", resourceCulture);
            }
        }
        public static string SiteSwitch_SearchTooltip {
            get {
                return ResourceManager.GetString("SiteSwitch_SearchTooltip", resourceCulture);
            }
        }
        public static string SiteSwitch_Select {
            get {
                return ResourceManager.GetString("SiteSwitch_Select", resourceCulture);
            }
        }
        public static string SiteViewModel_InvalidSession_Error {
            get {
                return ResourceManager.GetString("SiteViewModel_InvalidSession_Error", resourceCulture);
            }
        }
        public static string SiteViewModel_NoSites_Error {
            get {
                return ResourceManager.GetString("SiteViewModel_NoSites_Error", resourceCulture);
            }
        }
        public static string SlotItemView_NotSupported {
            get {
                return ResourceManager.GetString("SlotItemView_NotSupported", resourceCulture);
            }
        }
        public static string SlotItemView_SlotUnavailable {
            get {
                return ResourceManager.GetString("SlotItemView_SlotUnavailable", resourceCulture);
            }
        }
        public static string Snapshot_DefaultFolderName {
            get {
                return ResourceManager.GetString("Snapshot_DefaultFolderName", resourceCulture);
            }
        }
        public static string SomethingWentWrong_Caption {
            get {
                return ResourceManager.GetString("SomethingWentWrong_Caption", resourceCulture);
            }
        }
        public static string SplitViewWindowViewModel_FullScreenText {
            get {
                return ResourceManager.GetString("SplitViewWindowViewModel_FullScreenText", resourceCulture);
            }
        }
        public static string SquirrelRestartError_Message {
            get {
                return ResourceManager.GetString("SquirrelRestartError_Message", resourceCulture);
            }
        }
        public static string SquirrelRestartError_Title {
            get {
                return ResourceManager.GetString("SquirrelRestartError_Title", resourceCulture);
            }
        }
        public static string StartupDialog_Title {
            get {
                return ResourceManager.GetString("StartupDialog_Title", resourceCulture);
            }
        }
        public static string StatusControl_NoContact {
            get {
                return ResourceManager.GetString("StatusControl_NoContact", resourceCulture);
            }
        }
        public static string StatusControl_NoRecordingTooltip {
            get {
                return ResourceManager.GetString("StatusControl_NoRecordingTooltip", resourceCulture);
            }
        }
        public static string StatusControl_PausedTooltip {
            get {
                return ResourceManager.GetString("StatusControl_PausedTooltip", resourceCulture);
            }
        }
        public static string StatusControl_RecordingAvailableTooltip {
            get {
                return ResourceManager.GetString("StatusControl_RecordingAvailableTooltip", resourceCulture);
            }
        }
        public static string StatusControl_StoppedTooltip {
            get {
                return ResourceManager.GetString("StatusControl_StoppedTooltip", resourceCulture);
            }
        }
        public static string StatusControl_WrongUsernameOrPasswordTooltip {
            get {
                return ResourceManager.GetString("StatusControl_WrongUsernameOrPasswordTooltip", resourceCulture);
            }
        }
        public static string Storage_OutOfSlots {
            get {
                return ResourceManager.GetString("Storage_OutOfSlots", resourceCulture);
            }
        }
        public static string Storage_Recorder {
            get {
                return ResourceManager.GetString("Storage_Recorder", resourceCulture);
            }
        }
        public static string StorageConfiguration_Configuring {
            get {
                return ResourceManager.GetString("StorageConfiguration_Configuring", resourceCulture);
            }
        }
        public static string StorageDetailsView_Cleanup {
            get {
                return ResourceManager.GetString("StorageDetailsView_Cleanup", resourceCulture);
            }
        }
        public static string StorageDetailsView_Oldest {
            get {
                return ResourceManager.GetString("StorageDetailsView_Oldest", resourceCulture);
            }
        }
        public static string StorageDetailsView_Storage {
            get {
                return ResourceManager.GetString("StorageDetailsView_Storage", resourceCulture);
            }
        }
        public static string StorageDialog_CameraAndRecorderOnSameSubnet {
            get {
                return ResourceManager.GetString("StorageDialog_CameraAndRecorderOnSameSubnet", resourceCulture);
            }
        }
        public static string StorageDialog_Changes {
            get {
                return ResourceManager.GetString("StorageDialog_Changes", resourceCulture);
            }
        }
        public static string StorageDialog_Max {
            get {
                return ResourceManager.GetString("StorageDialog_Max", resourceCulture);
            }
        }
        public static string StorageDialog_StorageSizeGB {
            get {
                return ResourceManager.GetString("StorageDialog_StorageSizeGB", resourceCulture);
            }
        }
        public static string StorageDialog_StorageSizeTB {
            get {
                return ResourceManager.GetString("StorageDialog_StorageSizeTB", resourceCulture);
            }
        }
        public static string StorageDialog_Title {
            get {
                return ResourceManager.GetString("StorageDialog_Title", resourceCulture);
            }
        }
        public static string StorageDialog_UnableToContactTheRecorder {
            get {
                return ResourceManager.GetString("StorageDialog_UnableToContactTheRecorder", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_ConnectedStorageInMaintenance {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_ConnectedStorageInMaintenance", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_DaysToKeep {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_DaysToKeep", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_DiskName {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_DiskName", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_DiskStatusConnected {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_DiskStatusConnected", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_DiskStatusFailed {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_DiskStatusFailed", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_DiskStatusNoSdCard {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_DiskStatusNoSdCard", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_DiskStatusOk {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_DiskStatusOk", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_EmptyEncryptionPassphrase {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_EmptyEncryptionPassphrase", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_FormattingSdCardTitle {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_FormattingSdCardTitle", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_MoreThanTwoCamerasToSameSdCardWarningMessage {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_MoreThanTwoCamerasToSameSdCardWarningMessage", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_NeedToReinstall {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_NeedToReinstall", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_NotMatchingPassphrases {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_NotMatchingPassphrases", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_OkToInstall {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_OkToInstall", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_SelectedStorageInMaintenance {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_SelectedStorageInMaintenance", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_StatusDiskDatabaseError {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_StatusDiskDatabaseError", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_StatusDiskFull {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_StatusDiskFull", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_StatusDiskLocked {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_StatusDiskLocked", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_StatusDiskNotAvailable {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_StatusDiskNotAvailable", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_StatusDiskReadOnly {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_StatusDiskReadOnly", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_StatusDiskWrongFileSystem {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_StatusDiskWrongFileSystem", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_StatusStorageError {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_StatusStorageError", resourceCulture);
            }
        }
        public static string StorageDialogViewModel_StorageInMaintenanceCaption {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_StorageInMaintenanceCaption", resourceCulture);
            }
        }
        public static string StorageEstimationConverter_GB_per_day {
            get {
                return ResourceManager.GetString("StorageEstimationConverter_GB_per_day", resourceCulture);
            }
        }
        public static string StorageEstimationConverter_KB_per_day {
            get {
                return ResourceManager.GetString("StorageEstimationConverter_KB_per_day", resourceCulture);
            }
        }
        public static string StorageEstimationConverter_MB_per_day {
            get {
                return ResourceManager.GetString("StorageEstimationConverter_MB_per_day", resourceCulture);
            }
        }
        public static string StorageInfo_FailedPresentationText {
            get {
                return ResourceManager.GetString("StorageInfo_FailedPresentationText", resourceCulture);
            }
        }
        public static string StoragePage_Title {
            get {
                return ResourceManager.GetString("StoragePage_Title", resourceCulture);
            }
        }
        public static string StorageSelection_AutoAssign {
            get {
                return ResourceManager.GetString("StorageSelection_AutoAssign", resourceCulture);
            }
        }
        public static string StorageSelection_AutoAssignTooltip {
            get {
                return ResourceManager.GetString("StorageSelection_AutoAssignTooltip", resourceCulture);
            }
        }
        public static string StorageSelection_DragDropTooltip {
            get {
                return ResourceManager.GetString("StorageSelection_DragDropTooltip", resourceCulture);
            }
        }
        public static string StorageSelection_NoStorageAvailable {
            get {
                return ResourceManager.GetString("StorageSelection_NoStorageAvailable", resourceCulture);
            }
        }
        public static string StorageSelection_UnassignedDevices {
            get {
                return ResourceManager.GetString("StorageSelection_UnassignedDevices", resourceCulture);
            }
        }
        public static string StorageSettings_CouldNotGetCameraConfiguration {
            get {
                return ResourceManager.GetString("StorageSettings_CouldNotGetCameraConfiguration", resourceCulture);
            }
        }
        public static string StorageSettings_Progress {
            get {
                return ResourceManager.GetString("StorageSettings_Progress", resourceCulture);
            }
        }
        public static string StorageSettings_ProgressTitle {
            get {
                return ResourceManager.GetString("StorageSettings_ProgressTitle", resourceCulture);
            }
        }
        public static string StorageSettingsViewModel_KeepForDays {
            get {
                return ResourceManager.GetString("StorageSettingsViewModel_KeepForDays", resourceCulture);
            }
        }
        public static string StorageSettingsViewModel_Maximum {
            get {
                return ResourceManager.GetString("StorageSettingsViewModel_Maximum", resourceCulture);
            }
        }
        public static string StorageSetup_Title {
            get {
                return ResourceManager.GetString("StorageSetup_Title", resourceCulture);
            }
        }
        public static string StorageSpace_SDCard {
            get {
                return ResourceManager.GetString("StorageSpace_SDCard", resourceCulture);
            }
        }
        public static string StorageWizardPage_UnassignedDevices {
            get {
                return ResourceManager.GetString("StorageWizardPage_UnassignedDevices", resourceCulture);
            }
        }
        public static string SystemReport {
            get {
                return ResourceManager.GetString("SystemReport", resourceCulture);
            }
        }
        public static string SystemReport_NotLoggedInWarningText {
            get {
                return ResourceManager.GetString("SystemReport_NotLoggedInWarningText", resourceCulture);
            }
        }
        public static string SystemReport_ResultText_Failed {
            get {
                return ResourceManager.GetString("SystemReport_ResultText_Failed", resourceCulture);
            }
        }
        public static string SystemReport_ResultText_Success {
            get {
                return ResourceManager.GetString("SystemReport_ResultText_Success", resourceCulture);
            }
        }
        public static string SystemReport_SaveFileFilter {
            get {
                return ResourceManager.GetString("SystemReport_SaveFileFilter", resourceCulture);
            }
        }
        public static string SystemReport_Title {
            get {
                return ResourceManager.GetString("SystemReport_Title", resourceCulture);
            }
        }
        public static string TelemetrySettingDialog_Share {
            get {
                return ResourceManager.GetString("TelemetrySettingDialog_Share", resourceCulture);
            }
        }
        public static string TelemetrySettingDialog_ShareDeviceData {
            get {
                return ResourceManager.GetString("TelemetrySettingDialog_ShareDeviceData", resourceCulture);
            }
        }
        public static string TelemetrySettingDialog_Title {
            get {
                return ResourceManager.GetString("TelemetrySettingDialog_Title", resourceCulture);
            }
        }
        public static string Themes_Dark {
            get {
                return ResourceManager.GetString("Themes_Dark", resourceCulture);
            }
        }
        public static string Themes_Light {
            get {
                return ResourceManager.GetString("Themes_Light", resourceCulture);
            }
        }
        public static string ThumbnailControl_ShowVideo {
            get {
                return ResourceManager.GetString("ThumbnailControl_ShowVideo", resourceCulture);
            }
        }
        public static string TiltOrientation_Ceiling {
            get {
                return ResourceManager.GetString("TiltOrientation_Ceiling", resourceCulture);
            }
        }
        public static string TiltOrientation_Desk {
            get {
                return ResourceManager.GetString("TiltOrientation_Desk", resourceCulture);
            }
        }
        public static string TiltOrientation_Title {
            get {
                return ResourceManager.GetString("TiltOrientation_Title", resourceCulture);
            }
        }
        public static string TiltOrientation_Wall {
            get {
                return ResourceManager.GetString("TiltOrientation_Wall", resourceCulture);
            }
        }
        public static string TimelineControl_GotoTime {
            get {
                return ResourceManager.GetString("TimelineControl_GotoTime", resourceCulture);
            }
        }
        public static string TimelineControl_Refresh {
            get {
                return ResourceManager.GetString("TimelineControl_Refresh", resourceCulture);
            }
        }
        public static string TimelineControl_ZoomIn {
            get {
                return ResourceManager.GetString("TimelineControl_ZoomIn", resourceCulture);
            }
        }
        public static string TimelineControl_ZoomOut {
            get {
                return ResourceManager.GetString("TimelineControl_ZoomOut", resourceCulture);
            }
        }
        public static string TimelineExpander_Collapse {
            get {
                return ResourceManager.GetString("TimelineExpander_Collapse", resourceCulture);
            }
        }
        public static string TimelineExpander_Expand {
            get {
                return ResourceManager.GetString("TimelineExpander_Expand", resourceCulture);
            }
        }
        public static string TimelineThumb_ZoomIn {
            get {
                return ResourceManager.GetString("TimelineThumb_ZoomIn", resourceCulture);
            }
        }
        public static string TimelineThumb_ZoomOut {
            get {
                return ResourceManager.GetString("TimelineThumb_ZoomOut", resourceCulture);
            }
        }
        public static string TimeSettings_TelvonexInternetTimeServer {
            get {
                return ResourceManager.GetString("TimeSettings_TelvonexInternetTimeServer", resourceCulture);
            }
        }
        public static string TimeSettings_GetMessage {
            get {
                return ResourceManager.GetString("TimeSettings_GetMessage", resourceCulture);
            }
        }
        public static string TimeSettings_InfoMessage {
            get {
                return ResourceManager.GetString("TimeSettings_InfoMessage", resourceCulture);
            }
        }
        public static string TimeSettings_ManualWarningMessage {
            get {
                return ResourceManager.GetString("TimeSettings_ManualWarningMessage", resourceCulture);
            }
        }
        public static string TimeSettings_OtherNTPServer {
            get {
                return ResourceManager.GetString("TimeSettings_OtherNTPServer", resourceCulture);
            }
        }
        public static string TimeSettings_SetMessage {
            get {
                return ResourceManager.GetString("TimeSettings_SetMessage", resourceCulture);
            }
        }
        public static string TimeSettings_SetTimeManually {
            get {
                return ResourceManager.GetString("TimeSettings_SetTimeManually", resourceCulture);
            }
        }
        public static string TimeSettings_SetTimeNow {
            get {
                return ResourceManager.GetString("TimeSettings_SetTimeNow", resourceCulture);
            }
        }
        public static string TimeSettings_SyncLocalComputerTime {
            get {
                return ResourceManager.GetString("TimeSettings_SyncLocalComputerTime", resourceCulture);
            }
        }
        public static string TimeSettings_SyncMessage {
            get {
                return ResourceManager.GetString("TimeSettings_SyncMessage", resourceCulture);
            }
        }
        public static string TimeSettings_TimeSettingsDiffer {
            get {
                return ResourceManager.GetString("TimeSettings_TimeSettingsDiffer", resourceCulture);
            }
        }
        public static string TimeSettings_TimeSyncServer {
            get {
                return ResourceManager.GetString("TimeSettings_TimeSyncServer", resourceCulture);
            }
        }
        public static string TimeSettings_Title {
            get {
                return ResourceManager.GetString("TimeSettings_Title", resourceCulture);
            }
        }
        public static string TimeSettings_UpdatedMessage {
            get {
                return ResourceManager.GetString("TimeSettings_UpdatedMessage", resourceCulture);
            }
        }
        public static string TimeSettings_WarningMessage {
            get {
                return ResourceManager.GetString("TimeSettings_WarningMessage", resourceCulture);
            }
        }
        public static string ToggleOverlayMenuItem {
            get {
                return ResourceManager.GetString("ToggleOverlayMenuItem", resourceCulture);
            }
        }
        public static string UnlockDeviceView_Header {
            get {
                return ResourceManager.GetString("UnlockDeviceView_Header", resourceCulture);
            }
        }
        public static string UnlockDeviceView_TryPasswordOnAll {
            get {
                return ResourceManager.GetString("UnlockDeviceView_TryPasswordOnAll", resourceCulture);
            }
        }
        public static string UnlockDeviceView_Unlock {
            get {
                return ResourceManager.GetString("UnlockDeviceView_Unlock", resourceCulture);
            }
        }
        public static string UnlockDoor_Title {
            get {
                return ResourceManager.GetString("UnlockDoor_Title", resourceCulture);
            }
        }
        public static string UpdatingCameraConfiguration {
            get {
                return ResourceManager.GetString("UpdatingCameraConfiguration", resourceCulture);
            }
        }
        public static string UpdatingNotificationView_UpdateInProgress {
            get {
                return ResourceManager.GetString("UpdatingNotificationView_UpdateInProgress", resourceCulture);
            }
        }
        public static string UserAccessLevel_Administrator {
            get {
                return ResourceManager.GetString("UserAccessLevel_Administrator", resourceCulture);
            }
        }
        public static string UserAccessLevel_Operator {
            get {
                return ResourceManager.GetString("UserAccessLevel_Operator", resourceCulture);
            }
        }
        public static string UserAccessLevel_Unknown {
            get {
                return ResourceManager.GetString("UserAccessLevel_Unknown", resourceCulture);
            }
        }
        public static string UserAccessLevel_Viewer {
            get {
                return ResourceManager.GetString("UserAccessLevel_Viewer", resourceCulture);
            }
        }
        public static string UserAccessView_AddUser {
            get {
                return ResourceManager.GetString("UserAccessView_AddUser", resourceCulture);
            }
        }
        public static string UserAccessViewModel_Adding {
            get {
                return ResourceManager.GetString("UserAccessViewModel_Adding", resourceCulture);
            }
        }
        public static string UserAccessViewModel_FailedToGrantAccessToUser {
            get {
                return ResourceManager.GetString("UserAccessViewModel_FailedToGrantAccessToUser", resourceCulture);
            }
        }
        public static string UserAccessViewModel_FailedToRevokeAccessFromUser {
            get {
                return ResourceManager.GetString("UserAccessViewModel_FailedToRevokeAccessFromUser", resourceCulture);
            }
        }
        public static string UserAccessViewModel_FailedToUpdateRole {
            get {
                return ResourceManager.GetString("UserAccessViewModel_FailedToUpdateRole", resourceCulture);
            }
        }
        public static string UserAccessViewModel_Progress_Description {
            get {
                return ResourceManager.GetString("UserAccessViewModel_Progress_Description", resourceCulture);
            }
        }
        public static string UserAccessViewModel_Progress_Title {
            get {
                return ResourceManager.GetString("UserAccessViewModel_Progress_Title", resourceCulture);
            }
        }
        public static string UserAccessViewModel_UserAlreadyHasAccess {
            get {
                return ResourceManager.GetString("UserAccessViewModel_UserAlreadyHasAccess", resourceCulture);
            }
        }
        public static string UserAccessViewModel_UserNotAdded {
            get {
                return ResourceManager.GetString("UserAccessViewModel_UserNotAdded", resourceCulture);
            }
        }
        public static string UserAccount_Failed {
            get {
                return ResourceManager.GetString("UserAccount_Failed", resourceCulture);
            }
        }
        public static string UserAccount_NoSignOutWhenLoggedIn {
            get {
                return ResourceManager.GetString("UserAccount_NoSignOutWhenLoggedIn", resourceCulture);
            }
        }
        public static string UserAccount_SignOutTitle {
            get {
                return ResourceManager.GetString("UserAccount_SignOutTitle", resourceCulture);
            }
        }
        public static string UsersControlViewModel_Title {
            get {
                return ResourceManager.GetString("UsersControlViewModel_Title", resourceCulture);
            }
        }
        public static string UsersControlViewModel_ToolTip {
            get {
                return ResourceManager.GetString("UsersControlViewModel_ToolTip", resourceCulture);
            }
        }
        public static string VideoOverlaySettings_Title {
            get {
                return ResourceManager.GetString("VideoOverlaySettings_Title", resourceCulture);
            }
        }
    }
}
