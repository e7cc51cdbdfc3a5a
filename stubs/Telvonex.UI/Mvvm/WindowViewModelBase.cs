// Stand-in for the maker's Telvonex.UI library (not part of this commit): what window and dialog
// view models share. The view service calls the load hooks when it shows the window; Close closes
// the window that shows this view model.
namespace Telvonex.UI.Mvvm
{
    using System.Threading.Tasks;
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

        public virtual void OnLoaded()
        {
        }

        public virtual Task OnLoadedAsync()
        {
            return Task.CompletedTask;
        }

        public virtual void OnUnloaded()
        {
        }

        public virtual Task OnUnloadedAsync()
        {
            return Task.CompletedTask;
        }
    }
}
