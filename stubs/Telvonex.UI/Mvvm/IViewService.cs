// Stand-in for the maker's Telvonex.UI library (not part of this commit): shows windows, dialogs and
// message boxes for view models. An owner is the view model whose window the dialog belongs to.
namespace Telvonex.UI.Mvvm
{
    using System.Windows;

    public interface IViewService
    {
        bool? ShowDialog<TWindow>(IWindowViewModelBase viewModel)
            where TWindow : new();

        bool? ShowDialog<TWindow>(IViewModelBase owner, IWindowViewModelBase viewModel)
            where TWindow : new();

        void Show<TWindow>(IWindowViewModelBase viewModel)
            where TWindow : new();

        MessageBoxResult ShowMessageBox(string text, string caption, MessageBoxButton button, MessageBoxImage image,
            MessageBoxResult defaultResult = MessageBoxResult.None);

        MessageBoxResult ShowMessageBox(string text, string caption, MessageBoxImage icon = MessageBoxImage.None);

        MessageBoxResult ShowMessageBox(IViewModelBase owner, string text, string caption, MessageBoxButton button, MessageBoxImage image,
            MessageBoxResult defaultResult = MessageBoxResult.None);

        bool? ShowSaveFileDialog(IViewModelBase owner, SaveFileDialogSettings settings);
    }
}
