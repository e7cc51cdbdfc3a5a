/*
 * Turns GraphQL retry and failure events into telemetry notifications. Each notification is a list
 * of string key/value pairs sent through the injected publisher. Two overloads take an exception,
 * and two take the GraphQL error array, which is first serialized to JSON; the retry variants also
 * add the attempt number and the delay. All four publish under the Error category with the name
 * "Retry". Each one tags the endpoint as "VmsApi" along with the short name of the response type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using NorraRia.Common;
using GraphQL;
using NorraRia.Telemetry;

namespace NorraRia.Vms.Private
{
    internal class VmsTelemetryHelper : IVmsTelemetryHelper
    {
        private const string Endpoint = "VmsApi";

        private readonly ITelemetryPublisher telemetryPublisher;
        private readonly IJsonSerializer jsonSerializer;

        public VmsTelemetryHelper(ITelemetryPublisher telemetryPublisher, IJsonSerializer jsonSerializer)
        {
            this.telemetryPublisher = telemetryPublisher;
            this.jsonSerializer = jsonSerializer;
        }

        public void TrackRetryData<T>(int attempt, TimeSpan timeBetween, Exception exception)
        {
            // nameof(Endpoint) yields "Endpoint", the same key the other overloads spell out.
            // Example: attempt 2 after 3 seconds gives TimeBetween "00:00:03" and Attempt "2".
            // Invariant culture keeps the number free of local formatting.
            var data = new List<ValueTuple<string, string>>
            {
                ValueTuple.Create(nameof(Endpoint), Endpoint),
                ValueTuple.Create("TimeBetween", timeBetween.ToString()),
                ValueTuple.Create("ResponseType", typeof(T).Name),
                ValueTuple.Create("Attempt", attempt.ToString(CultureInfo.InvariantCulture)),
                ValueTuple.Create("Exception", exception.ToString())
            };

            var notification =
                new TelemetryNotification(data, TelemetryCategory.Error, "Retry");
            telemetryPublisher.Notify(notification);
        }

        public void TrackData<T>(Exception exception)
        {
            var data = new List<ValueTuple<string, string>>
            {
                ValueTuple.Create("Endpoint", Endpoint),
                ValueTuple.Create("ResponseType", typeof(T).Name),
                ValueTuple.Create("Exception", exception.ToString())
            };

            var notification =
                new TelemetryNotification(data, TelemetryCategory.Error, "Retry");
            telemetryPublisher.Notify(notification);
        }

        public void TrackRetryData<T>(int attempt, TimeSpan timeBetween, GraphQLError[] graphQLErrors)
        {
            // The whole error array becomes one JSON string under the "Errors" key, rather than
            // one pair per error.
            var serializedErrors = jsonSerializer.SerializeObject(graphQLErrors);

            var data = new List<ValueTuple<string, string>>
            {
                ValueTuple.Create("TimeBetween", timeBetween.ToString()),
                ValueTuple.Create("Attempt", attempt.ToString(CultureInfo.InvariantCulture)),
                ValueTuple.Create(nameof(Endpoint), Endpoint),
                ValueTuple.Create("ResponseType", typeof(T).Name),
                ValueTuple.Create("Errors", serializedErrors)
            };

            var notification =
                new TelemetryNotification(data, TelemetryCategory.Error, "Retry");
            telemetryPublisher.Notify(notification);
        }

        public void TrackData<T>(GraphQLError[] graphQLErrors)
        {
            var serializedErrors = jsonSerializer.SerializeObject(graphQLErrors);
            var data = new List<ValueTuple<string, string>>
            {
                ValueTuple.Create(nameof(Endpoint), Endpoint),
                ValueTuple.Create("ResponseType", typeof(T).Name),
                ValueTuple.Create("Errors", serializedErrors)
            };

            var notification =
                new TelemetryNotification(data, TelemetryCategory.Error, "Retry");
            telemetryPublisher.Notify(notification);
        }
    }
}
