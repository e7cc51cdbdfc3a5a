using CameraCompanion.Recordings.ActionRules.Private.BufferDuration;
using Common.Settings;

namespace CameraCompanion.Recordings.ActionRules
{
    internal interface IDefaultVolumeAndPirBuffersSetting : IReadSetting<BufferDurationsSerializable>
    {
    }
}
