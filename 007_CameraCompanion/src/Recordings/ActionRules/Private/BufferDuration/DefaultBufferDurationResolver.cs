/*
 * Picks the default pre-trigger and post-trigger buffer pair for a recording from its recording
 * type and target disk. There are two injected settings. Continuous recording always gets no
 * buffering. PIR motion always uses the volume-and-PIR setting. Every other type also uses that
 * setting when the disk is a storage pool, and otherwise falls through to the motion setting.
 */
using System;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.ActionRules.Private.BufferDuration
{
    internal class DefaultBufferDurationResolver : IDefaultBufferDurationResolver
    {
        private readonly IDefaultVolumeAndPirBuffersSetting defaultVolumeAndPirBuffersSetting;
        private readonly IDefaultMotionBuffersSetting defaultMotionBuffersSetting;

        public DefaultBufferDurationResolver(
            IDefaultVolumeAndPirBuffersSetting defaultVolumeAndPirBuffersSetting,
            IDefaultMotionBuffersSetting defaultMotionBuffersSetting)
        {
            this.defaultVolumeAndPirBuffersSetting = defaultVolumeAndPirBuffersSetting;
            this.defaultMotionBuffersSetting = defaultMotionBuffersSetting;
        }

        /// <summary>
        /// diskId is only checked for a "storage_" prefix; for example, a motion recording on
        /// "storage_1" gets the volume-and-PIR pair, while the same recording on any other disk id
        /// gets the motion pair.
        /// </summary>
        public (int preTrigger, int postTrigger) GetBufferSizes(RecordingType recordingType, string diskId)
        {
            Parameter.RequiresNotNull(diskId);

            // The prefix test is ordinal and case-sensitive, so "Storage_1" is not treated as a
            // storage pool.
            bool diskIsStoragePool = diskId.StartsWith("storage_", StringComparison.Ordinal);

            switch (recordingType)
            {
                case RecordingType.Continuous:
                    // Continuous recording returns (0, 0) before the disk kind is looked at.
                    return (0, 0);
                case RecordingType.PirMotion:
                    return (
                        defaultVolumeAndPirBuffersSetting.Value.PreBuffer,
                        defaultVolumeAndPirBuffersSetting.Value.PostBuffer);
                default:
                    // Only non-PIR, non-continuous types reach this point, so a storage pool
                    // overrides their usual motion defaults.
                    if (diskIsStoragePool)
                    {
                        return (
                            defaultVolumeAndPirBuffersSetting.Value.PreBuffer,
                            defaultVolumeAndPirBuffersSetting.Value.PostBuffer);
                    }

                    // Leaving the switch here lets every non-pool case share the motion-settings
                    // return below.
                    break;
            }

            return (
                defaultMotionBuffersSetting.Value.PreBuffer,
                defaultMotionBuffersSetting.Value.PostBuffer);
        }
    }
}
