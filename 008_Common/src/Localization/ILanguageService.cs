/*
 * Reads and changes the selected UI language and lists the installed ones. The selection is
 * available as a Language, as its code, or as its English name.
 */
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;

namespace Common.Localization
{
    public interface ILanguageService
    {
        Language GetSelectedLanguage();

        string GetSelectedLanguageCode();

        void UpdateLanguage(Language language);

        IReadOnlyList<Language> GetInstalledLanguages();

        string GetSelectedLanguageEnglish();
    }
}
