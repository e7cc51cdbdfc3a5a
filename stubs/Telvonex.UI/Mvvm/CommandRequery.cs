// Stand-in for the maker's Telvonex.UI library (not part of this commit): hands a command's
// CanExecuteChanged handlers to WPF's CommandManager when WPF runs in the process, so buttons
// re-query CanExecute as WPF suggests; without WPF (the tests) the handlers are kept by the command only.
namespace Telvonex.UI.Mvvm
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;

    internal static class CommandRequery
    {
        public static void Add(EventHandler handler)
        {
            if (IsWpfLoaded())
            {
                AddToCommandManager(handler);
            }
        }

        public static void Remove(EventHandler handler)
        {
            if (IsWpfLoaded())
            {
                RemoveFromCommandManager(handler);
            }
        }

        private static bool IsWpfLoaded()
        {
            return AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "PresentationCore");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddToCommandManager(EventHandler handler)
        {
            CommandManager.RequerySuggested += handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RemoveFromCommandManager(EventHandler handler)
        {
            CommandManager.RequerySuggested -= handler;
        }
    }
}
