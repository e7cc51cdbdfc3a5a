/*
 * Sends one configuration telemetry event with the values of seven application settings, and it
 * does so when the object is disposed, not when it is started. Start is empty, so nothing is read
 * until Dispose runs; the event therefore reflects the settings as they are at that moment. Each
 * value is turned into a string and added through the TrackDataExtensions chain, then handed to
 * Track.Event in a single call.
 */
using System;
using System.Globalization;
using CameraCompanion.ApplicationStartup.AutoStart;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.LiveView.FullScreen;
using CameraCompanion.Media.Snapshot;
using CameraCompanion.Media.Video;
using CameraCompanion.Recordings.Export;
using CameraCompanion.Recordings.Export.Private.RecordingExport;
using CameraCompanion.Settings;
using Common.Telemetry;

namespace CameraCompanion.Telemetry.Private
{
    internal class CustomizedSettingsTracker : IAutoStartedPlugin, IDisposable
    {
        private readonly IForceSoftwareRenderingSetting forceSoftwareRenderingSetting;
        private readonly IStartInFullScreenSetting startInFullScreenSetting;
        private readonly ISequenceItemDurationSetting sequenceItemDurationSetting;
        private readonly IOpenSnapshotFolderSetting openSnapshotFolderSetting;
        private readonly IHardwareDecodingSetting hardwareDecodingSetting;
        private readonly IOpenExportFolderSetting openExportFolderSetting;
        private readonly IExportFormatSetting exportFormatSetting;

        public CustomizedSettingsTracker(IForceSoftwareRenderingSetting forceSoftwareRenderingSetting, IStartInFullScreenSetting startInFullScreenSetting, ISequenceItemDurationSetting sequenceItemDurationSetting, IOpenSnapshotFolderSetting openSnapshotFolderSetting, IHardwareDecodingSetting hardwareDecodingSetting, IOpenExportFolderSetting openExportFolderSetting, IExportFormatSetting exportFormatSetting)
        {
            this.forceSoftwareRenderingSetting = forceSoftwareRenderingSetting;
            this.startInFullScreenSetting = startInFullScreenSetting;
            this.sequenceItemDurationSetting = sequenceItemDurationSetting;
            this.openSnapshotFolderSetting = openSnapshotFolderSetting;
            this.hardwareDecodingSetting = hardwareDecodingSetting;
            this.openExportFolderSetting = openExportFolderSetting;
            this.exportFormatSetting = exportFormatSetting;
        }

        /// <summary>
        /// Disposal is the only trigger for the event, so a tracker that is never disposed reports
        /// nothing. Each Dispose call sends another event.
        /// </summary>
        public void Dispose()
        {
            TrackCustomizeSettings();
        }

        /// <summary>
        /// Left empty to satisfy IAutoStartedPlugin; all the work is deferred to Dispose.
        /// </summary>
        public void Start()
        {
        }

        private void TrackCustomizeSettings()
        {
            // The setting stores the opposite flag, so it is inverted before reporting. A
            // forced-software value of true is sent as hardware rendering "False".
            var isHardwareRenderingEnabled = !forceSoftwareRenderingSetting.Value;
            // The full-screen setting is sent under the key built by
            // AddAutoStartConfigurationSetting ("Autostart in split view"). Culture-invariant
            // formatting keeps each value the same whatever the machine's locale, and the export
            // format is sent as its ExportFormatString.
            var trackData = TrackData.Create()
                .AddAutoStartConfigurationSetting(startInFullScreenSetting.Value.ToString(CultureInfo.InvariantCulture))
                .AddHardwareRenderingConfigurationSetting(isHardwareRenderingEnabled.ToString(CultureInfo.InvariantCulture))
                .AddHardwareDecodingConfigurationSetting((hardwareDecodingSetting.Value.IsEnabled).ToString(CultureInfo.InvariantCulture))
                .AddSequenceDurationConfigurationSetting(sequenceItemDurationSetting.Value.ToInvariantString())
                .AddOpenSnapshotFolderConfigurationSetting(openSnapshotFolderSetting.Value.ToString(CultureInfo.InvariantCulture))
                .AddOpenRecordingsFolderConfigurationSetting(openExportFolderSetting.Value.ToString(CultureInfo.InvariantCulture))
                .AddExportFormatConfigurationSetting(exportFormatSetting.Value.ExportFormatString);
            // Everything goes out as one event under the Configuration category and
            // CustomizeSettings label, with all seven keys together.
            Track.Event(TelemetryCategory.Configuration, TelemetryLabel.CustomizeSettings, trackData);
        }
    }
}
