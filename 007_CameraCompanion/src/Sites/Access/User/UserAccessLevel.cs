/*
 * Access levels ordered Unknown, Viewer, Operator, Administrator; Unknown is the default.
 */
namespace CameraCompanion.Sites.Access.User
{
    public enum UserAccessLevel
    {
        Unknown,
        Viewer,
        Operator,
        Administrator
    }
}
