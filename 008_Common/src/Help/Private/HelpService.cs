/*
 * Opens online help for a HelpId by building a web URL from the selected language and a section
 * from HelpIdSections, then launching it through IShell. An id with no section is logged as an
 * error and falls back to "introduction".
 */
using System.Diagnostics;
using System.Globalization;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Common.Localization;
using Common.OS;

namespace Common.Help.Private
{
    [SingleInstance]
    internal class HelpService : IHelpService
    {
        /// <summary>
        /// {0} takes the web language code and {1} the section, which becomes the URL fragment.
        /// </summary>
        private const string HelpPath = "https://help.vendor.example/{0}/obbevia-4#{1}";

        private readonly ILanguageService languageService;
        private readonly IShell shell;

        public HelpService(ILanguageService languageService, IShell shell)
        {
            this.languageService = languageService;
            this.shell = shell;
        }

        public void ShowHelp(HelpId helpId)
        {
            string selectedLanguageCode = languageService.GetSelectedLanguageCode();
            string help = GetHelpPath(helpId, selectedLanguageCode);
            // The launch task is not awaited, so ShowHelp returns before the launch completes.
            shell.StartAsync(help, "", ProcessWindowStyle.Normal).FailOnFaulted();
        }

        /// <summary>
        /// Example: an id missing from SectionByHelpId is logged as an error and gives a URL ending
        /// in "#introduction".
        /// </summary>
        public static string GetHelpPath(HelpId helpId, string languageCode)
        {
            if (!HelpIdSections.SectionByHelpId.TryGetValue(helpId, out string section))
            {
                Log.Error($"Unable to find the corresponding help file for {helpId}");
                section = "introduction";
            }

            Log.Info("Help id {0} = {1}", helpId, section);

            string formatedLanguage = LanguageCodeHelper.GetWebLanguageCode(languageCode);
            return string.Format(CultureInfo.InvariantCulture, HelpPath, formatedLanguage, section);
        }
    }
}
