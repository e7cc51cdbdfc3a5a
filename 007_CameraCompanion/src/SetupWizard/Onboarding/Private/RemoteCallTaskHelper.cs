/*
 * Joins a remote call with a task waiting for a follow-up ready event, and returns the call's
 * response only when both succeed. If the call throws or reports failure, the event wait is
 * canceled and awaited before the error is rethrown or the failed response is returned. The
 * one-type overload wraps a plain Task as a successful ServiceResponse<bool>.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Service;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    internal class RemoteCallTaskHelper
    {
         /// <summary>
         /// waitForEventCts must be the source whose token the wait task observes. Otherwise Cancel
         /// does not end the wait, and the await below keeps waiting.
         /// </summary>
         public static async Task<ServiceResponse<T>> WaitForCompletedAsync<T, TU>(
            Task<ServiceResponse<T>> remoteCallTask,
            Task<ServiceResponse<TU>> waitForReadyEventTask,
            CancellationTokenSource waitForEventCts)
        {
            ServiceResponse<T> remoteCallResponse;

            try
            {
                remoteCallResponse = await remoteCallTask;
            }
            catch (Exception anyException) when (anyException.IsNotFatal())
            {
                waitForEventCts.Cancel();
                await SafeWaitForExitAsync(waitForReadyEventTask);
                throw;
            }

            if (!remoteCallResponse.Success)
            {
                waitForEventCts.Cancel();
                await SafeWaitForExitAsync(waitForReadyEventTask);
                return remoteCallResponse;
            }

            // Reached only after a successful call. Exceptions from the wait, including
            // cancellation, propagate from here.
            ServiceResponse<TU> waitResponse = await waitForReadyEventTask;

            if (!waitResponse.Success)
            {
                // A failed wait discards the call's own response and returns the generic failure.
                return ServiceResponse<T>.FailedResponse;
            }

            return remoteCallResponse;
        }

        public static async Task<ServiceResponse<T>> WaitForCompletedAsync<T>(
            Task<ServiceResponse<T>> remoteCallTask,
            Task waitForReadyEventTask,
            CancellationTokenSource waitForEventCts)
        {
            return await WaitForCompletedAsync(remoteCallTask, ToServiceResponseTaskAsync(waitForReadyEventTask), waitForEventCts);
        }

        /// <summary>
        /// Yields true once waitTask completes. A fault or cancellation of waitTask is rethrown
        /// instead.
        /// </summary>
        private static async Task<ServiceResponse<bool>> ToServiceResponseTaskAsync(Task waitTask)
        {
            await waitTask;
            return new ServiceResponse<bool>(true);
        }

        /// <summary>
        /// Only cancellation is swallowed. Any other exception from the wait propagates, and in the
        /// catch path above it replaces the exception that was about to be rethrown.
        /// </summary>
        private static async Task SafeWaitForExitAsync(Task task)
        {
            try
            {
                await task;
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Operation canceled.");
            }
        }
    }
}
