/*
 * Device access outcomes, with the same three members as the internal SiteAccessibility enum.
 */
namespace CameraCompanion.OfflineMode
{
    public enum DeviceAccessibility
    {
        Accessible,
        IncorrectPassword,
        Inaccessible
    }
}
