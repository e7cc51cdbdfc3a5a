// Stand-in for the maker's Telvonex.UI library (not part of this commit): the view model of a dialog.
namespace Telvonex.UI.Mvvm
{
    using System.Windows.Input;

    public interface IDialogViewModelBase : IWindowViewModelBase
    {
        ICommand DialogResultCommand { get; }
    }
}
