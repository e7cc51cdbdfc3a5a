using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per user and site duration of each sequence item.
    /// </summary>
    internal interface ISequenceItemDurationSetting : IReadWriteSetting<int>
    {
    }
}
