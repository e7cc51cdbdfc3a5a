// Stand-in for the maker's Telvonex.UI library (not part of this commit): what the help viewer opens with.
namespace Telvonex.UI.Controls.HelpViewer
{
    public class HelpDialogParameters
    {
    }
}
