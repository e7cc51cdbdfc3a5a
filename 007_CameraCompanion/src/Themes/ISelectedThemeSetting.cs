/*
 * Stored theme choice plus a call that returns a valid theme.
 */
namespace CameraCompanion.Themes
{
    interface ISelectedThemeSetting
    {
        CompanionTheme Theme { get; set; }

        CompanionTheme GetValidTheme();
    }
}
