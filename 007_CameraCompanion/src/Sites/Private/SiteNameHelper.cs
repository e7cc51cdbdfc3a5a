/*
 * Turns a requested site name into one absent from the current names and short enough for the
 * limit. GetUniqueName picks the unique form. If that is longer than 48 characters, it is cut and
 * made unique again.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.Sites.Private
{
    internal class SiteNameHelper : ISiteNameHelper
    {
        private const int MaxSiteNameLength = 50;
        /// <summary>
        /// Two below the 50-character site name limit, so 48.
        /// </summary>
        private const int MaxStringLength = MaxSiteNameLength - 2;

        public string SuggestNewName(string siteName, IEnumerable<string> currentSiteNames)
        {
            Parameter.RequiresNotNullOrWhiteSpace(siteName);
            Parameter.RequiresNotNull(currentSiteNames);

            var siteNameList = currentSiteNames.ToList();

            var suggestedName = siteNameList.GetUniqueName(siteName);

            if (suggestedName.Length > MaxStringLength)
            {
                // Cuts to four characters under the limit: a 60-character name loses 60 - 48 + 4 =
                // 16 characters, leaving 44.
                var charsToRemove = suggestedName.Length - MaxStringLength + 4;
                suggestedName = suggestedName.Remove(suggestedName.Length - charsToRemove);
                // Marks the cut name as taken for the second GetUniqueName call.
                siteNameList.Add(suggestedName);

                suggestedName = siteNameList.GetUniqueName(suggestedName);
                Log.Info("Site name exceeded character limit of {0} characters. Renamed from '{1}' to '{2}'", MaxStringLength, siteName, suggestedName);
            }

            return suggestedName;
        }
    }
}
