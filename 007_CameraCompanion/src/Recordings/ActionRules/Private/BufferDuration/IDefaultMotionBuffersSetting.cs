using Common.Settings;

namespace CameraCompanion.Recordings.ActionRules.Private.BufferDuration
{
    /// <summary>
    /// Implemented by DefaultMotionDetectionBufferDurations.
    /// </summary>
    internal interface IDefaultMotionBuffersSetting : IReadSetting<BufferDurationsSerializable>
    {
    }
}
