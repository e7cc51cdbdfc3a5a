/*
 * Site entry progress; Unknown is the default.
 */
namespace CameraCompanion.Sites.LogIn
{
    internal enum EnterSiteState
    {
        Unknown,
        EnteringSite,
        EnteredSite
    }
}
