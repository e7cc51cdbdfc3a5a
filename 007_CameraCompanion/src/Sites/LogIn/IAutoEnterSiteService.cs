/*
 * Decides from a site id whether to enter it automatically.
 */
namespace CameraCompanion.Sites.LogIn
{
    public interface IAutoEnterSiteService
    {
        bool ShouldAutoEnter(string siteId);
    }
}
