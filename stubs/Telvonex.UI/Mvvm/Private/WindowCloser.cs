// Stand-in for the maker's Telvonex.UI library (not part of this commit): finds the window that
// shows a view model (the one the view service opened for it, else an open window whose DataContext
// it is) and closes it, handing a modal dialog its result.
namespace Telvonex.UI.Mvvm.Private
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;

    internal static class WindowCloser
    {
        private static readonly ConditionalWeakTable<object, ShownWindow> Shown = new ConditionalWeakTable<object, ShownWindow>();

        public static void Register(object viewModel, Window window, bool modal)
        {
            Shown.AddOrUpdate(viewModel, new ShownWindow(window, modal));
        }

        public static void Unregister(object viewModel)
        {
            Shown.Remove(viewModel);
        }

        public static Window Find(object viewModel)
        {
            if (viewModel == null)
            {
                return null;
            }

            if (Shown.TryGetValue(viewModel, out var shown))
            {
                return shown.Window;
            }

            return Application.Current?.Dispatcher.Invoke(() => Application.Current.Windows.Cast<Window>().FirstOrDefault(w => w.DataContext == viewModel));
        }

        public static void Close(object viewModel, bool? dialogResult)
        {
            var window = Find(viewModel);
            if (window == null)
            {
                return;
            }

            var modal = Shown.TryGetValue(viewModel, out var shown) && shown.Modal;
            window.Dispatcher.Invoke(new Action(() =>
            {
                if (modal && dialogResult.HasValue)
                {
                    // Setting the result of a modal window closes it.
                    window.DialogResult = dialogResult;
                }
                else
                {
                    window.Close();
                }
            }));
        }

        private sealed class ShownWindow
        {
            public ShownWindow(Window window, bool modal)
            {
                this.Window = window;
                this.Modal = modal;
            }

            public Window Window { get; }

            public bool Modal { get; }
        }
    }
}
