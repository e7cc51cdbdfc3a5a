// Stand-in for the maker's Telvonex.Themes library (not part of this commit): the resources of the
// help viewer, set on the viewer's own thread. In XAML the extension gives a dictionary loaded from them.
namespace Telvonex.Themes
{
    using System;
    using System.Windows;
    using System.Windows.Markup;

    public class HelpViewerResourcesExtension : MarkupExtension
    {
        [ThreadStatic]
        private static Uri theme;

        public static void SetTheme(Uri themeUri)
        {
            theme = themeUri;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return theme == null ? new ResourceDictionary() : new ResourceDictionary { Source = theme };
        }
    }
}
