// Stand-in for the maker's Vapix library (Telvonex.Vapix.VapixRequestPolicy): the policy (retries, refresh) a client runs each request to a device under.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Vapix.VapixRequestPolicy
{
    public interface IVapixRequestPolicy
    {
        Task ExecuteAsync(Func<Task> action, Uri uri);

        Task<T> ExecuteAsync<T>(Func<Task<T>> action, Uri uri);
    }

    public interface IVapixRequestPolicyProvider
    {
        Task<IVapixRequestPolicy> CreateRequestPolicyAsync(VapixDevice vapixDevice, CancellationToken ct);
    }
}
