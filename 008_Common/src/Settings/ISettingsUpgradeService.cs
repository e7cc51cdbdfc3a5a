/*
 * Migrates a settings XML document from one version number to the current one and returns the
 * result.
 */
using System.Xml.Linq;

namespace Common.Settings
{
    public interface ISettingsUpgradeService
    {
        XDocument Upgrade(XDocument settings, string description, int fromVersion, int currentVersion);
    }
}
