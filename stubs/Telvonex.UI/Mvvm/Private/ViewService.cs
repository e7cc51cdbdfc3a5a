// Stand-in for the maker's Telvonex.UI library (not part of this commit): the view service. It makes
// the window on the UI thread with the view model as DataContext, owned by the owner's window (else
// the active or main window; the view model's load hooks run through ViewLifetime), and shows
// message boxes and the save-file dialog through WPF.
namespace Telvonex.UI.Mvvm.Private
{
    using System;
    using System.Linq;
    using System.Windows;
    using Microsoft.Win32;

    internal class ViewService : IViewService
    {
        public bool? ShowDialog<TWindow>(IWindowViewModelBase viewModel)
            where TWindow : new()
        {
            return this.ShowDialog<TWindow>(null, viewModel);
        }

        public bool? ShowDialog<TWindow>(IViewModelBase owner, IWindowViewModelBase viewModel)
            where TWindow : new()
        {
            return OnUIThread(() =>
            {
                var window = CreateWindow<TWindow>(viewModel, true);
                var ownerWindow = FindOwnerWindow(owner);
                if (ownerWindow != null && ownerWindow != window && ownerWindow.IsLoaded)
                {
                    window.Owner = ownerWindow;
                }

                return window.ShowDialog();
            });
        }

        public void Show<TWindow>(IWindowViewModelBase viewModel)
            where TWindow : new()
        {
            OnUIThread(() =>
            {
                CreateWindow<TWindow>(viewModel, false).Show();
                return true;
            });
        }

        public MessageBoxResult ShowMessageBox(string text, string caption, MessageBoxButton button, MessageBoxImage image,
            MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            return this.ShowMessageBox(null, text, caption, button, image, defaultResult);
        }

        public MessageBoxResult ShowMessageBox(string text, string caption, MessageBoxImage icon = MessageBoxImage.None)
        {
            return this.ShowMessageBox(null, text, caption, MessageBoxButton.OK, icon);
        }

        public MessageBoxResult ShowMessageBox(IViewModelBase owner, string text, string caption, MessageBoxButton button, MessageBoxImage image,
            MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            return OnUIThread(() =>
            {
                var ownerWindow = FindOwnerWindow(owner);
                return ownerWindow != null && ownerWindow.IsLoaded
                    ? MessageBox.Show(ownerWindow, text, caption, button, image, defaultResult)
                    : MessageBox.Show(text, caption, button, image, defaultResult);
            });
        }

        public bool? ShowSaveFileDialog(IViewModelBase owner, SaveFileDialogSettings settings)
        {
            return OnUIThread(() =>
            {
                var dialog = new SaveFileDialog
                {
                    Filter = settings.Filter,
                    InitialDirectory = settings.InitialDirectory,
                    FileName = settings.FileName
                };
                var ownerWindow = FindOwnerWindow(owner);
                var result = ownerWindow != null && ownerWindow.IsLoaded ? dialog.ShowDialog(ownerWindow) : dialog.ShowDialog();
                if (result == true)
                {
                    settings.FileName = dialog.FileName;
                }

                return result;
            });
        }

        private static Window CreateWindow<TWindow>(IWindowViewModelBase viewModel, bool modal)
            where TWindow : new()
        {
            var window = (Window)(object)new TWindow();
            window.DataContext = viewModel;
            WindowCloser.Register(viewModel, window, modal);
            window.Closed += (sender, e) => WindowCloser.Unregister(viewModel);
            return window;
        }

        private static Window FindOwnerWindow(IViewModelBase owner)
        {
            var application = Application.Current;
            if (application == null)
            {
                return null;
            }

            var windows = application.Windows.Cast<Window>().ToList();
            return WindowCloser.Find(owner)
                ?? windows.FirstOrDefault(w => w.IsActive)
                ?? application.MainWindow;
        }

        private static T OnUIThread<T>(Func<T> func)
        {
            var dispatcher = Application.Current?.Dispatcher;
            return dispatcher == null || dispatcher.CheckAccess() ? func() : dispatcher.Invoke(func);
        }
    }
}
