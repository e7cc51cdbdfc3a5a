using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user choice to ignore door station calls.
    /// </summary>
    internal interface IIgnoreDoorStationCallsSetting : IReadWriteSetting<bool>
    {
    }
}
