using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
#nullable enable

namespace CameraCompanion.Configuration.Operations
{
    /// <summary>
    /// An operation which wait for another operation to complete.
    /// Use this operation if you have different configuration operations, but no configuration order is needed.
    /// This operation propagate the synchronous operation but waits for the operation provider to complete.
    /// </summary>
    public class WaitOperation : IWaitOperation
    {
        /// <summary>
        /// The delegate is called again on every RunAsync. Whether each call waits on the same task
        /// depends on what the delegate returns.
        /// </summary>
        private readonly Func<Task> taskProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="WaitOperation"/> class.
        /// </summary>
        /// <param name="taskProvider">A delegate for an existing task.</param>
        /// <param name="operationDescription">A human readable identifier for the task.</param>
        public WaitOperation(Func<Task> taskProvider, string operationDescription = "")
        {
            Parameter.RequiresNotNull(taskProvider, nameof(taskProvider));
            this.taskProvider = taskProvider;
            this.Description = operationDescription;
        }

        /// <inheritdoc />
        public string Description { get; }

        /// <inheritdoc />
        public async Task RunAsync(Device subject, CancellationToken ct)
        {
            try
            {
                // A non-fatal failure or a cancellation is only logged and never rethrown. The
                // exception itself is not logged, only the subject.
                await this.taskProvider().WithCancellationAsync(ct).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Error occurred while waiting for another devices operation. {subject}.");
            }
        }

        /// <inheritdoc />
        public async Task RunAsync(Camera subject, CancellationToken ct)
        {
            try
            {
                await this.taskProvider().WithCancellationAsync(ct).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Error occurred while waiting for another camera operation. {subject}.");
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Target is null for a delegate to a static method, so this line throws for static
            // delegates.
            return FormattableString.Invariant($"Wait operation for {this.taskProvider.Target.GetType().Name + "." + this.taskProvider.Method.Name}.");
        }
    }
}
