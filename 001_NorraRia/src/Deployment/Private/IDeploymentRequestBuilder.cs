/*
 * Builds the installer listing request for one architecture.
 */
using NorraRia.Common;

namespace NorraRia.Deployment.Private
{
    internal interface IDeploymentRequestBuilder
    {
        Request BuildGetInstallersRequest(string architecture);
    }
}
