/*
 * Holds the top-level content of a device sheet: the configuration groups passed to the
 * constructor, copied into a list that callers can modify.
 */
using System.Collections.Generic;

namespace CameraCompanion.Sites.ConfigurationSheet
{
    /// <summary>
    /// The sheet top-level.
    /// </summary>
    public class DeviceSheetData
    {
        public DeviceSheetData(params ConfigurationGroupData[] configurationGroupData)
        {
            ConfigurationGroups = new List<ConfigurationGroupData>(configurationGroupData);
        }

        public IList<ConfigurationGroupData> ConfigurationGroups { get; }
    }
}
