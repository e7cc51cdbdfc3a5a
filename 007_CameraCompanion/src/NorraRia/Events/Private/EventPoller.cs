/*
 * Polls the event client every five seconds, forwards new events to the connect event receiver,
 * and publishes connection up and down notifications on an observable. StartAsync loops until the
 * token is cancelled, asking for events since the newest timestamp seen so far, or since the
 * moment polling started if none has been seen. ProcessEventPoll filters and orders each batch and
 * advances that timestamp. HandleNetworkError counts consecutive network failures to decide when
 * to report a lost connection.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using NorraRia;
using NorraRia.Common.Delay;
using NorraRia.Common.Net;
using NorraRia.Event;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;
using Exception = System.Exception;

namespace CameraCompanion.NorraRia.Events.Private
{
    [SingleInstance]
    internal class EventPoller : IEventPoller, IEventPollerConnectionNotifier, IDisposable
    {
        private static readonly TimeSpan FiveSecondPollingDelay = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Two consecutive network errors are needed before a disconnection is published, and the
        /// same count gates the reconnected notification.
        /// </summary>
        private const int FailedAttemptsRequiredToNotifyError = 2;

        private readonly IEventClient eventClient;
        private readonly IDelayService delayService;
        private readonly IConnectEventReceiver connectEventReceiver;
        private readonly Subject<EventStreamConnectionNotification> subject;
        /// <summary>
        /// Newest received timestamp seen so far, and null until the first non-empty batch. It is
        /// not reset by StartAsync, so a restarted loop resumes from it rather than from the new
        /// start time.
        /// </summary>
        private DateTime? latestDate;
        private DateTime pollingStartTime;

        public EventPoller(IEventClient eventClient, IDelayService delayService, IConnectEventReceiver connectEventReceiver)
        {
            this.eventClient = eventClient;
            this.delayService = delayService;
            this.connectEventReceiver = connectEventReceiver;
            subject = new Subject<EventStreamConnectionNotification>();
        }

        /// <summary>Observable object of the connection status.</summary>
        public IObservable<EventStreamConnectionNotification> ConnectionChanged => subject;

        public void Dispose() => subject.Dispose();

        public async Task StartAsync(CancellationToken ct)
        {
            await Log.Context(async () =>
            {
                Log.Info("EventTrace - Started polling events");
                pollingStartTime = DateTime.UtcNow;

                try
                {
                    int attempts = 0;
                    bool reportedError = false;

                    while (!ct.IsCancellationRequested)
                    {
                        Log.Trace($"EventTrace - Requesting events from {latestDate ?? pollingStartTime}.");

                        var response = await eventClient.GetLatestEventsAsync(latestDate ?? pollingStartTime, ct);

                        // Errors other than NetworkError fall through both branches, so they
                        // neither reset nor advance the failure count.
                        if (response.HasError == false)
                        {
                            // Once an error has been reported, the restored connection is reported with the first successful response.
                            if (attempts >= FailedAttemptsRequiredToNotifyError)
                            {
                                subject.OnNext(new EventStreamConnectionNotification(true));
                                reportedError = false;
                            }
                            // Any success resets the count, so failures must be consecutive to
                            // trigger a report.
                            attempts = 0;

                            if (response.Data != null && response.Data.Any())
                            {
                                ProcessEventPoll(response);
                            }
                        }
                        else if (response.Status == ResponseStatus.NetworkError)
                        {
                            HandleNetworkError(ref attempts, ref reportedError);
                        }

                        // No need to delay if cancelled
                        await delayService.WaitAsync(FiveSecondPollingDelay, ct);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation thrown by the client or the delay service ends the loop here.
                    // Other exceptions are not caught here.
                    Log.Info("EventTrace - Cancelled");
                }

                Log.Info("EventTrace - Stopped polling events");
            });
        }

#pragma warning disable SA1600 // Elements should be documented
        private void ProcessEventPoll(Response<System.Collections.Generic.IEnumerable<EventDto>> response)
#pragma warning restore SA1600 // Elements should be documented
        {
            // If this is the first request, latestDate will not have a value so every event reply
            // from connect needs to be processed.
            // Otherwise, filter out some events from the response based on process state. Then
            // store the reference date for the next request.
            var updatedEvents = latestDate.HasValue ?
                response.Data.Where(e => e.ReceivedTimestamp > latestDate.Value).ToList() :
                response.Data.ToList();

            // The maximum is taken over the whole response rather than the filtered events, so the
            // next request starts at the newest timestamp the server returned. Because the filter
            // is a strict greater-than, an event with a timestamp equal to it is dropped next
            // time. For example, with latestDate at 10:00, an event stamped 10:00 that arrives
            // again is skipped.
            latestDate = response.Data.Select(e => e.ReceivedTimestamp).Max();

            //Ensure process order
            updatedEvents = updatedEvents.OrderBy(e => e.ReceivedTimestamp).ToList();

            connectEventReceiver.ProcessEventInformation(updatedEvents);
        }

#pragma warning disable SA1600 // Elements should be documented
        private void HandleNetworkError(ref int attempts, ref bool reportedError)
#pragma warning restore SA1600 // Elements should be documented
        {
            // Example: the first network error gives attempts 1 and no report. The second gives 2
            // and publishes false once. Later errors keep counting, but reportedError suppresses
            // repeats until a success clears it.
            attempts++;
            Log.Trace($"EventTrace - Polling failed due to network error. Attempt {attempts}");

            if (attempts >= FailedAttemptsRequiredToNotifyError && !reportedError)
            {
                Log.Warn($"EventTrace - Polling failed too many times. Sending connection error.");
                subject.OnNext(new EventStreamConnectionNotification(false));
                reportedError = true;
            }
        }
    }
}
