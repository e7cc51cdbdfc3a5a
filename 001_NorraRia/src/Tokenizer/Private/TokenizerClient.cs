/*
 * Revokes an access token at the tokenizer service, building the request itself from the
 * environment's address instead of using a request builder.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common;
using NorraRia.Common.Net;

namespace NorraRia.Tokenizer.Private
{
    internal class TokenizerClient : ITokenizerClient
    {
        private readonly IConnectAuthorizedHttpClient connectHttpClient;
        private readonly IEnvironmentProvider environmentProvider;
        private readonly IJsonSerializer jsonSerializer;

        public TokenizerClient(IConnectAuthorizedHttpClient connectHttpClient, IEnvironmentProvider environmentProvider, IJsonSerializer jsonSerializer)
        {
            this.connectHttpClient = connectHttpClient;
            this.environmentProvider = environmentProvider;
            this.jsonSerializer = jsonSerializer;
        }

        public async Task<Response> RevokeAccessAsync(string accessToken, CancellationToken ct)
        {
            // TrimEnd stops an address that ends in "/" from giving "//revoke".
            var uri = new Uri(this.environmentProvider.TokenizerServiceAddress.TrimEnd('/') + "/revoke");
            // The body is an object whose single member, token, holds the access token.
            var request = new Request(uri, HttpMethod.Post, this.jsonSerializer.SerializeObject(new { token = accessToken }));
            // Only 204 No Content counts as success.
            return await this.connectHttpClient.SendAsync(request, HttpStatusCode.NoContent, ct);
        }
    }
}
