/*
 * Absolute installers endpoint whose {0} is filled per call, plus the query key used for the
 * architecture filter.
 */
namespace NorraRia.Deployment.Private
{
    internal static class DeploymentsApiConstants
    {
        internal const string GetInstallersUrl = "https://api.{0}.deployment.cloudservice.example/public/api/deployments/installers";
        internal const string ArchitectureQueryKey = "architecture";
    }
}
