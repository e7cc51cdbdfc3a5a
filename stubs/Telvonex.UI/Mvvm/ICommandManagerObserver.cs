// Stand-in for the maker's Telvonex.UI library (not part of this commit): calls its handlers whenever command
// bindings are asked to read CanExecute again.
namespace Telvonex.UI.Mvvm
{
    using System;

    public interface ICommandManagerObserver
    {
        void RegisterHandler(Action handler);
    }
}
