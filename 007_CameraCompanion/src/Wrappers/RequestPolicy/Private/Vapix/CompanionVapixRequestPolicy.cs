/*
 * Connects the request policy service to the Vapix library's policy interfaces. The provider hands
 * out this same instance for every device, and each execute call forwards its action and uri to
 * ExecuteDeviceRequestAsync. That way all device requests share the service's refresh, retry and
 * telemetry behaviour.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;
using Telvonex.Vapix.VapixRequestPolicy;

namespace CameraCompanion.Wrappers.RequestPolicy.Private.Vapix
{
    internal class CompanionVapixRequestPolicy : IVapixRequestPolicy, IVapixRequestPolicyProvider
    {
        private readonly IRequestPolicyService requestPolicyService;

        public CompanionVapixRequestPolicy(IRequestPolicyService requestPolicyService)
        {
            this.requestPolicyService = requestPolicyService;
        }

        // ReSharper disable once UnusedParameter.Global
        public Task<IVapixRequestPolicy> CreateRequestPolicyAsync(VapixDevice vapixDevice, CancellationToken ct)
        {
            return Task.FromResult((IVapixRequestPolicy) this);
        }

        public async Task ExecuteAsync(Func<Task> action, Uri uri)
        {
            await requestPolicyService.ExecuteDeviceRequestAsync(action, uri);
        }

        public async Task<T> ExecuteAsync<T>(Func<Task<T>> action, Uri uri)
        {
            return await requestPolicyService.ExecuteDeviceRequestAsync(action, uri);
        }
    }
}
