/*
 * Application setting for the recording export format. It is seeded with a new
 * ExportFormatSerializable, whose own initializers set its values.
 */
using CameraCompanion.Recordings.Export;
using CameraCompanion.Recordings.Export.Private.RecordingExport;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ExportFormatSetting : ApplicationSetting<ExportFormatSerializable>, IExportFormatSetting
    {
        public ExportFormatSetting() : base(new ExportFormatSerializable())
        { 
        }
    }
}
