namespace CameraCompanion.Properties {
    public partial class Resources {
        
        public static string EventListErrors_SeenEventsSaving_Content {
            get {
                return ResourceManager.GetString("EventListErrors_SeenEventsSaving_Content", resourceCulture);
            }
        }
        
        public static string EventListErrors_SeenEventsSaving_Title {
            get {
                return ResourceManager.GetString("EventListErrors_SeenEventsSaving_Title", resourceCulture);
            }
        }
        
        public static string EventListErrors_UnknownError_Content {
            get {
                return ResourceManager.GetString("EventListErrors_UnknownError_Content", resourceCulture);
            }
        }
        
        public static string EventListErrors_UnknownError_Title {
            get {
                return ResourceManager.GetString("EventListErrors_UnknownError_Title", resourceCulture);
            }
        }
        
        public static string ExpandableList_Hide_Details {
            get {
                return ResourceManager.GetString("ExpandableList_Hide_Details", resourceCulture);
            }
        }
        
        public static string ExpandableList_Show_Details {
            get {
                return ResourceManager.GetString("ExpandableList_Show_Details", resourceCulture);
            }
        }
        
        public static string ExportControl_Save {
            get {
                return ResourceManager.GetString("ExportControl_Save", resourceCulture);
            }
        }
        
        public static string ExportFolderControl_OpenFolder {
            get {
                return ResourceManager.GetString("ExportFolderControl_OpenFolder", resourceCulture);
            }
        }
        
        public static string ExportFolderControl_SaveRec {
            get {
                return ResourceManager.GetString("ExportFolderControl_SaveRec", resourceCulture);
            }
        }
        
        public static string ExportFormat_FileFormatSaved {
            get {
                return ResourceManager.GetString("ExportFormat_FileFormatSaved", resourceCulture);
            }
        }
        
        public static string ExportFormat_MP4 {
            get {
                return ResourceManager.GetString("ExportFormat_MP4", resourceCulture);
            }
        }
        
        public static string ExportFormat_WMF {
            get {
                return ResourceManager.GetString("ExportFormat_WMF", resourceCulture);
            }
        }
        
        public static string ExportViewModel_DefaultExportFolderName {
            get {
                return ResourceManager.GetString("ExportViewModel_DefaultExportFolderName", resourceCulture);
            }
        }
        
        public static string ExportViewModel_DisableExportInputGesture {
            get {
                return ResourceManager.GetString("ExportViewModel_DisableExportInputGesture", resourceCulture);
            }
        }
        
        public static string ExportViewModel_EnableExportInputGesture {
            get {
                return ResourceManager.GetString("ExportViewModel_EnableExportInputGesture", resourceCulture);
            }
        }
        
        public static string ExportViewModel_Export {
            get {
                return ResourceManager.GetString("ExportViewModel_Export", resourceCulture);
            }
        }
        
        public static string ExportViewModel_Export_Failed {
            get {
                return ResourceManager.GetString("ExportViewModel_Export_Failed", resourceCulture);
            }
        }
        
        public static string ExportViewModel_Export_MediaRuntimeException {
            get {
                return ResourceManager.GetString("ExportViewModel_Export_MediaRuntimeException", resourceCulture);
            }
        }
        
        public static string ExportViewModel_Export_SomeFailed {
            get {
                return ResourceManager.GetString("ExportViewModel_Export_SomeFailed", resourceCulture);
            }
        }
        
        public static string ExportViewModel_Export_Title {
            get {
                return ResourceManager.GetString("ExportViewModel_Export_Title", resourceCulture);
            }
        }
        
        public static string ExportViewModel_Export_UnusableExternalDisk {
            get {
                return ResourceManager.GetString("ExportViewModel_Export_UnusableExternalDisk", resourceCulture);
            }
        }
        
        public static string ExportViewModel_Export_USB {
            get {
                return ResourceManager.GetString("ExportViewModel_Export_USB", resourceCulture);
            }
        }
        
        public static string ExportViewModel_ExportTimeText {
            get {
                return ResourceManager.GetString("ExportViewModel_ExportTimeText", resourceCulture);
            }
        }
        
        public static string ExportViewModel_ExternalExport {
            get {
                return ResourceManager.GetString("ExportViewModel_ExternalExport", resourceCulture);
            }
        }
        
        public static string ExportViewModel_NoCameraSelectedForExport {
            get {
                return ResourceManager.GetString("ExportViewModel_NoCameraSelectedForExport", resourceCulture);
            }
        }
        
