using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.OfflineMode.Private.OfflineSites.Model;

namespace CameraCompanion.OfflineMode.Private.Access
{
    /// <summary>
    /// Service can connect and disconnect from an offline site defined by an export.
    /// It controls local data checks for accessing the site (login, session control and certificate).
    /// It controls access to a site enforced by a user password.
    /// </summary>
    /// <remarks>Two serial numbers having the same checksum represent the same device.</remarks>
    internal interface IOfflineAccessService
    {
        /// <summary>
        /// Checks login, session and certificate data kept on this computer, and gives the result
        /// for the whole site.
        /// </summary>
        Task<SiteAccessibility> CheckSiteAccessibilityAsync(OfflineSite offlineSite, CancellationToken ct);
    }
}
