/*
 * Stores, reads with a Try pattern, and clears one previously used site id.
 */
namespace CameraCompanion.Sites
{
    public interface IPreviouslyUsedSiteService
    {
        bool TryGetSiteId(out string siteId);
        void SetSiteId(string siteId);
        void ClearSiteId();
    }
}
