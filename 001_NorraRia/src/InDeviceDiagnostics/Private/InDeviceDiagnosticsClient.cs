/*
 * Reads and sets a folder's diagnostics opt-in on the in-device diagnostics service through the
 * authorized HTTP client. Both calls use one URI built from the environment's service address.
 * Setting maps true to PUT and false to DELETE and expects 204 No Content. Reading expects 200 OK
 * with an OptInResponseDto.
 */
using System;
using NorraRia.Common.Net;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace NorraRia.InDeviceDiagnostics.Private
{
    internal class InDeviceDiagnosticsClient : IInDeviceDiagnosticsClient
    {
        private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;
        private readonly IEnvironmentProvider environmentProvider;

        public InDeviceDiagnosticsClient(IConnectAuthorizedHttpClient connectAuthorizedHttpClient, IEnvironmentProvider environmentProvider)
        {
            this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
            this.environmentProvider = environmentProvider;
        }

        public async Task<Response> SetOptInAsync(string folderId, bool optIn, System.Threading.CancellationToken ct)
        {
            var request = new Common.Request(this.BuildOptInUri(folderId), optIn ? HttpMethod.Put : HttpMethod.Delete, "");
            return await this.connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.NoContent, ct);
        }

        public async Task<Response<OptInResponseDto>> GetOptInAsync(string folderId, System.Threading.CancellationToken ct)
        {
            var request = new Common.Request(this.BuildOptInUri(folderId), HttpMethod.Get, "");
            return await this.connectAuthorizedHttpClient.SendAsync<OptInResponseDto>(request, HttpStatusCode.OK, ct);
        }

        private Uri BuildOptInUri(string folderId)
        {
            // Assigning Path replaces any path on the configured address, and the folder id is
            // inserted as given. For example, folder abc yields /sites/abc/optin on the service
            // host.
            var builder = new UriBuilder(this.environmentProvider.InDeviceDiagnosticsServiceAddress)
            {
                Path = $"/sites/{folderId}/optin"
            };
            return builder.Uri;
        }
    }
}
