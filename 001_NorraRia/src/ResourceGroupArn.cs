/*
 * Fixes the ARN resource type to "resource-group", e.g. arn:resource-group:org/site.
 */
namespace NorraRia
{
    public sealed class ResourceGroupArn : Arn
    {
        public ResourceGroupArn(string organizationId, string siteId) : base("resource-group", organizationId, siteId)
        {
        }
    }
}
