/*
 * Turns one camera's collected configuration data into a sheet model made of a snapshot image and
 * four groups of display cells. BuildCameraSheetData is the entry point. It picks the snapshot,
 * calls the four group builders in a fixed order and wraps the results in a CameraSheetData. Only
 * the camera group needs instance state, the injected IP address cache, so the other builders are
 * static. Cell text comes mostly from the two helper classes, while the builders here set the cell
 * order and pad disabled recording groups with empty cells.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.Schedules;
using Telvonex.Core.Contracts;
using System.Drawing;
using CameraCompanion.Properties;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.CameraSheet
{
    internal class CameraConfigurationSheetBuilder : ICameraConfigurationSheetBuilder
    {
        /// <summary>
        /// Read only by BuildCameraGroupData, which looks an entry up by the camera's serial
        /// number.
        /// </summary>
        private readonly IIpAddressCache ipAddressCache;

        /// <summary>
        /// The doubled braces in the interpolated string leave a literal {0} placeholder. For
        /// example, "NoContact" becomes "/&lt;assembly name&gt;;Component/UI/Images/NoContact.png".
        /// </summary>
        private static readonly string PngImagePathFormat = $"/{Assembly.GetExecutingAssembly().GetName().Name};Component/UI/Images/{{0}}.png";

        /// <summary>
        /// The placeholder image paths are built once per type from the format above and are used
        /// only when no live snapshot stream is present.
        /// </summary>
        private static readonly string ConfigurationSheetNoContactPath = PngImagePathFormat.FormatInvariant("NoContact");
        private static readonly string ConfigurationSheetInvalidCredentialsPath =  PngImagePathFormat.FormatInvariant("InvalidCredentials");
        private static readonly string ConfigurationSheetErrorPath =  PngImagePathFormat.FormatInvariant("Error");

        public CameraConfigurationSheetBuilder(IIpAddressCache ipAddressCache)
        {
            this.ipAddressCache = ipAddressCache;
        }

        public CameraSheetData BuildCameraSheetData(CameraConfigurationData configurationData)
        {
            // Guards the argument before any of its members is dereferenced below.
            configurationData.RequiresNotNull();

            // A live stream is always preferred. Only a null stream falls back to a placeholder
            // chosen by connection status.
            var snapshot = configurationData.SnapshotStream == null
                ? GetDefaultSnapshot(configurationData.ConnectionStatus)
                : new Bitmap(configurationData.SnapshotStream);

            // The array order sets the group order handed to CameraSheetData: camera, storage,
            // motion, continuous.
            var configurationGroups = new[]
            {
                BuildCameraGroupData(configurationData),
                BuildStorageGroupData(configurationData),
                BuildMotionConfigurationGroupData(configurationData.MotionConfiguration),
                BuildContinuousConfigurationGroupData(configurationData.ContinuousConfiguration)
            };
            // NoContact and InvalidCredentials each get their own image. Every other status,
            // including a connected one that lacks a stream, gets the generic error image.
            Bitmap GetDefaultSnapshot(ConnectionStatus connectionStatus)
            {
                return connectionStatus switch
                {
                    ConnectionStatus.NoContact => new Bitmap(ImageStreamService.GetImageStream(ConfigurationSheetNoContactPath)),
                    ConnectionStatus.InvalidCredentials => new Bitmap(ImageStreamService.GetImageStream(ConfigurationSheetInvalidCredentialsPath)),
                    _ => new Bitmap(ImageStreamService.GetImageStream(ConfigurationSheetErrorPath))
                };
            }

            return new CameraSheetData(
                snapshot,
                configurationGroups);
        }

        /// <summary>
        /// This builder is an instance method because the address comes from the injected cache,
        /// keyed by serial number. The IPv6 address and the other fields come from GeneralData
        /// instead.
        /// </summary>
        private ConfigurationGroupData BuildCameraGroupData(CameraConfigurationData configurationData)
        {
            var result = new ConfigurationGroupData(
                Resources.ConfigSheet_Camera,
                configurationData.Name,
                ipAddressCache.Get(configurationData.Camera.SerialNumber).Address,
                configurationData.GeneralData.Ipv6Address,
                CommonConfigurationSheetBuilderHelper.GetConnectionStatusText(configurationData.ConnectionStatus),
                CommonConfigurationSheetBuilderHelper.GetIsIPv6EnabledText(configurationData.GeneralData.Ipv6Status),
                CommonConfigurationSheetBuilderHelper.GetIsDhcpEnabledText(configurationData.GeneralData.DhcpEnabled),
                CommonConfigurationSheetBuilderHelper.GetModelNameText(configurationData.GeneralData.ModelName),
                configurationData.Camera.SerialNumber,
                CommonConfigurationSheetBuilderHelper.GetFirmwareVersionText(configurationData.GeneralData.FirmwareVersion),
                CameraConfigurationSheetBuilderHelper.GetAudioStatus(configurationData.GeneralData.AudioStatus),
                CommonConfigurationSheetBuilderHelper.GetDateTimeText(configurationData.GeneralData.DataRetrievalTimestamp),
                CameraConfigurationSheetBuilderHelper.GetVideoSourceDisplayText(configurationData.Camera.SerialNumber, configurationData.VideoSourceProvider),
                CameraConfigurationSheetBuilderHelper.GetRecordedVideoProviderDisplayText(configurationData.Camera.SerialNumber, configurationData.RecordedVideoProvider)
            );

            return result;
        }

        /// <summary>
        /// NvrName is shown as is. The other cells go through helpers, and most of them receive the
        /// whole configurationData rather than only the storage part.
        /// </summary>
        private static ConfigurationGroupData BuildStorageGroupData(CameraConfigurationData configurationData)
        {
            var result = new ConfigurationGroupData(
                Resources.ConfigSheet_Storage,
                configurationData.CameraStorageData.NvrName,
                CameraConfigurationSheetBuilderHelper.GetStorageText(configurationData),
                CameraConfigurationSheetBuilderHelper.GetStorageStatusText(configurationData),
                CameraConfigurationSheetBuilderHelper.GetKeepForText(configurationData),
                CameraConfigurationSheetBuilderHelper.GetStorageAddressText(configurationData),
                CameraConfigurationSheetBuilderHelper.GetStorageQuotaText(configurationData.CameraStorageData)
            );

            return result;
        }

        private static ConfigurationGroupData BuildMotionConfigurationGroupData(CameraRecordConfiguration cameraRecordConfiguration)
        {
            var result = new ConfigurationGroupData(Resources.ConfigSheet_Motion);

            // A missing or disabled configuration still yields four cells, matching the four added
            // in the enabled case, so the group keeps the same shape either way.
            if (cameraRecordConfiguration == null || !cameraRecordConfiguration.IsEnabled)
            {
                FillWithEmptyCells(result, 4);
                return result;
            }

            result.CategoryData.Add(CameraConfigurationSheetBuilderHelper.GetDetector(cameraRecordConfiguration));
            result.CategoryData.Add(cameraRecordConfiguration.StreamProfile.VideoResolution.ToString());
            // A frame rate of 0 shows the max-fps text instead of a number.
            if (cameraRecordConfiguration.StreamProfile.FrameRate == 0)
            {
                result.CategoryData.Add(Resources.ConfigSheet_FrameRate_MaxFps);
            }
            else
            {
                // Formatting uses the invariant culture, so a rate of 15 is inserted into the
                // resource pattern as "15" regardless of the current culture.
                result.CategoryData.Add(string.Format(CultureInfo.InvariantCulture, Resources.ConfigSheet_Fps, cameraRecordConfiguration.StreamProfile.FrameRate));
            }
            // Only schedules whose Id appears in ActiveScheduleIds are passed on. With schedules
            // A, B and C and active ids {B}, the helper receives just B.
            result.CategoryData.Add(CameraConfigurationSheetBuilderHelper.GetActiveSchedules(cameraRecordConfiguration.Schedules.Where(s => cameraRecordConfiguration.ActiveScheduleIds.Contains(s.Id))));

            return result;
        }

        private static ConfigurationGroupData BuildContinuousConfigurationGroupData(CameraRecordConfiguration cameraRecordConfiguration)
        {
            var result = new ConfigurationGroupData(Resources.ConfigSheet_Continuous);

            // Three empty cells match the three cells of the enabled case, which has no detector
            // cell, unlike the motion group.
            if (cameraRecordConfiguration == null || !cameraRecordConfiguration.IsEnabled)
            {
                FillWithEmptyCells(result, 3);
                return result;
            }

            result.CategoryData.Add(cameraRecordConfiguration.StreamProfile.VideoResolution.ToString());
            if (cameraRecordConfiguration.StreamProfile.FrameRate == 0)
            {
                result.CategoryData.Add(Resources.ConfigSheet_FrameRate_MaxFps);
            }
            else
            {
                result.CategoryData.Add(string.Format(CultureInfo.InvariantCulture, Resources.ConfigSheet_Fps, cameraRecordConfiguration.StreamProfile.FrameRate));
            }
            result.CategoryData.Add(CameraConfigurationSheetBuilderHelper.GetActiveSchedules(cameraRecordConfiguration.Schedules.Where(s => cameraRecordConfiguration.ActiveScheduleIds.Contains(s.Id))));

            return result;
        }

        /// <summary>
        /// Appends exactly emptyCellCount empty strings to CategoryData. A count of 0 or less adds
        /// nothing.
        /// </summary>
        private static void FillWithEmptyCells(ConfigurationGroupData data, int emptyCellCount)
        {
            for (var i = 0; i < emptyCellCount; i++)
            {
                data.CategoryData.Add(string.Empty);
            }
        }
    }
}
