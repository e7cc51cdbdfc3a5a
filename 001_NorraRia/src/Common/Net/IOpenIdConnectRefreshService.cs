/*
 * Attempts an OpenID Connect token refresh and returns whether it succeeded.
 */
using System.Threading.Tasks;

namespace NorraRia.Common.Net
{
    public interface IOpenIdConnectRefreshService
    {
        Task<bool> RefreshAsync();
    }
}
