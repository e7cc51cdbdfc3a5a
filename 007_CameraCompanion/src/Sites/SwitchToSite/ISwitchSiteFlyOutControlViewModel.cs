using System.Collections.Generic;
using System.Threading.Tasks;

namespace CameraCompanion.Sites.SwitchToSite
{
    /// <summary>
    /// Flyout for switching sites.
    /// </summary>
    interface ISwitchSiteFlyOutControlViewModel
    {
        bool IsFlyOutOpen { get; set; }
        /// <summary>
        /// Sites shown, filtered by SearchText.
        /// </summary>
        IEnumerable<SwitchableSiteViewModel> SwitchableSites { get; }
        string SearchText { get; set; }
        SwitchableSiteViewModel CurrentSite { get; set; }

        /// <summary>
        /// Opens the Fly Out, awaits user to select a site
        /// </summary>
        /// <returns>The site that the user selected, or null if the user decided to cancel Fly Out</returns>
        Task<Site> OpenFlyOutAsync();
        /// <summary>
        /// Moves the selection forward.
        /// </summary>
        void SelectNextSite();
        /// <summary>
        /// Moves the selection back.
        /// </summary>
        void SelectPreviousSite();
    }
}
