using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user folder for saved recordings.
    /// </summary>
    internal interface IRecordingsDirectorySetting : IReadWriteSetting<string>
    {
    }
}
