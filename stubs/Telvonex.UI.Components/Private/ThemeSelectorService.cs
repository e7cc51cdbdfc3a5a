// Stand-in for the maker's Telvonex.UI.Components library (not part of this commit): the theme
// selector. The library's themes are Light and Dark; each theme is the dictionary <themesPath><Name>.xaml,
// merged into the application's resources while the theme is selected. It also answers the theme in
// use (IThemeService). The container registers it as a single instance (CameraCompanionModule).
namespace Telvonex.UI.Components.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Themes;

    internal class ThemeSelectorService : IThemeSelectorService, IThemeService
    {
        private static readonly string[] ThemeNames = { "Light", "Dark" };

        private ResourceDictionary selectedDictionary;
        private Theme selectedTheme;

        public IReadOnlyList<Theme> Themes { get; private set; } = Array.Empty<Theme>();

        public Theme SelectedTheme
        {
            get { return this.selectedTheme; }
            set
            {
                this.selectedTheme = value;
                this.Apply(value);
            }
        }

        public string CurrentTheme => this.selectedTheme?.Name;

        public void Initialize(string themesPath)
        {
            this.Themes = ThemeNames.Select(name => new Theme(name, new Uri(themesPath + name + ".xaml", UriKind.RelativeOrAbsolute))).ToList();
        }

        private void Apply(Theme theme)
        {
            var resources = Application.Current?.Resources;
            if (resources == null)
            {
                return;
            }

            if (this.selectedDictionary != null)
            {
                resources.MergedDictionaries.Remove(this.selectedDictionary);
                this.selectedDictionary = null;
            }

            if (theme != null)
            {
                Log.Info("Applying theme {0} from {1}", theme.Name, theme.Source);
                this.selectedDictionary = new ResourceDictionary { Source = theme.Source };
                resources.MergedDictionaries.Add(this.selectedDictionary);
            }
        }
    }
}
