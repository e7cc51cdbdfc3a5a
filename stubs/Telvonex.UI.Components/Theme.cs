// Stand-in for the maker's Telvonex.UI.Components library (not part of this commit): one selectable
// theme: its name and the resource dictionary that holds it.
namespace Telvonex.UI.Components
{
    using System;

    public class Theme
    {
        public Theme(string name, Uri source)
        {
            this.Name = name;
            this.Source = source;
        }

        public string Name { get; }

        public Uri Source { get; }
    }
}
