using Telvonex.Core.Contracts;

namespace Common.Localization
{
  using global::System;
  using static global::System.StringComparison;

  /// <summary>
  ///   Contains data about a language, including the display name and the BCP 47/RFC 5646 language tag.
  /// </summary>
  public sealed class Language : IEquatable<Language>, IComparable<Language>
  {
    /// <summary>
    ///   Initializes a new instance of the <see cref="Language" /> class with the specified display name and
    ///   language code.
    /// </summary>
    /// <param name="displayName">The language name as shown to i.e. users.</param>
    /// <param name="languageCode">The BCP 47/RFC 5646 compliant language code.</param>
    public Language(string displayName, string languageCode)
    {
      Parameter.RequiresNotNull(displayName, nameof(displayName));
      Parameter.RequiresNotNull(languageCode, nameof(languageCode));

      DisplayName = displayName;
      LanguageCode = languageCode;
    }

    /// <summary>
    ///   The name of the language as shown to i.e. users
    /// </summary>
    public string DisplayName { get; }

    /// <summary>
    ///   The BCP 47/RFC 5646 language tag.
    /// </summary>
    public string LanguageCode { get; }

    /// <inheritdoc />
    public static bool operator ==(Language first, Language second)
    {
      // object.Equals handles null on either side before calling the virtual Equals.
      return object.Equals(first, second);
    }

    /// <inheritdoc />
    public static bool operator !=(Language first, Language second)
    {
      return !(first == second);
    }

    /// <inheritdoc />
    public static bool operator <(Language first, Language second)
    {
      // A null left operand gives a null comparison, which is false. A null right operand reaches
      // CompareTo.
      return first?.CompareTo(second) < 0;
    }

    /// <inheritdoc />
    public static bool operator >(Language first, Language second)
    {
      return first?.CompareTo(second) > 0;
    }

    /// <inheritdoc />
    public static bool operator <=(Language first, Language second)
    {
      return first?.CompareTo(second) <= 0;
    }

    /// <inheritdoc />
    public static bool operator >=(Language first, Language second)
    {
      return first?.CompareTo(second) >= 0;
    }

    /// <inheritdoc />
    public bool Equals(Language other)
    {
      // Both name and code must match ordinally, so the same code with different display names is
      // unequal.
      return DisplayName == other?.DisplayName && LanguageCode == other?.LanguageCode;
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
      return Equals(obj as Language);
    }

    /// <inheritdoc />
    public int CompareTo(Language other)
    {
      // Ordering uses only the display name, ordinal and case-sensitive, so it can report 0 for
      // languages that Equals treats as different.
      return string.Compare(DisplayName, other.DisplayName, Ordinal);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      // Consistent with Equals because it uses the same two fields, and the constructor guarantees
      // both are non-null.
      return DisplayName.GetHashCode() ^ LanguageCode.GetHashCode();
    }

    /// <inheritdoc />
    public override string ToString()
    {
      return $"{DisplayName} ({LanguageCode})";
    }
  }
}
