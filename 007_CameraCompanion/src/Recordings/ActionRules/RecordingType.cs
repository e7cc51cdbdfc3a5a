/*
 * Declares the kinds of recording type, each with an explicit value so the numbers stay fixed if
 * members are reordered.
 */
namespace CameraCompanion.Recordings.ActionRules
{
    public enum RecordingType
    {
        /// <summary>
        /// Unknown is 0, which is the default value of the enum.
        /// </summary>
        Unknown = 0,
        Continuous = 1,
        PirMotion = 2,
        CustomTrigger = 3,
        Vmd = 4,
    }
}
