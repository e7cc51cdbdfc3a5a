using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common;
using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.Session
{
    /// <summary>
    /// Session service globally keeps track of all present devices on given site.
    /// </summary>
    public interface ISiteSessionService
    {
        /// <summary>
        /// Start the session.
        /// </summary>
        /// <param name="userAccessLevel">The access level with which to start the session. The session behaves
        /// differently based on the access level.</param>
        /// <param name="startSessionDevices">The devices that are available for the session. Should be obtained by checking
        /// the local network for cameras.</param>
        /// <param name="ct">The cancellation token.</param>
        void StartSession(UserAccessLevel userAccessLevel, IEnumerable<StartSessionDevice> startSessionDevices, CancellationToken ct);

        /// <summary>
        /// End the session.
        /// </summary>
        void EndSession();

        /// <summary>
        /// Removes device from list of map model. For example when device is removed from site.
        /// </summary>
        /// <param name="serialNumbers"> Serial numbers of the device to be removed from session.</param>
        void Remove(params SerialNumber[] serialNumbers);

        /// <summary>
        /// Try to update all known devices.
        /// </summary>
        /// <param name="ct">Cancellation Token.</param>
        Task RefreshAsync(CancellationToken ct);

        /// <summary>
        /// If the user is currently in session.
        /// </summary>
        bool InSession { get; }
    }
}
