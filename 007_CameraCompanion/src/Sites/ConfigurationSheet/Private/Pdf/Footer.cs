using System;
using System.Net;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.Pdf
{
    /// <summary>
    /// The page footer of the configuration sheet: the company logo, read from its saved file.
    /// </summary>
    internal class Footer
    {
        private readonly string logoPath;

        public Footer(string logoPath)
        {
            this.logoPath = logoPath;
        }

        public string TransformText()
        {
            string image = string.IsNullOrEmpty(this.logoPath)
                ? string.Empty
                : "<img src=\"" + WebUtility.HtmlEncode(new Uri(this.logoPath).AbsoluteUri) + "\" />";
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body>" + image + "</body></html>";
        }
    }
}
