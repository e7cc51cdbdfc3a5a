// Stand-in for the maker's Telvonex.UI library (not part of this commit): hands a command's
// CanExecuteChanged handlers to WPF's CommandManager when WPF runs in the process, so buttons
// re-query CanExecute as WPF suggests; without WPF (the tests) the handlers are kept by the command only.
namespace Telvonex.UI.Mvvm.Private
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;

    internal static class CommandRequery
    {
        public static void Add(EventHandler handler)
        {
            if (ViewLifetime.IsWpfLoaded())
            {
                AddToCommandManager(handler);
            }
        }

        public static void Remove(EventHandler handler)
        {
            if (ViewLifetime.IsWpfLoaded())
            {
                RemoveFromCommandManager(handler);
            }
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
