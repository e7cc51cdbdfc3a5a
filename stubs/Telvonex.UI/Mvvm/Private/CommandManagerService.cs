// Stand-in for the maker's Telvonex.UI library (not part of this commit): passes the request to WPF's
// CommandManager when WPF runs in the process; without WPF there are no bindings to ask.
namespace Telvonex.UI.Mvvm.Private
{
    using System.Runtime.CompilerServices;
    using System.Windows.Input;

    internal class CommandManagerService : ICommandManagerService
    {
        public void InvalidateRequerySuggested()
        {
            if (ViewLifetime.IsWpfLoaded())
            {
                Invalidate();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Invalidate()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
