namespace CameraCompanion.Properties {
    using System;
    
    
    public partial class Resources {

        /// <summary>
        ///   Looks up a localized string similar to Configuring disk.
        /// </summary>
        public static string DeviceInstallationStatus_Configuring_Disk {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Configuring_Disk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuring motion detection.
        /// </summary>
        public static string DeviceInstallationStatus_Configuring_motion_detection {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Configuring_motion_detection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuring network settings.
        /// </summary>
        public static string DeviceInstallationStatus_Configuring_network_settings {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Configuring_network_settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuring recordings.
        /// </summary>
        public static string DeviceInstallationStatus_Configuring_recordings {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Configuring_recordings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuring remote communication agent.
        /// </summary>
        public static string DeviceInstallationStatus_Configuring_remote_communication_agent {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Configuring_remote_communication_agent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device is already up to date.
        /// </summary>
        public static string DeviceInstallationStatus_Device_is_already_up_to_date {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Device_is_already_up_to_date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Done installing.
        /// </summary>
        public static string DeviceInstallationStatus_Done_installing_firmware {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Done_installing_firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Downloading firmware.
        /// </summary>
        public static string DeviceInstallationStatus_Downloading_firmware {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Downloading_firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Downloading remote communication agent.
        /// </summary>
        public static string DeviceInstallationStatus_Downloading_remote_communication_agent {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Downloading_remote_communication_agent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Problem with upgrading a device. Contact technical support for assistance..
        /// </summary>
        public static string DeviceInstallationStatus_Gateway_timeout {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Gateway_timeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Host device unable to upgrade to a required firmware.
        /// </summary>
        public static string DeviceInstallationStatus_Host_device_unable_to_upgrade_to_a_required_firmware {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Host_device_unable_to_upgrade_to_a_required_firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installation completed.
        /// </summary>
        public static string DeviceInstallationStatus_Installation_completed {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Installation_completed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installing firmware.
        /// </summary>
        public static string DeviceInstallationStatus_Installing_firmware {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Installing_firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installing firmware (step {0} of {1}).
        /// </summary>
        public static string DeviceInstallationStatus_Installing_firmware_Step_X_of_Y {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Installing_firmware_Step_X_of_Y", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installing remote communication agent.
        /// </summary>
        public static string DeviceInstallationStatus_Installing_remote_communication_agent {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Installing_remote_communication_agent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preparing to install.
        /// </summary>
        public static string DeviceInstallationStatus_Preparing_to_install {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Preparing_to_install", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removing device due to errors setting up proxy.
        /// </summary>
        public static string DeviceInstallationStatus_Removing_device_due_to_errors_setting_up_proxy {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Removing_device_due_to_errors_setting_up_proxy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removing previous storage device configuration.
        /// </summary>
        public static string DeviceInstallationStatus_Removing_previous_storage_configuration {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Removing_previous_storage_configuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setting parameters.
        /// </summary>
        public static string DeviceInstallationStatus_Setting_parameters {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Setting_parameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setting up network share for device.
        /// </summary>
        public static string DeviceInstallationStatus_Setting_up_network_share_for_device {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Setting_up_network_share_for_device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setting up schedule for door station calls.
        /// </summary>
        public static string DeviceInstallationStatus_Setting_up_schedule_for_door_station_calls {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Setting_up_schedule_for_door_station_calls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setting up schedule for push notifications.
        /// </summary>
        public static string DeviceInstallationStatus_Setting_up_schedule_for_push_notifications {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Setting_up_schedule_for_push_notifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setting up SD card.
        /// </summary>
        public static string DeviceInstallationStatus_Setting_up_SD_card {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Setting_up_SD_card", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setting up storage.
        /// </summary>
        public static string DeviceInstallationStatus_Setting_up_storage {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Setting_up_storage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storing device information.
        /// </summary>
        public static string DeviceInstallationStatus_Storing_device_information {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Storing_device_information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device has been installed, but unable to configure audio settings. Try reconfiguring afterwards..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_audio {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_audio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device has been installed, but unable to configure device settings. Try reconfiguring afterwards..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_capture_frequency {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_capture_frequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to configure a device&apos;s proxy settings..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_device_proxy {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_device_proxy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to set up disk..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_disk {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_disk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device has been installed, but unable to configure video encryption. It must have six to 32 printable characters, not similar to the user name or device address..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_disk_encryption_Passphrase_Hint {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_disk_encryption_Passphrase_Hint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device has been installed, but unable to configure DNS settings. Try reconfiguring afterwards..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_DNS_settings {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_DNS_settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to set HDMI capture mode..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_HDMI_capture_mode {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_HDMI_capture_mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to set encrypted communication with network devices when resource availability is poor..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_HTTPS_for_offline_mode {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_HTTPS_for_offline_mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device has been installed, but unable to configure IPv6 settings. Try reconfiguring afterwards..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_IPv6 {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_IPv6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to configure motion detection..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_motion_detection {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_motion_detection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to set up recording rules..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_recording_rules {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_recording_rules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to configure remote communication agent..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_remote_communication_agent {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_remote_communication_agent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to configure storage..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_storage {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_storage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device has been installed, but unable to configure storage status indicator. Try reconfiguring afterwards..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_storage_status_indicator {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_storage_status_indicator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device has been installed, but unable to remove old stream profiles. Try reconfiguring afterwards..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_stream_profiles {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_stream_profiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to configure device time settings..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_configure_time_settings {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_configure_time_settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to download remote communication agent..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_download_remote_communication_agent {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_download_remote_communication_agent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to set up motion events and device tampering..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_enable_event_listening {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_enable_event_listening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot find installation instructions for a device. Please make sure that upgrade application has remote access.
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_find_firmware_information {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_find_firmware_information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device has been installed, but unable to install motion detection application..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_install_motion_detection_application {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_install_motion_detection_application", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to install remote communication agent..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_install_remote_communication_agent {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_install_remote_communication_agent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to purge previous firmware.
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_purge_previous_firmware {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_purge_previous_firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to remove old storage device configuration..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_remove_previous_storage_configuration {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_remove_previous_storage_configuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to set the parameter that skips the ACAP wizard..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_set_the_parameter_that_skips_the_ACA_wizard {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_set_the_parameter_that_skips_the_ACA_wizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to retrieve or set camera tilt orientation..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_set_tilt_orientation {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_set_tilt_orientation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable set up network share for device..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_set_up_network_share_for_device {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_set_up_network_share_for_device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to set up offline access..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_set_up_offline_access {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_set_up_offline_access", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device has been installed, but unable to set up schedule for door station calls. Try setting it up afterwards..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_set_up_schedule_for_door_station_calls {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_set_up_schedule_for_door_station_calls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to set up schedule for push notifications. Try setting it up afterwards..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_set_up_schedule_for_push_notifications {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_set_up_schedule_for_push_notifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device has been installed, but unable to configure SD card. Afterwards try re-configuring..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_set_up_SD_card {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_set_up_SD_card", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to set up storage quota..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_set_up_storage_quota {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_set_up_storage_quota", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to configure user accounts.
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_set_up_user_account {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_set_up_user_account", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save the number of cameras after successful installation..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_store_video_source_count {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_store_video_source_count", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encountered an issue with upgrading a device. Try setting the upgrade method to standard..
        /// </summary>
        public static string DeviceInstallationStatus_Unable_To_Upgrade_Firmware {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_To_Upgrade_Firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to upgrade to a required firmware.
        /// </summary>
        public static string DeviceInstallationStatus_Unable_to_upgrade_to_a_required_firmware {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Unable_to_upgrade_to_a_required_firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to configure video encoder..
        /// </summary>
        public static string DeviceInstallationStatus_UnableToConfigureVideoSourceInfo {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_UnableToConfigureVideoSourceInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verifying connection to device.
        /// </summary>
        public static string DeviceInstallationStatus_Verifying_connection_to_device {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Verifying_connection_to_device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for connected devices to start up.
        /// </summary>
        public static string DeviceInstallationStatus_Waiting_for_connected_devices_to_start_up {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Waiting_for_connected_devices_to_start_up", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for device to restart.
        /// </summary>
        public static string DeviceInstallationStatus_Waiting_for_device_to_restart {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Waiting_for_device_to_restart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for the host device.
        /// </summary>
        public static string DeviceInstallationStatus_Waiting_for_Host_Device {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Waiting_for_Host_Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for other devices.
        /// </summary>
        public static string DeviceInstallationStatus_Waiting_for_other_devices {
            get {
                return ResourceManager.GetString("DeviceInstallationStatus_Waiting_for_other_devices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Info.
        /// </summary>
        public static string DevicePropertiesTitle {
            get {
                return ResourceManager.GetString("DevicePropertiesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restart Camera.
        /// </summary>
        public static string DeviceRestart_Title {
            get {
                return ResourceManager.GetString("DeviceRestart_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add devices.
        /// </summary>
        public static string DevicesConfigurationToolbar_AddDevices {
            get {
                return ResourceManager.GetString("DevicesConfigurationToolbar_AddDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upgrade firmware.
        /// </summary>
        public static string DevicesConfigurationToolbar_UpgradeFirmware {
            get {
                return ResourceManager.GetString("DevicesConfigurationToolbar_UpgradeFirmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show advanced settings.
        /// </summary>
        public static string DevicesConfigurationView_AdvancedSettings {
            get {
                return ResourceManager.GetString("DevicesConfigurationView_AdvancedSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to More devices options.
        /// </summary>
        public static string DevicesConfigurationView_MoreOptions {
            get {
                return ResourceManager.GetString("DevicesConfigurationView_MoreOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string DevicesConfigurationView_Name {
            get {
                return ResourceManager.GetString("DevicesConfigurationView_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh all.
        /// </summary>
        public static string DevicesConfigurationView_RefreshAll {
            get {
                return ResourceManager.GetString("DevicesConfigurationView_RefreshAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        public static string DevicesConfigurationView_Remove {
            get {
                return ResourceManager.GetString("DevicesConfigurationView_Remove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restart.
        /// </summary>
        public static string DevicesConfigurationView_Restart {
            get {
                return ResourceManager.GetString("DevicesConfigurationView_Restart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restart PoE.
        /// </summary>
        public static string DevicesConfigurationView_RestartPoE {
            get {
                return ResourceManager.GetString("DevicesConfigurationView_RestartPoE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string DevicesConfigurationView_Status {
            get {
                return ResourceManager.GetString("DevicesConfigurationView_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add one or more devices using the Add devices button above, or by dragging devices here..
        /// </summary>
        public static string DevicesConfigurationViewModel_ToolTip {
            get {
                return ResourceManager.GetString("DevicesConfigurationViewModel_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add more devices to a server.
        /// </summary>
        public static string DeviceSettings_AddMoreDevices {
            get {
                return ResourceManager.GetString("DeviceSettings_AddMoreDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The device list was updated.
        /// </summary>
        public static string DevicesFilter_Notification {
            get {
                return ResourceManager.GetString("DevicesFilter_Notification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A device list update is required..
        /// </summary>
        public static string DevicesInConfigurationService_Description {
            get {
                return ResourceManager.GetString("DevicesInConfigurationService_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New devices discovered.
        /// </summary>
        public static string DevicesInConfigurationService_Title {
            get {
                return ResourceManager.GetString("DevicesInConfigurationService_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to communicate with the device. Check that it is still connected and that you have sufficient access rights..
        /// </summary>
        public static string DeviceStatus_CommunicationError {
            get {
                return ResourceManager.GetString("DeviceStatus_CommunicationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Web Page.
        /// </summary>
        public static string DeviceWebPageBrowser_Title {
            get {
                return ResourceManager.GetString("DeviceWebPageBrowser_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigating to the device through its web interface can lead to unwanted settings changes, which are not synchronized with the software and can cause the software to stop working. Therefore is it recommended to only log in to management pages to upgrade the device. Open the management pages in &apos;Device Info&apos; window?.
        /// </summary>
        public static string DeviceWebPageBrowser_WaningDialogContent {
            get {
                return ResourceManager.GetString("DeviceWebPageBrowser_WaningDialogContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        public static string DeviceWebPageBrowser_WarningDialogTitle {
            get {
                return ResourceManager.GetString("DeviceWebPageBrowser_WarningDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Diagnostics.
        /// </summary>
        public static string Diagnostics_Title {
            get {
                return ResourceManager.GetString("Diagnostics_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage digital signature.
        /// </summary>
        public static string DigitalSignatureControl_ShowDigitalSignature {
            get {
                return ResourceManager.GetString("DigitalSignatureControl_ShowDigitalSignature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm Password.
        /// </summary>
        public static string DigitalSignatureDialog_ConfirmPassword {
            get {
                return ResourceManager.GetString("DigitalSignatureDialog_ConfirmPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        public static string DigitalSignatureDialog_Password {
            get {
                return ResourceManager.GetString("DigitalSignatureDialog_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign.
        /// </summary>
        public static string DigitalSignatureDialog_SignPassword {
            get {
                return ResourceManager.GetString("DigitalSignatureDialog_SignPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign without password.
        /// </summary>
        public static string DigitalSignatureDialog_SignWithoutPassword {
            get {
                return ResourceManager.GetString("DigitalSignatureDialog_SignWithoutPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Digital signature settings.
        /// </summary>
        public static string DigitalSignatureDialog_Title {
            get {
                return ResourceManager.GetString("DigitalSignatureDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsupported operation due to ongoing maintenance.
        /// </summary>
        public static string Disabled_Due_To_Maintenance_Tooltip {
            get {
                return ResourceManager.GetString("Disabled_Due_To_Maintenance_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will delete all encrypted recordings from your SD card. This cannot be undone..
        /// </summary>
        public static string DisableSDcardEncryptionWarning {
            get {
                return ResourceManager.GetString("DisableSDcardEncryptionWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will delete all encrypted recordings from your SD card. This cannot be undone..
        /// </summary>
        public static string DisableSDcardEncryptionWarningSingle {
            get {
                return ResourceManager.GetString("DisableSDcardEncryptionWarningSingle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display configuration.
        /// </summary>
        public static string DisplayConfiguration_ErrorCaption {
            get {
                return ResourceManager.GetString("DisplayConfiguration_ErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Answer.
        /// </summary>
        public static string DoorStation_Answer {
            get {
                return ResourceManager.GetString("DoorStation_Answer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decline.
        /// </summary>
        public static string DoorStation_Decline {
            get {
                return ResourceManager.GetString("DoorStation_Decline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End.
        /// </summary>
        public static string DoorStation_End {
            get {
                return ResourceManager.GetString("DoorStation_End", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pulse duration.
        /// </summary>
        public static string DoorStation_PulseDuration {
            get {
                return ResourceManager.GetString("DoorStation_PulseDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Too many clients are currently connected to this intercom.
        /// </summary>
        public static string DoorStation_TooManyClients {
            get {
                return ResourceManager.GetString("DoorStation_TooManyClients", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlock door.
        /// </summary>
        public static string DoorStationPanel_UnlockDoorToolTip {
            get {
                return ResourceManager.GetString("DoorStationPanel_UnlockDoorToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ms.
        /// </summary>
        public static string DoorStationSettingsDialog_PulseDurationUnit {
            get {
                return ResourceManager.GetString("DoorStationSettingsDialog_PulseDurationUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specifies how long a door lock will remain open after each unlock command..
        /// </summary>
        public static string DoorStationSettingsDialog_PulseExplanation {
            get {
                return ResourceManager.GetString("DoorStationSettingsDialog_PulseExplanation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Call Settings.
        /// </summary>
        public static string DoorStationSettingsDialog_Title {
            get {
                return ResourceManager.GetString("DoorStationSettingsDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Intercom Call.
        /// </summary>
        public static string DoorStationWindow_Title {
            get {
                return ResourceManager.GetString("DoorStationWindow_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Increases the local contrast (detail) in common areas.
        /// </summary>
        public static string DynamicContrastLevel_ToolTip {
            get {
                return ResourceManager.GetString("DynamicContrastLevel_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        public static string EditSchedule_Title {
            get {
                return ResourceManager.GetString("EditSchedule_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to send welcome email. Make sure email is correct..
        /// </summary>
        public static string EmailAddressValidationErrorMessage {
            get {
                return ResourceManager.GetString("EmailAddressValidationErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password or confirm password cannot be empty..
        /// </summary>
        public static string EmptyPasswordValidationRule_ErrorMessage {
            get {
                return ResourceManager.GetString("EmptyPasswordValidationRule_ErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add camera.
        /// </summary>
        public static string EmptySDCardsSlot_AddCamera {
            get {
                return ResourceManager.GetString("EmptySDCardsSlot_AddCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will enable SD card encryption, configuring all cameras on this recorder with this passphrase, and restart all cameras..
        /// </summary>
        public static string EnableSDcardEncryptionWarning {
            get {
                return ResourceManager.GetString("EnableSDcardEncryptionWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will enable SD card encryption, configuring this camera with this passphrase, and restart it..
        /// </summary>
        public static string EnableSDcardEncryptionWarningSingle {
            get {
                return ResourceManager.GetString("EnableSDcardEncryptionWarningSingle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Welcome to.
        /// </summary>
        public static string EnterOffilineSiteView_WelcomeTo {
            get {
                return ResourceManager.GetString("EnterOffilineSiteView_WelcomeTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter.
        /// </summary>
        public static string EnterOfflineSite_Enter {
            get {
                return ResourceManager.GetString("EnterOfflineSite_Enter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limited functionality.
        /// </summary>
        public static string EnterOfflineSite_LimitedFunctionality {
            get {
                return ResourceManager.GetString("EnterOfflineSite_LimitedFunctionality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter valid IP address..
        /// </summary>
        public static string EnterValidIPAddress {
            get {
                return ResourceManager.GetString("EnterValidIPAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter valid subnet mask..
        /// </summary>
        public static string EnterValidSubnetMask {
            get {
                return ResourceManager.GetString("EnterValidSubnetMask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cameras.
        /// </summary>
        public static string ErrorDialog_Cameras {
            get {
                return ResourceManager.GetString("ErrorDialog_Cameras", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recorders.
        /// </summary>
        public static string ErrorDialog_Recorders {
            get {
                return ResourceManager.GetString("ErrorDialog_Recorders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speakers.
        /// </summary>
        public static string ErrorDialog_Speakers {
            get {
                return ResourceManager.GetString("ErrorDialog_Speakers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video Error Details.
        /// </summary>
        public static string ErrorDialogExtended_Title {
            get {
                return ResourceManager.GetString("ErrorDialogExtended_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All devices failed.
        /// </summary>
        public static string ErrorDialogExViewModel_AllDevicesFailed {
            get {
                return ResourceManager.GetString("ErrorDialogExViewModel_AllDevicesFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} devices failed.
        /// </summary>
        public static string ErrorDialogExViewModel_SomeDevicesFailed {
            get {
                return ResourceManager.GetString("ErrorDialogExViewModel_SomeDevicesFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All cameras failed.
        /// </summary>
        public static string ErrorDialogViewModel_AllCamerasFailed {
            get {
                return ResourceManager.GetString("ErrorDialogViewModel_AllCamerasFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} cameras failed.
        /// </summary>
        public static string ErrorDialogViewModel_SomeCamerasFailed {
            get {
                return ResourceManager.GetString("ErrorDialogViewModel_SomeCamerasFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your access level to this site has been changed..
        /// </summary>
        public static string ErrorOverlay_AccessLevelChanged {
            get {
                return ResourceManager.GetString("ErrorOverlay_AccessLevelChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your access to this site has been revoked..
        /// </summary>
        public static string ErrorOverlay_AccessRevoked {
            get {
                return ResourceManager.GetString("ErrorOverlay_AccessRevoked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close Application.
        /// </summary>
        public static string ErrorOverlay_CloseApplication {
            get {
                return ResourceManager.GetString("ErrorOverlay_CloseApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection to site lost.
        /// </summary>
        public static string ErrorOverlay_ConnectionLost {
            get {
                return ResourceManager.GetString("ErrorOverlay_ConnectionLost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid refresh token..
        /// </summary>
        public static string ErrorOverlay_InvalidRefreshToken {
            get {
                return ResourceManager.GetString("ErrorOverlay_InvalidRefreshToken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leave Site.
        /// </summary>
        public static string ErrorOverlay_LeaveSite {
            get {
                return ResourceManager.GetString("ErrorOverlay_LeaveSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter offline mode.
        /// </summary>
        public static string ErrorOverlay_OfflineModeButton {
            get {
                return ResourceManager.GetString("ErrorOverlay_OfflineModeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reconnecting....
        /// </summary>
        public static string ErrorOverlay_Reconnecting {
            get {
                return ResourceManager.GetString("ErrorOverlay_Reconnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Session expired..
        /// </summary>
        public static string ErrorOverlay_SessionExpired {
            get {
                return ResourceManager.GetString("ErrorOverlay_SessionExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign in again.
        /// </summary>
        public static string ErrorOverlay_SessionExpiredSignInAgain {
            get {
                return ResourceManager.GetString("ErrorOverlay_SessionExpiredSignInAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign Out.
        /// </summary>
        public static string ErrorOverlay_SignOut {
            get {
                return ResourceManager.GetString("ErrorOverlay_SignOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This site has been removed..
        /// </summary>
        public static string ErrorOverlay_SiteRemoved {
            get {
                return ResourceManager.GetString("ErrorOverlay_SiteRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This site has been removed from another client..
        /// </summary>
        public static string ErrorOverlay_SiteRemovedByDifferentClient {
            get {
                return ResourceManager.GetString("ErrorOverlay_SiteRemovedByDifferentClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Someone revoked your access to this site.  You can now close this window..
        /// </summary>
        public static string ErrorOverlay_SomeoneRevokedAccess {
            get {
                return ResourceManager.GetString("ErrorOverlay_SomeoneRevokedAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Someone has changed your access to this site.  You can now close this window..
        /// </summary>
        public static string ErrorOverlay_YourAccessLevelWasChanged {
            get {
                return ResourceManager.GetString("ErrorOverlay_YourAccessLevelWasChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All.
        /// </summary>
        public static string EventList_All {
            get {
                return ResourceManager.GetString("EventList_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Call answered.
        /// </summary>
        public static string EventList_CallAnswered {
            get {
                return ResourceManager.GetString("EventList_CallAnswered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Call missed.
        /// </summary>
        public static string EventList_CallMissed {
            get {
                return ResourceManager.GetString("EventList_CallMissed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door unlocked.
        /// </summary>
        public static string EventList_DoorUnlocked {
            get {
                return ResourceManager.GetString("EventList_DoorUnlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Events.
        /// </summary>
        public static string EventList_Events {
            get {
                return ResourceManager.GetString("EventList_Events", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can view them in the &lt;a href=&apos;LiveView&apos;&gt;Live View&lt;/a&gt;..
        /// </summary>
        public static string EventList_GoToLiveView {
            get {
                return ResourceManager.GetString("EventList_GoToLiveView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input/Output trigger.
        /// </summary>
        public static string EventList_IODetected {
            get {
                return ResourceManager.GetString("EventList_IODetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading latest events.
        /// </summary>
        public static string EventList_LoadingLatestEvents {
            get {
                return ResourceManager.GetString("EventList_LoadingLatestEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loitering person detected.
        /// </summary>
        public static string EventList_LoiteringPersonDetected {
            get {
                return ResourceManager.GetString("EventList_LoiteringPersonDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark all as seen.
        /// </summary>
        public static string EventList_MarkAllAsSeen {
            get {
                return ResourceManager.GetString("EventList_MarkAllAsSeen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark as seen.
        /// </summary>
        public static string EventList_MarkAsSeen {
            get {
                return ResourceManager.GetString("EventList_MarkAsSeen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark as unseen.
        /// </summary>
        public static string EventList_MarkAsUnseen {
            get {
                return ResourceManager.GetString("EventList_MarkAsUnseen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motion detected.
        /// </summary>
        public static string EventList_MotionDetected {
            get {
                return ResourceManager.GetString("EventList_MotionDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Movement detected.
        /// </summary>
        public static string EventList_MovementDetected {
            get {
                return ResourceManager.GetString("EventList_MovementDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New events.
        /// </summary>
        public static string EventList_New {
            get {
                return ResourceManager.GetString("EventList_New", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No events available.
        /// </summary>
        public static string EventList_NoEventsAvailable {
            get {
                return ResourceManager.GetString("EventList_NoEventsAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object detected.
        /// </summary>
        public static string EventList_ObjectDetected {
            get {
                return ResourceManager.GetString("EventList_ObjectDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The fence was crossed.
        /// </summary>
        public static string EventList_TheFenceWasCrossed {
            get {
                return ResourceManager.GetString("EventList_TheFenceWasCrossed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show events.
        /// </summary>
        public static string EventListButtonView_ShowEventsTooltip {
            get {
                return ResourceManager.GetString("EventListButtonView_ShowEventsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video cannot be opened because camera is not found..
        /// </summary>
        public static string EventListErrors_CameraNotFound_Content {
            get {
                return ResourceManager.GetString("EventListErrors_CameraNotFound_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No camera found.
        /// </summary>
        public static string EventListErrors_CameraNotFound_Title {
            get {
                return ResourceManager.GetString("EventListErrors_CameraNotFound_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video cannot be opened because recorder is not available..
        /// </summary>
        public static string EventListErrors_RecorderUnavailable_Content {
            get {
                return ResourceManager.GetString("EventListErrors_RecorderUnavailable_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recorder Unavailable.
        /// </summary>
        public static string EventListErrors_RecorderUnavailable_Title {
            get {
                return ResourceManager.GetString("EventListErrors_RecorderUnavailable_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video cannot be opened because the recording has expired..
        /// </summary>
        public static string EventListErrors_RecordingExpired_Content {
            get {
                return ResourceManager.GetString("EventListErrors_RecordingExpired_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recording Expired.
        /// </summary>
        public static string EventListErrors_RecordingExpired_Title {
            get {
                return ResourceManager.GetString("EventListErrors_RecordingExpired_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video cannot be opened because the recording is not found..
        /// </summary>
        public static string EventListErrors_RecordingNotFound_Content {
            get {
                return ResourceManager.GetString("EventListErrors_RecordingNotFound_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recording Not Found.
        /// </summary>
        public static string EventListErrors_RecordingNotFound_Title {
            get {
                return ResourceManager.GetString("EventListErrors_RecordingNotFound_Title", resourceCulture);
            }
        }
    }
}
