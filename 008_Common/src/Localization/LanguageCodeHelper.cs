using System;
using System.Globalization;
using Telvonex.Core.Logging;
using Telvonex.Telemetry;

namespace Common.Localization
{
  /// <summary>
  ///   Contains helper methods for cultures and language codes.
  /// </summary>
  public static class LanguageCodeHelper
  {
    /// <summary>
    ///   Pattern with literals to create five letter culture, e.g. en_US.
    /// </summary>
    private const string FiveLetterPattern = "{0}_{1}";

    /// <summary>
    ///   Default language code.
    /// </summary>
    private const string DefaultLanguageCode = "en_US";

    /// <summary>
    ///   Pattern with literals to create five letter culture for web use, e.g. en-US.
    /// </summary>
    private const string WebPattern = "{0}-{1}";

    /// <summary>
    ///   Default web language code.
    /// </summary>
    private const string DefaultWebCode = "en-us";

    /// <summary>
    ///   Gets the five letter language code, e.g. en_US
    /// </summary>
    /// <param name="language">Language as string, e.g. en or en-US</param>
    /// <returns>Language code</returns>
    public static string GetFiveLetterLanguageCode(string language)
    {
      try
      {
        // A neutral name such as "en" is widened to a specific culture, for example "en-US", so
        // that a region always exists.
        var culture = CultureInfo.CreateSpecificCulture(language);
        // The region is taken from the culture's LCID. For "en" this gives region "US", so the
        // result is "en_US".
        var regionInfo = new RegionInfo(culture.CompareInfo.LCID);

        return string.Format(
          CultureInfo.InvariantCulture,
          FiveLetterPattern,
          culture.TwoLetterISOLanguageName,
          regionInfo.TwoLetterISORegionName);
      }
      catch (ArgumentException e)
      {
        // An unknown or null-like name falls back to the default instead of throwing.
        Log.Warn("Invalid language name: {0}", e);
      }

      return DefaultLanguageCode;
    }

    /// <summary>
    ///   Gets the web language code, e.g. en-us
    /// </summary>
    /// <param name="language">Language as string, e.g. en or en-US</param>
    /// <returns>Web Language code</returns>
    public static string GetWebLanguageCode(string language)
    {
      try
      {
        var culture = CultureInfo.CreateSpecificCulture(language);
        var regionInfo = new RegionInfo(culture.CompareInfo.LCID);

        // The same culture resolution as above, but lowercased and joined with a hyphen. For
        // example, "de" gives "de-de".
        return string.Format(
          CultureInfo.InvariantCulture,
          WebPattern,
          culture.TwoLetterISOLanguageName.ToLowerInvariant(),
          regionInfo.TwoLetterISORegionName.ToLowerInvariant());
      }
      catch (ArgumentException e)
      {
        // On an unknown name this returns the lowercase default "en-us".
        Log.Warn("Invalid language name: {0}", e);
      }

      return DefaultWebCode;
    }
  }
}
