// Stand-in for the maker's Telvonex.UI.Components library (not part of this commit): a card that
// frames its content; a plain content control without the maker's look.
namespace Telvonex.UI.Components.Controls
{
    using System.Windows.Controls;

    public class Card : ContentControl
    {
    }
}
