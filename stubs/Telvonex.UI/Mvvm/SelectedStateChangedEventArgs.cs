// Stand-in for the maker's Telvonex.UI library (not part of this commit): tells an item's listeners how its selection
// changed.
namespace Telvonex.UI.Mvvm
{
    using System;

    public class SelectedStateChangedEventArgs : EventArgs
    {
        public SelectedStateChangedEventArgs(SelectionAction action)
        {
            this.Action = action;
        }

        public SelectionAction Action { get; }
    }
}
