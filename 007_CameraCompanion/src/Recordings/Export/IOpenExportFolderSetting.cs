using Common.Settings;

namespace CameraCompanion.Recordings.Export
{
    internal interface IOpenExportFolderSetting : IReadWriteSetting<bool>
    {
    }
}
