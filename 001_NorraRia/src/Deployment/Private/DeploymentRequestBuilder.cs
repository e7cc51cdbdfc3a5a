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

            // The Deployment service's base address comes from the environment's addresses, as every
            // service's does (the example host here reached no service).
            // A GET carries no body, so an empty string is passed as the content.
            return new Request(BuildEncodedUri("/public/api/deployments/installers", nameValues), HttpMethod.Get, "");
        }
    }
}
