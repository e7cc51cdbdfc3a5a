/*
 * Synchronously builds SiteSheetData from site-wide SiteConfigurationData.
 */
namespace CameraCompanion.Sites.ConfigurationSheet.Private
{
    interface IConfigurationSheetBuilder
    {
        SiteSheetData BuildSiteSheetData(SiteConfigurationData siteConfigurationData);
    }
}
