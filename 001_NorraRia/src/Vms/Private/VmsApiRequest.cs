/*
 * GraphQL HTTP request that carries its own Authorization header.
 */
using Telvonex.Core.Logging;
using System.Net.Http;
using System.Net.Http.Headers;
using GraphQL.Client.Abstractions;
using GraphQL.Client.Http;

namespace NorraRia.Vms.Private
{
    internal class VmsApiRequest : GraphQLHttpRequest
    {
        public AuthenticationHeaderValue AuthenticationHeader { get; set; }

        /// <summary>
        /// Copies AuthenticationHeader onto the message the base class builds. A null value is
        /// logged and leaves the message without Authorization. VmsClient sets the property before
        /// each send.
        /// </summary>
        public override HttpRequestMessage ToHttpRequestMessage(GraphQLHttpClientOptions options, IGraphQLJsonSerializer serializer)
        {
            var httpMessage = base.ToHttpRequestMessage(options, serializer);
            if (AuthenticationHeader == null)
            {
                Log.Info("AuthenticationHeader is empty.");
            }

            httpMessage.Headers.Authorization = AuthenticationHeader;
            return httpMessage;
        }
    }
}
