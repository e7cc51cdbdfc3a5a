/*
 * Works out which UI languages are installed and which one is selected, and stores a new choice in
 * the preferred-language setting. Installed languages are the default code plus any folder beside
 * the entry assembly whose name matches a known culture; this list is computed once, on first
 * need, and then reused. The selected code is the stored preference when it matches an installed
 * language and otherwise the default, and the Language and English-name lookups build on that
 * code.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;

using System.IO;
using System.Security;

namespace Common.Localization.Private
{
  /// <inheritdoc />
  [SingleInstance]
  internal class LanguageService : ILanguageService
  {
    private const string DefaultLanguageCode = "en";
    private readonly IDirectoryHelper directoryHelper;
    private readonly Settings.IEntryAssemblyPath entryAssemblyPath;
    private readonly IPreferredLanguageSetting preferredLanguageSetting;

    /// <summary>
    /// Built by GetInstalledLanguagesInternal on first access, so folders added later are not seen
    /// by this instance.
    /// </summary>
    private readonly Lazy<IReadOnlyList<Language>> installedLanguages;

    public LanguageService(
      IDirectoryHelper directoryHelper,
      Settings.IEntryAssemblyPath entryAssemblyPath,
      IPreferredLanguageSetting preferredLanguageSetting)
    {
      this.directoryHelper = directoryHelper;
      this.entryAssemblyPath = entryAssemblyPath;
      this.preferredLanguageSetting = preferredLanguageSetting;
      installedLanguages = new Lazy<IReadOnlyList<Language>>(GetInstalledLanguagesInternal);
    }

    /// <inheritdoc />
    public Language GetSelectedLanguage()
    {
      return global::System.Globalization.CultureInfo.GetCultureInfo(this.GetSelectedLanguageCode()).ToLanguage();
    }

    /// <inheritdoc />
    public string GetSelectedLanguageCode()
    {
      // A null or unknown stored value such as "xx" falls back to the default; the match ignores
      // case, but the stored spelling is returned.
      if (this.IsValidLanguage(this.preferredLanguageSetting.Value))
      {
        return this.preferredLanguageSetting.Value;
      }

      return DefaultLanguageCode;
    }

    /// <inheritdoc />
    public void UpdateLanguage(Language language)
    {
      Parameter.RequiresNotNull(language, nameof(language));

      // The default code is accepted without a lookup; any other code must equal an installed code
      // exactly, including case, unlike the case-insensitive check in IsValidLanguage.
      if ((language.LanguageCode != DefaultLanguageCode)
        && installedLanguages.Value.All(l => l.LanguageCode != language.LanguageCode))
      {
        throw new InvalidOperationException($"The selected language {language} is not installed.");
      }

      this.preferredLanguageSetting.Value = language.LanguageCode;
    }

    /// <inheritdoc />
    public string GetSelectedLanguageEnglish()
    {
      try
      {
        return new CultureInfo(this.GetSelectedLanguageCode()).EnglishName;
      }
      catch (ArgumentException)
      {
        // Returned when CultureInfo rejects the selected code.
        return "Unknown";
      }
    }

    /// <inheritdoc />
    public IReadOnlyList<Language> GetInstalledLanguages()
    {
      return installedLanguages.Value;
    }

    private bool IsValidLanguage(string language)
    {
      return language != null && installedLanguages.Value.Any(l => l.LanguageCode.EqualsIgnoreCase(language));
    }

    private IReadOnlyList<Language> GetInstalledLanguagesInternal()
    {
      // The default code always comes first, so the list is never empty, even when listing the
      // folders fails.
      var languageFolders = new List<string> { DefaultLanguageCode };
      languageFolders.AddRange(GetApplicationRootFolderNames());
      var allCultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
      var allLanguages = allCultures.Select(info => info.ToLanguage());
      // Each folder name keeps the first culture whose name matches it ignoring case, and folders
      // such as "bin" that match no culture are dropped.
      var answer = languageFolders.Select(folder =>
          allLanguages.FirstOrDefault(l => l.LanguageCode.EqualsIgnoreCase(folder)))
        .Where(language => language != null);

      return answer.ToList().AsReadOnly();
    }

    private IEnumerable<string> GetApplicationRootFolderNames()
    {
      try
      {
        return this.directoryHelper.EnumerateDirectories(this.entryAssemblyPath.Value);
      }
      catch (IOException e)
      {
        Log.Warn($"Failed to enumerate directories. {e}");
      }
      catch (SecurityException e)
      {
        Log.Warn($"Cannot access folder. {e}");
      }
      catch (UnauthorizedAccessException e)
      {
        Log.Warn($"Cannot access folder. {e}");
      }

      return new List<string>();
    }
  }
}
