/*
 * Checks the shape of the site sheet data, saves the camera snapshots and the company logo as
 * temporary PNG files, and has the PDF service build the document from those file paths.
 * Validation requires that the first camera entry is a title row without a snapshot, that every
 * other entry has a snapshot, and that every entry has the same categories as the title row, each
 * with the same number of items. Both services' temporary folders are cleared once the PDF has
 * been written or has failed.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Sites.ConfigurationSheet.Private.Pdf;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.Composer
{
    internal class SheetComposerService : ISheetComposerService
    {
        private readonly IImageFileService imageFileService;
        private readonly IPdfService pdfService;

        public SheetComposerService(IImageFileService imageFileService, IPdfService pdfService)
        {
            this.imageFileService = imageFileService;
            this.pdfService = pdfService;
        }

        public async Task CreateConfigurationSheetAsync(string filePath, SiteSheetData siteSheetData)
        {
            Parameter.RequiresNotNullOrWhiteSpace(filePath);
            Parameter.RequiresNotNull(siteSheetData);

            ValidateSiteSheetData(siteSheetData);

            // Both saves go through the same image service, so they share its folder and counter:
            // three snapshots become 1.png to 3.png and the logo becomes 4.png.
            var snapshotPaths = await imageFileService.SaveImagesAsync(GetSnapshots(siteSheetData));
            var logoPath = await imageFileService.SaveImagesAsync(new[] { siteSheetData.CompanyLogo });

            try
            {
                // One image was passed for the logo, so its list holds that single path.
                pdfService.CreatePdfDocument(filePath, siteSheetData, snapshotPaths, logoPath.FirstOrDefault());
            }
            finally
            {
                // Runs whether or not the PDF was written, so the temporary images never outlive
                // the call once the PDF step is reached.
                imageFileService.RemoveTempFolder();
                pdfService.RemoveTempFolder();
            }
        }

        private static void ValidateSiteSheetData(SiteSheetData siteSheetData)
        {
            // First throws on an empty list; the first entry holds the titles for the columns.
            var titleData = siteSheetData.CameraSheetData.First();
            if (titleData.Snapshot != null)
            {
                throw new ConfigurationSheetException("The first camera sheet data (used for titles) should not contain a snapshot.");
            }

            // Because the title row has no snapshot, this count equals Count - 1 only when every
            // other entry has one: four entries need three snapshots.
            if (siteSheetData.CameraSheetData.Count(data => data.Snapshot != null) != siteSheetData.CameraSheetData.Count - 1)
            {
                throw new ConfigurationSheetException("All cameras must have a snapshot.");
            }

            var categoryCount = titleData.ConfigurationGroups.Count;
            // The title row is included and always matches itself.
            if (siteSheetData.CameraSheetData.Any(s => s.ConfigurationGroups.Count != categoryCount))
            {
                throw new ConfigurationSheetException("Site sheet validation failed, the size of the categories does not match.");
            }

            ValidateCategoryData(siteSheetData, titleData);
        }

        private static void ValidateCategoryData(SiteSheetData siteSheetData, CameraSheetData titleData)
        {
            foreach (var categoryGroup in titleData.ConfigurationGroups)
            {
                // For each title category, every entry, the title row included, must hold exactly
                // one group with that category name (ordinal match) and the same item count.
                var categoryDataCount = categoryGroup.CategoryData.Count;
                foreach (var data in siteSheetData.CameraSheetData)
                {
                    var list = data.ConfigurationGroups.Where(group => string.Equals(group.Category, categoryGroup.Category, System.StringComparison.Ordinal))
                        .Select(group => group.CategoryData)
                        .ToList();

                    // A missing group or a duplicate group gives a list count other than 1; the
                    // message then reports the first group's item count, or 0 when the group is
                    // missing.
                    if (list.Count != 1 || list.First().Count != categoryDataCount)
                    {
                        throw new ConfigurationSheetException(string.Format(CultureInfo.InvariantCulture, "Site sheet validation failed, data items mismatch in {0}, expected {1} but was {2}", categoryGroup.Category, categoryDataCount, list.FirstOrDefault()?.Count ?? 0));
                    }
                }
            }
        }

        private static IList<Image> GetSnapshots(SiteSheetData siteSheetData)
        {
            // Keeps entry order, so the saved snapshot paths line up with the camera entries that
            // follow the title row.
            return siteSheetData.CameraSheetData.Where(cameraData => cameraData.Snapshot != null).Select(cameraData => cameraData.Snapshot).ToList();
        }
    }
}
