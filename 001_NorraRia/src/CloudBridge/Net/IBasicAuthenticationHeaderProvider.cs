using NorraRia.Common.Net;

namespace NorraRia.CloudBridge.Net
{
    /// <summary>
    /// The Basic header of the local cloud bridge, from its generated credentials.
    /// </summary>
    internal interface IBasicAuthenticationHeaderProvider : IHttpAuthorizationHeaderProvider
    {
    }
}
