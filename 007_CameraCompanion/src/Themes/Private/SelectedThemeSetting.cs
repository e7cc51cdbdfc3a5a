/*
 * Stores the chosen app theme as a string user setting and maps it to CompanionTheme, defaulting
 * to following Windows. GetValidTheme resolves that follow-Windows choice into a concrete Light or
 * Dark theme by reading the current user's app theme preference from the registry.
 */
using Common.Settings;
using Microsoft.Win32;

namespace CameraCompanion.Themes.Private
{
    class SelectedThemeSetting : UserSetting<string>, ISelectedThemeSetting
    {
        const string WindowsAppTheme = "WindowsAppTheme";
        const string Light = "Light";
        const string Dark = "Dark";

        /// <summary>
        /// This is the default stored value, so a fresh setting follows Windows.
        /// </summary>
        public SelectedThemeSetting() : base(WindowsAppTheme)
        {
        }

        public CompanionTheme Theme
        {
            get
            {
                switch (Value)
                {
                    case WindowsAppTheme:
                        return CompanionTheme.WindowsAppTheme;

                    case Light:
                        return CompanionTheme.Light;

                    case Dark:
                        return CompanionTheme.Dark;

                    // Any unrecognised stored string reads back as WindowsAppTheme.
                    default:
                        return CompanionTheme.WindowsAppTheme;
                }
            }
            set
            {
                switch (value) 
                {
                    case CompanionTheme.WindowsAppTheme:
                        Value = WindowsAppTheme;
                        break;

                    case CompanionTheme.Light:
                        Value = Light;
                        break;

                    case CompanionTheme.Dark:
                        Value = Dark;
                        break;

                    default:
                        Value = WindowsAppTheme; break;
                }
            }
        }

        public CompanionTheme GetValidTheme() 
        { 
            CompanionTheme theme = Theme;
            if (theme != CompanionTheme.WindowsAppTheme)
            {
                return theme;
            }

            // The third argument is returned when the value name is missing, so an absent value
            // means light. If the key itself is missing, GetValue returns null and the parse below
            // fails.
            string value = Registry.GetValue(
                @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Themes\Personalize",
                "AppsUseLightTheme",
                "1")?.ToString();
            bool ok = int.TryParse(value, out int result);
            if (ok)
            {
                // A registry value of 0 means apps use the dark theme; any other number, such as
                // 1, gives Light.
                return result == 0 ? CompanionTheme.Dark : CompanionTheme.Light;
            }

            // Null or non-numeric values fall back to Light.
            return CompanionTheme.Light;
        }
    }
}
