/*
 * Builds the small HTML page used as the sheet's page header: the product name and version,
 * HTML-encoded and separated by one space.
 */
using System.Net;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.Pdf
{
    /// <summary>
    /// The page header of the configuration sheet: the product's name and version.
    /// </summary>
    internal class Header
    {
        private readonly string productName;
        private readonly string productVersion;

        public Header(string productName, string productVersion)
        {
            this.productName = productName;
            this.productVersion = productVersion;
        }

        public string TransformText()
        {
            // A complete HTML document of its own, separate from the body's document.
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body><div>" +
                   WebUtility.HtmlEncode(this.productName) + " " + WebUtility.HtmlEncode(this.productVersion) +
                   "</div></body></html>";
        }
    }
}
