// Stand-in for OpenHtmlToPdf's entry point: Pdf.From(html) starts a document whose settings are
// given by name and whose Content() is the PDF file.
namespace OpenHtmlToPdf
{
    public static class Pdf
    {
        public static PdfDocument From(string html)
        {
            return new PdfDocument(html);
        }
    }
}
