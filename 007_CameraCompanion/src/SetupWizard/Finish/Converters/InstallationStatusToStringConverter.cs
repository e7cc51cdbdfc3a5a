/*
 * Turns a device installation status, plus optional string arguments, into resource text for
 * display. Convert first turns the arguments into an object array with no nulls, then picks one
 * resource string for each status. Most statuses return their resource text unchanged, while five
 * fill a template through SafeFormat. SafeFormat catches a FormatException or a missing argument
 * list, logs a warning and hands back the raw template. InternalGetDataAsJoinedString only renders
 * the arguments for that warning message.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core.Logging;

namespace CameraCompanion.SetupWizard.Finish.Converters
{
    /// <summary>
    /// Holds no fields, so each call depends only on its arguments and the resource strings.
    /// </summary>
    internal static class InstallationStatusToStringConverter
    {
        /// <summary>
        /// Passing null for additionalData behaves the same as passing an empty list. A status with
        /// no case in the switch yields string.Empty rather than throwing, so an enum member added
        /// without a case here produces no text.
        /// </summary>
        public static string Convert(DeviceInstallationStatus status,
            IImmutableList<string> additionalData = null)
        {
            // The arguments are cleaned once up front so every case can use data without null
            // checks. For example, "2", null, "4" becomes an object array of "2" and "4" with
            // length 2, and that length is what the InstallingFirmware case tests.
            var data = GetDataAsObjects(additionalData ?? ImmutableArray<string>.Empty);

            // Only the DownloadingFirmware, InstallingFirmware, WaitingForHostDevice,
            // FailedToUpgradeFirmware and FailedToUpgradeToRequiredFirmware cases use data; every
            // other case ignores any arguments passed in.
            switch (status)
            {
                case DeviceInstallationStatus.Preparing:
                    return Properties.Resources.DeviceInstallationStatus_Preparing_to_install;

                case DeviceInstallationStatus.SettingParameters:
                    return Properties.Resources.DeviceInstallationStatus_Setting_parameters;

                case DeviceInstallationStatus.RevertingOnboarding:
                    return Properties.Resources
                        .DeviceInstallationStatus_Removing_device_due_to_errors_setting_up_proxy;

                case DeviceInstallationStatus.DoneInstallingFirmware:
                    return Properties.Resources.DeviceInstallationStatus_Done_installing_firmware;

                case DeviceInstallationStatus.CompletedInstallation:
                    return Properties.Resources.DeviceInstallationStatus_Installation_completed;

                case DeviceInstallationStatus.DeviceRestarting:
                    return Properties.Resources.DeviceInstallationStatus_Waiting_for_device_to_restart;

                case DeviceInstallationStatus.DownloadingFirmware:
                    // This template is filled from data; if the caller supplies no arguments,
                    // SafeFormat logs a warning and returns the template unfilled.
                    return Properties.Resources.DeviceInstallationStatus_Downloading_firmware.SafeFormat(data);

                case DeviceInstallationStatus.DownloadingAgent:
                    return Properties.Resources
                        .DeviceInstallationStatus_Downloading_remote_communication_agent;

                case DeviceInstallationStatus.InstallingAgentAcap:
                    return Properties.Resources
                        .DeviceInstallationStatus_Installing_remote_communication_agent;

                // Exactly one argument selects the single-value template; any other count,
                // including zero or three, falls to the step X of Y template. For example, the two
                // arguments "2" and "5" fill the step template with both. With zero arguments, the
                // step template comes back unformatted and a warning is logged.
                case DeviceInstallationStatus.InstallingFirmware:
                    return data.Length == 1
                        ? Properties.Resources.DeviceInstallationStatus_Installing_firmware
                            .SafeFormat(data)
                        : Properties.Resources.DeviceInstallationStatus_Installing_firmware_Step_X_of_Y
                            .SafeFormat(data);

                case DeviceInstallationStatus.UpToDate:
                    return Properties.Resources.DeviceInstallationStatus_Device_is_already_up_to_date;

                case DeviceInstallationStatus.VerifyingDeviceConnection:
                    return Properties.Resources.DeviceInstallationStatus_Verifying_connection_to_device;

                case DeviceInstallationStatus.ConfiguringRecordings:
                    return Properties.Resources.DeviceInstallationStatus_Configuring_recordings;

                case DeviceInstallationStatus.ConfiguringAgent:
                    return Properties.Resources
                        .DeviceInstallationStatus_Configuring_remote_communication_agent;

                case DeviceInstallationStatus.ConfiguringCloudBridge:
                    return Properties.Resources.DeviceInstallationStatus_Configuring_device_proxy;

                case DeviceInstallationStatus.RemovingPreviousStorageConfiguration:
                    return Properties.Resources
                        .DeviceInstallationStatus_Removing_previous_storage_configuration;

                case DeviceInstallationStatus.ConfiguringNetworkSettings:
                    return Properties.Resources.DeviceInstallationStatus_Configuring_network_settings;

                case DeviceInstallationStatus.ConfiguringVmd:
                    return Properties.Resources.DeviceInstallationStatus_Configuring_motion_detection;

                case DeviceInstallationStatus.ConfiguringDisk:
                    return Properties.Resources.DeviceInstallationStatus_Configuring_Disk;

                case DeviceInstallationStatus.SettingUpCallSchedule:
                    return Properties.Resources
                        .DeviceInstallationStatus_Setting_up_schedule_for_door_station_calls;

                case DeviceInstallationStatus.SettingUpNetworkShare:
                    return Properties.Resources
                        .DeviceInstallationStatus_Setting_up_network_share_for_device;

                case DeviceInstallationStatus.SettingUpNotificationSchedule:
                    return Properties.Resources
                        .DeviceInstallationStatus_Setting_up_schedule_for_push_notifications;

                case DeviceInstallationStatus.SettingUpSdCard:
                    return Properties.Resources.DeviceInstallationStatus_Setting_up_SD_card;

                case DeviceInstallationStatus.SettingUpStorage:
                    return Properties.Resources.DeviceInstallationStatus_Setting_up_storage;

                case DeviceInstallationStatus.StoringDeviceInfo:
                    return Properties.Resources.DeviceInstallationStatus_Storing_device_information;

                case DeviceInstallationStatus.WaitingForOtherDevices:
                    return Properties.Resources.DeviceInstallationStatus_Waiting_for_other_devices;

                case DeviceInstallationStatus.WaitingForConnectedDevicesToRestart:
                    return Properties.Resources
                        .DeviceInstallationStatus_Waiting_for_connected_devices_to_start_up;

                case DeviceInstallationStatus.WaitingForHostDevice:
                    // The arguments come from data, as in the firmware cases, and the same
                    // fallback to the raw template applies when formatting cannot happen.
                    return Properties.Resources.DeviceInstallationStatus_Waiting_for_Host_Device
                        .SafeFormat(data);

                case DeviceInstallationStatus.NoFirmwareFound:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_find_firmware_information;

                case DeviceInstallationStatus.HostDeviceFailedToUpgradeToRequiredFirmware:
                    return Properties.Resources
                        .DeviceInstallationStatus_Host_device_unable_to_upgrade_to_a_required_firmware;

                case DeviceInstallationStatus.FailedToConfigureActionRules:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_configure_recording_rules;

                case DeviceInstallationStatus.FailedToConfigureAgent:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_configure_remote_communication_agent;

                case DeviceInstallationStatus.FailedToConfigureAudio:
                    return Properties.Resources.DeviceInstallationStatus_Unable_to_configure_audio;

                case DeviceInstallationStatus.FailedToConfigureCaptureFrequency:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_configure_capture_frequency;

                case DeviceInstallationStatus.FailedToConfigureCloudBridge:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_configure_device_proxy;

                case DeviceInstallationStatus.FailedToConfigureDns:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_configure_DNS_settings;

                case DeviceInstallationStatus.FailedToConfigureHdmiCaptureMode:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_configure_HDMI_capture_mode;

                case DeviceInstallationStatus.FailedToConfigureHttps:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_configure_HTTPS_for_offline_mode;

                case DeviceInstallationStatus.FailedToConfigureDisk:
                    return Properties.Resources.DeviceInstallationStatus_Unable_to_configure_disk;

                case DeviceInstallationStatus.FailedToConfigureDiskPassphraseHint:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_configure_disk_encryption_Passphrase_Hint;

                case DeviceInstallationStatus.FailedToDownloadAgent:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_download_remote_communication_agent;

                case DeviceInstallationStatus.FailedToConfigureIpv6:
                    return Properties.Resources.DeviceInstallationStatus_Unable_to_configure_IPv6;

                case DeviceInstallationStatus.FailedToConfigureLedActionRule:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_configure_storage_status_indicator;

                case DeviceInstallationStatus.FailedToConfigureStorage:
                    return Properties.Resources.DeviceInstallationStatus_Unable_to_configure_storage;

                case DeviceInstallationStatus.FailedToConfigureStreamProfiles:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_configure_stream_profiles;

                case DeviceInstallationStatus.FailedToConfigureTimeSettings:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_configure_time_settings;

                case DeviceInstallationStatus.FailedToConfigureVmd:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_configure_motion_detection;

                case DeviceInstallationStatus.FailedToCreateVideoSource:
                    return Properties.Resources
                        .DeviceInstallationStatus_UnableToConfigureVideoSourceInfo;

                case DeviceInstallationStatus.FailedToEnableEvents:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_enable_event_listening;

                case DeviceInstallationStatus.FailedToInstallAgentAcap:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_install_remote_communication_agent;

                case DeviceInstallationStatus.FailedToInstallVmdAcap:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_install_motion_detection_application;

                case DeviceInstallationStatus.FailedToSaveVideoSourceCount:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_store_video_source_count;

                case DeviceInstallationStatus.FailedToSetSkipAcaWizard:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_set_the_parameter_that_skips_the_ACA_wizard;

                case DeviceInstallationStatus.FailedToSetTiltOrientation:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_set_tilt_orientation;

                case DeviceInstallationStatus.FailedToSetUpDoorStationNotifications:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_set_up_schedule_for_door_station_calls;

                case DeviceInstallationStatus.FailedToSetUpNetworkShare:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_set_up_network_share_for_device;

                case DeviceInstallationStatus.FailedToSetUpNotificationSchedule:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_set_up_schedule_for_push_notifications;

                case DeviceInstallationStatus.FailedToSetUpSdCard:
                    return Properties.Resources.DeviceInstallationStatus_Unable_to_set_up_SD_card;

                case DeviceInstallationStatus.FailedToSetUpStorageQuota:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_set_up_storage_quota;

                case DeviceInstallationStatus.FailedToSetUpUser:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_set_up_user_account;

                case DeviceInstallationStatus.FailedToPurgePreviousFirmware:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_purge_previous_firmware;

                case DeviceInstallationStatus.FailedToUpgradeFirmware:
                    // The template is filled from data; a FormatException raised while filling it
                    // is absorbed by SafeFormat and the raw text is returned.
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_To_Upgrade_Firmware.SafeFormat(data);

                case DeviceInstallationStatus.FailedToUpgradeToRequiredFirmware:
                    // This template follows the same rule as the case above: it is filled from
                    // data, and on a format failure or empty data the raw template is returned.
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_upgrade_to_a_required_firmware
                        .SafeFormat(data);

                case DeviceInstallationStatus.FailedToSetupOfflineAccess:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_set_up_offline_access;

                case DeviceInstallationStatus.GatewayTimeout:
                    return Properties.Resources.DeviceInstallationStatus_Gateway_timeout;

                case DeviceInstallationStatus.FailedToRemovePreviousStorageConfiguration:
                    return Properties.Resources
                        .DeviceInstallationStatus_Unable_to_remove_previous_storage_configuration;

                // Callers get an empty string here rather than an exception, so they must treat
                // empty text as having no message for this status.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the argument list for the warning log: each non-null item is wrapped in single
        /// quotes and the items are separated by a comma and a space. For example, "3" and "5"
        /// become '3', '5'.
        /// </summary>
        private static string InternalGetDataAsJoinedString(System.Collections.Generic.IEnumerable<object> data)
        {
            try
            {
                // Select is lazy, so each item's ToString call runs inside string.Join below,
                // which is still within the try block.
                var dataAsStringList = data
                    .Where(x => x != null)
                    .Select(x => $"'{x}'");

                return string.Join(", ", dataAsStringList);
            }
            catch
            {
                // Any exception while rendering the items gives an empty list text, so building
                // the log message cannot itself throw out of SafeFormat's FormatException handler.
                return string.Empty;
            }
        }

        private static object[] GetDataAsObjects(IImmutableList<string> additionalData)
        {
            // Null entries are dropped before the cast, so the array length counts only real
            // values. Cast<object> turns the strings into the object[] shape that SafeFormat
            // passes on to FormatUI.
            return additionalData
                .Where(s => s != null)
                .Cast<object>()
                .ToArray();
        }

        /// <summary>
        /// Private extension on the template string, so only this class can call it. It returns the
        /// template filled with data or, when data is empty or formatting fails, the template
        /// itself; both fallback paths log a warning.
        /// </summary>
        private static string SafeFormat(this string s, object[] data)
        {
            // An empty array skips formatting entirely, so placeholders in the template are
            // returned literally instead of raising an error.
            if (data.Length > 0)
            {
                try
                {
                    // Only a FormatException is caught here; any other exception type from
                    // FormatUI propagates to the caller of Convert.
                    return s.FormatUI(data);
                }
                catch (FormatException)
                {
                    // The arguments are rendered quoted and comma-separated so the warning shows
                    // exactly which values failed against the template.
                    var dataAsJoinedString = InternalGetDataAsJoinedString(data);
                    Log.Warn($"Failed to format string '{s}' with object(s) {dataAsJoinedString}.");

                    // Returning the raw template keeps some text available instead of failing the
                    // whole conversion.
                    return s;
                }
            }

            // Reached only when data is empty; the warning records that there were no arguments to
            // format with.
            Log.Warn($"Failed to format string '{s}'. No object(s).");

            return s;
        }
    }
}
