using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Common.Settings;

namespace CameraCompanion.ApplicationStartup.AutoStart.Private
{
    /// <summary>
    /// Reads the group elements of the per user and site settings file, where each site's
    /// settings, StartInFullScreenSetting among them, stand under a group keyed by the site id.
    /// </summary>
    internal class AutoStartCheckerService : IAutoStartCheckerService
    {
        private const string Group = "group";

        private readonly IUserSiteSettingsFileHandler userSiteSettingsFileHandler;

        public AutoStartCheckerService(IUserSiteSettingsFileHandler userSiteSettingsFileHandler)
        {
            this.userSiteSettingsFileHandler = userSiteSettingsFileHandler;
        }

        /// <summary>
        /// Null when there is no settings file yet.
        /// </summary>
        public IEnumerable<XElement> GetAcc4GroupTags()
        {
            if (!userSiteSettingsFileHandler.SettingsFileExists())
            {
                return null;
            }

            using (var reader = userSiteSettingsFileHandler.CreateTextReader())
            {
                return XDocument.Load(reader).Root?.Elements(Group).ToList();
            }
        }
    }
}
