/*
 * Logout, optionally toward a site to switch to, with a LoggingOut event and settable
 * SwitchingToSite.
 */
using System;
using System.Threading.Tasks;

namespace CameraCompanion.Sites.LogIn
{
    public interface ILogOutService
    {
        event EventHandler LoggingOut;
        bool HasLoggedOutAtLeastOnce { get; }
        Site SwitchingToSite { get; set; }
        Task LogOutAsync(Site switchingToSite = null);
    }
}
