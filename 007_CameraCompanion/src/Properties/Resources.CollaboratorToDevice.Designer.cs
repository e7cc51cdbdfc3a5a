namespace CameraCompanion.Properties {
    public partial class Resources {
        
        public static string CollaboratorViewModel_Inviting {
            get {
                return ResourceManager.GetString("CollaboratorViewModel_Inviting", resourceCulture);
            }
        }
        
        public static string Common_Advanced {
            get {
                return ResourceManager.GetString("Common_Advanced", resourceCulture);
            }
        }
        
        public static string Common_Are_you_sure_you_want_to_cancel_installation {
            get {
                return ResourceManager.GetString("Common_Are_you_sure_you_want_to_cancel_installation", resourceCulture);
            }
        }
        
        public static string Common_ObbeVia {
            get {
                return ResourceManager.GetString("Common_ObbeVia", resourceCulture);
            }
        }
        
        public static string Common_Back {
            get {
                return ResourceManager.GetString("Common_Back", resourceCulture);
            }
        }
        
        public static string Common_Camera {
            get {
                return ResourceManager.GetString("Common_Camera", resourceCulture);
            }
        }
        
        public static string Common_Cancel {
            get {
                return ResourceManager.GetString("Common_Cancel", resourceCulture);
            }
        }
        
        public static string Common_Close {
            get {
                return ResourceManager.GetString("Common_Close", resourceCulture);
            }
        }
        
        public static string Common_Default {
            get {
                return ResourceManager.GetString("Common_Default", resourceCulture);
            }
        }
        
        public static string Common_Device_Companion_Recorder {
            get {
                return ResourceManager.GetString("Common_Device_Companion_Recorder", resourceCulture);
            }
        }
        
        public static string Common_Device_S3008 {
            get {
                return ResourceManager.GetString("Common_Device_S3008", resourceCulture);
            }
        }
        
        public static string Common_DeviceType {
            get {
                return ResourceManager.GetString("Common_DeviceType", resourceCulture);
            }
        }
        
        public static string Common_Dot {
            get {
                return ResourceManager.GetString("Common_Dot", resourceCulture);
            }
        }
        
        public static string Common_Edit {
            get {
                return ResourceManager.GetString("Common_Edit", resourceCulture);
            }
        }
        
        public static string Common_Finish {
            get {
                return ResourceManager.GetString("Common_Finish", resourceCulture);
            }
        }
        
        public static string Common_Install {
            get {
                return ResourceManager.GetString("Common_Install", resourceCulture);
            }
        }
        
        public static string Common_InvalidCredentials {
            get {
                return ResourceManager.GetString("Common_InvalidCredentials", resourceCulture);
            }
        }
        
        public static string Common_IP_Address {
            get {
                return ResourceManager.GetString("Common_IP_Address", resourceCulture);
            }
        }
        
        public static string Common_Loading_With_Dots {
            get {
                return ResourceManager.GetString("Common_Loading_With_Dots", resourceCulture);
            }
        }
        
        public static string Common_Model {
            get {
                return ResourceManager.GetString("Common_Model", resourceCulture);
            }
        }
        
        public static string Common_Name {
            get {
                return ResourceManager.GetString("Common_Name", resourceCulture);
            }
        }
        
        public static string Common_Next {
            get {
                return ResourceManager.GetString("Common_Next", resourceCulture);
            }
        }
        
        public static string Common_No {
            get {
                return ResourceManager.GetString("Common_No", resourceCulture);
            }
        }
        
        public static string Common_OK {
            get {
                return ResourceManager.GetString("Common_OK", resourceCulture);
            }
        }
        
        public static string Common_ProductType_Camera {
            get {
                return ResourceManager.GetString("Common_ProductType_Camera", resourceCulture);
            }
        }
        
        public static string Common_ProductType_DoorStation {
            get {
                return ResourceManager.GetString("Common_ProductType_DoorStation", resourceCulture);
            }
        }
        
        public static string Common_ProductType_IoModule {
            get {
                return ResourceManager.GetString("Common_ProductType_IoModule", resourceCulture);
            }
        }
        
        public static string Common_ProductType_PeopleCounter {
            get {
                return ResourceManager.GetString("Common_ProductType_PeopleCounter", resourceCulture);
            }
        }
        
        public static string Common_ProductType_Recorder {
            get {
                return ResourceManager.GetString("Common_ProductType_Recorder", resourceCulture);
            }
        }
        
        public static string Common_ProductType_Speaker {
            get {
                return ResourceManager.GetString("Common_ProductType_Speaker", resourceCulture);
            }
        }
        
        public static string Common_ProductType_StrobeSiren {
            get {
                return ResourceManager.GetString("Common_ProductType_StrobeSiren", resourceCulture);
            }
        }
        
        public static string Common_ReadMore {
            get {
                return ResourceManager.GetString("Common_ReadMore", resourceCulture);
            }
        }
        
        public static string Common_Remove {
            get {
                return ResourceManager.GetString("Common_Remove", resourceCulture);
            }
        }
        
        public static string Common_Retry {
            get {
                return ResourceManager.GetString("Common_Retry", resourceCulture);
            }
        }
        
        public static string Common_SerialNumber {
            get {
                return ResourceManager.GetString("Common_SerialNumber", resourceCulture);
            }
        }
        
        public static string Common_SerialNumberAbbreviated {
            get {
                return ResourceManager.GetString("Common_SerialNumberAbbreviated", resourceCulture);
            }
        }
        
        public static string Common_Status {
            get {
                return ResourceManager.GetString("Common_Status", resourceCulture);
            }
        }
        
        public static string Common_Today {
            get {
                return ResourceManager.GetString("Common_Today", resourceCulture);
            }
        }
        
        public static string Common_ToolTipClear {
            get {
                return ResourceManager.GetString("Common_ToolTipClear", resourceCulture);
            }
        }
        
        public static string Common_ToolTipClose {
            get {
                return ResourceManager.GetString("Common_ToolTipClose", resourceCulture);
            }
        }
        
        public static string Common_Unknown {
            get {
                return ResourceManager.GetString("Common_Unknown", resourceCulture);
            }
        }
        
        public static string Common_Unsupported {
            get {
                return ResourceManager.GetString("Common_Unsupported", resourceCulture);
            }
        }
        
        public static string Common_Views {
            get {
                return ResourceManager.GetString("Common_Views", resourceCulture);
            }
        }
        
        public static string Common_Yes {
            get {
                return ResourceManager.GetString("Common_Yes", resourceCulture);
            }
        }
        
        public static string Common_Yesterday {
            get {
                return ResourceManager.GetString("Common_Yesterday", resourceCulture);
            }
        }
        
        public static string ConfigProblemTxt {
            get {
                return ResourceManager.GetString("ConfigProblemTxt", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Address {
            get {
                return ResourceManager.GetString("ConfigSheet_Address", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Applications {
            get {
                return ResourceManager.GetString("ConfigSheet_Applications", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Audio {
            get {
                return ResourceManager.GetString("ConfigSheet_Audio", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Camera {
            get {
                return ResourceManager.GetString("ConfigSheet_Camera", resourceCulture);
            }
        }
        
        public static string ConfigSheet_CameraHasErrorWarning {
            get {
                return ResourceManager.GetString("ConfigSheet_CameraHasErrorWarning", resourceCulture);
            }
        }
        
        public static string ConfigSheet_CamerasHaveErrorWarning {
            get {
                return ResourceManager.GetString("ConfigSheet_CamerasHaveErrorWarning", resourceCulture);
            }
        }
        
        public static string ConfigSheet_ConnectionStatus {
            get {
                return ResourceManager.GetString("ConfigSheet_ConnectionStatus", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Continuous {
            get {
                return ResourceManager.GetString("ConfigSheet_Continuous", resourceCulture);
            }
        }
        
        public static string ConfigSheet_DateAndTime {
            get {
                return ResourceManager.GetString("ConfigSheet_DateAndTime", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Detector {
            get {
                return ResourceManager.GetString("ConfigSheet_Detector", resourceCulture);
            }
        }
        
        public static string ConfigSheet_DHCP {
            get {
                return ResourceManager.GetString("ConfigSheet_DHCP", resourceCulture);
            }
        }
        
        public static string ConfigSheet_DiskError {
            get {
                return ResourceManager.GetString("ConfigSheet_DiskError", resourceCulture);
            }
        }
        
        public static string ConfigSheet_DiskStatus {
            get {
                return ResourceManager.GetString("ConfigSheet_DiskStatus", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Firmware {
            get {
                return ResourceManager.GetString("ConfigSheet_Firmware", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Fps {
            get {
                return ResourceManager.GetString("ConfigSheet_Fps", resourceCulture);
            }
        }
        
        public static string ConfigSheet_FrameRate {
            get {
                return ResourceManager.GetString("ConfigSheet_FrameRate", resourceCulture);
            }
        }
        
        public static string ConfigSheet_FrameRate_MaxFps {
            get {
                return ResourceManager.GetString("ConfigSheet_FrameRate_MaxFps", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Ipv4Address {
            get {
                return ResourceManager.GetString("ConfigSheet_Ipv4Address", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Ipv6Address {
            get {
                return ResourceManager.GetString("ConfigSheet_Ipv6Address", resourceCulture);
            }
        }
        
        public static string ConfigSheet_IPv6Enabled {
            get {
                return ResourceManager.GetString("ConfigSheet_IPv6Enabled", resourceCulture);
            }
        }
        
        public static string ConfigSheet_KeepFor {
            get {
                return ResourceManager.GetString("ConfigSheet_KeepFor", resourceCulture);
            }
        }
        
        public static string ConfigSheet_MaxDays {
            get {
                return ResourceManager.GetString("ConfigSheet_MaxDays", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Model {
            get {
                return ResourceManager.GetString("ConfigSheet_Model", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Motion {
            get {
                return ResourceManager.GetString("ConfigSheet_Motion", resourceCulture);
            }
        }
        
        public static string ConfigSheet_NA {
            get {
                return ResourceManager.GetString("ConfigSheet_NA", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Name {
            get {
                return ResourceManager.GetString("ConfigSheet_Name", resourceCulture);
            }
        }
        
        public static string ConfigSheet_No {
            get {
                return ResourceManager.GetString("ConfigSheet_No", resourceCulture);
            }
        }
        
        public static string ConfigSheet_NoContact {
            get {
                return ResourceManager.GetString("ConfigSheet_NoContact", resourceCulture);
            }
        }
        
        public static string ConfigSheet_NoSiteSelected {
            get {
                return ResourceManager.GetString("ConfigSheet_NoSiteSelected", resourceCulture);
            }
        }
        
        public static string ConfigSheet_NoStorage {
            get {
                return ResourceManager.GetString("ConfigSheet_NoStorage", resourceCulture);
            }
        }
        
        public static string ConfigSheet_NotSupported {
            get {
                return ResourceManager.GetString("ConfigSheet_NotSupported", resourceCulture);
            }
        }
        
        public static string ConfigSheet_NumberOfDevices {
            get {
                return ResourceManager.GetString("ConfigSheet_NumberOfDevices", resourceCulture);
            }
        }
        
        public static string ConfigSheet_NvrDiskStatus {
            get {
                return ResourceManager.GetString("ConfigSheet_NvrDiskStatus", resourceCulture);
            }
        }
        
        public static string ConfigSheet_OK {
            get {
                return ResourceManager.GetString("ConfigSheet_OK", resourceCulture);
            }
        }
        
        public static string ConfigSheet_OneSDCard {
            get {
                return ResourceManager.GetString("ConfigSheet_OneSDCard", resourceCulture);
            }
        }
        
        public static string ConfigSheet_OtherDevices {
            get {
                return ResourceManager.GetString("ConfigSheet_OtherDevices", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Pir {
            get {
                return ResourceManager.GetString("ConfigSheet_Pir", resourceCulture);
            }
        }
        
        public static string ConfigSheet_PoEConnectedCameras {
            get {
                return ResourceManager.GetString("ConfigSheet_PoEConnectedCameras", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Port {
            get {
                return ResourceManager.GetString("ConfigSheet_Port", resourceCulture);
            }
        }
        
        public static string ConfigSheet_ProgressText {
            get {
                return ResourceManager.GetString("ConfigSheet_ProgressText", resourceCulture);
            }
        }
        
        public static string ConfigSheet_RecordedVideoProvider {
            get {
                return ResourceManager.GetString("ConfigSheet_RecordedVideoProvider", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Recorder {
            get {
                return ResourceManager.GetString("ConfigSheet_Recorder", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Resolution {
            get {
                return ResourceManager.GetString("ConfigSheet_Resolution", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Schedules {
            get {
                return ResourceManager.GetString("ConfigSheet_Schedules", resourceCulture);
            }
        }
        
        public static string ConfigSheet_SerialNumber {
            get {
                return ResourceManager.GetString("ConfigSheet_SerialNumber", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Storage {
            get {
                return ResourceManager.GetString("ConfigSheet_Storage", resourceCulture);
            }
        }
        
        public static string ConfigSheet_StorageCapacity {
            get {
                return ResourceManager.GetString("ConfigSheet_StorageCapacity", resourceCulture);
            }
        }
        
        public static string ConfigSheet_StorageError {
            get {
                return ResourceManager.GetString("ConfigSheet_StorageError", resourceCulture);
            }
        }
        
        public static string ConfigSheet_StorageName {
            get {
                return ResourceManager.GetString("ConfigSheet_StorageName", resourceCulture);
            }
        }
        
        public static string ConfigSheet_StorageStatus {
            get {
                return ResourceManager.GetString("ConfigSheet_StorageStatus", resourceCulture);
            }
        }
        
        public static string ConfigSheet_StorageType {
            get {
                return ResourceManager.GetString("ConfigSheet_StorageType", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Title {
            get {
                return ResourceManager.GetString("ConfigSheet_Title", resourceCulture);
            }
        }
        
        public static string ConfigSheet_UnableToSave {
            get {
                return ResourceManager.GetString("ConfigSheet_UnableToSave", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Unknown {
            get {
                return ResourceManager.GetString("ConfigSheet_Unknown", resourceCulture);
            }
        }
        
        public static string ConfigSheet_UsedStorage {
            get {
                return ResourceManager.GetString("ConfigSheet_UsedStorage", resourceCulture);
            }
        }
        
        public static string ConfigSheet_VideoSourceProvider {
            get {
                return ResourceManager.GetString("ConfigSheet_VideoSourceProvider", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Vmd {
            get {
                return ResourceManager.GetString("ConfigSheet_Vmd", resourceCulture);
            }
        }
        
        public static string ConfigSheet_Yes {
            get {
                return ResourceManager.GetString("ConfigSheet_Yes", resourceCulture);
            }
        }
        
        public static string ConfigSheetControl_CreateSiteDoc {
            get {
                return ResourceManager.GetString("ConfigSheetControl_CreateSiteDoc", resourceCulture);
            }
        }
        
        public static string ConfigSheetControl_Save {
            get {
                return ResourceManager.GetString("ConfigSheetControl_Save", resourceCulture);
            }
        }
        
        public static string Configuration_VideoPort {
            get {
                return ResourceManager.GetString("Configuration_VideoPort", resourceCulture);
            }
        }
        
        public static string ConfigurationError_ConfigurationProblem {
            get {
                return ResourceManager.GetString("ConfigurationError_ConfigurationProblem", resourceCulture);
            }
        }
        
        public static string ConfigurationError_OkAutoRepair {
            get {
                return ResourceManager.GetString("ConfigurationError_OkAutoRepair", resourceCulture);
            }
        }
        
        public static string ConfigurationError_ProblemPersists {
            get {
                return ResourceManager.GetString("ConfigurationError_ProblemPersists", resourceCulture);
            }
        }
        
        public static string ConfigurationError_Title {
            get {
                return ResourceManager.GetString("ConfigurationError_Title", resourceCulture);
            }
        }
        
        public static string ConfigurationProgress_Encrypting {
            get {
                return ResourceManager.GetString("ConfigurationProgress_Encrypting", resourceCulture);
            }
        }
        
        public static string ConfigurationProgress_NvrRestart {
            get {
                return ResourceManager.GetString("ConfigurationProgress_NvrRestart", resourceCulture);
            }
        }
        
        public static string ConfigurationProgress_NvrRestore {
            get {
                return ResourceManager.GetString("ConfigurationProgress_NvrRestore", resourceCulture);
            }
        }
        
        public static string ConfigurationProgress_OperationDescription {
            get {
                return ResourceManager.GetString("ConfigurationProgress_OperationDescription", resourceCulture);
            }
        }
        
        public static string ConfigurationProgress_RestartingDevice {
            get {
                return ResourceManager.GetString("ConfigurationProgress_RestartingDevice", resourceCulture);
            }
        }
        
        public static string ConfigurationProgress_RestartingRecordings {
            get {
                return ResourceManager.GetString("ConfigurationProgress_RestartingRecordings", resourceCulture);
            }
        }
        
        public static string ConfigurationProgress_Step {
            get {
                return ResourceManager.GetString("ConfigurationProgress_Step", resourceCulture);
            }
        }
        
        public static string ConfigurationProgress_StoppingRecordings {
            get {
                return ResourceManager.GetString("ConfigurationProgress_StoppingRecordings", resourceCulture);
            }
        }
        
        public static string ConfigurationProgress_WaitForDevices {
            get {
                return ResourceManager.GetString("ConfigurationProgress_WaitForDevices", resourceCulture);
            }
        }
        
        public static string ConfigurationProgress_WaitingForDeviceConnectivity {
            get {
                return ResourceManager.GetString("ConfigurationProgress_WaitingForDeviceConnectivity", resourceCulture);
            }
        }
        
        public static string ConfigurationSheetControlViewModel_PDFDocument {
            get {
                return ResourceManager.GetString("ConfigurationSheetControlViewModel_PDFDocument", resourceCulture);
            }
        }
        
        public static string ConfigurationStatus_ConfigurationError {
            get {
                return ResourceManager.GetString("ConfigurationStatus_ConfigurationError", resourceCulture);
            }
        }
        
        public static string ConfigurationStatus_InvalidCredentials {
            get {
                return ResourceManager.GetString("ConfigurationStatus_InvalidCredentials", resourceCulture);
            }
        }
        
        public static string ConfigurationStatus_Ok {
            get {
                return ResourceManager.GetString("ConfigurationStatus_Ok", resourceCulture);
            }
        }
        
        public static string ConfigurationStatus_RecorderInaccessibleError {
            get {
                return ResourceManager.GetString("ConfigurationStatus_RecorderInaccessibleError", resourceCulture);
            }
        }
        
        public static string ConfigurationStatus_Tooltip_ClickToConfigure {
            get {
                return ResourceManager.GetString("ConfigurationStatus_Tooltip_ClickToConfigure", resourceCulture);
            }
        }
        
        public static string ConfigurationStatus_Tooltip_ClickToRefresh {
            get {
                return ResourceManager.GetString("ConfigurationStatus_Tooltip_ClickToRefresh", resourceCulture);
            }
        }
        
        public static string ConfigurationStatus_Tooltip_ClickToRepair {
            get {
                return ResourceManager.GetString("ConfigurationStatus_Tooltip_ClickToRepair", resourceCulture);
            }
        }
        
        public static string ConfirmationDialog_Confirm {
            get {
                return ResourceManager.GetString("ConfirmationDialog_Confirm", resourceCulture);
            }
        }
        
        public static string ConfirmationDialog_DoNotShowAgain {
            get {
                return ResourceManager.GetString("ConfirmationDialog_DoNotShowAgain", resourceCulture);
            }
        }
        
        public static string ConnectionStatusView_NoContact {
            get {
                return ResourceManager.GetString("ConnectionStatusView_NoContact", resourceCulture);
            }
        }
        
        public static string ContextMenu_2x2 {
            get {
                return ResourceManager.GetString("ContextMenu_2x2", resourceCulture);
            }
        }
        
        public static string ContextMenu_3x3 {
            get {
                return ResourceManager.GetString("ContextMenu_3x3", resourceCulture);
            }
        }
        
        public static string ContextMenu_4x4 {
            get {
                return ResourceManager.GetString("ContextMenu_4x4", resourceCulture);
            }
        }
        
        public static string ContextMenu_5x5 {
            get {
                return ResourceManager.GetString("ContextMenu_5x5", resourceCulture);
            }
        }
        
        public static string ContextMenu_ExitSplit {
            get {
                return ResourceManager.GetString("ContextMenu_ExitSplit", resourceCulture);
            }
        }
        
        public static string ContextMenu_Light {
            get {
                return ResourceManager.GetString("ContextMenu_Light", resourceCulture);
            }
        }
        
        public static string ContextMenu_PTZPresets {
            get {
                return ResourceManager.GetString("ContextMenu_PTZPresets", resourceCulture);
            }
        }
        
        public static string ContextMenu_QualityToggle {
            get {
                return ResourceManager.GetString("ContextMenu_QualityToggle", resourceCulture);
            }
        }
        
        public static string ContextMenu_SelectCamera {
            get {
                return ResourceManager.GetString("ContextMenu_SelectCamera", resourceCulture);
            }
        }
        
        public static string ContextMenu_Sequence {
            get {
                return ResourceManager.GetString("ContextMenu_Sequence", resourceCulture);
            }
        }
        
        public static string ContextMenu_Single {
            get {
                return ResourceManager.GetString("ContextMenu_Single", resourceCulture);
            }
        }
        
        public static string ContextMenu_UsePTZ {
            get {
                return ResourceManager.GetString("ContextMenu_UsePTZ", resourceCulture);
            }
        }
        
        public static string ContextMenu_VideoFill {
            get {
                return ResourceManager.GetString("ContextMenu_VideoFill", resourceCulture);
            }
        }
        
        public static string ContextMenu_ViewModes {
            get {
                return ResourceManager.GetString("ContextMenu_ViewModes", resourceCulture);
            }
        }
        
        public static string ContinuousProfileDialog_CheckBoxMessage {
            get {
                return ResourceManager.GetString("ContinuousProfileDialog_CheckBoxMessage", resourceCulture);
            }
        }
        
        public static string ContinuousProfileDialog_EmptyResolution {
            get {
                return ResourceManager.GetString("ContinuousProfileDialog_EmptyResolution", resourceCulture);
            }
        }
        
        public static string ContinuousProfileDialog_Title {
            get {
                return ResourceManager.GetString("ContinuousProfileDialog_Title", resourceCulture);
            }
        }
        
        public static string ContinuousSettingsControlViewModel_Title {
            get {
                return ResourceManager.GetString("ContinuousSettingsControlViewModel_Title", resourceCulture);
            }
        }
        
        public static string CouldNotGetAllDevices_Message {
            get {
                return ResourceManager.GetString("CouldNotGetAllDevices_Message", resourceCulture);
            }
        }
        
        public static string CouldNotGetCameraConfiguration {
            get {
                return ResourceManager.GetString("CouldNotGetCameraConfiguration", resourceCulture);
            }
        }
        
        public static string CouldNotRestoreCameraConfiguration {
            get {
                return ResourceManager.GetString("CouldNotRestoreCameraConfiguration", resourceCulture);
            }
        }
        
        public static string CouldNotUpdateCameraConfiguration {
            get {
                return ResourceManager.GetString("CouldNotUpdateCameraConfiguration", resourceCulture);
            }
        }
        
        public static string CreateSite_EmptyPassword {
            get {
                return ResourceManager.GetString("CreateSite_EmptyPassword", resourceCulture);
            }
        }
        
        public static string CreateSite_EmptySiteName {
            get {
                return ResourceManager.GetString("CreateSite_EmptySiteName", resourceCulture);
            }
        }
        
        public static string CreateSite_EmptySiteOrganisation {
            get {
                return ResourceManager.GetString("CreateSite_EmptySiteOrganisation", resourceCulture);
            }
        }
        
        public static string CreateSite_InvalidCharacters {
            get {
                return ResourceManager.GetString("CreateSite_InvalidCharacters", resourceCulture);
            }
        }
        
        public static string CreateSite_Name {
            get {
                return ResourceManager.GetString("CreateSite_Name", resourceCulture);
            }
        }
        
        public static string CreateSite_Title {
            get {
                return ResourceManager.GetString("CreateSite_Title", resourceCulture);
            }
        }
        
        public static string CreateSite_UniqueSiteName {
            get {
                return ResourceManager.GetString("CreateSite_UniqueSiteName", resourceCulture);
            }
        }
        
        public static string CreateSiteWizard_CompanyName {
            get {
                return ResourceManager.GetString("CreateSiteWizard_CompanyName", resourceCulture);
            }
        }
        
        public static string CreateSiteWizard_CompanyNameDescription {
            get {
                return ResourceManager.GetString("CreateSiteWizard_CompanyNameDescription", resourceCulture);
            }
        }
        
        public static string CreateSiteWizard_DescriptionText {
            get {
                return ResourceManager.GetString("CreateSiteWizard_DescriptionText", resourceCulture);
            }
        }
        
        public static string CreateSiteWizard_Name {
            get {
                return ResourceManager.GetString("CreateSiteWizard_Name", resourceCulture);
            }
        }
        
        public static string CustomActionErrorHandler_Caption {
            get {
                return ResourceManager.GetString("CustomActionErrorHandler_Caption", resourceCulture);
            }
        }
        
        public static string CustomActionErrorHandler_ErrorMessage {
            get {
                return ResourceManager.GetString("CustomActionErrorHandler_ErrorMessage", resourceCulture);
            }
        }
        
        public static string CustomActionMenuItem {
            get {
                return ResourceManager.GetString("CustomActionMenuItem", resourceCulture);
            }
        }
        
        public static string Customize_Door_Station_Title {
            get {
                return ResourceManager.GetString("Customize_Door_Station_Title", resourceCulture);
            }
        }
        
        public static string Customize_Recordings_Title {
            get {
                return ResourceManager.GetString("Customize_Recordings_Title", resourceCulture);
            }
        }
        
        public static string Customize_Sequence_Title {
            get {
                return ResourceManager.GetString("Customize_Sequence_Title", resourceCulture);
            }
        }
        
        public static string Customize_Snapshots_Title {
            get {
                return ResourceManager.GetString("Customize_Snapshots_Title", resourceCulture);
            }
        }
        
        public static string Customize_Startup_Title {
            get {
                return ResourceManager.GetString("Customize_Startup_Title", resourceCulture);
            }
        }
        
        public static string Customize_Video_Title {
            get {
                return ResourceManager.GetString("Customize_Video_Title", resourceCulture);
            }
        }
        
        public static string CustomizeControl_FromFile {
            get {
                return ResourceManager.GetString("CustomizeControl_FromFile", resourceCulture);
            }
        }
        
        public static string CustomizeControl_OpenFolderSnapshot {
            get {
                return ResourceManager.GetString("CustomizeControl_OpenFolderSnapshot", resourceCulture);
            }
        }
        
        public static string CustomizeControl_Ringtone {
            get {
                return ResourceManager.GetString("CustomizeControl_Ringtone", resourceCulture);
            }
        }
        
        public static string CustomizeControl_SaveRecordings {
            get {
                return ResourceManager.GetString("CustomizeControl_SaveRecordings", resourceCulture);
            }
        }
        
        public static string CustomizeControl_SaveSnapshot {
            get {
                return ResourceManager.GetString("CustomizeControl_SaveSnapshot", resourceCulture);
            }
        }
        
        public static string CustomizeControl_Snapshots {
            get {
                return ResourceManager.GetString("CustomizeControl_Snapshots", resourceCulture);
            }
        }
        
        public static string CustomizeControl_Startup {
            get {
                return ResourceManager.GetString("CustomizeControl_Startup", resourceCulture);
            }
        }
        
        public static string CustomizeControl_Title {
            get {
                return ResourceManager.GetString("CustomizeControl_Title", resourceCulture);
            }
        }
        
        public static string CustomizeControl_ToolTip {
            get {
                return ResourceManager.GetString("CustomizeControl_ToolTip", resourceCulture);
            }
        }
        
        public static string CustomizeControlViewModel_ExportFolderDescription {
            get {
                return ResourceManager.GetString("CustomizeControlViewModel_ExportFolderDescription", resourceCulture);
            }
        }
        
        public static string CustomizeControlViewModel_PlaybackJump {
            get {
                return ResourceManager.GetString("CustomizeControlViewModel_PlaybackJump", resourceCulture);
            }
        }
        
        public static string CustomizeControlViewModel_SequenceSpeed {
            get {
                return ResourceManager.GetString("CustomizeControlViewModel_SequenceSpeed", resourceCulture);
            }
        }
        
        public static string CustomizeControlViewModel_SnapshotFolderDescription {
            get {
                return ResourceManager.GetString("CustomizeControlViewModel_SnapshotFolderDescription", resourceCulture);
            }
        }
        
        public static string DatePickerControl_NextDay {
            get {
                return ResourceManager.GetString("DatePickerControl_NextDay", resourceCulture);
            }
        }
        
        public static string DatePickerControl_PreviousDay {
            get {
                return ResourceManager.GetString("DatePickerControl_PreviousDay", resourceCulture);
            }
        }
        
        public static string DatePickerControl_SelectDate {
            get {
                return ResourceManager.GetString("DatePickerControl_SelectDate", resourceCulture);
            }
        }
        
        public static string DayAndNight_IrCutFilter {
            get {
                return ResourceManager.GetString("DayAndNight_IrCutFilter", resourceCulture);
            }
        }
        
        public static string DayAndNight_NightThreshold {
            get {
                return ResourceManager.GetString("DayAndNight_NightThreshold", resourceCulture);
            }
        }
        
        public static string Default_Companion_Site_Name {
            get {
                return ResourceManager.GetString("Default_Companion_Site_Name", resourceCulture);
            }
        }
        
        public static string DefaultPasswordCantCreate_Message {
            get {
                return ResourceManager.GetString("DefaultPasswordCantCreate_Message", resourceCulture);
            }
        }
        
        public static string DefaultPasswordCantCreate_Title {
            get {
                return ResourceManager.GetString("DefaultPasswordCantCreate_Title", resourceCulture);
            }
        }
        
        public static string DeleteSchedule_Confirmation {
            get {
                return ResourceManager.GetString("DeleteSchedule_Confirmation", resourceCulture);
            }
        }
        
        public static string DeleteSchedule_NotAllowed {
            get {
                return ResourceManager.GetString("DeleteSchedule_NotAllowed", resourceCulture);
            }
        }
        
        public static string DeleteSchedule_Title {
            get {
                return ResourceManager.GetString("DeleteSchedule_Title", resourceCulture);
            }
        }
        
        public static string DeviceConfiguration_EmptyNameErrorMessage {
            get {
                return ResourceManager.GetString("DeviceConfiguration_EmptyNameErrorMessage", resourceCulture);
            }
        }
        
        public static string DeviceConfiguration_OtherDevices {
            get {
                return ResourceManager.GetString("DeviceConfiguration_OtherDevices", resourceCulture);
            }
        }
        
        public static string DeviceConfiguration_Recorders {
            get {
                return ResourceManager.GetString("DeviceConfiguration_Recorders", resourceCulture);
            }
        }
        
        public static string DeviceContextMenu_DeviceProperties {
            get {
                return ResourceManager.GetString("DeviceContextMenu_DeviceProperties", resourceCulture);
            }
        }
        
        public static string DeviceInaccessible {
            get {
                return ResourceManager.GetString("DeviceInaccessible", resourceCulture);
            }
        }
        
        public static string DeviceInaccessiblePoe {
            get {
                return ResourceManager.GetString("DeviceInaccessiblePoe", resourceCulture);
            }
        }
        
        public static string DeviceInstallationStatus_Configuring_device_proxy {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Configuring_device_proxy", resourceCulture);
            }
        }
    }
}
