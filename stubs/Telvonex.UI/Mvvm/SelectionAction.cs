// Stand-in for the maker's Telvonex.UI library (not part of this commit): whether an item was selected or unselected.
namespace Telvonex.UI.Mvvm
{
    public enum SelectionAction
    {
        Select,
        Unselect,

        /// <summary>
        /// The name some callers read for Select.
        /// </summary>
        Selected = Select
    }
}
