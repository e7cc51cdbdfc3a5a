/*
 * Adapts the Cloud Bridge authentication service to the generic basic-authentication header
 * provider, so an HTTP client can ask for a header without depending on the service.
 */
using System.Collections.Generic;
using NorraRia.CloudBridge.Configuration;
using NorraRia.Common.Net;

namespace NorraRia.CloudBridge.Net.Private
{
  internal class BasicHttpAuthenticationHeaderProvider : IBasicAuthenticationHeaderProvider
  {
    private readonly ICloudBridgeAuthenticationService cloudBridgeAuthenticationService;

    public BasicHttpAuthenticationHeaderProvider(ICloudBridgeAuthenticationService cloudBridgeAuthenticationService)
    {
      this.cloudBridgeAuthenticationService = cloudBridgeAuthenticationService;
    }

    /// <summary>
    /// Passes the service's current value through unchanged; a null result makes the caller send
    /// without a header.
    /// </summary>
    public KeyValuePair<string, string>? TryGetHeader()
    {
      return cloudBridgeAuthenticationService.AuthenticationHeader;
    }
  }
}
