// Stand-in for the maker's Telvonex.UI library (not part of this commit): an item that can be selected and tells
// when its selection changes.
namespace Telvonex.UI.Mvvm
{
    using System;
    using System.ComponentModel;

    public interface ISelectable : INotifyPropertyChanged
    {
        event EventHandler<SelectedStateChangedEventArgs> IsSelectedChanged;

        bool IsSelected { get; set; }
    }
}
