/*
 * An async command built from delegates. The constructor checks and stores a tracking name and two
 * delegates, and CanExecute and ExecuteAsync forward to those delegates. The inherited Execute
 * path records telemetry under that name before starting the async delegate.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

namespace Common.Commands
{
    [SuppressMessage("Maintainability", "AV1001:Implement missing members", Justification = "Proper usage expects CanExecute and ExecuteAsync to be mocked")]
    [SuppressMessage("Maintainability", "AV1010:Member has unusable default value", Justification = "Proper usage expects CanExecute and ExecuteAsync to be mocked")]
    public sealed class TrackedAsyncCommand : AsyncCommandBase
    {
        private readonly Func<object, bool> canExecute;
        private readonly Func<object, Task> executeAsync;

        public TrackedAsyncCommand(string trackName, Func<object, bool> canExecute, Func<object, Task> executeAsync)
        {
            // These checks run before any field is assigned, so the stored name and delegates are
            // the ones that passed them.
            Parameter.RequiresNotNullOrWhiteSpace(trackName);
            Parameter.RequiresNotNull(canExecute);
            Parameter.RequiresNotNull(executeAsync);

            this.canExecute = canExecute;
            this.executeAsync = executeAsync;

            this.TrackName = trackName;
        }
        
        public override string TrackName { get; }

        public override bool CanExecute(object parameter = null) => this.canExecute(parameter);

        /// <summary>
        /// The task is returned, not awaited. When reached through Execute, the base class hands
        /// the task to FailOnFaulted.
        /// </summary>
        public override Task ExecuteAsync(object parameter = null) => this.executeAsync(parameter);
    }
}
