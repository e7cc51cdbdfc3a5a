#pragma warning disable CS1591

using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.NorraRia.Events.Notifications
{
    /// <summary>
    /// Notification that a user had a role added to it. Contains user data.
    /// </summary>
    internal sealed class UserRoleAddedNotification : UserRoleUpdatedNotification
    {
        /// <summary>
        /// Passes its values straight to the base. The subclass type alone marks the change as an
        /// addition.
        /// </summary>
        public UserRoleAddedNotification(string userId, UserAccessLevel userAccessLevel)
            : base(userId, userAccessLevel)
        {
        }
    }
}
