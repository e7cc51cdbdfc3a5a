/*
 * Brings a loaded settings document up to the current version number. A file older than version 2
 * is replaced by a new empty settings document, so all of its stored settings are dropped, while
 * newer files keep their content. In both cases the root version attribute is then set to the
 * current version. The returned document replaces the one the repository had loaded.
 */
namespace Common.Settings.Private
{
    using global::System.Globalization;
    using global::System.Xml.Linq;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    [SingleInstance]
    internal class SettingsUpgradeService : ISettingsUpgradeService
    {
        public XDocument Upgrade(XDocument settings, string description, int fromVersion, int currentVersion)
        {
            Log.Info("Upgrade from settings version {0}, to settings version {1} started.", fromVersion, currentVersion);
            if (fromVersion < 2)
            {
                // Example: fromVersion 1 and currentVersion 3 give a new root with version 1,
                // which is rewritten to 3 just below.
                settings = CreateNewSettingsDocument(description, fromVersion);
            }

            WriteVersionNumber(settings, currentVersion);

            Log.Info("Upgrade settings finished.");
            return settings;
        }

        private static void WriteVersionNumber(XDocument settings, int version)
        {
            // Throws FormatException when the root has no version attribute. The repository's Load
            // catches it and resets the document.
            if (settings.Root.Attribute("version") == null || settings.Root.Attribute("version").Value == null)
            {
                throw new global::System.FormatException("Settings file has no version number.");
            }

            settings.Root.Attribute("version").Value = version.ToString(CultureInfo.InvariantCulture);
        }

        private static XDocument CreateNewSettingsDocument(string description, int fromVersion)
        {
            var xmlValue = fromVersion.ToString(CultureInfo.InvariantCulture);
            var versionAttribute = new XAttribute("version", xmlValue);
            var descriptionAttribute = new XAttribute("description", description);

            return new XDocument(
                new XDeclaration("1.0", "UTF-16", "yes"),
                new XElement(
                    "settings",
                    versionAttribute, descriptionAttribute));
        }
    }
}
