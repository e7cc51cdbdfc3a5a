using System.Globalization;
using System.Net.Http;
using NorraRia.Common;
using NorraRia.Internal;
using Telvonex.Core.Contracts;

namespace NorraRia.Deployment.Private
{
    internal sealed class DeploymentRequestBuilder : ConnectRequestBuilderBase, IDeploymentRequestBuilder
    {
        private readonly IUriHelper uriHelper;
        private readonly IEnvironmentProvider environmentProvider;

        public DeploymentRequestBuilder(IUriHelper uriHelper, IEnvironmentProvider environmentProvider) : base(uriHelper, ConnectService.Deployment)
        {
            this.uriHelper = uriHelper;
            this.environmentProvider = environmentProvider;
        }

        public Request BuildGetInstallersRequest(string architecture)
        {
            Parameter.RequiresNotNullOrWhiteSpace(architecture);

            // The architecture goes in the query string and is encoded by BuildEncodedUrl rather
            // than being placed in the path.
            var nameValues = new System.Collections.Specialized.NameValueCollection
            {
                { "architecture", $"{architecture}" }
            };

            // The host name embeds the connect environment, so this request ignores the base
            // address that ConnectRequestBuilderBase would supply for the Deployment service.
            string path = string.Format(CultureInfo.InvariantCulture, "https://api.{0}.deployment.service.example/public/api/deployments/installers", environmentProvider.ConnectEnvironment);

            // A GET carries no body, so an empty string is passed as the content.
            return new Request(uriHelper.BuildEncodedUrl(path, nameValues), HttpMethod.Get, "");
        }
    }
}
