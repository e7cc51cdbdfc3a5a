/*
 * Reads, stores and clears the previously used site id held in a settings object, and logs the
 * reads and writes.
 */
namespace CameraCompanion.Sites.LogIn.Private
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using global::Common.Settings;

    internal class PreviouslyUsedSiteService : IPreviouslyUsedSiteService
    {
        private readonly IPreviouslyUsedSiteIdSetting previouslyUsedSiteIdSetting;

        public PreviouslyUsedSiteService(IPreviouslyUsedSiteIdSetting previouslyUsedSiteIdSetting)
        {
            this.previouslyUsedSiteIdSetting = previouslyUsedSiteIdSetting;
        }
        
        public bool TryGetSiteId(out string siteId)
        {
            siteId = previouslyUsedSiteIdSetting.Value;
            // Null or whitespace ids are logged as "null", but the return value checks only for
            // null or empty. A whitespace-only id such as "  " therefore returns true.
            var displayedSiteId = !string.IsNullOrWhiteSpace(siteId) ? siteId : "null";
            Log.Debug($"Previously used site id was: {displayedSiteId}.");
            return !String.IsNullOrEmpty(siteId);
        }

        public void SetSiteId(string siteId)
        {
            Parameter.RequiresNotNullOrWhiteSpace(siteId);
            Log.Debug($"Setting previously used site id to: {siteId}.");
            previouslyUsedSiteIdSetting.Value = siteId;
        }

        public void ClearSiteId()
        {
            // Only this method stores null, because SetSiteId rejects null and whitespace ids.
            previouslyUsedSiteIdSetting.Value = null;
        }
    }
}
