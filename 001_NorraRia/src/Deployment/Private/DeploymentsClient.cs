/*
 * Fetches installer descriptions for one architecture from the deployment service. The argument is
 * validated and turned into a GET request by the deployment request builder. The request goes
 * through IConnectHttpClient rather than the authorized client, and a 200 OK carrying a JSON list
 * is expected.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using NorraRia.Common;
using NorraRia.Common.Net;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Extensions;

namespace NorraRia.Deployment.Private
{
    internal sealed class DeploymentsClient : IDeploymentsClient
    {
        private readonly IConnectHttpClient connectHttpClient;
        private readonly IDeploymentRequestBuilder requestBuilder;

        public DeploymentsClient(IConnectHttpClient connectHttpClient, IDeploymentRequestBuilder requestBuilder)
        {
            this.connectHttpClient = connectHttpClient;
            this.requestBuilder = requestBuilder;
        }

        public Task<Response<IReadOnlyList<InstallerDto>>> GetInstallersForArchitectureAsync(string architecture, System.Threading.CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(architecture);

            Request request = requestBuilder.BuildGetInstallersRequest(architecture);
            return connectHttpClient.SendAsync<IReadOnlyList<InstallerDto>>(request, HttpStatusCode.OK, ct);
        }
    }
}
