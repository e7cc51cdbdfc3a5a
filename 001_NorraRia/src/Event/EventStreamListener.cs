/*
 * Receives MQTT messages from the event stream connector, parses each one into an EventDto and
 * republishes it on an observable, suppressing duplicates. StartAsync must run first: it connects
 * for a user and subscribes HandleEvent to the message stream. A lock-guarded history set
 * remembers recent events by EventDto equality. A one-minute timer purges entries whose received
 * time is over sixty seconds old, so a duplicate is only caught within that window.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Text;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using System.Timers;
using NorraRia.Event.Private;
using Telvonex.Core.Logging;
using MQTTnet;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NorraRia.Event
{
    [SingleInstance]
    internal class EventStreamListener : IEventStreamListener, IDisposable
    {
        /// <summary>
        /// An entry becomes eligible for removal 60 seconds after its received timestamp. Because
        /// the timer fires once a minute, it may stay in the set for up to about two minutes.
        /// </summary>
        private const int AllowedAliveSecondsBeforeEventPurge = 60;
        private readonly Timer timer = new Timer(TimeSpan.FromMinutes(1).TotalMilliseconds);
        private readonly Subject<EventDto> subject = new Subject<EventDto>();
        private readonly object locker = new object();
        private readonly HashSet<EventDto> eventHistorySet = new HashSet<EventDto>();
        private readonly IEventParser eventParser;
        private readonly IEventStreamConnector eventStreamConnector;
        private IObservable<MqttApplicationMessage> mqttMessageStream;

        public EventStreamListener(IEventParser eventParser, IEventStreamConnector eventStreamConnector)
        {
            this.eventParser = eventParser;
            this.eventStreamConnector = eventStreamConnector;
            timer.Elapsed += this.PurgeHistory;
            timer.AutoReset = true;
            timer.Enabled = true;
        }

        public IObservable<EventDto> EventReceived => subject;

        public async Task StartAsync(string userId)
        {
            Log.Info("Starting the event stream listener.");

            mqttMessageStream = await eventStreamConnector.ConnectAsync(userId);
            // The returned subscription is not stored. Each StartAsync call subscribes HandleEvent
            // to the stream it has just obtained.
            mqttMessageStream.Subscribe(HandleEvent);
        }

        public async Task StopAsync()
        {
            Log.Info("Stopping the event stream listener.");

            try
            {
                // Disconnect failures judged non-fatal by IsNotFatal are only logged at debug
                // level, so StopAsync completes normally.
                await eventStreamConnector.DisconnectAsync();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Debug($"Exception when stopping MQTT event stream. Exception: {ex}");
            }
        }

        public void Dispose()
        {
            timer?.Dispose();
            this.subject?.Dispose();
        }
        
        private void HandleEvent(MqttApplicationMessage m)
        {
            // The payload is decoded as UTF-8 JSON. Parse errors are logged and the message is skipped.
            EventDto eventData;
            try
            {
                JObject eventObject = JsonConvert.DeserializeObject<JObject>(Encoding.UTF8.GetString(m.Payload));
                eventData = this.eventParser.ParseEventDto(eventObject);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Debug($"Exception when parsing MQTT event. Exception: {ex}");
                return;
            }
                                
            // The check and the insert share the lock taken by the purge. Elapsed runs on a
            // thread-pool thread, and HashSet is not thread-safe.
            lock (locker)
            {
                if (eventHistorySet.Contains(eventData))
                {
                    Log.Trace($"Skipping duplicate event with correlationId {eventData.CorrelationId}.");
                    return;
                }

                eventHistorySet.Add(eventData);
            }

            // OnNext runs outside the lock, so subscriber work does not hold up the purge or other
            // messages.
            subject.OnNext(eventData);
        }

        private void PurgeHistory(object source, ElapsedEventArgs e)
        {
            lock (locker)
            {
                // Both sides are compared in UTC. For example, an event received 61 seconds ago is
                // removed, while one received 59 seconds ago stays.
                eventHistorySet.RemoveWhere(el =>
                    el.ReceivedTimestamp.ToUniversalTime().AddSeconds(AllowedAliveSecondsBeforeEventPurge) < DateTime.Now.ToUniversalTime());
            }
        }
    }
}
