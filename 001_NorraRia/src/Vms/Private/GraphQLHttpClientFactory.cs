/*
 * Builds a GraphQL client for the given endpoint over a fresh HttpClient, using Newtonsoft JSON
 * serialization, and logs how the client was set up.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using GraphQL.Client.Abstractions;
using GraphQL.Client.Http;
using GraphQL.Client.Serializer.Newtonsoft;

namespace NorraRia.Vms.Private
{
    internal class GraphQLHttpClientFactory : IGraphQLHttpClientFactory
    {
        public IGraphQLClient Create(Uri endpoint, string productName, string productVersion)
        {
            var clientOptions = new GraphQLHttpClientOptions {EndPoint = endpoint};
            var httpClient = new HttpClient();

            // A User-Agent product token is added only when both name and version are non-blank.
            // If either is missing, the header is left off entirely rather than sent half-filled.
            if (!(string.IsNullOrWhiteSpace(productName) || string.IsNullOrWhiteSpace(productVersion)))
            {
                Telvonex.Core.Logging.Log.Info(
                    $"Creating Graph QL client with endpoint {endpoint}, product name '{productName}' and product version '{productVersion}'");
                httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(productName,
                    productVersion));
            }
            else
            {
                Telvonex.Core.Logging.Log.Info(
                    $"Creating Graph QL client with endpoint {endpoint}. No product name or version is set, skipped adding User-Agent.");
            }

            return new GraphQLHttpClient(clientOptions, new NewtonsoftJsonSerializer(), httpClient);
        }
    }
}
