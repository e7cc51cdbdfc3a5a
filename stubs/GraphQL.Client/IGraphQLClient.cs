// Stand-in for GraphQL.Client (not served): the client and serializer contracts.
namespace GraphQL.Client.Abstractions
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Unlike the library's IGraphQLClient, this has no subscription streams.
    /// </summary>
    public interface IGraphQLClient
    {
        Task<GraphQLResponse<T>> SendQueryAsync<T>(GraphQLRequest request, CancellationToken cancellationToken = default);

        Task<GraphQLResponse<T>> SendMutationAsync<T>(GraphQLRequest request, CancellationToken cancellationToken = default);
    }

    public interface IGraphQLJsonSerializer
    {
        string SerializeToString(GraphQLRequest request);

        GraphQLResponse<T> DeserializeResponse<T>(string json);
    }
}
