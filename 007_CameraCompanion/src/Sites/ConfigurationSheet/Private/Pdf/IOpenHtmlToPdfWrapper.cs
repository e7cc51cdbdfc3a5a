/*
 * Renders page content to PDF bytes using header and footer paths.
 */
namespace CameraCompanion.Sites.ConfigurationSheet.Private.Pdf
{
    interface IOpenHtmlToPdfWrapper
    {
        byte[] CreatePdf(string pageContent, string headerPath, string footerPath);
    }
}
