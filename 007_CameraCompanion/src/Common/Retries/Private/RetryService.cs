/*
 * Runs an asynchronous operation up to a given number of attempts, with a fixed delay between
 * attempts, and reports each failed attempt to telemetry. Both public overloads check their
 * arguments and then call RetryInternalAsync. The non-generic overload wraps its action so it
 * returns true and passes no validators. An attempt fails when it throws a non-fatal exception or
 * when the optional result validator rejects its result. Cancellation, or an exception accepted by
 * the exception validator, ends the loop at once.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using NorraRia.Common.Delay;
using Common.Telemetry;

namespace CameraCompanion.Common.Retries.Private
{
    internal class RetryService : IRetryService
    {
        /// <summary>
        /// Telemetry field names that SendTrackData sends with each failed attempt.
        /// </summary>
        private const string ContextKey = "Context";
        private const string ExceptionKey = "Exception";
        private const string IsValidationErrorKey = "IsValidationError";
        private const string ExceptionTypeKey = "ExceptionType";
        private const string CallerMethodNameKey = "CallerMethodNameKey";
        private const string CustomInfoKey = "CustomInfoKey";
        private const string AttemptKey = "Attempt";
        private const string MaxAttemptsKey = "MaxAttempts";
        
        private readonly IDelayService delayService;

        public RetryService(IDelayService delayService)
        {
            this.delayService = delayService;
        }

        public async Task<TResult> RetryAsync<TResult>(Func<Task<TResult>> retryFunc, int maxRetries, TimeSpan delayBetweenRetries, CancellationToken ct, Func<TResult, bool> customValidator = null, string customTelemetryInfo = null, Func<Exception, bool> customExceptionValidator = null, [CallerMemberName] string callerName = "")
        {
            Parameter.RequiresNotNull(retryFunc, nameof(retryFunc));
            Parameter.Requires(maxRetries > 0, nameof(maxRetries));
            
            return await RetryInternalAsync(retryFunc, maxRetries, delayBetweenRetries, ct, customValidator, customTelemetryInfo, customExceptionValidator, callerName);
        }
        
        public async Task RetryAsync(Func<Task> retryFunc, int maxRetries, TimeSpan delayBetweenRetries, CancellationToken ct, string customTelemetryInfo = null, [CallerMemberName] string callerName = "")
        {
            Parameter.RequiresNotNull(retryFunc, nameof(retryFunc));
            Parameter.Requires(maxRetries > 0, nameof(maxRetries));

            // Passes its own callerName through, so telemetry names the original caller and not
            // this method.
            await RetryInternalAsync(async () => { await retryFunc.Invoke(); return true; }, maxRetries, delayBetweenRetries, ct, null, customTelemetryInfo, null, callerName);
        }
        
        private async Task<TResult> RetryInternalAsync<TResult>(Func<Task<TResult>> retryFunc, int maxRetries, TimeSpan delayBetweenRetries, CancellationToken ct, Func<TResult, bool> customValidator, string customTelemetryInfo, Func<Exception, bool> customExceptionValidator, string callerName)
        {
            Parameter.RequiresNotNull(retryFunc, nameof(retryFunc));
            Parameter.Requires(maxRetries > 0, nameof(maxRetries));
            
            var attempt = 0;
            Log.Debug($"Starting retry loop. Max retries: {maxRetries}, Delay between: {delayBetweenRetries}");
            // One id shared by every telemetry event of this call, so its failed attempts can be
            // grouped together.
            var context = Guid.NewGuid();
            
            while (true)
            {
                // attempt counts from 1, and maxRetries is the total number of attempts. With
                // maxRetries 3, the function runs at most three times with two delays in between.
                // With maxRetries 1, it runs once with no delay.
                attempt++;
                // Checked before every attempt, including the first, so an already-canceled token
                // throws before retryFunc runs.
                ct.ThrowIfCancellationRequested();

                try
                {
                    var result = await retryFunc();
                    if (customValidator != null && !customValidator(result))
                    {
                        Log.Info($"Validation error when executing attempt {attempt}.");
                        
                        SendTrackData(null, context, attempt, maxRetries, customTelemetryInfo, callerName);

                        // On the last attempt a rejected result is returned to the caller as it
                        // is, not thrown.
                        if (attempt >= maxRetries)
                        {
                            Log.Info($"Max retry count ({maxRetries}) reached.");
                            return result;
                        }
                    }
                    else
                    {
                        Log.Info($"Returning result.");
                        return result;
                    }
                }
                catch (OperationCanceledException)
                {
                    // This clause comes first, so any OperationCanceledException, including a
                    // TaskCanceledException from retryFunc, ends the loop with no telemetry and no
                    // further attempt.
                    Log.Info($"Retry was cancelled.");
                    throw;
                }
                catch (Exception exception) when(customExceptionValidator(exception))
                {
                    // An exception that the caller's validator accepts is rethrown at once, with
                    // no telemetry and no retry.
                    throw;
                }
                catch (Exception exception) when (exception.IsNotFatal())
                {
                    
                    Log.Info($"Error when executing attempt {attempt}. Exception: {exception}");
                    
                    SendTrackData(exception, context, attempt, maxRetries, customTelemetryInfo, callerName);

                    if (attempt >= maxRetries)
                    {
                        Log.Info($"Max retry count ({maxRetries}) reached.");
                        // On the last attempt the exception is rethrown with its original stack
                        // trace.
                        throw;
                    }
                }
                // Reached only after a failed attempt that was not the last, so no delay follows a
                // success or the final attempt.
                await delayService.WaitAsync(delayBetweenRetries, ct);
            }
        }

        /// <summary>
        /// IsValidationError is true exactly when exception is null, which separates a rejected
        /// result from a thrown exception. In that case the exception text and type fields are
        /// null.
        /// </summary>
        private static void SendTrackData(Exception exception, Guid context, int attempts, int maxAttempts, string customTelemetryInfo, string callerName)
        {
            var data = TrackData.Create()
                .Add(ContextKey, context.ToString())
                .Add(ExceptionKey, exception?.ToString())
                .Add(IsValidationErrorKey, exception == null)
                .Add(ExceptionTypeKey, exception?.GetType().ToString())
                .Add(CallerMethodNameKey, callerName)
                .Add(CustomInfoKey, customTelemetryInfo)
                .Add(AttemptKey, attempts)
                .Add(MaxAttemptsKey, maxAttempts);

            Track.Event(TelemetryCategory.Error, TelemetryLabel.RetryResult, data);
        }
    }
}
