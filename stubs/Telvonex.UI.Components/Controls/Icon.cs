// Stand-in for the maker's Telvonex.UI.Components library (not part of this commit): an icon; the
// maker's art is missing, so it draws nothing.
namespace Telvonex.UI.Components.Controls
{
    using System.Windows.Controls;

    public class Icon : Control
    {
    }
}
