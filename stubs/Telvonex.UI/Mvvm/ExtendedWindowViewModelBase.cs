// Stand-in for the maker's Telvonex.UI library (not part of this commit): a window view model with
// position, state and a help command.
namespace Telvonex.UI.Mvvm
{
    using System.Windows;
    using System.Windows.Input;

    public abstract class ExtendedWindowViewModelBase : WindowViewModelBase
    {
        protected ExtendedWindowViewModelBase()
        {
            this.HelpCommand = new RelayCommand(this.ShowHelp);
        }

        public ICommand HelpCommand { get; }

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
