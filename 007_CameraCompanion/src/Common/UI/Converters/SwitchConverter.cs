using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Markup;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a value converted based on multiple match cases.</summary>
    [ContentProperty(nameof(Cases))]
    internal class SwitchConverter : OneWayValueConverter
    {
        /// <summary>Initializes a new instance of the <see cref="SwitchConverter"/> class.</summary>
        /// <returns>A new instance of the <see cref="SwitchConverter"/> class.</returns>
        public SwitchConverter()
        {
            // Cases is get-only and filled by XAML through ContentProperty, so the collection must
            // exist before any child elements are added.
            this.Cases = new Collection<SwitchConverterCase>();
        }

        /// <summary>Gets or sets the default.</summary>
        /// <value>The default.</value>
        public object Default { get; set; } = System.Windows.Data.Binding.DoNothing;

        /// <summary>Gets the cases.</summary>
        /// <value>The cases.</value>
        public Collection<SwitchConverterCase> Cases { get; }

        /// <summary>Gets or sets a value indicating whether [compare types].</summary>
        /// <value><c>true</c> if [compare types]; otherwise, <c>false</c>.</value>
        public bool CompareTypes { get; set; }

        /// <summary>
        /// Converts the target value to the source value, given the
        /// source type, the conversion parameter and the explicit culture.
        /// </summary>
        /// <param name="value">The target value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // The first matching case wins, so when cases overlap, their order in XAML decides the
            // result.
            var matchedCase = this.Cases.FirstOrDefault(
                c => this.CompareTypes ? c.IsTypeMatch(value) : c.IsMatch(value));

            if (matchedCase == null)
            {
                // Default starts as DoNothing, so when no case matches, the target keeps its value
                // unless a Default is set.
                return this.Default; // Return default value if no case matches
            }

            return matchedCase.Then;
        }
    }
}
