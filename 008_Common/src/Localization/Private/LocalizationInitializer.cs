using Telvonex.Core.Logging;
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Common.Localization.Private
{
  internal class LocalizationInitializer : ILocalizationInitializer
  {
    private readonly ILanguageService languageService;

    public LocalizationInitializer(ILanguageService languageService)
    {
      this.languageService = languageService;
    }

    /// <inheritdoc />
    public bool SetCurrentLanguage(Thread uiThread)
    {
      // A fresh culture copy is built so the formats can be changed. The current thread's culture
      // name is applied to the UI thread.
      uiThread.CurrentCulture = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name)
      {
        NumberFormat =
        {
          // Always use Western numbers (see HC-940), the culture might define different shapes for digits, e.g.
          // "ar-IQ": ٠١٢٣٤٥٦٧٨٩   (that is ٠, ١, ٢, ٣, ٤, ٥, ٦, ٧, ٨, ٩), see:
          // https://docs.microsoft.com/en-us/dotnet/api/system.globalization.NumberFormatInfo.DigitSubstitution
          DigitSubstitution = DigitShapes.None
        },

        DateTimeFormat =
        {
          // Always use the GregorianCalendar (see HC-940), the culture might define different calendar shapes "ar-IQ":
          // Based on HijriCalendar instead of GregorianCalendar, see:
          // https://docs.microsoft.com/en-us/dotnet/api/system.globalization.calendar
          Calendar = new GregorianCalendar()
        }
      };

      // The code comes from the preferred setting validated against installed folders, or is "en".
      var languageCode = this.languageService.GetSelectedLanguageCode();
      Log.Info($"Current language setting is: {languageCode}");
      Log.Info($"Current culture: {CultureInfo.CurrentCulture}");
      Log.Info($"Current UI culture: {CultureInfo.CurrentUICulture}");
      Log.Info($"Installed UI culture: {CultureInfo.InstalledUICulture}");
      Log.Info($"Current input language: {InputLanguageManager.Current.CurrentInputLanguage}");

      try
      {
        // Only the UI culture follows the selected language. Formatting keeps the system culture,
        // adjusted above.
        uiThread.CurrentUICulture = new CultureInfo(languageCode);
      }
      catch (ArgumentException)
      {
        Log.Error("Invalid language code: {0}. Closing application.", languageCode);
        MessageBox.Show(
          Properties.Resources.Startup_InstallationCorrupt,
          Properties.Resources.Startup_InstallationCorrup_Title,
          MessageBoxButton.OK,
          MessageBoxImage.Hand);
        // False tells the caller to close the application after the message box.
        return false;
      }

      return true;
    }
  }
}
