// Stand-in for the maker's Telvonex.UI library (not part of this commit): the view model contract.
namespace Telvonex.UI.Mvvm
{
    using System.ComponentModel;

    public interface IViewModelBase : INotifyPropertyChanged
    {
    }
}
