#pragma warning disable CS1591

using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.NorraRia.Events.Notifications
{
    /// <summary>
    /// Notification that a user had a role deleted from it. Contains user data.
    /// </summary>
    internal sealed class UserRoleDeletedNotification : UserRoleUpdatedNotification
    {
        /// <summary>
        /// Passes its values straight to the base. The subclass type alone marks the change as a
        /// deletion of the role.
        /// </summary>
        public UserRoleDeletedNotification(string userId, UserAccessLevel userAccessLevel)
            : base(userId, userAccessLevel)
        {
        }
    }
}
