// Stand-in for the maker's Telvonex.UI library (not part of this commit): what window and dialog
// view models share: Close (and CloseCommand) closes the window that shows this view model.
namespace Telvonex.UI.Mvvm
{
    using System.Windows.Input;
    using Telvonex.UI.Mvvm.Private;

    public abstract class WindowViewModelBase : ViewModelBase, IWindowViewModelBase
    {
        protected WindowViewModelBase()
        {
            this.CloseCommand = new RelayCommand(this.Close);
        }

        public ICommand CloseCommand { get; set; }

        public virtual void Close()
        {
            WindowCloser.Close(this, null);
        }
    }
}
