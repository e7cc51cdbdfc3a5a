// Stand-in for the maker's Telvonex.UI library (not part of this commit): listens to WPF's CommandManager
// (when WPF runs in the process) and calls the registered handlers on each requery it suggests.
namespace Telvonex.UI.Mvvm.Private
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;

    internal class CommandManagerObserver : ICommandManagerObserver
    {
        private readonly List<Action> handlers = new List<Action>();

        // CommandManager keeps its handlers weakly, so this one is held here for the observer's lifetime.
        private EventHandler requerySuggested;

        public void RegisterHandler(Action handler)
        {
            lock (this.handlers)
            {
                this.handlers.Add(handler ?? throw new ArgumentNullException(nameof(handler)));
            }

            if (this.requerySuggested == null && ViewLifetime.IsWpfLoaded())
            {
                this.requerySuggested = (sender, e) => this.CallHandlers();
                Subscribe(this.requerySuggested);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Subscribe(EventHandler handler)
        {
            CommandManager.RequerySuggested += handler;
        }

        private void CallHandlers()
        {
            List<Action> toCall;
            lock (this.handlers)
            {
                toCall = new List<Action>(this.handlers);
            }

            foreach (var handler in toCall)
            {
                handler();
            }
        }
    }
}
