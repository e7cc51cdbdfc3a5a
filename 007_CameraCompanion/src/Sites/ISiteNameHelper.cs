/*
 * Suggests a site name given a desired name and the existing ones.
 */
using System.Collections.Generic;

namespace CameraCompanion.Sites
{
    public interface ISiteNameHelper
    {
        string SuggestNewName(string siteName, IEnumerable<string> currentSiteNames);
    }
}
