/*
 * Lets callers wait for a job, identified by correlation id, to finish. Process turns "completed"
 * and "failed" operation and WebRTC onboarding events into job notifications on a replay subject
 * that keeps the last five minutes, so a waiter that starts after the event arrived still sees it.
 * WaitAsync filters that subject by id, takes the first match and applies a deadline. A sign-out
 * during the wait injects a cancelled notification for the same id, which ends the wait. The
 * result is Completed, Failed or TimedOut.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using NorraRia.Event;
using NorraRia.Event.Operation;
using NorraRia.Event.WebRtcOnboarding;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.SignIn.Subscriptions;

namespace CameraCompanion.NorraRia.Events.Private.Processors
{
    [SingleInstance]
    internal class JobAwaiter : IConnectEventProcessor, IDisposable, IJobAwaiter
    {
        private readonly ISignOutSubscription signOutSubscription;
        /// <summary>
        /// The replay window is time-based. If a job's event arrived more than five minutes before
        /// WaitAsync subscribes, it is no longer replayed and the wait ends in a timeout.
        /// </summary>
        private readonly ReplaySubject<JobNotificationBase> subject;

        public JobAwaiter(ISignOutSubscription signOutSubscription)
        {
            this.signOutSubscription = signOutSubscription;
            subject = new ReplaySubject<JobNotificationBase>(TimeSpan.FromMinutes(5));
        }

        public void Dispose() => subject.Dispose();

        public void Process(EventDto eventDto)
        {
            if (eventDto is OperationEventDto operationEventDto)
            {
                var type = ConvertEventType(eventDto.EventType);
                if (type == EventType.Unknown)
                {
                    Log.Warn($"Received operation event with unexpected event type: {eventDto.EventType}");
                    return;
                }

                // The status info is optional. When it is missing or has no message, the
                // notification carries an empty string.
                operationEventDto.Data.TryGetStatusInfo(out var statusInfo);
                var jobNotification = new JobNotification(eventDto.CorrelationId, type, statusInfo?.Message ?? string.Empty);
                subject.OnNext(jobNotification);
            }

            if (eventDto is WebRtcOnboardingEventDto webRtcOnboardingEventDto)
            {
                var type = ConvertEventType(eventDto.EventType);
                if (type == EventType.Unknown)
                {
                    Log.Warn($"Received WebRTC onboarding event with unexpected event type: {eventDto.EventType}");
                    return;
                }

                // The same fallback applies here: a missing message becomes an empty string.
                webRtcOnboardingEventDto.Data.TryGetMessage(out var message);
                var jobNotification = new JobNotification(eventDto.CorrelationId, type, message ?? string.Empty);
                subject.OnNext(jobNotification);
            }
        }

        public async Task<JobCompletionStatus> WaitAsync(string id, TimeSpan timeout)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id);

            Log.Info($"Started waiting for job with id: {id}.");

            // The sign-out subscription lives for the whole wait because of the using declaration.
            // A sign-out pushes a CancelledJobNotification with this id into the shared subject,
            // where it is also kept in the replay buffer like any other notification.
            using var sub = signOutSubscription.GetObservable().Subscribe(a => subject.OnNext(new CancelledJobNotification(id)));

            try
            {
                // The DateTime overload of Timeout sets an absolute deadline from local time. For
                // example, a 30-second wait started at 10:00:00 throws TimeoutException at
                // 10:00:30 if no matching notification has been replayed or pushed by then.
                // Take(1) completes after the first match, so awaiting yields that single item.
                var n = await subject.Where(n => n.CorrelationId == id)
                                     .Take(1)
                                     .Timeout(DateTime.Now.AddMilliseconds(timeout.TotalMilliseconds));

                // Log sign outs as debug because it should be very common for users to quickly sign off (e.g. since testing) and we don't
                // want to log too much in our logs, especially since this event is quite useless when debugging anyway.
                if (n is CancelledJobNotification cjn)
                {
                    Log.Debug($"Job {cjn.CorrelationId} aborted by sign out event.");
                    // A wait ended by sign-out is reported as Completed, not as Failed or
                    // TimedOut.
                    return JobCompletionStatus.Completed;
                }

                var jn = n as JobNotification;
                Log.Info($"Finished waiting for job with id: {id}.");

                // A notification of type Failed gives Failed. Any other JobNotification, which
                // Process only creates as Completed, falls through to Completed.
                if (jn is null || jn.Type is EventType.Failed)
                {
                    Log.Error($"Job with id: {id} failed. {jn?.Message}");
                    return JobCompletionStatus.Failed;
                }

                return JobCompletionStatus.Completed;
            }
            catch (TimeoutException e)
            {
                Log.Warn($"Job with id: {id} timed out after {timeout.TotalSeconds} seconds. {e}");
                return JobCompletionStatus.TimedOut;
            }
        }

        /// <summary>
        /// Only the exact lowercase strings "completed" and "failed" map to a known type. Anything
        /// else, including other casing, is Unknown, and Process drops it with a warning.
        /// </summary>
        private static EventType ConvertEventType(string eventType)
        {
            return eventType switch
            {
                "completed" => EventType.Completed,
                "failed" => EventType.Failed,
                _ => EventType.Unknown
            };
        }


        private class JobNotification : JobNotificationBase
        {
            public JobNotification(string correlationId, EventType type, string message) : base(correlationId)
            {
                Type = type;
                Message = message;
            }

            public EventType Type { get; }

            public string Message { get; }
        }

        private class CancelledJobNotification : JobNotificationBase
        {
            public CancelledJobNotification(string correlationId) : base(correlationId)
            {
            }
        }

        /// <summary>
        /// Common base for the two notification kinds on the subject. WaitAsync matches
        /// CorrelationId against the awaited id using ordinary string equality.
        /// </summary>
        private class JobNotificationBase
        {
            protected JobNotificationBase(string correlationId)
            {
                CorrelationId = correlationId;
            }

            public string CorrelationId { get; }
        }
    }
}
