/*
 * Sends VMS requests as GraphQL mutations or queries; CallerMemberName fills methodName with the
 * calling member's name unless the caller passes one.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GraphQL;

namespace NorraRia.Vms.Private
{
    internal interface IVmsClient
    {
        Task<GraphQLResponse<T>> SendMutationAsync<T>(VmsApiRequest request, CancellationToken cancellationToken, [CallerMemberName] string methodName = default);

        Task<GraphQLResponse<T>> SendQueryAsync<T>(VmsApiRequest request, CancellationToken cancellationToken, [CallerMemberName] string methodName = default);
    }
}
