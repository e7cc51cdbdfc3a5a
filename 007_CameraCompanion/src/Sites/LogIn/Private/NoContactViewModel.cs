/*
 * Exposes retry and offline-mode commands built from delegates the caller supplies, with the fixed
 * NoContact help topic. Retry runs as a synchronous RelayCommand and offline mode as an
 * AsyncCommand.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using CameraCompanion.ApplicationWindow;
using Common.Help;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Sites.LogIn.Private
{
    internal class NoContactViewModel : ViewModelBase, INoContactViewModel
    {
        public HelpId HelpId => HelpId.NoContact;

        public ICommand RetryCommand { get; }
        public ICommand OfflineModeCommand { get; }

        public NoContactViewModel(NoContactViewModelParameters parameters)
        {
            RetryCommand = new RelayCommand(parameters.RetryAction);
            OfflineModeCommand = new AsyncCommand(parameters.ShowOfflineMode);
        }

        /// <summary>
        /// The enter, leave and dispose hooks have no state to set up or release, so they all do
        /// nothing.
        /// </summary>
        public void Enter()
        {
        }

        public Task EnterAsync(CancellationToken ct)
        {
            return Task.CompletedTask;
        }

        public void Leave()
        {
        }

        public Task LeaveAsync(CancellationToken ct)
        {
            return Task.CompletedTask;
        }

        public void Dispose()
        {
        }
    }
}
