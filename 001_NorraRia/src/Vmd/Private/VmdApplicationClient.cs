/*
 * Installs the VMD application on a device with one POST to the device service. This class both
 * builds the request, through the inherited request-builder base, and sends it.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common;
using NorraRia.Common.Net;
using NorraRia.Internal;

namespace NorraRia.Vmd.Private
{
    internal class VmdApplicationClient : ConnectRequestBuilderBase, IVmdApplicationClient
    {
        private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;

        public VmdApplicationClient(IConnectAuthorizedHttpClient connectAuthorizedHttpClient, IUriHelper uriHelper)
            : base(uriHelper, ConnectService.Device)
        {
            this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
        }

        public async Task<Response<InstallVmdApplicationResponseDto>> InstallVmdApplicationAsync(string deviceId, CancellationToken ct)
        {
            // The device id goes into the path template, and the POST has an empty body.
            var request = new Request(BuildEncodedUri("/devices/{0}/applications/vmd", deviceId), HttpMethod.Post, string.Empty);
            // Only 200 OK counts as success.
            return await this.connectAuthorizedHttpClient.SendAsync<InstallVmdApplicationResponseDto>(request, HttpStatusCode.OK, ct);
        }
    }
}