        public static string ExportViewModel_Prepare_USB_Progress_Description {
            get {
                return ResourceManager.GetString("ExportViewModel_Prepare_USB_Progress_Description", resourceCulture);
            }
        }
        
        public static string ExportViewModel_Prepare_USB_Progress_Title {
            get {
                return ResourceManager.GetString("ExportViewModel_Prepare_USB_Progress_Title", resourceCulture);
            }
        }
        
        public static string ExportViewModel_SaveInformation {
            get {
                return ResourceManager.GetString("ExportViewModel_SaveInformation", resourceCulture);
            }
        }
        
        public static string ExportViewModel_SaveRecordingsFromSeveralCameras {
            get {
                return ResourceManager.GetString("ExportViewModel_SaveRecordingsFromSeveralCameras", resourceCulture);
            }
        }
        
        public static string ExposureControl_MaxGainUnit {
            get {
                return ResourceManager.GetString("ExposureControl_MaxGainUnit", resourceCulture);
            }
        }
        
        public static string ExposureControl_MaxShutterUnit {
            get {
                return ResourceManager.GetString("ExposureControl_MaxShutterUnit", resourceCulture);
            }
        }
        
        public static string ExposureSetting_BlurNoiseTradeOff {
            get {
                return ResourceManager.GetString("ExposureSetting_BlurNoiseTradeOff", resourceCulture);
            }
        }
        
        public static string ExposureSetting_DynamicContrast {
            get {
                return ResourceManager.GetString("ExposureSetting_DynamicContrast", resourceCulture);
            }
        }
        
        public static string ExposureSetting_DynamicContrastLevel {
            get {
                return ResourceManager.GetString("ExposureSetting_DynamicContrastLevel", resourceCulture);
            }
        }
        
        public static string ExposureSetting_ExposureLevel {
            get {
                return ResourceManager.GetString("ExposureSetting_ExposureLevel", resourceCulture);
            }
        }
        
        public static string ExposureSetting_FlickerControl {
            get {
                return ResourceManager.GetString("ExposureSetting_FlickerControl", resourceCulture);
            }
        }
        
        public static string ExposureSetting_MaxGain {
            get {
                return ResourceManager.GetString("ExposureSetting_MaxGain", resourceCulture);
            }
        }
        
        public static string ExposureSetting_MaxShutter {
            get {
                return ResourceManager.GetString("ExposureSetting_MaxShutter", resourceCulture);
            }
        }
        
        public static string ExposureSetting_WideDynamicRange {
            get {
                return ResourceManager.GetString("ExposureSetting_WideDynamicRange", resourceCulture);
            }
        }
        
        public static string FailedToAddPrivacyMaskWindow {
            get {
                return ResourceManager.GetString("FailedToAddPrivacyMaskWindow", resourceCulture);
            }
        }
        
        public static string FailedToRemovePrivacyMaskWindows {
            get {
                return ResourceManager.GetString("FailedToRemovePrivacyMaskWindows", resourceCulture);
            }
        }
        
        public static string FailureCaption_Operation_Error {
            get {
                return ResourceManager.GetString("FailureCaption_Operation_Error", resourceCulture);
            }
        }
        
        public static string FeedbackCategoryValidator_ErrorMessage {
            get {
                return ResourceManager.GetString("FeedbackCategoryValidator_ErrorMessage", resourceCulture);
            }
        }
        
        public static string FeedbackDialog_Send {
            get {
                return ResourceManager.GetString("FeedbackDialog_Send", resourceCulture);
            }
        }
        
        public static string FeedbackDialog_Title {
            get {
                return ResourceManager.GetString("FeedbackDialog_Title", resourceCulture);
            }
        }
        
        public static string FeedbackItem_ErrorDescription {
            get {
                return ResourceManager.GetString("FeedbackItem_ErrorDescription", resourceCulture);
            }
        }
        
        public static string FeedbackItem_ErrorTitle {
            get {
                return ResourceManager.GetString("FeedbackItem_ErrorTitle", resourceCulture);
            }
        }
        
        public static string FeedbackItem_InfoDescription {
            get {
                return ResourceManager.GetString("FeedbackItem_InfoDescription", resourceCulture);
            }
        }
        
        public static string FeedbackItem_InfoTitle {
            get {
                return ResourceManager.GetString("FeedbackItem_InfoTitle", resourceCulture);
            }
        }
        
