/*
 * Gives AppLinkViewModelBase a fixed iOS store address through GetWebAddress. The shell is passed
 * on to the base.
 */
using Common.OS;

namespace CameraCompanion.Sites.LogIn.Private.WebApps
{
    internal class AppStoreLinkViewModel : AppLinkViewModelBase
    {
        private const string AppStoreLink = "https://apps.apple.com/us/app/example-companion/id0000000000";

        public AppStoreLinkViewModel(IShell shell)
            : base(shell)
        {
        }

        protected override string GetWebAddress() => AppStoreLink;
    }
}
