// Stand-in for the maker's Telvonex.UI library (not part of this commit): a command whose owner can ask bindings to
// read CanExecute again.
namespace Telvonex.UI.Mvvm
{
    using System.Windows.Input;

    public interface IRelayCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }
}
