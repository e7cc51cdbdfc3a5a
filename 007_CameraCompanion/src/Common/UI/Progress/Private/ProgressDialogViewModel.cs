/*
 * View model behind the progress dialog. It exposes a title, description and progress values for
 * binding. Cancelling is offered only once a CancelAction has been supplied. The cancel command
 * runs that action at most once, because the first click makes CanCancel return false.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.Core.Logging;

namespace CameraCompanion.Common.UI.Progress.Private
{
    internal class ProgressDialogViewModel : ExtendedDialogViewModelBase, IProgressDialogViewModel
    {
        private bool isCanceled;

        public ProgressDialogViewModel()
        {
            this.CancelCommand = new RelayCommand(this.Cancel, this.CanCancel);
        }

        public override Visibility HelpVisibility => Visibility.Hidden;

        /// <summary>
        /// Follows IsCancelSupported, which reads CancelAction on every call. CancelAction is a
        /// plain property and raises no change notification, so it should be set before the dialog
        /// binds.
        /// </summary>
        public override Visibility CloseVisibility => this.IsCancelSupported ? Visibility.Visible : Visibility.Hidden;

        public ICommand CancelCommand
        {
            get => this.Get<ICommand>();
            private set => this.Set(value);
        }

        public string Title
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string Description
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public double ProgressValue
        {
            get => this.Get<double>();
            set => this.Set(value);
        }

        public bool IsIndeterminate
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool IsCancelSupported
        {
            get
            {
                return this.CancelAction != null;
            }
        }

        /// <summary>
        /// Null means cancelling is not supported. The close button is then hidden and the cancel
        /// command is disabled.
        /// </summary>
        public Action CancelAction { get; set; }

        protected override void ShowHelp()
        {
            throw new NotSupportedException();
        }

        private void Cancel(object parameter)
        {
            Log.Info("ControlEvent - Cancel clicked.");

            // Set before the action runs so that CanCancel reports false from now on, which blocks
            // a second run.
            this.isCanceled = true;
            this.CancelAction();
        }

        private bool CanCancel(object parameter)
        {
            return this.CancelAction != null && !this.isCanceled;
        }
    }
}
