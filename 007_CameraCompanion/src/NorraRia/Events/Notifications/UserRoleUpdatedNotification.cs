#pragma warning disable CS1591

using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.NorraRia.Events.Notifications
{
    /// <summary>
    /// Notification that a user has had a value changed. Contains user data.
    /// </summary>
    internal class UserRoleUpdatedNotification
    {
        /// <summary>
        /// Base of the role-added and role-deleted notifications. No values are checked here.
        /// </summary>
        public UserRoleUpdatedNotification(string userId, UserAccessLevel userAccessLevel)
        {
            UserId = userId;
            UserAccessLevel = userAccessLevel;
        }

        public string UserId { get; }

        public UserAccessLevel UserAccessLevel { get; }
    }
}
