/*
 * Factor of 100 used to convert between optics positions and the integer focus and zoom settings.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.OpticsSetup
{
    internal static class OpticsClientParameters
    {
        public static int ScaleValue => 100;
    }
}
