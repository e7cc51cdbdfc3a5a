/*
 * Writes a PDF from SiteSheetData, snapshot paths and a logo path, and removes a temporary folder.
 */
using System.Collections.Generic;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.Pdf
{
    interface IPdfService
    {
        void CreatePdfDocument(string filePath, SiteSheetData siteSheetData, IList<string> snapshotPaths, string logoPath);
        void RemoveTempFolder();
    }
}
