// Stand-in for the maker's Telvonex.UI library (not part of this commit): the name of the theme in use.
namespace Telvonex.UI.Themes
{
    public interface IThemeService
    {
        string CurrentTheme { get; }
    }
}
