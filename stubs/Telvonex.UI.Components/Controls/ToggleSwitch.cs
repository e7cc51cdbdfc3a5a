// Stand-in for the maker's Telvonex.UI.Components library (not part of this commit): an on/off
// switch; a toggle button (IsChecked, Command) without the maker's look.
namespace Telvonex.UI.Components.Controls
{
    using System.Windows.Controls.Primitives;

    public class ToggleSwitch : ToggleButton
    {
    }
}
