/*
 * Shapes each firmware operation into a Request against the device service, which is handed to the
 * base class in the constructor. Identifiers go into the path templates, and the deployments
 * lookup puts its three filters in the query. Only the folder policy carries a JSON body, made by
 * the injected serializer.
 */
using System;
using System.Collections.Specialized;
using System.Net.Http;
using NorraRia.Common;
using NorraRia.Internal;

namespace NorraRia.Firmware.Private
{
    /// <summary>
    /// Builds firmware requests on the paths in FirmwareApiConstants; track and schedule travel as
    /// their names.
    /// </summary>
    internal sealed class FirmwareRequestBuilder : ConnectRequestBuilderBase, IFirmwareRequestBuilder
    {
        private readonly IJsonSerializer jsonSerializer;

        public FirmwareRequestBuilder(IUriHelper uriHelper, IJsonSerializer jsonSerializer)
            : base(uriHelper, ConnectService.Device)
        {
            this.jsonSerializer = jsonSerializer;
        }

        public Request BuildSetFolderPolicy(string folderId, FirmwareTrack track, ScheduleType scheduleType)
        {
            Uri uri = BuildEncodedUri(FirmwareApiConstants.FolderPolicyPath, folderId);
            // ToString gives the enum member's name, and a numeric value that matches no member
            // gives its digits instead.
            string json = jsonSerializer.SerializeObject(new { track = track.ToString(), scheduleType = scheduleType.ToString() });
            return new Request(uri, HttpMethod.Put, json, null);
        }

        public Request BuildGetFirmwareStatus(string folderId)
        {
            Uri uri = BuildEncodedUri(FirmwareApiConstants.FirmwareStatusPath, folderId);
            // Reads carry an empty body and null as the last argument.
            return new Request(uri, HttpMethod.Get, string.Empty, null);
        }

        public Request BuildTriggerAvailableUpgrade(string deviceId)
        {
            Uri uri = BuildEncodedUri(FirmwareApiConstants.TriggerUpgradePath, deviceId);
            return new Request(uri, HttpMethod.Post, string.Empty, null);
        }

        public Request BuildGetFirmwareDeployments(string firmwareVersion, string hardwareId, FirmwareTrack track)
        {
            // NameValueCollection keeps insertion order, so the query lists version, hardware id
            // and track in that order.
            var query = new NameValueCollection
            {
                { FirmwareApiConstants.FirmwareVersionQueryKey, firmwareVersion },
                { FirmwareApiConstants.HardwareIdQueryKey, hardwareId },
                { FirmwareApiConstants.TrackQueryKey, track.ToString() }
            };
            Uri uri = BuildEncodedUri(FirmwareApiConstants.DeploymentsPath, query);
            return new Request(uri, HttpMethod.Get, string.Empty, null);
        }
    }
}
