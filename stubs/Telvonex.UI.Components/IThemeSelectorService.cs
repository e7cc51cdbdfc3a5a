// Stand-in for the maker's Telvonex.UI.Components library (not part of this commit): the themes the
// application can show and the one it shows.
namespace Telvonex.UI.Components
{
    using System.Collections.Generic;

    public interface IThemeSelectorService
    {
        /// <summary>
        /// Sets the folder (a pack URI ending in '/') that holds each theme's dictionary, named after the theme.
        /// </summary>
        void Initialize(string themesPath);

        IReadOnlyList<Theme> Themes { get; }

        /// <summary>
        /// Setting a theme replaces the previous theme's dictionary in the application's resources.
        /// </summary>
        Theme SelectedTheme { get; set; }
    }
}
