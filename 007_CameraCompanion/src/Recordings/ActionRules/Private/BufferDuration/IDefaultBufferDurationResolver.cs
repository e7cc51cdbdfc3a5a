/*
 * Resolves pre-trigger and post-trigger buffer sizes, returned as an int tuple, for a recording
 * type and a disk.
 */
namespace CameraCompanion.Recordings.ActionRules.Private.BufferDuration
{
    internal interface IDefaultBufferDurationResolver
    {
        (int preTrigger, int postTrigger) GetBufferSizes(RecordingType recordingType, string diskId);
    }
}
