/*
 * Site access outcomes, matching the public DeviceAccessibility members one for one.
 */
namespace CameraCompanion.OfflineMode.Private.Access
{
    internal enum SiteAccessibility
    {
        Accessible,
        IncorrectPassword,
        Inaccessible
    }
}
