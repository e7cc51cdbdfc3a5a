// Stand-in for the maker's Telvonex.UI library (not part of this commit): an item that can be selected.
namespace Telvonex.UI.Mvvm
{
    using System.ComponentModel;

    public interface ISelectable : INotifyPropertyChanged
    {
        bool IsSelected { get; set; }
    }
}
