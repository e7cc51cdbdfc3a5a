using Common.Settings;

namespace CameraCompanion.Recordings.Export.Private
{
    internal interface IRecordingsDirectorySetting : IReadWriteSetting<string>
    {
    }
}
