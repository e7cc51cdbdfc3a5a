/*
 * Asks the companion storage service, through the authorized HTTP client, to refresh a device's
 * configuration. The service address comes from the environment provider or from WithCustomUrl.
 * WithCustomUrl returns a new client aimed at another host that shares the same HTTP client and
 * leaves the original instance unchanged.
 */
using System;
using System.Globalization;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common;
using NorraRia.Common.Net;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace NorraRia.Storage.Private
{
    internal class CompanionStorageClient : ICompanionStorageClient
    {
        private const string RefreshApiFormatPath = "/api/devices/{0}/refresh";
        private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;
        private readonly string companionStorageServiceAddress;

        public CompanionStorageClient(IConnectAuthorizedHttpClient connectAuthorizedHttpClient, IEnvironmentProvider environmentProvider)
            : this(connectAuthorizedHttpClient, environmentProvider.CompanionStorageServiceAddress)
        {
        }

        private CompanionStorageClient(IConnectAuthorizedHttpClient connectAuthorizedHttpClient, string companionStorageServiceAddress)
        {
            this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
            this.companionStorageServiceAddress = companionStorageServiceAddress;
        }

        public ICompanionStorageClient WithCustomUrl(Uri uri)
        {
            // GetLeftPart(Authority) keeps only the scheme, host and port, dropping any path or
            // query from the given URI.
            return new CompanionStorageClient(this.connectAuthorizedHttpClient, uri.GetLeftPart(UriPartial.Authority));
        }

        public async Task<Response> RefreshConfigurationAsync(string deviceId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);

            // The device id is formatted into the path with the invariant culture, so device 42
            // posts to /api/devices/42/refresh. The POST has an empty body and expects 204 No
            // Content.
            var path = string.Format(CultureInfo.InvariantCulture, RefreshApiFormatPath, deviceId);
            var uriBuilder = new UriBuilder(this.companionStorageServiceAddress)
            {
                Path = path
            };
            var request = new Request(uriBuilder.Uri, System.Net.Http.HttpMethod.Post, string.Empty);
            return await this.connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.NoContent, ct);
        }
    }
}
