/*
 * Forwards telemetry notifications raised by the NorraRia notifier into the application's own
 * Track pipeline. Start subscribes to the notifier's event stream and Dispose ends that
 * subscription. For each notification in between, the external category is mapped to the local one
 * and the label is passed on unchanged. The name/value pairs become a dictionary, with blank
 * values replaced by "Unavailable".
 */
using NorraRia.Telemetry;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.ApplicationStartup.Services;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Common.Telemetry;
using TelemetryCategory = Common.Telemetry.TelemetryCategory;

namespace CameraCompanion.Telemetry.Private
{
    [SingleInstance]
    internal class ExternalTelemetryListener: IAutoStartedPlugin, IDisposable
    {
        private readonly ITelemetryNotifier telemetryNotifier;
        /// <summary>
        /// Null until Start runs, and set back to null by Dispose.
        /// </summary>
        private IDisposable subscription;
        
        public ExternalTelemetryListener(ITelemetryNotifier telemetryNotifier)
        {
            this.telemetryNotifier = telemetryNotifier;
        }
        
        public void Start()
        {
            subscription = telemetryNotifier.TelemetryEvent.Subscribe(HandleTelemetryEvent);
        }

        public void Dispose()
        {
            // The null check lets Dispose run safely before Start. Clearing the field makes a
            // second Dispose do nothing.
            subscription?.Dispose();
            subscription = null;
        }

        private static void HandleTelemetryEvent(TelemetryNotification notification)
        {
            TelemetryCategory category = ConvertConnectCategory(notification.Category);

            string label = notification.Label;
            
            // Duplicate names in one notification make ToDictionary throw. A value that is null,
            // empty or whitespace, such as ("fw", " "), is sent as ("fw", "Unavailable").
            var data = notification.DataToTrack.ToDictionary(
                c => c.name,
                c => string.IsNullOrWhiteSpace(c.value) ? "Unavailable" : c.value);

            Track.Event(category, label, data);
        }

        /// <summary>
        /// Only Connect and Camera are mapped; the two enums share names here but are distinct
        /// types.
        /// </summary>
        private static TelemetryCategory ConvertConnectCategory(global::NorraRia.Telemetry.TelemetryCategory connectCategory)
        {
            switch (connectCategory)
            {
                case global::NorraRia.Telemetry.TelemetryCategory.Connect:
                    return TelemetryCategory.Connect;
                case global::NorraRia.Telemetry.TelemetryCategory.Camera:
                    return TelemetryCategory.Camera;
                default:
                    // Any other category throws inside the subscription handler, so that
                    // notification is not tracked and the exception escapes the handler.
                    throw new ArgumentOutOfRangeException(nameof(connectCategory), connectCategory, null);
            }
        }
    }
}
