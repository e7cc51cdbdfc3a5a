using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Media.Audio.Configuration;
using CameraCompanion.Properties;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.Schedules;
using Common;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.CameraSheet
{
    /// <summary>
    /// Cell texts of a camera's column on the configuration sheet. A value that is not known gives
    /// an empty cell.
    /// </summary>
    internal static class CameraConfigurationSheetBuilderHelper
    {
        private const long KilobytesPerGigabyte = 1000 * 1000;

        internal static string GetAudioStatus(CameraAudioStatus audioStatus)
        {
            switch (audioStatus)
            {
                case CameraAudioStatus.Enabled:
                    return Resources.ConfigSheet_Yes;
                case CameraAudioStatus.Disabled:
                    return Resources.ConfigSheet_No;
                case CameraAudioStatus.NotSupported:
                    return Resources.ConfigSheet_NotSupported;
                case CameraAudioStatus.OldFirmware:
                    return Resources.AudioConfigurationViewModel_UpgradeFirmware;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The serial number of the device that provides the camera's video, or NA when the camera
        /// provides it itself.
        /// </summary>
        internal static string GetVideoSourceDisplayText(SerialNumber serialNumber, string videoSourceProvider)
        {
            return GetProviderText(serialNumber, videoSourceProvider);
        }

        /// <summary>
        /// The serial number of the device that holds the camera's recordings, or NA when the
        /// camera holds them itself.
        /// </summary>
        internal static string GetRecordedVideoProviderDisplayText(SerialNumber serialNumber, string recordedVideoProvider)
        {
            return GetProviderText(serialNumber, recordedVideoProvider);
        }

        internal static string GetStorageText(CameraConfigurationData configurationData)
        {
            var storage = configurationData.CameraStorageData?.Storage;
            if (storage == null)
            {
                return Resources.ConfigSheet_NoStorage;
            }

            switch (storage.StorageStatus)
            {
                case StorageStatus.SDCard:
                case StorageStatus.SDCardError:
                    return Resources.ConfigSheet_OneSDCard;
                case StorageStatus.NetworkShare:
                case StorageStatus.NetworkShareError:
                    return Resources.CameraConfiguration_StorageNetworkShare;
                case StorageStatus.StreamStorage:
                    return Resources.Storage_Recorder;
                default:
                    return string.Empty;
            }
        }

        internal static string GetStorageStatusText(CameraConfigurationData configurationData)
        {
            var storage = configurationData.CameraStorageData?.Storage;
            if (storage == null)
            {
                return string.Empty;
            }

            if (storage.IsOk)
            {
                return Resources.ConfigSheet_OK;
            }

            return storage.StorageStatus == StorageStatus.SDCardError || storage.StorageStatus == StorageStatus.NetworkShareError
                ? Resources.ConfigSheet_StorageError
                : Resources.ConfigSheet_DiskError;
        }

        /// <summary>
        /// The number of days recordings are kept; with no age limit, recordings are kept for the
        /// most days the storage holds.
        /// </summary>
        internal static string GetKeepForText(CameraConfigurationData configurationData)
        {
            var storage = configurationData.CameraStorageData?.Storage;
            if (storage == null)
            {
                return string.Empty;
            }

            return storage.CleanupMaxAge > 0
                ? storage.CleanupMaxAge.ToString(CultureInfo.InvariantCulture)
                : Resources.ConfigSheet_MaxDays;
        }

        /// <summary>
        /// The recorder's address when the camera records to a recorder.
        /// </summary>
        internal static string GetStorageAddressText(CameraConfigurationData configurationData)
        {
            var storageData = configurationData.CameraStorageData;
            return storageData?.Storage?.StorageStatus == StorageStatus.StreamStorage
                ? storageData.NvrAddress ?? string.Empty
                : string.Empty;
        }

        /// <summary>
        /// The size of the camera's storage in GB, rounded to one decimal place.
        /// </summary>
        internal static string GetStorageQuotaText(CameraStorageData cameraStorageData)
        {
            var storage = cameraStorageData?.Storage;
            if (storage == null || storage.TotalSizeInKB <= 0)
            {
                return string.Empty;
            }

            double gigabytes = Math.Round((double)storage.TotalSizeInKB / KilobytesPerGigabyte, 1);
            return string.Format(CultureInfo.CurrentCulture, Resources.StorageDialog_StorageSizeGB, gigabytes);
        }

        /// <summary>
        /// What triggers a motion recording: video motion detection, the PIR sensor, or the names of
        /// the rules of a custom trigger.
        /// </summary>
        internal static string GetDetector(CameraRecordConfiguration cameraRecordConfiguration)
        {
            switch (cameraRecordConfiguration.RecordingType)
            {
                case RecordingType.Vmd:
                    return Resources.ConfigSheet_Vmd;
                case RecordingType.PirMotion:
                    return Resources.ConfigSheet_Pir;
                case RecordingType.CustomTrigger:
                    return string.Join(", ", cameraRecordConfiguration.EnabledActionRuleNames ?? Enumerable.Empty<string>());
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// One schedule name per line.
        /// </summary>
        internal static string GetActiveSchedules(IEnumerable<WeeklySchedule> schedules)
        {
            return string.Join(Environment.NewLine, schedules.Select(schedule => schedule.Name));
        }

        private static string GetProviderText(SerialNumber serialNumber, string provider)
        {
            return string.IsNullOrEmpty(provider) || provider == (string)serialNumber
                ? Resources.ConfigSheet_NA
                : provider;
        }
    }
}
