/*
 * Builds the HTTP requests for the cloud storage service, all under one path per device and,
 * optionally, per action rule. The base class, given the CloudStorage service, turns each path
 * template and its arguments into a URI through BuildEncodedUri, with the arguments filling {0}
 * and {1}.
 */
using System.Net.Http;
using NorraRia.Common;
using NorraRia.Internal;

namespace NorraRia.CloudStorage.Private
{
  internal sealed class CloudStorageRequestBuilder : ConnectRequestBuilderBase, ICloudStorageRequestBuilder
  {
    public CloudStorageRequestBuilder(IUriHelper uriHelper) : base(uriHelper, ConnectService.CloudStorage)
    {
    }

    public Request BuildGetStatusRequest(string deviceId)
    {
      return new Request(BuildEncodedUri("/cloudstorage/{0}", deviceId), HttpMethod.Get);
    }

    public Request BuildActivateCloudStorageRequest(string deviceId, string actionRuleName)
    {
      return new Request(BuildEncodedUri("/cloudstorage/{0}/{1}", deviceId, actionRuleName), HttpMethod.Post);
    }

    /// <summary>
    /// Uses the same path as activation, and only the method differs: POST activates and DELETE
    /// deactivates.
    /// </summary>
    public Request BuildDeactivateCloudStorageRequest(string deviceId, string actionRuleName)
    {
      return new Request(BuildEncodedUri("/cloudstorage/{0}/{1}", deviceId, actionRuleName), HttpMethod.Delete);
    }

    /// <summary>
    /// For example, deviceId cam1 and rule r1 give the path /cloudstorage/cam1/r1/count before the
    /// base class builds the URI.
    /// </summary>
    public Request BuildGetRecordingsCountRequest(string deviceId, string actionRuleName)
    {
      return new Request(BuildEncodedUri("/cloudstorage/{0}/{1}/count", deviceId, actionRuleName), HttpMethod.Get);
    }

    public Request BuildGetEarliestRecordingRequest(string deviceId, string actionRuleName)
    {
      return new Request(BuildEncodedUri("/cloudstorage/{0}/{1}/earliesttime", deviceId, actionRuleName), HttpMethod.Get);
    }
  }
}
