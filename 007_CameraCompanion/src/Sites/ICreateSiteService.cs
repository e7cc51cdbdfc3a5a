/*
 * Creates an organization and site from two names, returning a ServiceResponse carrying the Site.
 */
using CameraCompanion.Common.Service;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Sites
{
    interface ICreateSiteService
    {
        Task<ServiceResponse<Site>> CreateOrganizationAndSiteAsync(string siteName, string organization, CancellationToken ct);
    }
}