        public static string FeedbackValidator_ErrorMessage {
            get {
                return ResourceManager.GetString("FeedbackValidator_ErrorMessage", resourceCulture);
            }
        }
        
        public static string FenceGuard_Abbreviation {
            get {
                return ResourceManager.GetString("FenceGuard_Abbreviation", resourceCulture);
            }
        }
        
        public static string FenceGuard_NiceName {
            get {
                return ResourceManager.GetString("FenceGuard_NiceName", resourceCulture);
            }
        }
        
        public static string FileBrowser_Wave_Files {
            get {
                return ResourceManager.GetString("FileBrowser_Wave_Files", resourceCulture);
            }
        }
        
        public static string FileCopyErrorMessage_DiskFull {
            get {
                return ResourceManager.GetString("FileCopyErrorMessage_DiskFull", resourceCulture);
            }
        }
        
        public static string FileCopyErrorMessage_NotValidFile {
            get {
                return ResourceManager.GetString("FileCopyErrorMessage_NotValidFile", resourceCulture);
            }
        }
        
        public static string FileCopyErrorMessage_SharingViolation {
            get {
                return ResourceManager.GetString("FileCopyErrorMessage_SharingViolation", resourceCulture);
            }
        }
        
        public static string FileCopyErrorMessage_UnauthorizedAccess {
            get {
                return ResourceManager.GetString("FileCopyErrorMessage_UnauthorizedAccess", resourceCulture);
            }
        }
        
        public static string FileCopyErrorMessage_Unknown {
            get {
                return ResourceManager.GetString("FileCopyErrorMessage_Unknown", resourceCulture);
            }
        }
        
        public static string FinishControlViewModel_ConfigureStep {
            get {
                return ResourceManager.GetString("FinishControlViewModel_ConfigureStep", resourceCulture);
            }
        }
        
        public static string FinishControlViewModel_DownloadFirmwareStep {
            get {
                return ResourceManager.GetString("FinishControlViewModel_DownloadFirmwareStep", resourceCulture);
            }
        }
        
        public static string FinishControlViewModel_Formatting {
            get {
                return ResourceManager.GetString("FinishControlViewModel_Formatting", resourceCulture);
            }
        }
        
        public static string FinishControlViewModel_PreparingStep {
            get {
                return ResourceManager.GetString("FinishControlViewModel_PreparingStep", resourceCulture);
            }
        }
        
        public static string FinishControlViewModel_RestartNvrStep {
            get {
                return ResourceManager.GetString("FinishControlViewModel_RestartNvrStep", resourceCulture);
            }
        }
        
        public static string FinishControlViewModel_SetupRemoteStep {
            get {
                return ResourceManager.GetString("FinishControlViewModel_SetupRemoteStep", resourceCulture);
            }
        }
        
        public static string FinishControlViewModel_TitleComplete {
            get {
                return ResourceManager.GetString("FinishControlViewModel_TitleComplete", resourceCulture);
            }
        }
        
        public static string FinishControlViewModel_TitleInstalling {
            get {
                return ResourceManager.GetString("FinishControlViewModel_TitleInstalling", resourceCulture);
            }
        }
        
        public static string FinishControlViewModel_UploadFirmwareStep {
            get {
                return ResourceManager.GetString("FinishControlViewModel_UploadFirmwareStep", resourceCulture);
            }
        }
        
        public static string FinishWizardPage_FailedInternet {
            get {
                return ResourceManager.GetString("FinishWizardPage_FailedInternet", resourceCulture);
            }
        }
        
        public static string FinishWizardPage_OfflineAccess {
            get {
                return ResourceManager.GetString("FinishWizardPage_OfflineAccess", resourceCulture);
            }
        }
        
        public static string FinishWizardPage_Result {
            get {
                return ResourceManager.GetString("FinishWizardPage_Result", resourceCulture);
            }
        }
        
        public static string FirmwareFile_FileInfo {
            get {
                return ResourceManager.GetString("FirmwareFile_FileInfo", resourceCulture);
            }
        }
        
        public static string FirmwareFile_FormatError {
            get {
                return ResourceManager.GetString("FirmwareFile_FormatError", resourceCulture);
            }
        }
        
        public static string FirmwareFile_IOError {
            get {
                return ResourceManager.GetString("FirmwareFile_IOError", resourceCulture);
            }
        }
        
