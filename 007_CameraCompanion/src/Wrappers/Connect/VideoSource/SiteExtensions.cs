/*
 * Builds a resource group arn from a site, passing its organization id first and then its site id.
 */
using NorraRia;
using CameraCompanion.Sites;

namespace CameraCompanion.Wrappers.Connect.VideoSource
{
    public static class SiteExtensions
    {
        public static ResourceGroupArn ToResourceGroupArn(this Site site)
            => new ResourceGroupArn(site.OrganizationId, site.Id);
    }
}
