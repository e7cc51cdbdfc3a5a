using System.Threading.Tasks;
using System.Threading;
using System;
using System.Runtime.CompilerServices;

namespace CameraCompanion.Common.Retries
{
    /// <summary>
    /// Reruns an operation until it succeeds, the retry limit is reached or cancellation is
    /// requested, waiting between attempts; customValidator decides whether a result counts as
    /// success, and the caller name is sent to telemetry.
    /// </summary>
    internal interface IRetryService
    {
        /// <summary>
        /// Retry until specified number of tries has been exceeded or cancellation token is requested.
        /// </summary>
        /// <typeparam name="TResult">Type of result of retried task.</typeparam>
        /// <param name="retryFunc">Retried task.</param>
        /// <param name="maxRetries">Max number of retries.</param>
        /// <param name="delayBetweenRetries">Delay time between retries.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <param name="customValidator">Delegate for validation of result of retried function.</param>
        /// <param name="customTelemetryInfo">Custom telemetry info.</param>
        /// <param name="customExceptionValidator">
        /// Delegate for validation of thrown exceptions during function execution.
        /// If returning true, another retry will not be initiated.
        /// </param>
        /// <returns>Result of retried function.</returns>
        Task<TResult> RetryAsync<TResult>(
            Func<Task<TResult>> retryFunc,
            int maxRetries,
            TimeSpan delayBetweenRetries,
            CancellationToken ct,
            Func<TResult, bool> customValidator = null,
            string customTelemetryInfo = null,
            Func<Exception, bool> customExceptionValidator = null,
            [CallerMemberName] string callerName = "");

        /// <summary>
        /// Retry until specified number of tries has been exceeded or cancellation token is requested.
        /// </summary>
        /// <param name="retryFunc">Retried task.</param>
        /// <param name="maxRetries">Max number of retries.</param>
        /// <param name="delayBetweenRetries">Delay time between retries.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <param name="customTelemetryInfo">Custom telemetry info.</param>
        Task RetryAsync(
            Func<Task> retryFunc,
            int maxRetries,
            TimeSpan delayBetweenRetries,
            CancellationToken ct,
            string customTelemetryInfo = null,
            [CallerMemberName] string callerName = "");
    }
}
