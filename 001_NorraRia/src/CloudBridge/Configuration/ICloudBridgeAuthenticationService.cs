/*
 * Exposes the cloud bridge authentication value both as a raw string and as a ready header name
 * and value pair.
 */
using System.Collections.Generic;

namespace NorraRia.CloudBridge.Configuration
{
    internal interface ICloudBridgeAuthenticationService
    {
        string AuthenticationString { get; }

        KeyValuePair<string, string> AuthenticationHeader { get; }
    }
}
