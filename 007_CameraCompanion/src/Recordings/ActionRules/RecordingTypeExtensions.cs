/*
 * Groups the Vmd, PirMotion and CustomTrigger recording types so callers can test for any of them
 * in one call.
 */
namespace CameraCompanion.Recordings.ActionRules
{
    public static class RecordingTypeExtensions
    {
        public static bool IsMotionOrCustomType(this RecordingType source)
        {
            return source == RecordingType.Vmd || source == RecordingType.PirMotion || source == RecordingType.CustomTrigger;
        }
    }
}
