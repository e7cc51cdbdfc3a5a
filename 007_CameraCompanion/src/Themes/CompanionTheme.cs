/*
 * Theme choices; following the Windows app theme is the default.
 */
namespace CameraCompanion.Themes
{
    public enum CompanionTheme
    {
        WindowsAppTheme,
        Light,
        Dark
    }
}
