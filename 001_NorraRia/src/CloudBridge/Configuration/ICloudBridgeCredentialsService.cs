/*
 * Supplies the cloud bridge credential and whether it comes from outside this component.
 */
using System.Net;

namespace NorraRia.CloudBridge.Configuration
{
    public interface ICloudBridgeCredentialsService
    {
        NetworkCredential Credential { get; }

        bool IsUsingExternalCredentials { get; }
    }
}
