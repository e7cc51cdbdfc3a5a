// Stand-in for the maker's Telvonex.UI library (not part of this commit): the help viewer's window,
// a plain window that shows its view model.
namespace Telvonex.UI.Controls.HelpViewer
{
    using System.Windows;

    public class HelpDialog : Window
    {
    }
}
