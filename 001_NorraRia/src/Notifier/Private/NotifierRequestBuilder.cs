/*
 * Builds Request objects that read, set or delete a device's schedule on the event notifier
 * service. Each method checks its arguments, builds the shared /devices/{id}/schedule path through
 * the base class, and serializes any DTO body with the injected JSON serializer.
 */
namespace NorraRia.Notifier.Private
{
    using System.Net.Http;

    using NorraRia.Common;
    using NorraRia.Internal;
    using Telvonex.Core.Contracts;

    internal sealed class NotifierRequestBuilder :
        ConnectRequestBuilderBase,
        INotifierRequestBuilder
    {
        /// <summary>
        /// Used only to turn schedule DTOs into request bodies. The GET request has no body and
        /// does not use it.
        /// </summary>
        private readonly IJsonSerializer jsonSerializer;

        public NotifierRequestBuilder(IJsonSerializer jsonSerializer, IUriHelper uriHelper)
            : base(uriHelper, ConnectService.EventNotifier)
        {
            this.jsonSerializer = jsonSerializer;
        }

        public Request BuildGetDeviceScheduleRequest(string deviceId)
        {
            // Rejects a null, empty or whitespace-only id before it goes into the path.
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);

            return new Request(
                this.BuildEncodedUri("/devices/{0}/schedule", deviceId),
                HttpMethod.Get,
                string.Empty,
                null);
        }

        public Request BuildDeleteDeviceScheduleRequest(string deviceId, ScheduleToDeleteDto scheduleToDeleteDto)
        {
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);
            Parameter.RequiresNotNull(scheduleToDeleteDto);

            // Uses the same path as GET, but the schedule to remove is sent as a serialized JSON
            // body.
            return new Request(
                this.BuildEncodedUri("/devices/{0}/schedule", deviceId),
                HttpMethod.Delete,
                this.jsonSerializer.SerializeObject(scheduleToDeleteDto),
                null);
        }

        public Request BuildSetDeviceScheduleRequest(string deviceId, ScheduleDto scheduleDto)
        {
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);
            Parameter.RequiresNotNull(scheduleDto);

            // Sends the full schedule DTO as the JSON body of a POST.
            return new Request(
                this.BuildEncodedUri("/devices/{0}/schedule", deviceId),
                HttpMethod.Post,
                this.jsonSerializer.SerializeObject(scheduleDto),
                null);
        }
    }
}
