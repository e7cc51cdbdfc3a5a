namespace CameraCompanion.Properties {
    public partial class Resources {
        
        public static string ImportSiteViewModel_Import {
            get {
                return ResourceManager.GetString("ImportSiteViewModel_Import", resourceCulture);
            }
        }
        
        public static string InitializeContol_Initializing {
            get {
                return ResourceManager.GetString("InitializeContol_Initializing", resourceCulture);
            }
        }
        
        public static string InitialSetupWizard_FirewallConfiguration_AdminInfoMessage {
            get {
                return ResourceManager.GetString("InitialSetupWizard_FirewallConfiguration_AdminInfoMessage", resourceCulture);
            }
        }
        
        public static string InitialSetupWizard_FirewallConfiguration_Text {
            get {
                return ResourceManager.GetString("InitialSetupWizard_FirewallConfiguration_Text", resourceCulture);
            }
        }
        
        public static string InitialSetupWizard_FirewallConfiguration_Title {
            get {
                return ResourceManager.GetString("InitialSetupWizard_FirewallConfiguration_Title", resourceCulture);
            }
        }
        
        public static string InitSetupWiz_Admin {
            get {
                return ResourceManager.GetString("InitSetupWiz_Admin", resourceCulture);
            }
        }
        
        public static string InitSetupWiz_Improve {
            get {
                return ResourceManager.GetString("InitSetupWiz_Improve", resourceCulture);
            }
        }
        
        public static string InitSetupWiz_Setup {
            get {
                return ResourceManager.GetString("InitSetupWiz_Setup", resourceCulture);
            }
        }
        
        public static string InputGesture_CtrlG {
            get {
                return ResourceManager.GetString("InputGesture_CtrlG", resourceCulture);
            }
        }
        
        public static string InputGesture_Del {
            get {
                return ResourceManager.GetString("InputGesture_Del", resourceCulture);
            }
        }
        
        public static string InputGesture_Esc {
            get {
                return ResourceManager.GetString("InputGesture_Esc", resourceCulture);
            }
        }
        
        public static string InputGesture_F1 {
            get {
                return ResourceManager.GetString("InputGesture_F1", resourceCulture);
            }
        }
        
        public static string InputGesture_F11 {
            get {
                return ResourceManager.GetString("InputGesture_F11", resourceCulture);
            }
        }
        
        public static string InputGesture_F5 {
            get {
                return ResourceManager.GetString("InputGesture_F5", resourceCulture);
            }
        }
        
        public static string InputGesture_MouseWheelBackward {
            get {
                return ResourceManager.GetString("InputGesture_MouseWheelBackward", resourceCulture);
            }
        }
        
        public static string InputGesture_MouseWheelForward {
            get {
                return ResourceManager.GetString("InputGesture_MouseWheelForward", resourceCulture);
            }
        }
        
        public static string InstallationStatusView_Name {
            get {
                return ResourceManager.GetString("InstallationStatusView_Name", resourceCulture);
            }
        }
        
        public static string InstallationStatusView_Status {
            get {
                return ResourceManager.GetString("InstallationStatusView_Status", resourceCulture);
            }
        }
        
        public static string InstallStepViewModel_Configure_devices {
            get {
                return ResourceManager.GetString("InstallStepViewModel_Configure_devices", resourceCulture);
            }
        }
        
        public static string InstallStepViewModel_Install_firmware {
            get {
                return ResourceManager.GetString("InstallStepViewModel_Install_firmware", resourceCulture);
            }
        }
        
        public static string InstallStepViewModel_Set_up_remote_communication {
            get {
                return ResourceManager.GetString("InstallStepViewModel_Set_up_remote_communication", resourceCulture);
            }
        }
        
        public static string InvalidFirmwareFileTitle {
            get {
                return ResourceManager.GetString("InvalidFirmwareFileTitle", resourceCulture);
            }
        }
        
        public static string InvalidItem_UnsupportedToolTip {
            get {
                return ResourceManager.GetString("InvalidItem_UnsupportedToolTip", resourceCulture);
            }
        }
        
        public static string IOEvent_Abbreviation {
            get {
                return ResourceManager.GetString("IOEvent_Abbreviation", resourceCulture);
            }
        }
        
        public static string IOEvent_NiceName {
            get {
                return ResourceManager.GetString("IOEvent_NiceName", resourceCulture);
            }
        }
        
        public static string JumpToTimeValidationError {
            get {
                return ResourceManager.GetString("JumpToTimeValidationError", resourceCulture);
            }
        }
        
        public static string KnownFlickerControlValues_Automatic {
            get {
                return ResourceManager.GetString("KnownFlickerControlValues_Automatic", resourceCulture);
            }
        }
        
        public static string KnownFlickerControlValues_FlickerFree50Hz {
            get {
                return ResourceManager.GetString("KnownFlickerControlValues_FlickerFree50Hz", resourceCulture);
            }
        }
        
        public static string KnownFlickerControlValues_FlickerFree60Hz {
            get {
                return ResourceManager.GetString("KnownFlickerControlValues_FlickerFree60Hz", resourceCulture);
            }
        }
        
        public static string KnownFlickerControlValues_FlickerReduced50Hz {
            get {
                return ResourceManager.GetString("KnownFlickerControlValues_FlickerReduced50Hz", resourceCulture);
            }
        }
        
        public static string KnownFlickerControlValues_FlickerReduced60Hz {
            get {
                return ResourceManager.GetString("KnownFlickerControlValues_FlickerReduced60Hz", resourceCulture);
            }
        }
        
        public static string KnownFlickerControlValues_HoldCurrent {
            get {
                return ResourceManager.GetString("KnownFlickerControlValues_HoldCurrent", resourceCulture);
            }
        }
        
        public static string KnownFlickerControlValues_Manual {
            get {
                return ResourceManager.GetString("KnownFlickerControlValues_Manual", resourceCulture);
            }
        }
        
        public static string KnownIrCutFilterValues_Auto {
            get {
                return ResourceManager.GetString("KnownIrCutFilterValues_Auto", resourceCulture);
            }
        }
        
        public static string KnownIrCutFilterValues_Off {
            get {
                return ResourceManager.GetString("KnownIrCutFilterValues_Off", resourceCulture);
            }
        }
        
        public static string KnownIrCutFilterValues_On {
            get {
                return ResourceManager.GetString("KnownIrCutFilterValues_On", resourceCulture);
            }
        }
        
        public static string KnownPrivacyMaskColors_Black {
            get {
                return ResourceManager.GetString("KnownPrivacyMaskColors_Black", resourceCulture);
            }
        }
        
        public static string KnownPrivacyMaskColors_Blurred {
            get {
                return ResourceManager.GetString("KnownPrivacyMaskColors_Blurred", resourceCulture);
            }
        }
        
        public static string KnownPrivacyMaskColors_Gray {
            get {
                return ResourceManager.GetString("KnownPrivacyMaskColors_Gray", resourceCulture);
            }
        }
        
        public static string KnownPrivacyMaskColors_Red {
            get {
                return ResourceManager.GetString("KnownPrivacyMaskColors_Red", resourceCulture);
            }
        }
        
        public static string KnownPrivacyMaskColors_White {
            get {
                return ResourceManager.GetString("KnownPrivacyMaskColors_White", resourceCulture);
            }
        }
        
        public static string KnownWhiteBalanceValues_Automatic {
            get {
                return ResourceManager.GetString("KnownWhiteBalanceValues_Automatic", resourceCulture);
            }
        }
        
        public static string KnownWhiteBalanceValues_AutomaticOutdoor {
            get {
                return ResourceManager.GetString("KnownWhiteBalanceValues_AutomaticOutdoor", resourceCulture);
            }
        }
        
        public static string KnownWhiteBalanceValues_AutomaticWide {
            get {
                return ResourceManager.GetString("KnownWhiteBalanceValues_AutomaticWide", resourceCulture);
            }
        }
        
        public static string KnownWhiteBalanceValues_FixedFluorescent1 {
            get {
                return ResourceManager.GetString("KnownWhiteBalanceValues_FixedFluorescent1", resourceCulture);
            }
        }
        
        public static string KnownWhiteBalanceValues_FixedFluorescent2 {
            get {
                return ResourceManager.GetString("KnownWhiteBalanceValues_FixedFluorescent2", resourceCulture);
            }
        }
        
        public static string KnownWhiteBalanceValues_FixedIndoor {
            get {
                return ResourceManager.GetString("KnownWhiteBalanceValues_FixedIndoor", resourceCulture);
            }
        }
        
        public static string KnownWhiteBalanceValues_FixedOutdoor1 {
            get {
                return ResourceManager.GetString("KnownWhiteBalanceValues_FixedOutdoor1", resourceCulture);
            }
        }
        
        public static string KnownWhiteBalanceValues_FixedOutdoor2 {
            get {
                return ResourceManager.GetString("KnownWhiteBalanceValues_FixedOutdoor2", resourceCulture);
            }
        }
        
        public static string KnownWhiteBalanceValues_HoldCurrent {
            get {
                return ResourceManager.GetString("KnownWhiteBalanceValues_HoldCurrent", resourceCulture);
            }
        }
        
        public static string KnownWhiteBalanceValues_Manual {
            get {
                return ResourceManager.GetString("KnownWhiteBalanceValues_Manual", resourceCulture);
            }
        }
        
        public static string LangaugeChangeTitle {
            get {
                return ResourceManager.GetString("LangaugeChangeTitle", resourceCulture);
            }
        }
        
        public static string LanguageChangeMessage {
            get {
                return ResourceManager.GetString("LanguageChangeMessage", resourceCulture);
            }
        }
        
        public static string LicenseAgreement_Title {
            get {
                return ResourceManager.GetString("LicenseAgreement_Title", resourceCulture);
            }
        }
        
        public static string LicenseAgreementWizardPage_CannotRead {
            get {
                return ResourceManager.GetString("LicenseAgreementWizardPage_CannotRead", resourceCulture);
            }
        }
        
        public static string LiveViewContextMenu_LightOn {
            get {
                return ResourceManager.GetString("LiveViewContextMenu_LightOn", resourceCulture);
            }
        }
        
        public static string LiveViewContextMenu_PTZ {
            get {
                return ResourceManager.GetString("LiveViewContextMenu_PTZ", resourceCulture);
            }
        }
        
        public static string LiveViewContextMenu_SplitView {
            get {
                return ResourceManager.GetString("LiveViewContextMenu_SplitView", resourceCulture);
            }
        }
        
        public static string LiveViewContextMenu_TakeSnapshot {
            get {
                return ResourceManager.GetString("LiveViewContextMenu_TakeSnapshot", resourceCulture);
            }
        }
        
        public static string LiveViewToolbar_ShowSplitTooltip {
            get {
                return ResourceManager.GetString("LiveViewToolbar_ShowSplitTooltip", resourceCulture);
            }
        }
        
        public static string LiveViewToolbar_TakeSnapshotTooltip {
            get {
                return ResourceManager.GetString("LiveViewToolbar_TakeSnapshotTooltip", resourceCulture);
            }
        }
        
        public static string LiveViewToolbar_UnlockDoorToolTip {
            get {
                return ResourceManager.GetString("LiveViewToolbar_UnlockDoorToolTip", resourceCulture);
            }
        }
        
        public static string LogIn_ConnectionCanceled {
            get {
                return ResourceManager.GetString("LogIn_ConnectionCanceled", resourceCulture);
            }
        }
        
        public static string LoiteringGuard_Abbreviation {
            get {
                return ResourceManager.GetString("LoiteringGuard_Abbreviation", resourceCulture);
            }
        }
        
        public static string LoiteringGuard_NiceName {
            get {
                return ResourceManager.GetString("LoiteringGuard_NiceName", resourceCulture);
            }
        }
        
        public static string MaintenanceControlViewModel_Success {
            get {
                return ResourceManager.GetString("MaintenanceControlViewModel_Success", resourceCulture);
            }
        }
        
        public static string MaintenanceDialogViewModel_CloseDescription {
            get {
                return ResourceManager.GetString("MaintenanceDialogViewModel_CloseDescription", resourceCulture);
            }
        }
        
        public static string MaxFrameRate {
            get {
                return ResourceManager.GetString("MaxFrameRate", resourceCulture);
            }
        }
        
        public static string MenuButtonControl_About {
            get {
                return ResourceManager.GetString("MenuButtonControl_About", resourceCulture);
            }
        }
        
        public static string MenuButtonControl_Diagnostics {
            get {
                return ResourceManager.GetString("MenuButtonControl_Diagnostics", resourceCulture);
            }
        }
        
        public static string MenuButtonControl_Feedback {
            get {
                return ResourceManager.GetString("MenuButtonControl_Feedback", resourceCulture);
            }
        }
        
        public static string MenuButtonControl_Help {
            get {
                return ResourceManager.GetString("MenuButtonControl_Help", resourceCulture);
            }
        }
        
        public static string MenuButtonControl_Language {
            get {
                return ResourceManager.GetString("MenuButtonControl_Language", resourceCulture);
            }
        }
        
        public static string MenuButtonControl_SaveSystemReport {
            get {
                return ResourceManager.GetString("MenuButtonControl_SaveSystemReport", resourceCulture);
            }
        }
        
        public static string MenuButtonControl_SaveSystemReportGesture {
            get {
                return ResourceManager.GetString("MenuButtonControl_SaveSystemReportGesture", resourceCulture);
            }
        }
        
        public static string MenuButtonControl_ShowMenu {
            get {
                return ResourceManager.GetString("MenuButtonControl_ShowMenu", resourceCulture);
            }
        }
        
        public static string MenuButtonControl_SignOut {
            get {
                return ResourceManager.GetString("MenuButtonControl_SignOut", resourceCulture);
            }
        }
        
        public static string MenuButtonControl_SwitchSite {
            get {
                return ResourceManager.GetString("MenuButtonControl_SwitchSite", resourceCulture);
            }
        }
        
        public static string MenuButtonControl_Themes {
            get {
                return ResourceManager.GetString("MenuButtonControl_Themes", resourceCulture);
            }
        }
        
        public static string MenuButtonControl_WhatsNew {
            get {
                return ResourceManager.GetString("MenuButtonControl_WhatsNew", resourceCulture);
            }
        }
        
        public static string MicrophoneNotDetected {
            get {
                return ResourceManager.GetString("MicrophoneNotDetected", resourceCulture);
            }
        }
        
        public static string MicrophonePushToTalk {
            get {
                return ResourceManager.GetString("MicrophonePushToTalk", resourceCulture);
            }
        }
        
        public static string MotionDetection_MotDecSettingsTitle {
            get {
                return ResourceManager.GetString("MotionDetection_MotDecSettingsTitle", resourceCulture);
            }
        }
        
        public static string MotionGuard_Abbreviation {
            get {
                return ResourceManager.GetString("MotionGuard_Abbreviation", resourceCulture);
            }
        }
        
        public static string MotionGuard_NiceName {
            get {
                return ResourceManager.GetString("MotionGuard_NiceName", resourceCulture);
            }
        }
        
        public static string MotionProfileDialog_CheckBoxMessage {
            get {
                return ResourceManager.GetString("MotionProfileDialog_CheckBoxMessage", resourceCulture);
            }
        }
        
        public static string MotionProfileDialog_Title {
            get {
                return ResourceManager.GetString("MotionProfileDialog_Title", resourceCulture);
            }
        }
        
        public static string MotionSelectionControl_CustomTrigger {
            get {
                return ResourceManager.GetString("MotionSelectionControl_CustomTrigger", resourceCulture);
            }
        }
        
        public static string MotionSelectionControl_PIR_Sensor {
            get {
                return ResourceManager.GetString("MotionSelectionControl_PIR_Sensor", resourceCulture);
            }
        }
        
        public static string MotionSelectionControl_Settings {
            get {
                return ResourceManager.GetString("MotionSelectionControl_Settings", resourceCulture);
            }
        }
        
        public static string MotionSelectionControl_VideoMotionDetection {
            get {
                return ResourceManager.GetString("MotionSelectionControl_VideoMotionDetection", resourceCulture);
            }
        }
        
        public static string MotionSelectionControl_VideoMotionDetection_Content {
            get {
                return ResourceManager.GetString("MotionSelectionControl_VideoMotionDetection_Content", resourceCulture);
            }
        }
        
        public static string MotionSensitivity_Custom {
            get {
                return ResourceManager.GetString("MotionSensitivity_Custom", resourceCulture);
            }
        }
        
        public static string MotionSensitivity_High {
            get {
                return ResourceManager.GetString("MotionSensitivity_High", resourceCulture);
            }
        }
        
        public static string MotionSensitivity_Low {
            get {
                return ResourceManager.GetString("MotionSensitivity_Low", resourceCulture);
            }
        }
        
        public static string MotionSensitivity_Medium {
            get {
                return ResourceManager.GetString("MotionSensitivity_Medium", resourceCulture);
            }
        }
        
        public static string MotionSensitivity_VeryHigh {
            get {
                return ResourceManager.GetString("MotionSensitivity_VeryHigh", resourceCulture);
            }
        }
        
        public static string MotionSettingsControlViewModel_Title {
            get {
                return ResourceManager.GetString("MotionSettingsControlViewModel_Title", resourceCulture);
            }
        }
        
        public static string NameControl_SiteName {
            get {
                return ResourceManager.GetString("NameControl_SiteName", resourceCulture);
            }
        }
        
        public static string NavigationControlResources_Configuration {
            get {
                return ResourceManager.GetString("NavigationControlResources_Configuration", resourceCulture);
            }
        }
        
        public static string NavigationControlResources_LiveView {
            get {
                return ResourceManager.GetString("NavigationControlResources_LiveView", resourceCulture);
            }
        }
        
        public static string NavigationControlResources_Recordings {
            get {
                return ResourceManager.GetString("NavigationControlResources_Recordings", resourceCulture);
            }
        }
        
        public static string NetworkSettings_IpAddressInUse {
            get {
                return ResourceManager.GetString("NetworkSettings_IpAddressInUse", resourceCulture);
            }
        }
        
        public static string NetworkSettings_Title {
            get {
                return ResourceManager.GetString("NetworkSettings_Title", resourceCulture);
            }
        }
        
        public static string NetworkSettingsDialog_AssignIP {
            get {
                return ResourceManager.GetString("NetworkSettingsDialog_AssignIP", resourceCulture);
            }
        }
        
        public static string NetworkSettingsDialog_DefaultRouter {
            get {
                return ResourceManager.GetString("NetworkSettingsDialog_DefaultRouter", resourceCulture);
            }
        }
        
        public static string NetworkSettingsDialog_DHCP {
            get {
                return ResourceManager.GetString("NetworkSettingsDialog_DHCP", resourceCulture);
            }
        }
        
        public static string NetworkSettingsDialog_IPAddress {
            get {
                return ResourceManager.GetString("NetworkSettingsDialog_IPAddress", resourceCulture);
            }
        }
        
        public static string NetworkSettingsDialog_IPSettings {
            get {
                return ResourceManager.GetString("NetworkSettingsDialog_IPSettings", resourceCulture);
            }
        }
        
        public static string NetworkSettingsDialog_Subnet {
            get {
                return ResourceManager.GetString("NetworkSettingsDialog_Subnet", resourceCulture);
            }
        }
        
        public static string NetworkShareAutoConfig_Configuring {
            get {
                return ResourceManager.GetString("NetworkShareAutoConfig_Configuring", resourceCulture);
            }
        }
        
        public static string NightThreshold_Bright {
            get {
                return ResourceManager.GetString("NightThreshold_Bright", resourceCulture);
            }
        }
        
        public static string NightThreshold_Dark {
            get {
                return ResourceManager.GetString("NightThreshold_Dark", resourceCulture);
            }
        }
        
        public static string NightThreshold_ToolTipFormat {
            get {
                return ResourceManager.GetString("NightThreshold_ToolTipFormat", resourceCulture);
            }
        }
        
        public static string NoContact_CheckConnection {
            get {
                return ResourceManager.GetString("NoContact_CheckConnection", resourceCulture);
            }
        }
        
        public static string NoContact_NoInternetConnection {
            get {
                return ResourceManager.GetString("NoContact_NoInternetConnection", resourceCulture);
            }
        }
        
        public static string NoContact_Retry {
            get {
                return ResourceManager.GetString("NoContact_Retry", resourceCulture);
            }
        }
        
        public static string NoContactView_AutoUpgradeCheck {
            get {
                return ResourceManager.GetString("NoContactView_AutoUpgradeCheck", resourceCulture);
            }
        }
        
        public static string NoContactView_WelcomeTo {
            get {
                return ResourceManager.GetString("NoContactView_WelcomeTo", resourceCulture);
            }
        }
        
        public static string Notice {
            get {
                return ResourceManager.GetString("Notice", resourceCulture);
            }
        }
        
        public static string Notification_Schedule_ExistingScheduleDescription {
            get {
                return ResourceManager.GetString("Notification_Schedule_ExistingScheduleDescription", resourceCulture);
            }
        }
        
        public static string Notification_Schedule_ExistingScheduleTitle {
            get {
                return ResourceManager.GetString("Notification_Schedule_ExistingScheduleTitle", resourceCulture);
            }
        }
        
        public static string NotificationDialog_ErrorDialog_Message {
            get {
                return ResourceManager.GetString("NotificationDialog_ErrorDialog_Message", resourceCulture);
            }
        }
        
        public static string NotificationDialog_ErrorDialog_Title {
            get {
                return ResourceManager.GetString("NotificationDialog_ErrorDialog_Title", resourceCulture);
            }
        }
        
        public static string NotificationDialogProgress_ErrorMessage {
            get {
                return ResourceManager.GetString("NotificationDialogProgress_ErrorMessage", resourceCulture);
            }
        }
        
        public static string NotificationDialogProgress_Loading_Text {
            get {
                return ResourceManager.GetString("NotificationDialogProgress_Loading_Text", resourceCulture);
            }
        }
        
        public static string NotificationDialogProgress_Title {
            get {
                return ResourceManager.GetString("NotificationDialogProgress_Title", resourceCulture);
            }
        }
        
        public static string Notifications_Activation_Text {
            get {
                return ResourceManager.GetString("Notifications_Activation_Text", resourceCulture);
            }
        }
        
        public static string Notifications_Activation_Title {
            get {
                return ResourceManager.GetString("Notifications_Activation_Title", resourceCulture);
            }
        }
        
        public static string Notifications_Schedule_Text {
            get {
                return ResourceManager.GetString("Notifications_Schedule_Text", resourceCulture);
            }
        }
        
        public static string Notifications_Schedule_TimeZone_Unknown {
            get {
                return ResourceManager.GetString("Notifications_Schedule_TimeZone_Unknown", resourceCulture);
            }
        }
        
        public static string Notifications_Schedule_Title {
            get {
                return ResourceManager.GetString("Notifications_Schedule_Title", resourceCulture);
            }
        }
        
        public static string NotificationScheduleView_Add_New_Period {
            get {
                return ResourceManager.GetString("NotificationScheduleView_Add_New_Period", resourceCulture);
            }
        }
        
        public static string NotificationScheduleView_Add_New_Schedule {
            get {
                return ResourceManager.GetString("NotificationScheduleView_Add_New_Schedule", resourceCulture);
            }
        }
        
        public static string NotificationsConfigurationView_NoCompatible {
            get {
                return ResourceManager.GetString("NotificationsConfigurationView_NoCompatible", resourceCulture);
            }
        }
        
        public static string NotificationsConfigurationViewModel_Title {
            get {
                return ResourceManager.GetString("NotificationsConfigurationViewModel_Title", resourceCulture);
            }
        }
        
        public static string NotificationsEvents_EnableAll {
            get {
                return ResourceManager.GetString("NotificationsEvents_EnableAll", resourceCulture);
            }
        }
        
        public static string NotificationsEventsViewModel_something_went_wrong_try_again {
            get {
                return ResourceManager.GetString("NotificationsEventsViewModel_something_went_wrong_try_again", resourceCulture);
            }
        }
        
        public static string NotificationsEventsViewModel_The_notification_settings_could_not_be_retrieved {
            get {
                return ResourceManager.GetString("NotificationsEventsViewModel_The_notification_settings_could_not_be_retrieved", resourceCulture);
            }
        }
        
        public static string NotificationsEventsViewModel_The_notification_settings_could_not_be_saved {
            get {
                return ResourceManager.GetString("NotificationsEventsViewModel_The_notification_settings_could_not_be_saved", resourceCulture);
            }
        }
        
        public static string NotificationsScheduleView_AllTimesIn {
            get {
                return ResourceManager.GetString("NotificationsScheduleView_AllTimesIn", resourceCulture);
            }
        }
        
        public static string NotificationsScheduleView_Cancel {
            get {
                return ResourceManager.GetString("NotificationsScheduleView_Cancel", resourceCulture);
            }
        }
        
        public static string NotificationsScheduleView_Clear_Schedule {
            get {
                return ResourceManager.GetString("NotificationsScheduleView_Clear_Schedule", resourceCulture);
            }
        }
        
        public static string NotificationsScheduleView_Could_Not_Retrieve_Schedule {
            get {
                return ResourceManager.GetString("NotificationsScheduleView_Could_Not_Retrieve_Schedule", resourceCulture);
            }
        }
        
        public static string NotificationsScheduleView_MaxTimeSlotsError {
            get {
                return ResourceManager.GetString("NotificationsScheduleView_MaxTimeSlotsError", resourceCulture);
            }
        }
        
        public static string NotificationsScheduleView_NetworkError {
            get {
                return ResourceManager.GetString("NotificationsScheduleView_NetworkError", resourceCulture);
            }
        }
        
        public static string NotificationsScheduleView_NoDaysSelectedError {
            get {
                return ResourceManager.GetString("NotificationsScheduleView_NoDaysSelectedError", resourceCulture);
            }
        }
        
        public static string NotificationsScheduleView_Retrieving_Schedule {
            get {
                return ResourceManager.GetString("NotificationsScheduleView_Retrieving_Schedule", resourceCulture);
            }
        }
        
        public static string NotificationsScheduleView_Saving {
            get {
                return ResourceManager.GetString("NotificationsScheduleView_Saving", resourceCulture);
            }
        }
        
        public static string NotificationsScheduleViewModel__Clear_current_schedule {
            get {
                return ResourceManager.GetString("NotificationsScheduleViewModel__Clear_current_schedule", resourceCulture);
            }
        }
        
        public static string NotificationView_SoftwareIsUpdated {
            get {
                return ResourceManager.GetString("NotificationView_SoftwareIsUpdated", resourceCulture);
            }
        }
        
        public static string NoUpgradesView_Info {
            get {
                return ResourceManager.GetString("NoUpgradesView_Info", resourceCulture);
            }
        }
        
        public static string NumberValidationRule_ErrorMessage {
            get {
                return ResourceManager.GetString("NumberValidationRule_ErrorMessage", resourceCulture);
            }
        }
        
        public static string ObjectAnalytics_Abbreviation {
            get {
                return ResourceManager.GetString("ObjectAnalytics_Abbreviation", resourceCulture);
            }
        }
        
        public static string ObjectAnalytics_NiceName {
            get {
                return ResourceManager.GetString("ObjectAnalytics_NiceName", resourceCulture);
            }
        }
        
        public static string OfflineLogin_InaccessibleSite {
            get {
                return ResourceManager.GetString("OfflineLogin_InaccessibleSite", resourceCulture);
            }
        }
        
        public static string OfflineLogin_InvalidPassword {
            get {
                return ResourceManager.GetString("OfflineLogin_InvalidPassword", resourceCulture);
            }
        }
        
        public static string OfflineMode_Indication {
            get {
                return ResourceManager.GetString("OfflineMode_Indication", resourceCulture);
            }
        }
        
        public static string OfflineModeIndicationView_Offline {
            get {
                return ResourceManager.GetString("OfflineModeIndicationView_Offline", resourceCulture);
            }
        }
        
        public static string OfflineModeSaveSiteWorkspaceViewModel_CaptionError {
            get {
                return ResourceManager.GetString("OfflineModeSaveSiteWorkspaceViewModel_CaptionError", resourceCulture);
            }
        }
        
        public static string OfflineModeSaveSiteWorkspaceViewModel_SynchronizationErrorMessage {
            get {
                return ResourceManager.GetString("OfflineModeSaveSiteWorkspaceViewModel_SynchronizationErrorMessage", resourceCulture);
            }
        }
        
        public static string OfflineModeSiteName {
            get {
                return ResourceManager.GetString("OfflineModeSiteName", resourceCulture);
            }
        }
        
        public static string OldestRecordingHelper_Days {
            get {
                return ResourceManager.GetString("OldestRecordingHelper_Days", resourceCulture);
            }
        }
        
        public static string OldestRecordingHelper_Hours {
            get {
                return ResourceManager.GetString("OldestRecordingHelper_Hours", resourceCulture);
            }
        }
        
        public static string OldestRecordingHelper_Minutes {
            get {
                return ResourceManager.GetString("OldestRecordingHelper_Minutes", resourceCulture);
            }
        }
        
        public static string OldestRecordingHelper_NotApplicable {
            get {
                return ResourceManager.GetString("OldestRecordingHelper_NotApplicable", resourceCulture);
            }
        }
        
        public static string OldestRecordingHelper_Seconds {
            get {
                return ResourceManager.GetString("OldestRecordingHelper_Seconds", resourceCulture);
            }
        }
        
        public static string OngoingApplicationUpdateDialogCaption {
            get {
                return ResourceManager.GetString("OngoingApplicationUpdateDialogCaption", resourceCulture);
            }
        }
        
        public static string OngoingApplicationUpdateDialogMessage {
            get {
                return ResourceManager.GetString("OngoingApplicationUpdateDialogMessage", resourceCulture);
            }
        }
        
        public static string OngoingMaintenanceOperationsDialogCaption {
            get {
                return ResourceManager.GetString("OngoingMaintenanceOperationsDialogCaption", resourceCulture);
            }
        }
        
        public static string OngoingMaintenanceOperationsDialogMessage {
            get {
                return ResourceManager.GetString("OngoingMaintenanceOperationsDialogMessage", resourceCulture);
            }
        }
        
        public static string OnlineNotificationView_GoOnline {
            get {
                return ResourceManager.GetString("OnlineNotificationView_GoOnline", resourceCulture);
            }
        }
        
        public static string OutdatedVersionDialog_Postpone {
            get {
                return ResourceManager.GetString("OutdatedVersionDialog_Postpone", resourceCulture);
            }
        }
        
        public static string OutdatedVersionDialog_RemainingPostpones {
            get {
                return ResourceManager.GetString("OutdatedVersionDialog_RemainingPostpones", resourceCulture);
            }
        }
        
        public static string OutdatedVersionDialog_RestartApplicationToApply {
            get {
                return ResourceManager.GetString("OutdatedVersionDialog_RestartApplicationToApply", resourceCulture);
            }
        }
        
        public static string OutdatedVersionDialog_RestartNow {
            get {
                return ResourceManager.GetString("OutdatedVersionDialog_RestartNow", resourceCulture);
            }
        }
        
        public static string OutdatedVersionDialog_Title {
            get {
                return ResourceManager.GetString("OutdatedVersionDialog_Title", resourceCulture);
            }
        }
        
        public static string OverlaySetting_DateFormat {
            get {
                return ResourceManager.GetString("OverlaySetting_DateFormat", resourceCulture);
            }
        }
        
        public static string OverlaySetting_OverlayText {
            get {
                return ResourceManager.GetString("OverlaySetting_OverlayText", resourceCulture);
            }
        }
        
        public static string OverlaySetting_ShowDateAndTime {
            get {
                return ResourceManager.GetString("OverlaySetting_ShowDateAndTime", resourceCulture);
            }
        }
        
        public static string OverlaySetting_ShowText {
            get {
                return ResourceManager.GetString("OverlaySetting_ShowText", resourceCulture);
            }
        }
        
        public static string OverlaySetting_TimeFormat {
            get {
                return ResourceManager.GetString("OverlaySetting_TimeFormat", resourceCulture);
            }
        }
        
        public static string OverlayTimeFormat {
            get {
                return ResourceManager.GetString("OverlayTimeFormat", resourceCulture);
            }
        }
        
        public static string OverlayValidationRule_ErrorMessage {
            get {
                return ResourceManager.GetString("OverlayValidationRule_ErrorMessage", resourceCulture);
            }
        }
        
        public static string OverlayValidationRule_ToLongTextErrorMessage {
            get {
                return ResourceManager.GetString("OverlayValidationRule_ToLongTextErrorMessage", resourceCulture);
            }
        }
        
        public static string OverlayValidationRule_UnsupportedCharacters {
            get {
                return ResourceManager.GetString("OverlayValidationRule_UnsupportedCharacters", resourceCulture);
            }
        }
        
        public static string PassphraseItemView_Format {
            get {
                return ResourceManager.GetString("PassphraseItemView_Format", resourceCulture);
            }
        }
        
        public static string PassphraseSelectionView_Desc1 {
            get {
                return ResourceManager.GetString("PassphraseSelectionView_Desc1", resourceCulture);
            }
        }
    }
}
