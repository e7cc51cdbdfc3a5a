/*
 * Configuration sheet flow: gather SiteConfigurationData with cancellation, then write a sheet to
 * a file path from it.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Sites.ConfigurationSheet
{
    internal interface IConfigurationSheetService
    {
        Task<SiteConfigurationData> GetConfigurationDataAsync(CancellationToken ct);
        Task CreateConfigurationSheetAsync(string filePath, SiteConfigurationData siteConfigurationData);
    }
}
