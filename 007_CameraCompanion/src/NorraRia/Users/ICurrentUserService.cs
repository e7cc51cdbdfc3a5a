/*
 * Holds the current NorraRia user, which can be cleared or refreshed asynchronously; a refresh
 * reports its outcome as a bool.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.NorraRia.Users
{
    /// <summary>
    /// Implemented by CurrentUserService.
    /// </summary>
    internal interface ICurrentUserService
    {
        NorraRiaUser CurrentUser { get; }

        Task ClearUserAsync();

        Task<bool> UpdateCurrentUserAsync(CancellationToken ct = default);
    }
}
