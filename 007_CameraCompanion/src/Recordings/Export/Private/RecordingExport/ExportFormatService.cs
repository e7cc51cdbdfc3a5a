/*
 * Chooses the container format for exporting one camera's recording. A camera that has any H.265
 * stream profile always gets ASF. Any other camera uses the format saved in the export format
 * setting.
 */
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamProfiles;
using Common.Settings;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport
{
    internal class ExportFormatService : IExportFormatService
    {
        private const string H265Encoding = "h265";
        private readonly IStreamProfilesCache streamProfilesCache;
        private readonly IExportFormatSetting exportFormatSetting;

        public ExportFormatService(IStreamProfilesCache streamProfilesCache, IExportFormatSetting exportFormatSetting)
        {
            this.streamProfilesCache = streamProfilesCache;
            this.exportFormatSetting = exportFormatSetting;
        }

        public async Task<ExportFormat> GetExportFormatAsync(Camera camera)
        {
            // The comparison is an exact, case-sensitive string match against "h265". A camera
            // with zero profiles falls through to the setting.
            return (await streamProfilesCache.GetStreamProfilesAsync(camera.Id))
                    .Any(s => s.VideoEncoding == H265Encoding)
                ? ExportFormat.Asf
                : exportFormatSetting.Value.ExportFormat;
        }
    }
}
