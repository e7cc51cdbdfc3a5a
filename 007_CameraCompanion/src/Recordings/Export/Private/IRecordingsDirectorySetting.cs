/*
 * Read-write string setting; the interface itself declares no members.
 */
using Common.Settings;

namespace CameraCompanion.Recordings.Export.Private
{
    internal interface IRecordingsDirectorySetting : IReadWriteSetting<string>
    {
    }
}
