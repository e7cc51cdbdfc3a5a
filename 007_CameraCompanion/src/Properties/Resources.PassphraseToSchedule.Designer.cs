namespace CameraCompanion.Properties {
    public partial class Resources {
        
        public static string PassphraseSelectionView_Desc2 {
            get {
                return ResourceManager.GetString("PassphraseSelectionView_Desc2", resourceCulture);
            }
        }
        
        public static string PassphraseSelectionView_Header_Action {
            get {
                return ResourceManager.GetString("PassphraseSelectionView_Header_Action", resourceCulture);
            }
        }
        
        public static string PassphraseSelectionView_Header_Name {
            get {
                return ResourceManager.GetString("PassphraseSelectionView_Header_Name", resourceCulture);
            }
        }
        
        public static string PassphraseSelectionView_Password {
            get {
                return ResourceManager.GetString("PassphraseSelectionView_Password", resourceCulture);
            }
        }
        
        public static string PassphraseSelectionView_Title {
            get {
                return ResourceManager.GetString("PassphraseSelectionView_Title", resourceCulture);
            }
        }
        
        public static string PassphraseSelectionView_Unlock_Title {
            get {
                return ResourceManager.GetString("PassphraseSelectionView_Unlock_Title", resourceCulture);
            }
        }
        
        public static string PassphraseSelectionView_UsingCommonPassphrase {
            get {
                return ResourceManager.GetString("PassphraseSelectionView_UsingCommonPassphrase", resourceCulture);
            }
        }
        
        public static string PasswordSameAsAdmin_ErrorMessage {
            get {
                return ResourceManager.GetString("PasswordSameAsAdmin_ErrorMessage", resourceCulture);
            }
        }
        
        public static string PasswordSameAsDefault_ErrorMessage {
            get {
                return ResourceManager.GetString("PasswordSameAsDefault_ErrorMessage", resourceCulture);
            }
        }
        
        public static string PasswordsDoNoMatch {
            get {
                return ResourceManager.GetString("PasswordsDoNoMatch", resourceCulture);
            }
        }
        
        public static string PasswordStrengthMessage_Fair {
            get {
                return ResourceManager.GetString("PasswordStrengthMessage_Fair", resourceCulture);
            }
        }
        
        public static string PasswordStrengthMessage_FairButUsed {
            get {
                return ResourceManager.GetString("PasswordStrengthMessage_FairButUsed", resourceCulture);
            }
        }
        
        public static string PasswordStrengthMessage_Good {
            get {
                return ResourceManager.GetString("PasswordStrengthMessage_Good", resourceCulture);
            }
        }
        
        public static string PasswordStrengthMessage_GoodButUsed {
            get {
                return ResourceManager.GetString("PasswordStrengthMessage_GoodButUsed", resourceCulture);
            }
        }
        
        public static string PasswordStrengthMessage_No_Password {
            get {
                return ResourceManager.GetString("PasswordStrengthMessage_No_Password", resourceCulture);
            }
        }
        
        public static string PasswordStrengthMessage_Strong {
            get {
                return ResourceManager.GetString("PasswordStrengthMessage_Strong", resourceCulture);
            }
        }
        
        public static string PasswordStrengthMessage_StrongButUsed {
            get {
                return ResourceManager.GetString("PasswordStrengthMessage_StrongButUsed", resourceCulture);
            }
        }
        
        public static string PasswordStrengthMessage_Weak {
            get {
                return ResourceManager.GetString("PasswordStrengthMessage_Weak", resourceCulture);
            }
        }
        
        public static string PasswordStrengthMessage_WeakAndUsed {
            get {
                return ResourceManager.GetString("PasswordStrengthMessage_WeakAndUsed", resourceCulture);
            }
        }
        
        public static string PasswordStrengthMeterResources_PasswordStrength {
            get {
                return ResourceManager.GetString("PasswordStrengthMeterResources_PasswordStrength", resourceCulture);
            }
        }
        
        public static string PasswordValidationRule_ConfirmError {
            get {
                return ResourceManager.GetString("PasswordValidationRule_ConfirmError", resourceCulture);
            }
        }
        
        public static string PasswordValidationRule_Incorrect {
            get {
                return ResourceManager.GetString("PasswordValidationRule_Incorrect", resourceCulture);
            }
        }
        
        public static string PasswordValidCharacters_ErrorMessage {
            get {
                return ResourceManager.GetString("PasswordValidCharacters_ErrorMessage", resourceCulture);
            }
        }
        
        public static string PasswordView_ConfirmPassword {
            get {
                return ResourceManager.GetString("PasswordView_ConfirmPassword", resourceCulture);
            }
        }
        
        public static string PasswordView_EmptyPasswordMessage {
            get {
                return ResourceManager.GetString("PasswordView_EmptyPasswordMessage", resourceCulture);
            }
        }
        
        public static string PasswordView_InvalidPassword {
            get {
                return ResourceManager.GetString("PasswordView_InvalidPassword", resourceCulture);
            }
        }
        
        public static string PasswordView_Password {
            get {
                return ResourceManager.GetString("PasswordView_Password", resourceCulture);
            }
        }
        
        public static string PasswordView_SetPassword {
            get {
                return ResourceManager.GetString("PasswordView_SetPassword", resourceCulture);
            }
        }
        
        public static string PasswordView_TooLongPassword {
            get {
                return ResourceManager.GetString("PasswordView_TooLongPassword", resourceCulture);
            }
        }
        
        public static string PeopleCounterBrowser_Title {
            get {
                return ResourceManager.GetString("PeopleCounterBrowser_Title", resourceCulture);
            }
        }
        
        public static string PlaybackToolBar_AdjustSpeed {
            get {
                return ResourceManager.GetString("PlaybackToolBar_AdjustSpeed", resourceCulture);
            }
        }
        
        public static string PlaybackToolBar_JumpBackward {
            get {
                return ResourceManager.GetString("PlaybackToolBar_JumpBackward", resourceCulture);
            }
        }
        
        public static string PlaybackToolBar_JumpNext {
            get {
                return ResourceManager.GetString("PlaybackToolBar_JumpNext", resourceCulture);
            }
        }
        
        public static string PlaybackToolBar_JumpPrevious {
            get {
                return ResourceManager.GetString("PlaybackToolBar_JumpPrevious", resourceCulture);
            }
        }
        
        public static string PlaybackToolBar_MouseWheel {
            get {
                return ResourceManager.GetString("PlaybackToolBar_MouseWheel", resourceCulture);
            }
        }
        
        public static string PlaybackToolBar_Pause {
            get {
                return ResourceManager.GetString("PlaybackToolBar_Pause", resourceCulture);
            }
        }
        
        public static string PlaybackToolBar_Play {
            get {
                return ResourceManager.GetString("PlaybackToolBar_Play", resourceCulture);
            }
        }
        
        public static string PoeRestart_Title {
            get {
                return ResourceManager.GetString("PoeRestart_Title", resourceCulture);
            }
        }
        
        public static string PredefinedSchedules_Always {
            get {
                return ResourceManager.GetString("PredefinedSchedules_Always", resourceCulture);
            }
        }
        
        public static string PredefinedSchedules_Always_Description {
            get {
                return ResourceManager.GetString("PredefinedSchedules_Always_Description", resourceCulture);
            }
        }
        
        public static string PredefinedSchedules_Office_hours {
            get {
                return ResourceManager.GetString("PredefinedSchedules_Office_hours", resourceCulture);
            }
        }
        
        public static string PredefinedSchedules_Office_hours_Description {
            get {
                return ResourceManager.GetString("PredefinedSchedules_Office_hours_Description", resourceCulture);
            }
        }
        
        public static string PredefinedSchedules_Outside_office_hours {
            get {
                return ResourceManager.GetString("PredefinedSchedules_Outside_office_hours", resourceCulture);
            }
        }
        
        public static string PredefinedSchedules_Outside_office_hours_Description {
            get {
                return ResourceManager.GetString("PredefinedSchedules_Outside_office_hours_Description", resourceCulture);
            }
        }
        
        public static string PredefinedSchedules_Weekdays {
            get {
                return ResourceManager.GetString("PredefinedSchedules_Weekdays", resourceCulture);
            }
        }
        
        public static string PredefinedSchedules_Weekdays_Description {
            get {
                return ResourceManager.GetString("PredefinedSchedules_Weekdays_Description", resourceCulture);
            }
        }
        
        public static string PredefinedSchedules_Weekends {
            get {
                return ResourceManager.GetString("PredefinedSchedules_Weekends", resourceCulture);
            }
        }
        
        public static string PredefinedSchedules_Weekends_Description {
            get {
                return ResourceManager.GetString("PredefinedSchedules_Weekends_Description", resourceCulture);
            }
        }
        
        public static string PrivacyMaskSettings_ConfirmDeleteAll_Message {
            get {
                return ResourceManager.GetString("PrivacyMaskSettings_ConfirmDeleteAll_Message", resourceCulture);
            }
        }
        
        public static string PrivacyMaskSettings_ConfirmDeleteAll_Title {
            get {
                return ResourceManager.GetString("PrivacyMaskSettings_ConfirmDeleteAll_Title", resourceCulture);
            }
        }
        
        public static string PrivacyMaskSettings_MaskWindowColor {
            get {
                return ResourceManager.GetString("PrivacyMaskSettings_MaskWindowColor", resourceCulture);
            }
        }
        
        public static string PrivacyMaskSettings_MaskWindowName {
            get {
                return ResourceManager.GetString("PrivacyMaskSettings_MaskWindowName", resourceCulture);
            }
        }
        
        public static string PrivacyMaskSettings_Position {
            get {
                return ResourceManager.GetString("PrivacyMaskSettings_Position", resourceCulture);
            }
        }
        
        public static string PrivacyMaskSettings_UseMaskWindow {
            get {
                return ResourceManager.GetString("PrivacyMaskSettings_UseMaskWindow", resourceCulture);
            }
        }
        
        public static string PrivacyMaskSettingsGroup_AddNew {
            get {
                return ResourceManager.GetString("PrivacyMaskSettingsGroup_AddNew", resourceCulture);
            }
        }
        
        public static string PrivacyMaskSettingsGroup_Delete {
            get {
                return ResourceManager.GetString("PrivacyMaskSettingsGroup_Delete", resourceCulture);
            }
        }
        
        public static string PrivacyMaskSettingsGroup_DeleteAll {
            get {
                return ResourceManager.GetString("PrivacyMaskSettingsGroup_DeleteAll", resourceCulture);
            }
        }
        
        public static string ProductType_Speakers {
            get {
                return ResourceManager.GetString("ProductType_Speakers", resourceCulture);
            }
        }
        
        public static string ProfileDialog_Detector {
            get {
                return ResourceManager.GetString("ProfileDialog_Detector", resourceCulture);
            }
        }
        
        public static string ProfileDialog_Schedules {
            get {
                return ResourceManager.GetString("ProfileDialog_Schedules", resourceCulture);
            }
        }
        
        public static string ProfileDialog_VideoQualitySettings {
            get {
                return ResourceManager.GetString("ProfileDialog_VideoQualitySettings", resourceCulture);
            }
        }
        
        public static string ProfileSelectionControl_Edit {
            get {
                return ResourceManager.GetString("ProfileSelectionControl_Edit", resourceCulture);
            }
        }
        
        public static string ProfileSelectionControl_FrameRate {
            get {
                return ResourceManager.GetString("ProfileSelectionControl_FrameRate", resourceCulture);
            }
        }
        
        public static string ProfileSelectionControl_High {
            get {
                return ResourceManager.GetString("ProfileSelectionControl_High", resourceCulture);
            }
        }
        
        public static string ProfileSelectionControl_Low {
            get {
                return ResourceManager.GetString("ProfileSelectionControl_Low", resourceCulture);
            }
        }
        
        public static string ProfileSelectionControl_Resolution {
            get {
                return ResourceManager.GetString("ProfileSelectionControl_Resolution", resourceCulture);
            }
        }
        
        public static string ProfileSettings_Bandwidth {
            get {
                return ResourceManager.GetString("ProfileSettings_Bandwidth", resourceCulture);
            }
        }
        
        public static string ProfileSettings_BandwidthContent {
            get {
                return ResourceManager.GetString("ProfileSettings_BandwidthContent", resourceCulture);
            }
        }
        
        public static string ProfileSettings_FrameRate {
            get {
                return ResourceManager.GetString("ProfileSettings_FrameRate", resourceCulture);
            }
        }
        
        public static string ProfileSettings_High {
            get {
                return ResourceManager.GetString("ProfileSettings_High", resourceCulture);
            }
        }
        
        public static string ProfileSettings_Low {
            get {
                return ResourceManager.GetString("ProfileSettings_Low", resourceCulture);
            }
        }
        
        public static string ProfileSettings_Max {
            get {
                return ResourceManager.GetString("ProfileSettings_Max", resourceCulture);
            }
        }
        
        public static string ProfileSettings_Resolution {
            get {
                return ResourceManager.GetString("ProfileSettings_Resolution", resourceCulture);
            }
        }
        
        public static string ProfileSettings_ResolutionText {
            get {
                return ResourceManager.GetString("ProfileSettings_ResolutionText", resourceCulture);
            }
        }
        
        public static string ProfileSettings_StorageEstimation {
            get {
                return ResourceManager.GetString("ProfileSettings_StorageEstimation", resourceCulture);
            }
        }
        
        public static string ProfileSettings_StorageEstimationContent {
            get {
                return ResourceManager.GetString("ProfileSettings_StorageEstimationContent", resourceCulture);
            }
        }
        
        public static string ProfilesSettingsControlResources_i {
            get {
                return ResourceManager.GetString("ProfilesSettingsControlResources_i", resourceCulture);
            }
        }
        
        public static string Progress_RetrieveDeviceConfiguration {
            get {
                return ResourceManager.GetString("Progress_RetrieveDeviceConfiguration", resourceCulture);
            }
        }
        
        public static string RangeValidation_ErrorMessage {
            get {
                return ResourceManager.GetString("RangeValidation_ErrorMessage", resourceCulture);
            }
        }
        
        public static string ReadMore_CouldNotContactTelvonexCom {
            get {
                return ResourceManager.GetString("ReadMore_CouldNotContactTelvonexCom", resourceCulture);
            }
        }
        
        public static string ReadMore_InternetConnectionHint {
            get {
                return ResourceManager.GetString("ReadMore_InternetConnectionHint", resourceCulture);
            }
        }
        
        public static string ReadMoreDialog_CouldNotAccessDevice {
            get {
                return ResourceManager.GetString("ReadMoreDialog_CouldNotAccessDevice", resourceCulture);
            }
        }
        
        public static string ReadMoreDialog_CurrentVersion {
            get {
                return ResourceManager.GetString("ReadMoreDialog_CurrentVersion", resourceCulture);
            }
        }
        
        public static string ReadMoreDialog_FirmwareTooLow {
            get {
                return ResourceManager.GetString("ReadMoreDialog_FirmwareTooLow", resourceCulture);
            }
        }
        
        public static string ReadMoreDialog_HighestPossibleVersion {
            get {
                return ResourceManager.GetString("ReadMoreDialog_HighestPossibleVersion", resourceCulture);
            }
        }
        
        public static string ReadMoreDialog_HTTPDigestHint {
            get {
                return ResourceManager.GetString("ReadMoreDialog_HTTPDigestHint", resourceCulture);
            }
        }
        
        public static string ReadMoreDialog_MinimumRequiredFirmware {
            get {
                return ResourceManager.GetString("ReadMoreDialog_MinimumRequiredFirmware", resourceCulture);
            }
        }
        
        public static string ReadMoreDialog_MinimumRequiredPairedFirmware {
            get {
                return ResourceManager.GetString("ReadMoreDialog_MinimumRequiredPairedFirmware", resourceCulture);
            }
        }
        
        public static string ReadMoreDialog_ModelName {
            get {
                return ResourceManager.GetString("ReadMoreDialog_ModelName", resourceCulture);
            }
        }
        
        public static string ReadMoreDialog_ModelNotSupported {
            get {
                return ResourceManager.GetString("ReadMoreDialog_ModelNotSupported", resourceCulture);
            }
        }
        
        public static string ReadMoreDialog_RequiredStorage_LowFirmware {
            get {
                return ResourceManager.GetString("ReadMoreDialog_RequiredStorage_LowFirmware", resourceCulture);
            }
        }
        
        public static string ReadMoreDialog_RequiredStorage_Minis {
            get {
                return ResourceManager.GetString("ReadMoreDialog_RequiredStorage_Minis", resourceCulture);
            }
        }
        
        public static string ReadyToInstall_CameraToolTip {
            get {
                return ResourceManager.GetString("ReadyToInstall_CameraToolTip", resourceCulture);
            }
        }
        
        public static string ReadyToInstall_FirmwareFormat {
            get {
                return ResourceManager.GetString("ReadyToInstall_FirmwareFormat", resourceCulture);
            }
        }
        
        public static string ReadyToInstall_HddDiskEncryptionAndFormatWarning {
            get {
                return ResourceManager.GetString("ReadyToInstall_HddDiskEncryptionAndFormatWarning", resourceCulture);
            }
        }
        
        public static string ReadyToInstall_Offline_Text {
            get {
                return ResourceManager.GetString("ReadyToInstall_Offline_Text", resourceCulture);
            }
        }
        
        public static string ReadyToInstall_RecommendedUpdate {
            get {
                return ResourceManager.GetString("ReadyToInstall_RecommendedUpdate", resourceCulture);
            }
        }
        
        public static string ReadyToInstall_RequiredUpdate {
            get {
                return ResourceManager.GetString("ReadyToInstall_RequiredUpdate", resourceCulture);
            }
        }
        
        public static string ReadyToInstall_SdCardFormatWarning {
            get {
                return ResourceManager.GetString("ReadyToInstall_SdCardFormatWarning", resourceCulture);
            }
        }
        
        public static string ReadyToInstall_StorageNone {
            get {
                return ResourceManager.GetString("ReadyToInstall_StorageNone", resourceCulture);
            }
        }
        
        public static string ReadyToInstall_StorageSD {
            get {
                return ResourceManager.GetString("ReadyToInstall_StorageSD", resourceCulture);
            }
        }
        
        public static string ReadyToInstall_StorageSD_With_Size {
            get {
                return ResourceManager.GetString("ReadyToInstall_StorageSD_With_Size", resourceCulture);
            }
        }
        
        public static string ReadyToInstall_Title {
            get {
                return ResourceManager.GetString("ReadyToInstall_Title", resourceCulture);
            }
        }
        
        public static string ReadyToInstall_UpToDate {
            get {
                return ResourceManager.GetString("ReadyToInstall_UpToDate", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_CompanyName {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_CompanyName", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_ContinuousRecordingLearnMore {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_ContinuousRecordingLearnMore", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_ContinuousRecordingNote {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_ContinuousRecordingNote", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_Devices {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_Devices", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_DeviceStorage {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_DeviceStorage", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_FirmwareDesc1 {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_FirmwareDesc1", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_FirmwareDesc2 {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_FirmwareDesc2", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_FirmwareStatus {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_FirmwareStatus", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_FirmwareTitle {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_FirmwareTitle", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_InstallationTimeNotice {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_InstallationTimeNotice", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_NoteTitle {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_NoteTitle", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_OfflineModeDesc1 {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_OfflineModeDesc1", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_OfflineModeDesc2 {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_OfflineModeDesc2", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_RecordingsInterrupted {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_RecordingsInterrupted", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_SiteName {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_SiteName", resourceCulture);
            }
        }
        
        public static string ReadyToInstallWizardPage_SiteSummaryTitle {
            get {
                return ResourceManager.GetString("ReadyToInstallWizardPage_SiteSummaryTitle", resourceCulture);
            }
        }
        
        public static string RecorderStorageConfigurationService_TooManyDevicesOnRecorder_Content {
            get {
                return ResourceManager.GetString("RecorderStorageConfigurationService_TooManyDevicesOnRecorder_Content", resourceCulture);
            }
        }
        
        public static string RecorderStorageConfigurationService_TooManyDevicesOnRecorder_Title {
            get {
                return ResourceManager.GetString("RecorderStorageConfigurationService_TooManyDevicesOnRecorder_Title", resourceCulture);
            }
        }
        
        public static string RecorderStorageView_NoRecordersInSite {
            get {
                return ResourceManager.GetString("RecorderStorageView_NoRecordersInSite", resourceCulture);
            }
        }
        
        public static string RecorderStorageView_Quota {
            get {
                return ResourceManager.GetString("RecorderStorageView_Quota", resourceCulture);
            }
        }
        
        public static string RecordingsControl_InvestigationMode {
            get {
                return ResourceManager.GetString("RecordingsControl_InvestigationMode", resourceCulture);
            }
        }
        
        public static string RecordingSettingDialog_Error {
            get {
                return ResourceManager.GetString("RecordingSettingDialog_Error", resourceCulture);
            }
        }
        
        public static string RecordingSettingDialog_Progress {
            get {
                return ResourceManager.GetString("RecordingSettingDialog_Progress", resourceCulture);
            }
        }
        
        public static string RecordingSettingsContinuousDialog_Title {
            get {
                return ResourceManager.GetString("RecordingSettingsContinuousDialog_Title", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_RecordingInactive {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_RecordingInactive", resourceCulture);
            }
        }
        
        public static string RecordingSettingsControl_Schedules {
            get {
                return ResourceManager.GetString("RecordingSettingsControl_Schedules", resourceCulture);
            }
        }
        
        public static string RecordingSettingsMotionDialog_Title {
            get {
                return ResourceManager.GetString("RecordingSettingsMotionDialog_Title", resourceCulture);
            }
        }
        
        public static string RecordingSettingsSchedules_AlwaysOn {
            get {
                return ResourceManager.GetString("RecordingSettingsSchedules_AlwaysOn", resourceCulture);
            }
        }
        
        public static string RecordingSettingViewModel_HighProfile {
            get {
                return ResourceManager.GetString("RecordingSettingViewModel_HighProfile", resourceCulture);
            }
        }
        
        public static string RecordingSettingViewModel_LowProfile {
            get {
                return ResourceManager.GetString("RecordingSettingViewModel_LowProfile", resourceCulture);
            }
        }
        
        public static string RemoveCamera_OtherCamerasWhenRemovingWarning {
            get {
                return ResourceManager.GetString("RemoveCamera_OtherCamerasWhenRemovingWarning", resourceCulture);
            }
        }
        
        public static string RemoveCamera_RemoveCameraFailed {
            get {
                return ResourceManager.GetString("RemoveCamera_RemoveCameraFailed", resourceCulture);
            }
        }
        
        public static string RemoveCamera_RemoveCameraFailedToRemoveRecordings {
            get {
                return ResourceManager.GetString("RemoveCamera_RemoveCameraFailedToRemoveRecordings", resourceCulture);
            }
        }
        
        public static string RemoveCamera_RemoveRecordings {
            get {
                return ResourceManager.GetString("RemoveCamera_RemoveRecordings", resourceCulture);
            }
        }
        
        public static string RemoveCamera_RemovingCamera {
            get {
                return ResourceManager.GetString("RemoveCamera_RemovingCamera", resourceCulture);
            }
        }
        
        public static string RemoveCamera_RemovingCameraTitle {
            get {
                return ResourceManager.GetString("RemoveCamera_RemovingCameraTitle", resourceCulture);
            }
        }
        
        public static string RemoveCameraDialog_RemoveRecordings {
            get {
                return ResourceManager.GetString("RemoveCameraDialog_RemoveRecordings", resourceCulture);
            }
        }
        
        public static string RemoveCameraDialog_Title {
            get {
                return ResourceManager.GetString("RemoveCameraDialog_Title", resourceCulture);
            }
        }
        
        public static string RemoveCameraError_Internet_connection_problem {
            get {
                return ResourceManager.GetString("RemoveCameraError_Internet_connection_problem", resourceCulture);
            }
        }
        
        public static string RemoveDevice_FailedToRemoveNorraRiaResources {
            get {
                return ResourceManager.GetString("RemoveDevice_FailedToRemoveNorraRiaResources", resourceCulture);
            }
        }
        
        public static string RemoveDevice_MessageBoxText {
            get {
                return ResourceManager.GetString("RemoveDevice_MessageBoxText", resourceCulture);
            }
        }
        
        public static string RemoveDevice_MessageBoxTitleBarCaption {
            get {
                return ResourceManager.GetString("RemoveDevice_MessageBoxTitleBarCaption", resourceCulture);
            }
        }
        
        public static string RemoveDevice_RemovingDevice {
            get {
                return ResourceManager.GetString("RemoveDevice_RemovingDevice", resourceCulture);
            }
        }
        
        public static string RemoveDevice_RemovingDeviceTitle {
            get {
                return ResourceManager.GetString("RemoveDevice_RemovingDeviceTitle", resourceCulture);
            }
        }
        
        public static string RemoveSite_Confirmation {
            get {
                return ResourceManager.GetString("RemoveSite_Confirmation", resourceCulture);
            }
        }
        
        public static string RemoveSite_Failed {
            get {
                return ResourceManager.GetString("RemoveSite_Failed", resourceCulture);
            }
        }
        
        public static string RemoveSite_Info_Text {
            get {
                return ResourceManager.GetString("RemoveSite_Info_Text", resourceCulture);
            }
        }
        
        public static string RemoveSite_NoContact_Text {
            get {
                return ResourceManager.GetString("RemoveSite_NoContact_Text", resourceCulture);
            }
        }
        
        public static string RemoveSite_NoContact_Title {
            get {
                return ResourceManager.GetString("RemoveSite_NoContact_Title", resourceCulture);
            }
        }
        
        public static string RemoveSite_Progress {
            get {
                return ResourceManager.GetString("RemoveSite_Progress", resourceCulture);
            }
        }
        
        public static string RemoveSite_Title {
            get {
                return ResourceManager.GetString("RemoveSite_Title", resourceCulture);
            }
        }
        
        public static string RemoveSite_Unauthorized_Text {
            get {
                return ResourceManager.GetString("RemoveSite_Unauthorized_Text", resourceCulture);
            }
        }
        
        public static string RemoveSite_Unauthorized_Title {
            get {
                return ResourceManager.GetString("RemoveSite_Unauthorized_Title", resourceCulture);
            }
        }
        
        public static string RenameDeviceErrorCaption {
            get {
                return ResourceManager.GetString("RenameDeviceErrorCaption", resourceCulture);
            }
        }
        
        public static string RenameDeviceErrorMessage {
            get {
                return ResourceManager.GetString("RenameDeviceErrorMessage", resourceCulture);
            }
        }
        
        public static string RestartPoePort {
            get {
                return ResourceManager.GetString("RestartPoePort", resourceCulture);
            }
        }
        
        public static string RestartProgressDescription {
            get {
                return ResourceManager.GetString("RestartProgressDescription", resourceCulture);
            }
        }
        
        public static string RestartProgressTitle {
            get {
                return ResourceManager.GetString("RestartProgressTitle", resourceCulture);
            }
        }
        
        public static string RestoreDeviceDialog_CameraDescription {
            get {
                return ResourceManager.GetString("RestoreDeviceDialog_CameraDescription", resourceCulture);
            }
        }
        
        public static string RestoreDeviceDialog_RecorderDescription {
            get {
                return ResourceManager.GetString("RestoreDeviceDialog_RecorderDescription", resourceCulture);
            }
        }
        
        public static string RestoreDeviceOperationDescription {
            get {
                return ResourceManager.GetString("RestoreDeviceOperationDescription", resourceCulture);
            }
        }
        
        public static string RestoringCameraConfiguration {
            get {
                return ResourceManager.GetString("RestoringCameraConfiguration", resourceCulture);
            }
        }
        
        public static string ResultsView_Completed_Successfully {
            get {
                return ResourceManager.GetString("ResultsView_Completed_Successfully", resourceCulture);
            }
        }
        
        public static string ResultsView_Completed_With_Errors {
            get {
                return ResourceManager.GetString("ResultsView_Completed_With_Errors", resourceCulture);
            }
        }
        
        public static string ResultsView_DevicesAdded {
            get {
                return ResourceManager.GetString("ResultsView_DevicesAdded", resourceCulture);
            }
        }
        
        public static string ResultsView_DevicesNotAdded {
            get {
                return ResourceManager.GetString("ResultsView_DevicesNotAdded", resourceCulture);
            }
        }
        
        public static string ResultsView_UnableToConnect {
            get {
                return ResourceManager.GetString("ResultsView_UnableToConnect", resourceCulture);
            }
        }
        
        public static string RetrievingConfiguration {
            get {
                return ResourceManager.GetString("RetrievingConfiguration", resourceCulture);
            }
        }
        
        public static string RetryOverlay_FailedToLoadContent {
            get {
                return ResourceManager.GetString("RetryOverlay_FailedToLoadContent", resourceCulture);
            }
        }
        
        public static string RevokeUserAccess_Confirmation {
            get {
                return ResourceManager.GetString("RevokeUserAccess_Confirmation", resourceCulture);
            }
        }
        
        public static string RevokeUserAccess_Title {
            get {
                return ResourceManager.GetString("RevokeUserAccess_Title", resourceCulture);
            }
        }
        
        public static string SaveRecordingsButtonToolTipText {
            get {
                return ResourceManager.GetString("SaveRecordingsButtonToolTipText", resourceCulture);
            }
        }
        
        public static string Schedule_DeleteError {
            get {
                return ResourceManager.GetString("Schedule_DeleteError", resourceCulture);
            }
        }
        
        public static string Schedule_DeleteSchedule {
            get {
                return ResourceManager.GetString("Schedule_DeleteSchedule", resourceCulture);
            }
        }
        
        public static string Schedule_SaveScheduleFailed {
            get {
                return ResourceManager.GetString("Schedule_SaveScheduleFailed", resourceCulture);
            }
        }
        
        public static string Schedule_SavingSchedule {
            get {
                return ResourceManager.GetString("Schedule_SavingSchedule", resourceCulture);
            }
        }
        
        public static string Schedule_SelectScheduleWarning {
            get {
                return ResourceManager.GetString("Schedule_SelectScheduleWarning", resourceCulture);
            }
        }
        
        public static string ScheduleContol_Delete {
            get {
                return ResourceManager.GetString("ScheduleContol_Delete", resourceCulture);
            }
        }
        
        public static string ScheduleContol_Edit {
            get {
                return ResourceManager.GetString("ScheduleContol_Edit", resourceCulture);
            }
        }
        
        public static string ScheduleControl_AlwaysOn {
            get {
                return ResourceManager.GetString("ScheduleControl_AlwaysOn", resourceCulture);
            }
        }
        
        public static string ScheduleControl_New {
            get {
                return ResourceManager.GetString("ScheduleControl_New", resourceCulture);
            }
        }
    }
}
