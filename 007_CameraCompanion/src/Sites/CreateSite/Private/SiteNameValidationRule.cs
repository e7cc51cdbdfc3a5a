/*
 * Validates a proposed site name for the create-site page and sets ErrorMessage from the first
 * check that fails. The checks run in this order: blank, already used by an existing site, then
 * forbidden quote and equals sequences.
 */
using System;
using System.Linq;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;

namespace CameraCompanion.Sites.CreateSite.Private
{
    internal class SiteNameValidationRule : IValidationRule
    {
        /// <summary>
        /// Pairs of a quote mark and an equals sign, or of two different quote marks; these are
        /// matched after spaces are removed.
        /// </summary>
        private static readonly string[] InvalidTexts = { "'=", "\"=", "'\"", "\"'" };
        private readonly ISiteService siteService;

        public SiteNameValidationRule(ISiteService siteService)
        {
            this.siteService = siteService;
        }

        public string ErrorMessage { get; private set; }

        public bool Validate(object value)
        {
            var text = value as string;

            if (string.IsNullOrWhiteSpace(text))
            {
                ErrorMessage = Resources.CreateSite_EmptySiteName;
                return false;
            }

            // The name is trimmed and compared case-sensitively (ordinal), so "Home " clashes with
            // an existing "Home" but "home" does not.
            if (!IsUniqueSiteName(text.Trim()))
            {
                ErrorMessage = Resources.CreateSite_UniqueSiteName;
                return false;
            }

            if (ContainsIllegalText(text))
            {
                ErrorMessage = Resources.CreateSite_InvalidCharacters;
                return false;
            }

            return true;
        }

        private bool IsUniqueSiteName(string name)
        {
            return !siteService.Sites.Any(site => site.Name.Equals(name, StringComparison.Ordinal));
        }

        private static bool ContainsIllegalText(string name)
        {
            // Spaces are stripped first, so "a' =b" becomes "a'=b" and still matches "'=".
            var text = name?.Replace(" ", string.Empty) ?? string.Empty;

            return InvalidTexts.Any(text.Contains);
        }
    }
}
