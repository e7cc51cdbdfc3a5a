/*
 * Holds the known IR cut filter value meaning auto.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.DayAndNight
{
    internal static class KnownDayAndNightValues
    {
        public const string IrCutFilterAutoValue = "auto";
    }
}
