/*
 * Read-write holder of the current user's UserAccessLevel.
 */
namespace CameraCompanion.Sites.Access.User
{
    public interface ICurrentUserAccessLevelService
    {
        UserAccessLevel CurrentUserAccessLevel { get; set; }
    }
}
