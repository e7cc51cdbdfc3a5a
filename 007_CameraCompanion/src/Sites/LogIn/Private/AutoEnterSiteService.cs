/*
 * Decides once per process whether to enter a site automatically. It does so when the site's
 * StartInFullScreenSetting in the auto-start group tags parses as true, or when the auto-enter
 * command line argument was given.
 */
using System.Linq;

namespace CameraCompanion.Sites.LogIn.Private
{
    using ApplicationStartup.AutoStart;

    internal class AutoEnterSiteService : IAutoEnterSiteService
    {
        private readonly IAutoStartCheckerService autoStartCheckerService;

        /// <summary>
        /// The flag is static, so all instances share it. The first ShouldAutoEnter call clears it
        /// whatever the answer, and every later call returns false.
        /// </summary>
        private static bool shouldTryToAutoEnter = true;

        public AutoEnterSiteService(IAutoStartCheckerService autoStartCheckerService)
        {
            this.autoStartCheckerService = autoStartCheckerService;
        }

        public bool ShouldAutoEnter(string siteId)
        {
            if (!shouldTryToAutoEnter)
            {
                return false;
            }

            if (SiteHasAutoStartSetToTrue(siteId) || CommandLineArgsForAutoStart())
            {
                shouldTryToAutoEnter = false;
                return true;
            }
            
            shouldTryToAutoEnter = false;
            return false;
        }

        private bool SiteHasAutoStartSetToTrue(string siteId)
        {
            var acc4GroupTags = autoStartCheckerService.GetAcc4GroupTags();
            
            // Any missing piece, such as no tags, no matching id or no setting, yields null, which
            // TryParse rejects. A value of "True" or "true" turns auto-start on.
            var autoStartTag =  acc4GroupTags?.FirstOrDefault(g =>
                g.Attribute("id")?.Value == siteId)?.Descendants("StartInFullScreenSetting")
                .FirstOrDefault()?.Value;
            
            if (bool.TryParse(autoStartTag, out var autoStart) && autoStart && shouldTryToAutoEnter)
            {
                return true;
            }
            
            return false;
            
        }

        private static bool CommandLineArgsForAutoStart()
        {
            return AutoEnterSiteConstants.IsAutoEnterSiteEnabled && shouldTryToAutoEnter;
        }
    }
}
