/*
 * Reads What's New entries from the resource file, keeping either the keys prefixed "Preview_" or
 * all others, grouping keys by their first underscore-separated segment and building one Feature
 * per group from its _Date, _Title, _Desc, _Link and _GUID strings. Every access to Features or
 * PreviewFeatures rereads the resources and returns a new list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationWindow.WhatsNew.Resources;

namespace CameraCompanion.ApplicationWindow.WhatsNew.Private
{
    internal sealed class WhatsNewHelper : IWhatsNewHelper
    {
        public IEnumerable<Feature> Features => GetFeatureResources(false);
        public IEnumerable<Feature> PreviewFeatures => GetFeatureResources(true);

        private static IEnumerable<Feature> GetFeatureResources(bool preview)
        {
            var rm = Resources.WhatsNew.ResourceManager;

            // Keys are enumerated from the invariant set; the texts are later fetched for the
            // current UI culture, while the GUID always comes from the invariant one.
            var resXSet = rm.GetResourceSet(CultureInfo.InvariantCulture, true, true); //load resource file

            var features = new List<Feature>();
            var resourceKeys = new HashSet<string>();

            foreach (DictionaryEntry resx in resXSet)
            {
                var key = resx.Key.ToString();

                if (!preview && key.StartsWith("Preview_", StringComparison.InvariantCulture))
                {
                    continue;
                }
                if (preview && !key.StartsWith("Preview_", StringComparison.InvariantCulture))
                {
                    continue;
                }


                string keyName;
                if (preview)
                {
                    // For example "Preview_Cam2_Title" loses every "Preview_" and is cut at the
                    // first underscore to "Cam2", then gets the prefix back as "Preview_Cam2"; the
                    // non-preview branch turns "Cam2_Title" into "Cam2".
                    keyName = key.Replace("Preview_", string.Empty).Split('_')[0];
                    keyName = "Preview_" + keyName;
                }
                else
                {
                    keyName = key.Split('_')[0];
                }

                // resource file contains duplicates, thats why duplicates are removed here
                if (resourceKeys.Contains(keyName))
                {
                    continue;
                }

                resourceKeys.Add(keyName);
                // A non-fatal exception while building one group is logged and that group skipped,
                // so the remaining groups still load.
                try
                {
                    var dateString = rm.GetString($"{keyName}_Date", CultureInfo.CurrentUICulture);
                    var title = rm.GetString($"{keyName}_Title", CultureInfo.CurrentUICulture);
                    var desc = rm.GetString($"{keyName}_Desc", CultureInfo.CurrentUICulture);
                    var link = rm.GetString($"{keyName}_Link", CultureInfo.CurrentUICulture);
                    var id = rm.GetString($"{keyName}_GUID", CultureInfo.InvariantCulture);
                    var feature = new Feature(dateString, title, desc, link,id);
                    features.Add(feature);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Missing parameter for key: {keyName}. {e.Message}");
                }
            }

            return features;
        }
    }
}
