using System.Windows.Markup;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides value converter case.</summary>
    [ContentProperty(nameof(Then))]
    internal class SwitchConverterCase
    {
        /// <summary>Gets or sets a case to match.</summary>
        /// <value>The case to match.</value>
        public object When { get; set; }

        /// <summary>Gets or sets a value to return if case matches.</summary>
        /// <value>A value to return if case matches.</value>
        public object Then { get; set; }

        /// <summary>Checks match.</summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if value matches case, otherwise <c>false</c>.</returns>
        public bool IsMatch(object value)
        {
            // This calls Equals on When, so a case with no When set throws here. A boxed int in
            // When does not match a boxed long in value.
            return this.When.Equals(value);
        }

        /// <summary>Check type match.</summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if value type matches case, otherwise <c>false</c>.</returns>
        public bool IsTypeMatch(object value)
        {
            // A null value gives a null type, so it never matches a When that holds a type.
            return this.When.Equals(value?.GetType());
        }
    }
}
