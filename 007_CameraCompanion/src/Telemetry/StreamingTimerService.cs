/*
 * Measures how long one stream is viewed and reports that time as a telemetry event. CreateTimer
 * first reports and discards any running timer, then remembers the stream type and custom data and
 * starts a fresh timer from the provider. SendTelemetryAndDisposeTimer stops the timer and reports
 * it, and Dispose does the same at shutdown. At most one timer runs at a time, and all of this
 * state changes under syncLock.
 */
using System;
using System.Collections.Immutable;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Common.ExecutionTime;
using Common.Telemetry;
using CameraCompanion.ApplicationStartup.Services;

namespace CameraCompanion.Telemetry
{
    [SingleInstance]
    internal sealed class StreamingTimerService : IStreamingTimerService, IAutoStartedPlugin
    {
        public const string TelemetryDataColumnsName = "Columns";
        private readonly Func<IExecutionTimer> executionTimerProvider;
        private IExecutionTimer executionTimer;
        private readonly object syncLock = new object();
        private StreamType currentStreamType;
        /// <summary>
        /// Extra key/value pairs added to the event for the current timer; may be null.
        /// </summary>
        private IImmutableDictionary<string, string> currentCustomData;

        public StreamingTimerService(Func<IExecutionTimer> executionTimerProvider)
        {
            this.executionTimerProvider = executionTimerProvider;
        }

        public void Start()
        {
        }

        public void Dispose()
        {
            SendTelemetryAndDisposeTimer();
        }


        public void CreateTimer(StreamType streamType, IImmutableDictionary<string, string> customData = null)
        {
            lock (syncLock)
            {
                // Calling the public method while holding the lock works because C# locks are
                // reentrant on the same thread.
                if (!(executionTimer is null))
                {
                    SendTelemetryAndDisposeTimer();
                }

                currentStreamType = streamType;
                currentCustomData = customData;
                executionTimer = executionTimerProvider.Invoke();
            }
        }

        public void SendTelemetryAndDisposeTimer()
        {
            lock (syncLock)
            {
                if (executionTimer is null)
                {
                    return;
                }

                // The timer is disposed and cleared before the length check, so short sessions are
                // discarded too and a second call returns early.
                TimeSpan streamingTime = executionTimer.GetTotalTime();
                executionTimer.Dispose();
                executionTimer = null;
                // Sessions under two seconds are dropped: 1.8 s sends nothing, while 12.34 s is
                // sent and logged as 12.3.
                if (streamingTime.TotalSeconds < 2.0)
                {
                    return;
                }

                Log.Debug($"Sending streaming telemetry. Stream type: {currentStreamType}. Time {Math.Round(streamingTime.TotalSeconds, 1)}");
                TrackData data = TrackData.Create().AddTimerSeconds(streamingTime, 1).AddStreamType(Convert(currentStreamType));
                if (!(currentCustomData is null))
                {
                    // Custom pairs are added after the timer and stream type entries.
                    foreach (var kvp in currentCustomData)
                    {
                        data.Add(kvp.Key, kvp.Value);
                        Log.Debug($"Sending streaming telemetry with custom data: {kvp.Key}:{kvp.Value}.");
                    }
                }

                Track.Event(TelemetryCategory.LiveView, TelemetryLabel.TimeInLiveView, data);
            }
        }

        /// <summary>
        /// Maps the enum to the label sent as the stream type; values without a case are reported
        /// as "Unknown".
        /// </summary>
        private static string Convert(StreamType streamType)
        {
            string value;
            switch (streamType)
            {
                case StreamType.LiveView:
                    value = "Live view";
                    break;

                case StreamType.Playback:
                    value = "Playback";
                    break;

                case StreamType.SplitView:
                    value = "Split view";
                    break;

                case StreamType.Sequence:
                    value = "Sequence";
                    break;

                default:
                    value = "Unknown";
                    break;
            }

            return value;
        }
    }
}
