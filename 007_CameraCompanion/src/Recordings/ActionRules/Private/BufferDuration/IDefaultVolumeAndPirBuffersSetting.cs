using Common.Settings;

namespace CameraCompanion.Recordings.ActionRules.Private.BufferDuration
{
    /// <summary>
    /// Implemented by DefaultVmdLiteAndPirAndPirBufferDurations.
    /// </summary>
    internal interface IDefaultVolumeAndPirBuffersSetting : IReadSetting<BufferDurationsSerializable>
    {
    }
}
