/*
 * Builds the window title anew on each read of Title. It starts with the product name. It adds " -
 * " and the current site's name when a site session is active and a current site is found. It then
 * adds the product version in brackets when the build is not a release candidate and the version
 * text does not parse as a System.Version. For example, name "Companion" in site "Lobby" with
 * version "dev-build" gives "Companion - Lobby [dev-build]".
 */
using System;
using System.Globalization;
using System.Text;

using CameraCompanion.Sites;
using CameraCompanion.Session;

using Common.Settings;
using Common.Telemetry;

namespace CameraCompanion.ApplicationWindow.Private
{
    internal class TitleService : ITitleService
    {
        private const string TitleDelimiter = " - ";

        private readonly IProductNameSetting productName;
        private readonly ISiteSessionService siteSession;
        private readonly ISiteService siteService;
        private readonly IProductVersionProvider productVersionProvider;

        public TitleService(IProductNameSetting productName, ISiteSessionService siteSession, ISiteService siteService, IProductVersionProvider productVersionProvider)
        {
            this.productName = productName;
            this.siteSession = siteSession;
            this.siteService = siteService;
            this.productVersionProvider = productVersionProvider;
        }

        public string Title
        {
            get
            {
                StringBuilder titleBuilder = new StringBuilder();

                titleBuilder.Append(productName.Value);

                if (siteSession.InSession && siteService.TryGetCurrentSite(out Site currentSite))
                {
                    titleBuilder.Append(TitleDelimiter);
                    titleBuilder.Append(currentSite.Name);
                }

                if (!productVersionProvider.IsReleaseCandidate && !Version.TryParse(productVersionProvider.GetProductVersion(), out _))
                {
                    titleBuilder.Append(string.Format(CultureInfo.InvariantCulture, " [{0}]", productVersionProvider.GetProductVersion()));
                }

                return titleBuilder.ToString();
            }
        }
    }
}
