// Stand-in for the maker's Telvonex.UI library (not part of this commit): the view model of a window.
namespace Telvonex.UI.Mvvm
{
    using System.Threading.Tasks;
    using System.Windows.Input;

    public interface IWindowViewModelBase : IViewModelBase
    {
        /// <summary>
        /// Closes the window; a caller may replace it with its own command.
        /// </summary>
        ICommand CloseCommand { get; set; }

        void OnLoaded();

        Task OnLoadedAsync();

        void OnUnloaded();

        Task OnUnloadedAsync();
    }
}
