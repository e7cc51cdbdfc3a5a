/*
 * Sets and reads a site-wide analytics flag. Setting returns a bool, while reading returns the
 * value inside a ServiceResponse, and both accept a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common.Service;

namespace CameraCompanion.Configuration.SiteAnalytics.Private
{
    /// <summary>
    /// Implemented by SiteAnalyticsService.
    /// </summary>
    internal interface ISiteAnalyticsService
    {
        Task<bool> SetSiteAnalyticsAsync(bool enabled, CancellationToken ct);

        Task<ServiceResponse<bool>> GetSiteAnalyticsAsync(CancellationToken ct);
    }
}
