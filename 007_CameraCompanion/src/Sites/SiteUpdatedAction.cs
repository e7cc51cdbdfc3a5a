/*
 * Kinds of site update, telling local removal apart from remote removal.
 */
namespace CameraCompanion.Sites
{
    public enum SiteUpdatedAction
    {
        Added,
        Removed,
        RemotelyRemoved,
        Renamed
    }
}
