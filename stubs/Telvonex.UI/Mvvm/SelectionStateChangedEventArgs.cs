// Stand-in for the maker's Telvonex.UI library (not part of this commit): names the item whose selection changed,
// and how.
namespace Telvonex.UI.Mvvm
{
    using System;

    public class SelectionStateChangedEventArgs : EventArgs
    {
        public SelectionStateChangedEventArgs(ISelectable selectableItem, SelectionAction action)
        {
            this.SelectableItem = selectableItem;
            this.Action = action;
        }

        public ISelectable SelectableItem { get; }

        public SelectionAction Action { get; }
    }
}
