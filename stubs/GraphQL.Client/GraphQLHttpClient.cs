// Stand-in for GraphQL.Client (not served): posts each request as JSON to the endpoint and reads
// the GraphQL response; a status other than success throws GraphQLHttpRequestException.
namespace GraphQL.Client.Http
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using GraphQL.Client.Abstractions;

    public class GraphQLHttpClientOptions
    {
        public Uri EndPoint { get; set; }
    }

    public class GraphQLHttpRequest : GraphQLRequest
    {
        public virtual HttpRequestMessage ToHttpRequestMessage(GraphQLHttpClientOptions options, IGraphQLJsonSerializer serializer)
        {
            return new HttpRequestMessage(HttpMethod.Post, options.EndPoint)
            {
                Content = new StringContent(serializer.SerializeToString(this), Encoding.UTF8, "application/json")
            };
        }
    }

    public class GraphQLHttpRequestException : Exception
    {
        public GraphQLHttpRequestException(HttpStatusCode statusCode, string content)
            : base($"The HTTP request failed with status code {statusCode}")
        {
            StatusCode = statusCode;
            Content = content;
        }

        public HttpStatusCode StatusCode { get; }

        public string Content { get; }
    }

    public class GraphQLHttpClient : IGraphQLClient, IDisposable
    {
        private readonly GraphQLHttpClientOptions options;
        private readonly IGraphQLJsonSerializer serializer;
        private readonly HttpClient httpClient;

        public GraphQLHttpClient(GraphQLHttpClientOptions options, IGraphQLJsonSerializer serializer, HttpClient httpClient)
        {
            // No argument is checked here, while the library's constructor throws
            // ArgumentNullException for null options or a null serializer.
            this.options = options;
            this.serializer = serializer;
            this.httpClient = httpClient;
        }

        public Task<GraphQLResponse<T>> SendQueryAsync<T>(GraphQLRequest request, CancellationToken cancellationToken = default)
        {
            return SendAsync<T>(request, cancellationToken);
        }

        public Task<GraphQLResponse<T>> SendMutationAsync<T>(GraphQLRequest request, CancellationToken cancellationToken = default)
        {
            return SendAsync<T>(request, cancellationToken);
        }

        public void Dispose()
        {
            // This disposes the HttpClient it was handed, while the library disposes only an
            // HttpClient it created itself and leaves a passed-in one to its owner.
            this.httpClient.Dispose();
        }

        private async Task<GraphQLResponse<T>> SendAsync<T>(GraphQLRequest request, CancellationToken cancellationToken)
        {
            var httpRequest = request as GraphQLHttpRequest ?? new GraphQLHttpRequest { Query = request.Query, Variables = request.Variables };
            using var message = httpRequest.ToHttpRequestMessage(this.options, this.serializer);
            using var response = await this.httpClient.SendAsync(message, cancellationToken);
            var content = await response.Content.ReadAsStringAsync(cancellationToken);
            if (!response.IsSuccessStatusCode)
            {
                throw new GraphQLHttpRequestException(response.StatusCode, content);
            }

            return this.serializer.DeserializeResponse<T>(content);
        }
    }
}
