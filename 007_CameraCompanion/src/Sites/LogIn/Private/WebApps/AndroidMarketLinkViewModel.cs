/*
 * Gives AppLinkViewModelBase a fixed Android store address through GetWebAddress. The shell is
 * passed on to the base.
 */
using Common.OS;

namespace CameraCompanion.Sites.LogIn.Private.WebApps
{
    internal class AndroidMarketLinkViewModel : AppLinkViewModelBase
    {
        private const string AndroidMarketLink = "https://play.google.com/store/apps/details?id=com.example.companion";

        public AndroidMarketLinkViewModel(IShell shell)
            : base(shell)
        {
        }

        protected override string GetWebAddress() => AndroidMarketLink;
    }
}
