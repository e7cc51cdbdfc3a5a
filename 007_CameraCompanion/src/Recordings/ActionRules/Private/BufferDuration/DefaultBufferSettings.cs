/*
 * Supplies the built-in defaults behind the two buffer settings that DefaultBufferDurationResolver
 * consumes, each as a read-only application setting seeded with a BufferDurationsSerializable.
 */
using Common.Settings;

namespace CameraCompanion.Recordings.ActionRules.Private.BufferDuration
{
    internal class DefaultBufferSettings
    {
        /// <summary>
        /// Default for the volume-and-PIR interface: 5000 before the trigger and 30000 after it.
        /// </summary>
        internal class DefaultVmdLiteAndPirAndPirBufferDurations : ApplicationReadOnlySetting<BufferDurationsSerializable>,
            IDefaultVolumeAndPirBuffersSetting
        {
            public DefaultVmdLiteAndPirAndPirBufferDurations() : base(new BufferDurationsSerializable
            {
                PreBuffer = 5000,
                PostBuffer = 30000
            })
            {
            }
        }

        /// <summary>
        /// Default for the motion interface: 5000 before the trigger and 0 after it, so motion
        /// recordings get no trailing buffer by default.
        /// </summary>
        internal class DefaultMotionDetectionBufferDurations : ApplicationReadOnlySetting<BufferDurationsSerializable>,
            IDefaultMotionBuffersSetting
        {
            public DefaultMotionDetectionBufferDurations() : base(new BufferDurationsSerializable
            {
                PreBuffer = 5000,
                PostBuffer = 0
            })
            {
            }
        }
    }
}
