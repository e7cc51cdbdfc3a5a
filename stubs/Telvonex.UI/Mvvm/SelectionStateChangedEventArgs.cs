// Stand-in for the maker's Telvonex.UI library (not part of this commit): names the item whose selection changed.
namespace Telvonex.UI.Mvvm
{
    using System;

    public class SelectionStateChangedEventArgs : EventArgs
    {
        public SelectionStateChangedEventArgs(ISelectable selectableItem)
        {
            this.SelectableItem = selectableItem;
        }

        public ISelectable SelectableItem { get; }
    }
}
