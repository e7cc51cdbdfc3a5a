/*
 * Builds a configuration sheet PDF. Header and footer templates are rendered and written as HTML
 * files into a temp folder, the sheet body is rendered to a string, and the wrapper converts all
 * three into bytes written to the target path. The first temporary file creates the temp folder,
 * which still exists after CreatePdfDocument returns, so callers remove it separately through
 * RemoveTempFolder. File and conversion failures that pass the IsNotFatal filter surface as
 * ConfigurationSheetException.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.Pdf
{
    using Telvonex.Core.Logging;

    internal class PdfService : IPdfService
    {
        private const string FolderPrefix = "ACC_";
        private const string Footer = "footer.html";
        private const string Header = "header.html";
        private readonly IFileFolderWrapper fileFolderWrapper;
        private readonly IOpenHtmlToPdfWrapper pdfWrapper;
        private string tempFolder;
        /// <summary>
        /// This value is fixed per instance, so the folder keeps the same name, ACC_ followed by
        /// this GUID, even when it is recreated after removal.
        /// </summary>
        private readonly Guid uniqueFolderSuffix = Guid.NewGuid();

        public PdfService(IFileFolderWrapper fileFolderWrapper, IOpenHtmlToPdfWrapper pdfWrapper)
        {
            this.fileFolderWrapper = fileFolderWrapper;
            this.pdfWrapper = pdfWrapper;
        }

        public void CreatePdfDocument(string filePath, SiteSheetData siteSheetData,
            IList<string> snapshotPaths, string logoPath)
        {
            var footer = new Footer(logoPath);
            var header = new Header(siteSheetData.ProductName, siteSheetData.ProductVersion);
            var configurationSheet = new ConfigurationSheet(filePath, siteSheetData, snapshotPaths);

            // Template rendering here and on the next two lines runs outside the try block, so its
            // exceptions are not wrapped in ConfigurationSheetException.
            var headerPath = AddTemporaryFile(Header, header.TransformText());
            var footerPath = AddTemporaryFile(Footer, footer.TransformText());
            var documentContent = configurationSheet.TransformText();

            try
            {
                var content = pdfWrapper.CreatePdf(documentContent, headerPath, footerPath);
                fileFolderWrapper.WriteAllBytes(filePath, content);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                throw new ConfigurationSheetException("Could not create pdf", e);
            }
        }

        public void RemoveTempFolder()
        {
            try
            {
                if (!String.IsNullOrEmpty(tempFolder))
                {
                    Log.Info("Removing temp folder {0}", tempFolder);
                    fileFolderWrapper.DeleteDirectory(tempFolder, true);
                    // The field is reset so that a later AddTemporaryFile creates the folder again
                    // instead of writing into a deleted one. A failed delete leaves the field set,
                    // so the next call tries again.
                    tempFolder = null;
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Could not delete temp files: {0}", e);
            }
        }

        private string AddTemporaryFile(string fileName, string content)
        {
            try
            {
                if (string.IsNullOrEmpty(tempFolder))
                {
                    tempFolder = Path.Combine(Path.GetTempPath(), FolderPrefix + uniqueFolderSuffix);
                    fileFolderWrapper.CreateDirectory(tempFolder);
                }

                var tempFilePath = Path.Combine(tempFolder, fileName);
                fileFolderWrapper.WriteAllText(tempFilePath, content);
                return tempFilePath;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                throw new ConfigurationSheetException("Could not add file", e);
            }
        }
    }
}
