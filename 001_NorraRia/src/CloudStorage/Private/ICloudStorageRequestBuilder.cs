/*
 * Builds a Request for each cloud storage call synchronously, taking the same device id and action
 * rule name that fill the path templates.
 */
using NorraRia.Common;

namespace NorraRia.CloudStorage.Private
{
    internal interface ICloudStorageRequestBuilder
    {
        Request BuildGetStatusRequest(string deviceId);

        Request BuildActivateCloudStorageRequest(string deviceId, string actionRuleName);

        Request BuildDeactivateCloudStorageRequest(string deviceId, string actionRuleName);

        Request BuildGetRecordingsCountRequest(string deviceId, string actionRuleName);

        Request BuildGetEarliestRecordingRequest(string deviceId, string actionRuleName);
    }
}
