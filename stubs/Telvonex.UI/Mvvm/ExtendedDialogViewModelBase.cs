// Stand-in for the maker's Telvonex.UI library (not part of this commit): a dialog view model with
// help and close buttons that derived classes may hide, and the window's position and state.
namespace Telvonex.UI.Mvvm
{
    using System.Windows;
    using System.Windows.Input;

    public abstract class ExtendedDialogViewModelBase : DialogViewModelBase, IExtendedDialogViewModelBase
    {
        protected ExtendedDialogViewModelBase()
        {
            this.HelpCommand = new RelayCommand(this.ShowHelp);
        }

        public ICommand HelpCommand { get; }

        public virtual Visibility HelpVisibility => Visibility.Visible;

        public virtual Visibility CloseVisibility => Visibility.Visible;

        public double Left
        {
            get { return this.Get<double>(); }
            set { this.Set(value); }
        }

        public double Top
        {
            get { return this.Get<double>(); }
            set { this.Set(value); }
        }

        public WindowState State
        {
            get { return this.Get<WindowState>(); }
            set { this.Set(value); }
        }

        protected virtual void ShowHelp()
        {
        }
    }
}
