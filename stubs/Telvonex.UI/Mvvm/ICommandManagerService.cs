// Stand-in for the maker's Telvonex.UI library (not part of this commit): asks every command binding to read
// CanExecute again.
namespace Telvonex.UI.Mvvm
{
    public interface ICommandManagerService
    {
        void InvalidateRequerySuggested();
    }
}
