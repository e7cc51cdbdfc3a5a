namespace CameraCompanion.Properties {
    public partial class Resources {

        public static string VideoSettings_DisableHardwareRend {
            get {
                return ResourceManager.GetString("VideoSettings_DisableHardwareRend", resourceCulture);
            }
        }
        
        public static string VideoSettings_HardwareRendering {
            get {
                return ResourceManager.GetString("VideoSettings_HardwareRendering", resourceCulture);
            }
        }
        
        public static string VideoSettings_UnableHardwareRender {
            get {
                return ResourceManager.GetString("VideoSettings_UnableHardwareRender", resourceCulture);
            }
        }

        public static string VideoSettingsDialog_CouldNotGetCameraConfiguration {
            get {
                return ResourceManager.GetString("VideoSettingsDialog_CouldNotGetCameraConfiguration", resourceCulture);
            }
        }
        
        public static string VideoSettingsDialog_HideSettings {
            get {
                return ResourceManager.GetString("VideoSettingsDialog_HideSettings", resourceCulture);
            }
        }
        
        public static string VideoSettingsDialog_Progress {
            get {
                return ResourceManager.GetString("VideoSettingsDialog_Progress", resourceCulture);
            }
        }
        
        public static string VideoSettingsDialog_ProgressTitle {
            get {
                return ResourceManager.GetString("VideoSettingsDialog_ProgressTitle", resourceCulture);
            }
        }
        
        public static string VideoSettingsDialog_ShowSettings {
            get {
                return ResourceManager.GetString("VideoSettingsDialog_ShowSettings", resourceCulture);
            }
        }
        
        public static string VideoSettingsDialog_Title {
            get {
                return ResourceManager.GetString("VideoSettingsDialog_Title", resourceCulture);
            }
        }

        public static string VideoStatus_CameraRemoved {
            get {
                return ResourceManager.GetString("VideoStatus_CameraRemoved", resourceCulture);
            }
        }

        public static string VideoStatus_DecoderError {
            get {
                return ResourceManager.GetString("VideoStatus_DecoderError", resourceCulture);
            }
        }
        
        public static string VideoStatus_InternalConnectionError {
            get {
                return ResourceManager.GetString("VideoStatus_InternalConnectionError", resourceCulture);
            }
        }
        
        public static string VideoStatus_MediaComponentsError {
            get {
                return ResourceManager.GetString("VideoStatus_MediaComponentsError", resourceCulture);
            }
        }
        
        public static string VideoStatus_RenderingError {
            get {
                return ResourceManager.GetString("VideoStatus_RenderingError", resourceCulture);
            }
        }
        
        public static string VideoStatus_StreamingError {
            get {
                return ResourceManager.GetString("VideoStatus_StreamingError", resourceCulture);
            }
        }

        public static string ViewMode_DoublePanorama {
            get {
                return ResourceManager.GetString("ViewMode_DoublePanorama", resourceCulture);
            }
        }
        
        public static string ViewMode_Panorama {
            get {
                return ResourceManager.GetString("ViewMode_Panorama", resourceCulture);
            }
        }
        
        public static string ViewMode_Quad {
            get {
                return ResourceManager.GetString("ViewMode_Quad", resourceCulture);
            }
        }
        
        public static string ViewMode_Single {
            get {
                return ResourceManager.GetString("ViewMode_Single", resourceCulture);
            }
        }
        
        public static string ViewMode_SingleOverview {
            get {
                return ResourceManager.GetString("ViewMode_SingleOverview", resourceCulture);
            }
        }

        public static string ViewRecordingsButtonToolTipText {
            get {
                return ResourceManager.GetString("ViewRecordingsButtonToolTipText", resourceCulture);
            }
        }
        
        public static string VMD_Abbreviation {
            get {
                return ResourceManager.GetString("VMD_Abbreviation", resourceCulture);
            }
        }
        
        public static string VMD_NiceName {
            get {
                return ResourceManager.GetString("VMD_NiceName", resourceCulture);
            }
        }

        public static string Vmd4ConfigControl_Distance {
            get {
                return ResourceManager.GetString("Vmd4ConfigControl_Distance", resourceCulture);
            }
        }
        
        public static string Vmd4ConfigControl_ExcludeAreas {
            get {
                return ResourceManager.GetString("Vmd4ConfigControl_ExcludeAreas", resourceCulture);
            }
        }
        
        public static string Vmd4ConfigControl_LearnMore {
            get {
                return ResourceManager.GetString("Vmd4ConfigControl_LearnMore", resourceCulture);
            }
        }
        
        public static string Vmd4ConfigControl_LengthMeasured {
            get {
                return ResourceManager.GetString("Vmd4ConfigControl_LengthMeasured", resourceCulture);
            }
        }
        
        public static string Vmd4ConfigControl_MinDuration {
            get {
                return ResourceManager.GetString("Vmd4ConfigControl_MinDuration", resourceCulture);
            }
        }
        
        public static string Vmd4ConfigControl_MinHeight {
            get {
                return ResourceManager.GetString("Vmd4ConfigControl_MinHeight", resourceCulture);
            }
        }
        
        public static string Vmd4ConfigControl_MinWidth {
            get {
                return ResourceManager.GetString("Vmd4ConfigControl_MinWidth", resourceCulture);
            }
        }
        
        public static string Vmd4ConfigControl_RemovePoint {
            get {
                return ResourceManager.GetString("Vmd4ConfigControl_RemovePoint", resourceCulture);
            }
        }
        
        public static string Vmd4ConfigControl_SwayingObjectsDescription {
            get {
                return ResourceManager.GetString("Vmd4ConfigControl_SwayingObjectsDescription", resourceCulture);
            }
        }
        
        public static string Vmd4ConfigControl_SwayingObjectsFilter {
            get {
                return ResourceManager.GetString("Vmd4ConfigControl_SwayingObjectsFilter", resourceCulture);
            }
        }
        
        public static string Vmd4ConfigControl_VisualConfirmation {
            get {
                return ResourceManager.GetString("Vmd4ConfigControl_VisualConfirmation", resourceCulture);
            }
        }

        public static string VmdConfigControl_ShortLivedObjectsDescription {
            get {
                return ResourceManager.GetString("VmdConfigControl_ShortLivedObjectsDescription", resourceCulture);
            }
        }
        
        public static string VmdConfigControl_ShortLivedObjectsFilter {
            get {
                return ResourceManager.GetString("VmdConfigControl_ShortLivedObjectsFilter", resourceCulture);
            }
        }

        public static string VmdConfigControl_SmallObjectsDescription {
            get {
                return ResourceManager.GetString("VmdConfigControl_SmallObjectsDescription", resourceCulture);
            }
        }
        
        public static string VmdConfigControl_SmallObjectsFilter {
            get {
                return ResourceManager.GetString("VmdConfigControl_SmallObjectsFilter", resourceCulture);
            }
        }

        public static string VmdDialog_MaximalNumberOfPoints {
            get {
                return ResourceManager.GetString("VmdDialog_MaximalNumberOfPoints", resourceCulture);
            }
        }
        
        public static string VmdDialog_MinimalNumberOfPoints {
            get {
                return ResourceManager.GetString("VmdDialog_MinimalNumberOfPoints", resourceCulture);
            }
        }
        
        public static string VmdDialog_Title {
            get {
                return ResourceManager.GetString("VmdDialog_Title", resourceCulture);
            }
        }

        public static string VmdDialogService_CouldNotSetConfiguration {
            get {
                return ResourceManager.GetString("VmdDialogService_CouldNotSetConfiguration", resourceCulture);
            }
        }
        
        public static string VmdDialogService_CouldNotSetConfigurationMessage {
            get {
                return ResourceManager.GetString("VmdDialogService_CouldNotSetConfigurationMessage", resourceCulture);
            }
        }

        public static string VmdLiteConfigControl_ExcludeAreas {
            get {
                return ResourceManager.GetString("VmdLiteConfigControl_ExcludeAreas", resourceCulture);
            }
        }
        
        public static string VmdLiteConfigControl_LenMeasure {
            get {
                return ResourceManager.GetString("VmdLiteConfigControl_LenMeasure", resourceCulture);
            }
        }
        
        public static string VmdLiteConfigControl_MinDuration {
            get {
                return ResourceManager.GetString("VmdLiteConfigControl_MinDuration", resourceCulture);
            }
        }
        
        public static string VmdLiteConfigControl_MinHeight {
            get {
                return ResourceManager.GetString("VmdLiteConfigControl_MinHeight", resourceCulture);
            }
        }
        
        public static string VmdLiteConfigControl_MinWidth {
            get {
                return ResourceManager.GetString("VmdLiteConfigControl_MinWidth", resourceCulture);
            }
        }

        public static string VolumeIndicatorControl_Adjust {
            get {
                return ResourceManager.GetString("VolumeIndicatorControl_Adjust", resourceCulture);
            }
        }
        
        public static string VolumeIndicatorControlViewModel_Mute {
            get {
                return ResourceManager.GetString("VolumeIndicatorControlViewModel_Mute", resourceCulture);
            }
        }
        
        public static string VolumeIndicatorControlViewModel_Unmute {
            get {
                return ResourceManager.GetString("VolumeIndicatorControlViewModel_Unmute", resourceCulture);
            }
        }

        public static string WarningMessageControl_MaxCameras {
            get {
                return ResourceManager.GetString("WarningMessageControl_MaxCameras", resourceCulture);
            }
        }

        public static string Weekday_FridayAbbreviation {
            get {
                return ResourceManager.GetString("Weekday_FridayAbbreviation", resourceCulture);
            }
        }
        
        public static string Weekday_MondayAbbreviation {
            get {
                return ResourceManager.GetString("Weekday_MondayAbbreviation", resourceCulture);
            }
        }
        
        public static string Weekday_SaturdayAbbreviation {
            get {
                return ResourceManager.GetString("Weekday_SaturdayAbbreviation", resourceCulture);
            }
        }
        
        public static string Weekday_SundayAbbreviation {
            get {
                return ResourceManager.GetString("Weekday_SundayAbbreviation", resourceCulture);
            }
        }
        
        public static string Weekday_ThursdayAbbreviation {
            get {
                return ResourceManager.GetString("Weekday_ThursdayAbbreviation", resourceCulture);
            }
        }
        
        public static string Weekday_TuesdayAbbreviation {
            get {
                return ResourceManager.GetString("Weekday_TuesdayAbbreviation", resourceCulture);
            }
        }
        
        public static string Weekday_WednesdayAbbreviation {
            get {
                return ResourceManager.GetString("Weekday_WednesdayAbbreviation", resourceCulture);
            }
        }

        public static string WhatsNew_GotIt {
            get {
                return ResourceManager.GetString("WhatsNew_GotIt", resourceCulture);
            }
        }
        
        public static string WhatsNew_Preview_Title {
            get {
                return ResourceManager.GetString("WhatsNew_Preview_Title", resourceCulture);
            }
        }
        
        public static string WhatsNew_ReleaseNotes_Part_1 {
            get {
                return ResourceManager.GetString("WhatsNew_ReleaseNotes_Part_1", resourceCulture);
            }
        }
        
        public static string WhatsNew_ReleaseNotes_Part_2 {
            get {
                return ResourceManager.GetString("WhatsNew_ReleaseNotes_Part_2", resourceCulture);
            }
        }
        
        public static string WhatsNew_ReleaseNotes_Part_3 {
            get {
                return ResourceManager.GetString("WhatsNew_ReleaseNotes_Part_3", resourceCulture);
            }
        }
        
        public static string WhatsNew_Title {
            get {
                return ResourceManager.GetString("WhatsNew_Title", resourceCulture);
            }
        }

        public static string Window_Restore {
            get {
                return ResourceManager.GetString("Window_Restore", resourceCulture);
            }
        }

        public static string WindowButtonResources_HelpIcon {
            get {
                return ResourceManager.GetString("WindowButtonResources_HelpIcon", resourceCulture);
            }
        }
        
        public static string WindowButtonResources_HelpToolTip {
            get {
                return ResourceManager.GetString("WindowButtonResources_HelpToolTip", resourceCulture);
            }
        }
        
        public static string WindowButtonResources_Maximize {
            get {
                return ResourceManager.GetString("WindowButtonResources_Maximize", resourceCulture);
            }
        }
        
        public static string WindowButtonResources_Minimize {
            get {
                return ResourceManager.GetString("WindowButtonResources_Minimize", resourceCulture);
            }
        }

        public static string WizardControlViewModel_NextButtonText_Close {
            get {
                return ResourceManager.GetString("WizardControlViewModel_NextButtonText_Close", resourceCulture);
            }
        }

        public static string WizardDialog_CannotStoreRecordedVideo {
            get {
                return ResourceManager.GetString("WizardDialog_CannotStoreRecordedVideo", resourceCulture);
            }
        }
        
        public static string WizardDialog_Confirmation {
            get {
                return ResourceManager.GetString("WizardDialog_Confirmation", resourceCulture);
            }
        }
        
        public static string WizardDialog_ContinueConfirmation {
            get {
                return ResourceManager.GetString("WizardDialog_ContinueConfirmation", resourceCulture);
            }
        }
        
        public static string WizardDialog_CreateDeviceWithNoStorage {
            get {
                return ResourceManager.GetString("WizardDialog_CreateDeviceWithNoStorage", resourceCulture);
            }
        }
        
        public static string WizardDialog_DeviceNotSupported {
            get {
                return ResourceManager.GetString("WizardDialog_DeviceNotSupported", resourceCulture);
            }
        }

        public static string WizardDialog_DevicesRequireStorage {
            get {
                return ResourceManager.GetString("WizardDialog_DevicesRequireStorage", resourceCulture);
            }
        }

        public static string WizardDialog_Recorder {
            get {
                return ResourceManager.GetString("WizardDialog_Recorder", resourceCulture);
            }
        }
        
        public static string WizardDialog_RestoreDeviceInstruction {
            get {
                return ResourceManager.GetString("WizardDialog_RestoreDeviceInstruction", resourceCulture);
            }
        }
        
        public static string WizardDialog_RestoreDeviceLinkText {
            get {
                return ResourceManager.GetString("WizardDialog_RestoreDeviceLinkText", resourceCulture);
            }
        }
        
        public static string WizardDialog_RestoreDeviceTitle {
            get {
                return ResourceManager.GetString("WizardDialog_RestoreDeviceTitle", resourceCulture);
            }
        }
        
        public static string WizardDialog_RestoreDeviceToolTip {
            get {
                return ResourceManager.GetString("WizardDialog_RestoreDeviceToolTip", resourceCulture);
            }
        }

        public static string WizardDialog_SDCard {
            get {
                return ResourceManager.GetString("WizardDialog_SDCard", resourceCulture);
            }
        }

        public static string WizardDialog_StorageRequired {
            get {
                return ResourceManager.GetString("WizardDialog_StorageRequired", resourceCulture);
            }
        }
        
        public static string WizardDialog_SupportedStorage {
            get {
                return ResourceManager.GetString("WizardDialog_SupportedStorage", resourceCulture);
            }
        }

        public static string WizardPage_AddDevices_Title {
            get {
                return ResourceManager.GetString("WizardPage_AddDevices_Title", resourceCulture);
            }
        }

        public static string WizardPage_CreateSite_GuideText {
            get {
                return ResourceManager.GetString("WizardPage_CreateSite_GuideText", resourceCulture);
            }
        }
        
        public static string WizardPage_CreateSite_Title {
            get {
                return ResourceManager.GetString("WizardPage_CreateSite_Title", resourceCulture);
            }
        }

        public static string WizardPage_LicenseAgreement_Accept {
            get {
                return ResourceManager.GetString("WizardPage_LicenseAgreement_Accept", resourceCulture);
            }
        }
        
        public static string WizardPage_LicenseAgreement_AgreementUpdated {
            get {
                return ResourceManager.GetString("WizardPage_LicenseAgreement_AgreementUpdated", resourceCulture);
            }
        }

        public static string WizardPage_Passphrase_GuideText {
            get {
                return ResourceManager.GetString("WizardPage_Passphrase_GuideText", resourceCulture);
            }
        }
        
        public static string WizardPage_Passphrase_Title {
            get {
                return ResourceManager.GetString("WizardPage_Passphrase_Title", resourceCulture);
            }
        }

        public static string WizardPage_ReadyToInstall_Title {
            get {
                return ResourceManager.GetString("WizardPage_ReadyToInstall_Title", resourceCulture);
            }
        }

        public static string WizardPage_SecureDevices_GuideText {
            get {
                return ResourceManager.GetString("WizardPage_SecureDevices_GuideText", resourceCulture);
            }
        }
        
        public static string WizardPage_SecureDevices_Title {
            get {
                return ResourceManager.GetString("WizardPage_SecureDevices_Title", resourceCulture);
            }
        }

        public static string WizardPage_Storage_Title {
            get {
                return ResourceManager.GetString("WizardPage_Storage_Title", resourceCulture);
            }
        }

        public static string WizardPage_Telemetry_Notification {
            get {
                return ResourceManager.GetString("WizardPage_Telemetry_Notification", resourceCulture);
            }
        }
        
        public static string WizardPage_Telemetry_TurnOffApplication {
            get {
                return ResourceManager.GetString("WizardPage_Telemetry_TurnOffApplication", resourceCulture);
            }
        }
        
        public static string WizardPage_Telemetry_TurnOffDevice {
            get {
                return ResourceManager.GetString("WizardPage_Telemetry_TurnOffDevice", resourceCulture);
            }
        }

        public static string WizardPage_TiltOrientation_GuideText {
            get {
                return ResourceManager.GetString("WizardPage_TiltOrientation_GuideText", resourceCulture);
            }
        }
        
        public static string WizardPage_TiltOrientation_Title {
            get {
                return ResourceManager.GetString("WizardPage_TiltOrientation_Title", resourceCulture);
            }
        }

        public static string WizardPage_Title_Finish {
            get {
                return ResourceManager.GetString("WizardPage_Title_Finish", resourceCulture);
            }
        }

        public static string WizardPage_WebRtcInstall_GuideText {
            get {
                return ResourceManager.GetString("WizardPage_WebRtcInstall_GuideText", resourceCulture);
            }
        }
        
        public static string WizardPage_WebRtcInstall_Title {
            get {
                return ResourceManager.GetString("WizardPage_WebRtcInstall_Title", resourceCulture);
            }
        }

        public static string WizardType_AddDevices {
            get {
                return ResourceManager.GetString("WizardType_AddDevices", resourceCulture);
            }
        }

        public static string WizardType_CreateSite {
            get {
                return ResourceManager.GetString("WizardType_CreateSite", resourceCulture);
            }
        }

        public static string WizardType_InitialStartup {
            get {
                return ResourceManager.GetString("WizardType_InitialStartup", resourceCulture);
            }
        }
        
        public static string WizardType_InstallWebRtc {
            get {
                return ResourceManager.GetString("WizardType_InstallWebRtc", resourceCulture);
            }
        }

        public static string WorkspaceNavigatorService_NavigateToRecordingWorkspaceAsync_No_access {
            get {
                return ResourceManager.GetString("WorkspaceNavigatorService_NavigateToRecordingWorkspaceAsync_No_access", resourceCulture);
            }
        }
        
        public static string WorkspaceNavigatorService_NavigateToRecordingWorkspaceAsync_No_access_Text {
            get {
                return ResourceManager.GetString("WorkspaceNavigatorService_NavigateToRecordingWorkspaceAsync_No_access_Text", resourceCulture);
            }
        }

        public static string WorkspaceToolbar_InvestigationMode {
            get {
                return ResourceManager.GetString("WorkspaceToolbar_InvestigationMode", resourceCulture);
            }
        }

        public static string SettingCameraToDiskLocation {
            get {
                return ResourceManager.GetString("SettingCameraToDiskLocation", resourceCulture);
            }
        }

        public static string StorageDialogViewModel_SwitchingStorage {
            get {
                return ResourceManager.GetString("StorageDialogViewModel_SwitchingStorage", resourceCulture);
            }
        }
    }
}
