/*
 * Turns device operations into Request objects for the device service, which the base class is
 * told about through ConnectService.Device. Each method places its identifiers into a path
 * template through BuildEncodedUri and picks the HTTP verb. It then either sends an empty body or
 * serializes a DTO to JSON with the injected serializer. Nothing is sent here; each method only
 * builds and returns the request.
 */
using System;
using System.Net.Http;
using NorraRia.Common;
using NorraRia.Internal;

namespace NorraRia.Devices.Private
{
    internal sealed class DeviceRequestBuilder : ConnectRequestBuilderBase, IDeviceRequestBuilder
    {
        /// <summary>
        /// Used only by the methods that carry a body: add device, update device and add topic.
        /// </summary>
        private readonly IJsonSerializer jsonSerializer;

        public DeviceRequestBuilder(IUriHelper uriHelper, IJsonSerializer jsonSerializer) 
            : base (uriHelper, ConnectService.Device)
        {
            this.jsonSerializer = jsonSerializer;
        }

        public Request BuildGetDeviceRequest(string deviceId)
        {
            Uri uri = BuildEncodedUri("/devices/{0}", deviceId);
            // Reads have no body, so string.Empty is passed as the content.
            Request request = new Request(uri, HttpMethod.Get, string.Empty, null);

            return request;
        }

        public Request BuildGetDevicesFromFolderRequest(string id)
        {
            Uri uri = BuildEncodedUri("/folders/{0}/devices", id);
            Request request = new Request(uri, HttpMethod.Get, string.Empty, null);

            return request;
        }

        public Request BuildAddDeviceRequest(DeviceToAddDto deviceToAddDto)
        {
            // Adding and removing a device use the /v2/devices route, while reading and updating a
            // single device use /devices/{id}.
            Uri uri = BuildEncodedUri("/v2/devices");
            string json = jsonSerializer.SerializeObject(deviceToAddDto);
            Request request = new Request(uri, HttpMethod.Post, json, null);

            return request;
        }

        public Request BuildRemoveDeviceRequest(string deviceId)
        {
            Uri uri = BuildEncodedUri("/v2/devices/{0}", deviceId);
            Request request = new Request(uri, HttpMethod.Delete, string.Empty, null);

            return request;
        }

        public Request BuildUpdateDeviceRequest(string deviceId, DeviceToUpdateDto deviceToUpdateDto)
        {
            // The update goes out as a POST to the same path the GET above reads, with the
            // serialized changes as the body.
            Uri uri = BuildEncodedUri("/devices/{0}", deviceId);
            string json = jsonSerializer.SerializeObject(deviceToUpdateDto);
            Request request = new Request(uri, HttpMethod.Post, json, null);

            return request;
        }

        public Request BuildAddTopicRequest(string deviceId, DeviceTopicToAddRequestDto dto)
        {
            // Same path as BuildGetDeviceEventTopicsRequest; only the verb and the body tell
            // adding a topic apart from listing the topics.
            Uri uri = BuildEncodedUri("/devices/{0}/eventtopics", deviceId);
            var json = jsonSerializer.SerializeObject(dto);
            Request request = new Request(uri, HttpMethod.Post, json, null);

            return request;
        }

        public Request BuildGetDeviceEventTopicsRequest(string deviceId)
        {
            Uri uri = BuildEncodedUri("/devices/{0}/eventtopics", deviceId);
            Request request = new Request(uri, HttpMethod.Get, string.Empty, null);

            return request;
        }

        public Request BuildRemoveTopicRequest(string deviceId, string topicId)
        {
            // Both ids fill the template in order: deviceId goes to {0} and topicId to {1}.
            Uri uri = BuildEncodedUri("/devices/{0}/eventtopics/{1}", deviceId, topicId);
            Request request = new Request(uri, HttpMethod.Delete, string.Empty, null);

            return request;
        }

        public Request BuildGetAllVideoChannelsRequest(string deviceId)
        {
            Uri uri = BuildEncodedUri("/devices/{0}/videochannels", deviceId);
            Request request = new Request(uri, HttpMethod.Get, string.Empty, null);

            return request;
        }

        public Request BuildGetSnapshotRequest(string deviceId, string videoChannelId)
        {
            Uri uri = BuildEncodedUri("/devices/{0}/videochannels/{1}/snapshot", deviceId, videoChannelId);
            Request request = new Request(uri, HttpMethod.Get, string.Empty, null);

            return request;
        }
    }
}
