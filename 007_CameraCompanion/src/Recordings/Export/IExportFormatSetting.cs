/*
 * Read-write setting storing the export format in its serializable form.
 */
using CameraCompanion.Recordings.Export.Private.RecordingExport;
using Common.Settings;

namespace CameraCompanion.Recordings.Export
{
    internal interface IExportFormatSetting : IReadWriteSetting<ExportFormatSerializable>
    {
    }
}
