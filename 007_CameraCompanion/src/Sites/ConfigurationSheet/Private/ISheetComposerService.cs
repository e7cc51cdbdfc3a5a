/*
 * Writes a configuration sheet to a file path from SiteSheetData.
 */
using System.Threading.Tasks;

namespace CameraCompanion.Sites.ConfigurationSheet.Private
{
    interface ISheetComposerService
    {
        Task CreateConfigurationSheetAsync(string filePath, SiteSheetData siteSheetData);
    }
}