        public static string FirmwareFile_NoCameras {
            get {
                return ResourceManager.GetString("FirmwareFile_NoCameras", resourceCulture);
            }
        }
        
        public static string FirmwareUnableToConnectToServer {
            get {
                return ResourceManager.GetString("FirmwareUnableToConnectToServer", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_AvailableUpgrades {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_AvailableUpgrades", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_CameraRestart {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_CameraRestart", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_Checking {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_Checking", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_DownloadedFirmware {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_DownloadedFirmware", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_DownloadFirmwareFailed {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_DownloadFirmwareFailed", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_DownloadFirmwareFailedTitle {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_DownloadFirmwareFailedTitle", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_FailedToUpgradeNvr {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_FailedToUpgradeNvr", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_FailedToUpgradeNvrTitle {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_FailedToUpgradeNvrTitle", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_Installing {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_Installing", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_NoContact {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_NoContact", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_NoUpgrades {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_NoUpgrades", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_OtherCameras {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_OtherCameras", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_RemoteError {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_RemoteError", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_StartingRecordings {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_StartingRecordings", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_StatusError {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_StatusError", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_UpgradeFailed {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_UpgradeFailed", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_UpgradeFailedWarningCaption {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_UpgradeFailedWarningCaption", resourceCulture);
            }
        }
        
        public static string FirmwareUpgrade_UpgradeFailedWarningMessage {
            get {
                return ResourceManager.GetString("FirmwareUpgrade_UpgradeFailedWarningMessage", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeAvailable {
            get {
                return ResourceManager.GetString("FirmwareUpgradeAvailable", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeConfirmation_Text {
            get {
                return ResourceManager.GetString("FirmwareUpgradeConfirmation_Text", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeConfirmation_Title {
            get {
                return ResourceManager.GetString("FirmwareUpgradeConfirmation_Title", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeDialog_Title {
            get {
                return ResourceManager.GetString("FirmwareUpgradeDialog_Title", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeEventCompleted {
            get {
                return ResourceManager.GetString("FirmwareUpgradeEventCompleted", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeEventCreated {
            get {
                return ResourceManager.GetString("FirmwareUpgradeEventCreated", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeEventFailed {
            get {
                return ResourceManager.GetString("FirmwareUpgradeEventFailed", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeEventRetry {
            get {
                return ResourceManager.GetString("FirmwareUpgradeEventRetry", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeEventSendingFirmware {
            get {
                return ResourceManager.GetString("FirmwareUpgradeEventSendingFirmware", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeEventStarted {
            get {
                return ResourceManager.GetString("FirmwareUpgradeEventStarted", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeEventWaitingForDevice {
            get {
                return ResourceManager.GetString("FirmwareUpgradeEventWaitingForDevice", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeEventWaitingForMaintenanceModeEnter {
            get {
                return ResourceManager.GetString("FirmwareUpgradeEventWaitingForMaintenanceModeEnter", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeNvr_Connected_cameras {
            get {
                return ResourceManager.GetString("FirmwareUpgradeNvr_Connected_cameras", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeService_FailedToDownloadFirmware {
            get {
                return ResourceManager.GetString("FirmwareUpgradeService_FailedToDownloadFirmware", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeService_FailedToUpgradeFirmware {
            get {
                return ResourceManager.GetString("FirmwareUpgradeService_FailedToUpgradeFirmware", resourceCulture);
            }
        }
        
        public static string FirmwareUpgradeService_FirmwareUpgradeError {
            get {
                return ResourceManager.GetString("FirmwareUpgradeService_FirmwareUpgradeError", resourceCulture);
            }
        }
        
        public static string FirmwareUpToDate {
            get {
                return ResourceManager.GetString("FirmwareUpToDate", resourceCulture);
            }
        }
        
        public static string FirmwareValidationCouldNotOpenFile {
            get {
                return ResourceManager.GetString("FirmwareValidationCouldNotOpenFile", resourceCulture);
            }
        }
        
        public static string FirmwareValidationInvalidFirmware {
            get {
                return ResourceManager.GetString("FirmwareValidationInvalidFirmware", resourceCulture);
            }
        }
        
        public static string FirmwareValidationInvalidFirmwareFile {
            get {
                return ResourceManager.GetString("FirmwareValidationInvalidFirmwareFile", resourceCulture);
            }
        }
        
        public static string FirmwareValidationProgressText {
            get {
                return ResourceManager.GetString("FirmwareValidationProgressText", resourceCulture);
            }
        }
        
        public static string FirmwareValidationTitle {
            get {
                return ResourceManager.GetString("FirmwareValidationTitle", resourceCulture);
            }
        }
        
        public static string FixedStreamStorageControl_Quota {
            get {
                return ResourceManager.GetString("FixedStreamStorageControl_Quota", resourceCulture);
            }
        }
        
        public static string FocusAndZoom_FocusFar {
            get {
                return ResourceManager.GetString("FocusAndZoom_FocusFar", resourceCulture);
            }
        }
        
        public static string FocusAndZoom_FocusNear {
            get {
                return ResourceManager.GetString("FocusAndZoom_FocusNear", resourceCulture);
            }
        }
        
        public static string FocusAndZoomControl_Autofocus {
            get {
                return ResourceManager.GetString("FocusAndZoomControl_Autofocus", resourceCulture);
            }
        }
        
        public static string FocusAndZoomSetting_Autofocus {
            get {
                return ResourceManager.GetString("FocusAndZoomSetting_Autofocus", resourceCulture);
            }
        }
        
        public static string FocusAndZoomSetting_Focus {
            get {
                return ResourceManager.GetString("FocusAndZoomSetting_Focus", resourceCulture);
            }
        }
        
        public static string FocusAndZoomSetting_Tele {
            get {
                return ResourceManager.GetString("FocusAndZoomSetting_Tele", resourceCulture);
            }
        }
        
        public static string FocusAndZoomSetting_Wide {
            get {
                return ResourceManager.GetString("FocusAndZoomSetting_Wide", resourceCulture);
            }
        }
        
        public static string FocusAndZoomSetting_Zoom {
            get {
                return ResourceManager.GetString("FocusAndZoomSetting_Zoom", resourceCulture);
            }
        }
        
        public static string FormatSDCardTitle {
            get {
                return ResourceManager.GetString("FormatSDCardTitle", resourceCulture);
            }
        }
        
        public static string FormatSDCardWarning {
            get {
                return ResourceManager.GetString("FormatSDCardWarning", resourceCulture);
            }
        }
        
        public static string FrameByFrame_ErrorProcessing {
            get {
                return ResourceManager.GetString("FrameByFrame_ErrorProcessing", resourceCulture);
            }
        }
        
        public static string FrameByFrame_Frame {
            get {
                return ResourceManager.GetString("FrameByFrame_Frame", resourceCulture);
            }
        }
        
        public static string FrameByFrame_Frames {
            get {
                return ResourceManager.GetString("FrameByFrame_Frames", resourceCulture);
            }
        }
        
        public static string FrameByFrame_Loading {
            get {
                return ResourceManager.GetString("FrameByFrame_Loading", resourceCulture);
            }
        }
        
        public static string FrameByFrame_TryAgain {
            get {
                return ResourceManager.GetString("FrameByFrame_TryAgain", resourceCulture);
            }
        }
        
        public static string FrameByFrameDialog_Title {
            get {
                return ResourceManager.GetString("FrameByFrameDialog_Title", resourceCulture);
            }
        }
        
        public static string FrameByFrameToolBarControl_FrameNavigation {
            get {
                return ResourceManager.GetString("FrameByFrameToolBarControl_FrameNavigation", resourceCulture);
            }
        }
        
        public static string FrameByFrameToolBarControl_MouseWheel {
            get {
                return ResourceManager.GetString("FrameByFrameToolBarControl_MouseWheel", resourceCulture);
            }
        }
        
        public static string FrameByFrameToolBarControl_NextFrame {
            get {
                return ResourceManager.GetString("FrameByFrameToolBarControl_NextFrame", resourceCulture);
            }
        }
        
        public static string FrameByFrameToolBarControl_PreviousFrame {
            get {
                return ResourceManager.GetString("FrameByFrameToolBarControl_PreviousFrame", resourceCulture);
            }
        }
        
        public static string FrameByFrameToolBarControl_SaveSnapshot {
            get {
                return ResourceManager.GetString("FrameByFrameToolBarControl_SaveSnapshot", resourceCulture);
            }
        }
        
        public static string FrameItem_ToolTipBack {
            get {
                return ResourceManager.GetString("FrameItem_ToolTipBack", resourceCulture);
            }
        }
        
        public static string FrameItem_ToolTipForward {
            get {
                return ResourceManager.GetString("FrameItem_ToolTipForward", resourceCulture);
            }
        }
        
        public static string FrameItem_ToolTipOneBack {
            get {
                return ResourceManager.GetString("FrameItem_ToolTipOneBack", resourceCulture);
            }
        }
        
        public static string FrameItem_ToolTipOneForward {
            get {
                return ResourceManager.GetString("FrameItem_ToolTipOneForward", resourceCulture);
            }
        }
        
        public static string FullScreen_CameraSelection_Empty {
            get {
                return ResourceManager.GetString("FullScreen_CameraSelection_Empty", resourceCulture);
            }
        }
        
        public static string Fullscreen_Splitscreen {
            get {
                return ResourceManager.GetString("Fullscreen_Splitscreen", resourceCulture);
            }
        }
        
        public static string GeneralSettings_CameraProperties {
            get {
                return ResourceManager.GetString("GeneralSettings_CameraProperties", resourceCulture);
            }
        }
        
        public static string GeneralSettingsDialog_Address {
            get {
                return ResourceManager.GetString("GeneralSettingsDialog_Address", resourceCulture);
            }
        }
        
        public static string GeneralSettingsDialog_AddressToolTip {
            get {
                return ResourceManager.GetString("GeneralSettingsDialog_AddressToolTip", resourceCulture);
            }
        }
        
        public static string GeneralSettingsDialog_DeviceName {
            get {
                return ResourceManager.GetString("GeneralSettingsDialog_DeviceName", resourceCulture);
            }
        }
        
        public static string GeneralSettingsDialog_Firmware {
            get {
                return ResourceManager.GetString("GeneralSettingsDialog_Firmware", resourceCulture);
            }
        }
        
        public static string GeneralSettingsDialog_Model {
            get {
                return ResourceManager.GetString("GeneralSettingsDialog_Model", resourceCulture);
            }
        }
        
        public static string GeneralSettingsDialog_VideoPort {
            get {
                return ResourceManager.GetString("GeneralSettingsDialog_VideoPort", resourceCulture);
            }
        }
        
        public static string GenericError_Title {
            get {
                return ResourceManager.GetString("GenericError_Title", resourceCulture);
            }
        }
        
        public static string GoToTimeDialog_GoToTimeContent {
            get {
                return ResourceManager.GetString("GoToTimeDialog_GoToTimeContent", resourceCulture);
            }
        }
        
        public static string GoToTimeDialog_Title {
            get {
                return ResourceManager.GetString("GoToTimeDialog_Title", resourceCulture);
            }
        }
        
        public static string HardwareDecoding_Recommended {
            get {
                return ResourceManager.GetString("HardwareDecoding_Recommended", resourceCulture);
            }
        }
        
        public static string HardwareDecodingControl_HardwareDecoding {
            get {
                return ResourceManager.GetString("HardwareDecodingControl_HardwareDecoding", resourceCulture);
            }
        }
        
        public static string HardwareDecodingControl_Info {
            get {
                return ResourceManager.GetString("HardwareDecodingControl_Info", resourceCulture);
            }
        }
        
        public static string HardwareDecodingControl_Select {
            get {
                return ResourceManager.GetString("HardwareDecodingControl_Select", resourceCulture);
            }
        }
        
        public static string HelpButtonControlViewModel_Feedback {
            get {
                return ResourceManager.GetString("HelpButtonControlViewModel_Feedback", resourceCulture);
            }
        }
        
        public static string HelpButtonControlViewModel_FeedbackError {
            get {
                return ResourceManager.GetString("HelpButtonControlViewModel_FeedbackError", resourceCulture);
            }
        }
        
        public static string HelpButtonControlViewModel_FeedbackProgress {
            get {
                return ResourceManager.GetString("HelpButtonControlViewModel_FeedbackProgress", resourceCulture);
            }
        }
        
        public static string HelpButtonControlViewModel_FeedbackSent {
            get {
                return ResourceManager.GetString("HelpButtonControlViewModel_FeedbackSent", resourceCulture);
            }
        }
        
        public static string HelpButtonControlViewModel_FeedbackSentTitle {
            get {
                return ResourceManager.GetString("HelpButtonControlViewModel_FeedbackSentTitle", resourceCulture);
            }
        }
        
        public static string HelpButtonControlViewModel_LogOut {
            get {
                return ResourceManager.GetString("HelpButtonControlViewModel_LogOut", resourceCulture);
            }
        }
        
        public static string IgnoreCalls_Text {
            get {
                return ResourceManager.GetString("IgnoreCalls_Text", resourceCulture);
            }
        }
        
        public static string ImageSettings_Appearance {
            get {
                return ResourceManager.GetString("ImageSettings_Appearance", resourceCulture);
            }
        }
        
        public static string ImageSettings_DayAndNight {
            get {
                return ResourceManager.GetString("ImageSettings_DayAndNight", resourceCulture);
            }
        }
        
        public static string ImageSettings_Exposure {
            get {
                return ResourceManager.GetString("ImageSettings_Exposure", resourceCulture);
            }
        }
        
        public static string ImageSettings_FocusAndZoom {
            get {
                return ResourceManager.GetString("ImageSettings_FocusAndZoom", resourceCulture);
            }
        }
        
        public static string ImageSettings_NewMask {
            get {
                return ResourceManager.GetString("ImageSettings_NewMask", resourceCulture);
            }
        }
        
        public static string ImageSettings_Overlay {
            get {
                return ResourceManager.GetString("ImageSettings_Overlay", resourceCulture);
            }
        }
        
        public static string ImageSettings_PrivacyMask {
            get {
                return ResourceManager.GetString("ImageSettings_PrivacyMask", resourceCulture);
            }
        }
        
        public static string ImageSettings_PrivacyMaskNameError {
            get {
                return ResourceManager.GetString("ImageSettings_PrivacyMaskNameError", resourceCulture);
            }
        }
        
        public static string ImageSettings_Ptz {
            get {
                return ResourceManager.GetString("ImageSettings_Ptz", resourceCulture);
            }
        }
        
        public static string ImageSettings_Ptz_CreatePreset {
            get {
                return ResourceManager.GetString("ImageSettings_Ptz_CreatePreset", resourceCulture);
            }
        }
        
        public static string ImageSettings_Ptz_DeletePreset {
            get {
                return ResourceManager.GetString("ImageSettings_Ptz_DeletePreset", resourceCulture);
            }
        }
        
        public static string ImageSettings_Ptz_DescriptionForCreatePreset {
            get {
                return ResourceManager.GetString("ImageSettings_Ptz_DescriptionForCreatePreset", resourceCulture);
            }
        }
        
        public static string ImageSettings_Ptz_PresetName {
            get {
                return ResourceManager.GetString("ImageSettings_Ptz_PresetName", resourceCulture);
            }
        }
        
        public static string ImageSettings_Ptz_PresetNameContentValidationHelp {
            get {
                return ResourceManager.GetString("ImageSettings_Ptz_PresetNameContentValidationHelp", resourceCulture);
            }
        }
        
        public static string ImageSettings_Ptz_PresetNameLengthValidationHelp {
            get {
                return ResourceManager.GetString("ImageSettings_Ptz_PresetNameLengthValidationHelp", resourceCulture);
            }
        }
        
        public static string ImageSettings_Ptz_PresetNameUniquenessValidationHelp {
            get {
                return ResourceManager.GetString("ImageSettings_Ptz_PresetNameUniquenessValidationHelp", resourceCulture);
            }
        }
        
        public static string ImageSettings_Ptz_PresetPosition {
            get {
                return ResourceManager.GetString("ImageSettings_Ptz_PresetPosition", resourceCulture);
            }
        }
        
        public static string ImageSettings_Ptz_SetHomePreset {
            get {
                return ResourceManager.GetString("ImageSettings_Ptz_SetHomePreset", resourceCulture);
            }
        }
        
        public static string ImageSettingsDialog_Title {
            get {
                return ResourceManager.GetString("ImageSettingsDialog_Title", resourceCulture);
            }
        }
        
        public static string ImageSettingsErrorHandler_FailedToSetImageSettings {
            get {
                return ResourceManager.GetString("ImageSettingsErrorHandler_FailedToSetImageSettings", resourceCulture);
            }
        }
        
        public static string ImageSettingsProgressDescription {
            get {
                return ResourceManager.GetString("ImageSettingsProgressDescription", resourceCulture);
            }
        }
        
        public static string ImageSettingsTitle {
            get {
                return ResourceManager.GetString("ImageSettingsTitle", resourceCulture);
            }
        }
        
        public static string ImportSiteViewModel_CreateSite {
            get {
                return ResourceManager.GetString("ImportSiteViewModel_CreateSite", resourceCulture);
            }
        }
    }
}
