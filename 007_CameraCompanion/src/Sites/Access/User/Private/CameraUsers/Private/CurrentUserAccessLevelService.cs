/*
 * Stores the current user's access level in a plain read-write property, with no validation or
 * change notification.
 */
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Sites.Access.User.Private.CameraUsers.Private
{
    [SingleInstance]
    internal class CurrentUserAccessLevelService : ICurrentUserAccessLevelService
    {
        public UserAccessLevel CurrentUserAccessLevel { get; set; }
    }
}
