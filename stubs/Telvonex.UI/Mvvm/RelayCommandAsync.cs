// Stand-in for the maker's Telvonex.UI library (not part of this commit): the async command that runs
// its task, answers CanExecute false while that task runs (IsExecuting) and from its predicate otherwise.
namespace Telvonex.UI.Mvvm
{
    using System;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm.Private;

    public class RelayCommandAsync : IAsyncCommand
    {
        private readonly Func<object, Task> execute;
        private readonly Func<object, bool> canExecute;
        private EventHandler canExecuteChanged;
        private bool isExecuting;

        public RelayCommandAsync(Func<Task> execute)
            : this(execute, null)
        {
        }

        public RelayCommandAsync(Func<Task> execute, Func<bool> canExecute)
            : this(_ => execute(), canExecute == null ? (Func<object, bool>)null : _ => canExecute())
        {
        }

        public RelayCommandAsync(Func<object, Task> execute)
            : this(execute, null)
        {
        }

        public RelayCommandAsync(Func<object, Task> execute, Func<object, bool> canExecute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                this.canExecuteChanged += value;
                CommandRequery.Add(value);
            }

            remove
            {
                this.canExecuteChanged -= value;
                CommandRequery.Remove(value);
            }
        }

        public bool IsExecuting
        {
            get { return this.isExecuting; }
            private set
            {
                this.isExecuting = value;
                this.RaiseCanExecuteChanged();
            }
        }

        public bool CanExecute(object parameter)
        {
            return !this.IsExecuting && (this.canExecute == null || this.canExecute(parameter));
        }

        /// <summary>
        /// The synchronous path (a bound button) starts the task and hands a fault to FailOnFaulted.
        /// </summary>
        public void Execute(object parameter)
        {
            this.ExecuteAsync(parameter).FailOnFaulted();
        }

        public async Task ExecuteAsync(object parameter = null)
        {
            this.IsExecuting = true;
            try
            {
                await this.execute(parameter);
            }
            finally
            {
                this.IsExecuting = false;
            }
        }

        public void RaiseCanExecuteChanged()
        {
            this.canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
