/*
 * Fetches the API descriptions a Device reports, as an IApiDescriptions, asynchronously; the
 * CancellationToken lets callers abort the request.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.ApiDiscovery;
using Telvonex.Vapix.Nvr.Info;
using Telvonex.Vapix.Parameters;
using Telvonex.Vapix.Parameters.Properties;

namespace CameraCompanion.Devices.Api.Private
{
    internal interface IApiDescriptionsRetriever
    {
        Task<IApiDescriptions> GetAsync(Device device, CancellationToken ct);
    }
}
