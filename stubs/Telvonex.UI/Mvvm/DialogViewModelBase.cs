// Stand-in for the maker's Telvonex.UI library (not part of this commit): a dialog view model. OK
// runs OnOkAsync (by default OnOk) and, when that accepts, closes the dialog with result true; OK can
// execute while OnOkCanExecute (by default Validate) answers true. DialogResultCommand closes it with
// the result it is given.
namespace Telvonex.UI.Mvvm
{
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm.Private;

    public abstract class DialogViewModelBase : WindowViewModelBase, IDialogViewModelBase
    {
        protected DialogViewModelBase()
        {
            this.OkCommand = new RelayCommandAsync(_ => this.OkAsync(), this.OnOkCanExecute);
            this.DialogResultCommand = new RelayCommand(result => this.CloseWithResult(result as bool?));
        }

        public ICommand OkCommand { get; }

        /// <summary>
        /// Closes the dialog with the command's parameter (a bool) as its result.
        /// </summary>
        public ICommand DialogResultCommand { get; }

        /// <summary>
        /// True once OK was accepted; null while the dialog is open or when it was closed otherwise.
        /// </summary>
        public bool? DialogResult
        {
            get { return this.Get<bool?>(); }
            protected set { this.Set(value); }
        }

        public override void Close()
        {
            WindowCloser.Close(this, this.DialogResult);
        }

        private void CloseWithResult(bool? result)
        {
            this.DialogResult = result;
            this.Close();
        }

        protected virtual bool OnOk()
        {
            return true;
        }

        protected virtual Task<bool> OnOkAsync()
        {
            return Task.FromResult(this.OnOk());
        }

        protected virtual bool OnOkCanExecute(object parameter)
        {
            return this.Validate();
        }

        private async Task OkAsync()
        {
            if (await this.OnOkAsync())
            {
                this.DialogResult = true;
                this.Close();
            }
        }
    }
}
