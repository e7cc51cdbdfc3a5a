// Stand-in for the maker's Telvonex.UI library (not part of this commit): a command whose work is a task.
namespace Telvonex.UI.Mvvm
{
    using System.Threading.Tasks;
    using System.Windows.Input;

    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter = null);
    }
}
