/*
 * Holds -1 as the Unknown marker for NVR configuration data values.
 */
namespace CameraCompanion.Sites.ConfigurationSheet.Private.NvrSheet
{
    static class NvrConfigurationDataConstants
    {
        internal const int Unknown = -1;
    }
}
