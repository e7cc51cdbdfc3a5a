using System.Threading.Tasks;

namespace CameraCompanion.SignOut
{
    /// <summary>
    /// Sign-out and session-leaving actions.
    /// </summary>
    public interface ISignOutHelper
    {
        /// <summary>
        /// Tells whether sign-out is possible now.
        /// </summary>
        bool CanSignOut { get; }
        /// <summary>
        /// Tells whether a sign-out is running.
        /// </summary>
        bool IsSigningOut { get; }

        /// <summary>
        /// The current user will leave the site, the sites page is shown and the user must click the log in button
        /// to enter the site.
        /// </summary>
        Task LeaveSessionAndShowSignInPageAsync();
        /// <summary>
        /// The current user will leave the session, the Sites page is shown and the user must click the log in button
        /// to enter a site.
        /// </summary>
        Task SignOutAndShowSignInPageAsync();
        /// <summary>
        /// The current user will leave the session. The application will close. Use this function when the application needs log out.
        /// </summary>
        Task LogOutAndShowSignInPageAsync();

        /// <summary>
        /// Restarts the application in offline mode.
        /// </summary>
        void RestartOffline();
    }
}
