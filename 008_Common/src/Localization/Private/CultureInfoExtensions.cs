/*
 * Turns a culture into a Language whose code is the culture name and whose display name is the
 * native name with its first character upper-cased.
 */
using System.Globalization;
using System.Linq;

namespace Common.Localization.Private
{
  internal static class CultureInfoExtensions
  {
    public static Language ToLanguage(this CultureInfo source)
    {
      // Should be upper on first character, at least for some languages.
      var nativeNameFirstUpper = ToFirstUpper(source.NativeName, source);
      return new Language(nativeNameFirstUpper, source.Name);
    }

    private static string ToFirstUpper(this string source, CultureInfo cultureInfo)
    {
      // Upper-cases using the given culture's rules, e.g. "español (España)" becomes "Español
      // (España)"; an empty name makes First throw.
      return source.First().ToString(cultureInfo).ToUpper(cultureInfo) + string.Join(string.Empty, source.Skip(1));
    }
  }
}
