// Stand-in for the maker's Telvonex.UI library (not part of this commit): the view model contract.
namespace Telvonex.UI.Mvvm
{
    using System.ComponentModel;
    using System.Threading.Tasks;

    public interface IViewModelBase : INotifyPropertyChanged
    {
        Task OnLoadedAsync();

        Task OnUnloadedAsync();
    }
}
