/*
 * Turns an HTML string into PDF bytes with the OpenHtmlToPdf library. It prints on A4 paper with
 * print media styling and uses separate HTML header and footer documents given by path.
 */
namespace CameraCompanion.Sites.ConfigurationSheet.Private.Pdf
{
    using Tools = OpenHtmlToPdf;
    internal class OpenHtmlToPdfWrapper : IOpenHtmlToPdfWrapper
    {
        private const string PagePrintTypeParameter = "web.printMediaType";
        private const string PaperSizeParameter = "size.paperSize";
        private const string FooterUrlParameter = "footer.htmlUrl";
        private const string HeaderUrlParameter = "header.htmlUrl";
        private const string A4Format = "A4";
        private const string True = "true";

        /// <inheritdoc />
        public byte[] CreatePdf(string pageContent, string headerPath, string footerPath)
        {
            // The header and footer settings take file paths or URLs, not markup, so PdfService
            // writes them to disk first. The result is the finished PDF held in memory.
            return Tools.Pdf.From(pageContent)
                .WithObjectSetting(PagePrintTypeParameter, True)
                .WithGlobalSetting(PaperSizeParameter, A4Format)
                .WithObjectSetting(FooterUrlParameter, footerPath)
                .WithObjectSetting(HeaderUrlParameter, headerPath)
                .Content();
        }
    }
}
