/*
 * Creates a Polly policy for GraphQL responses of any data type.
 */
using GraphQL;
using Polly;

namespace NorraRia.Vms.Private
{
    internal interface IGraphQLPolicyService
    {
        AsyncPolicy<GraphQLResponse<T>> CreatePolicy<T>();
    }
}
