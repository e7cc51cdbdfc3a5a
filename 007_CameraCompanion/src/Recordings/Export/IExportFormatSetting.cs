using CameraCompanion.Recordings.Export.Private.RecordingExport;
using Common.Settings;

namespace CameraCompanion.Recordings.Export
{
    internal interface IExportFormatSetting : IReadWriteSetting<ExportFormatSerializable>
    {
    }
}
