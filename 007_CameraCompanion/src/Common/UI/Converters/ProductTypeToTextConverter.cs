using System;
using System.Globalization;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a value converted based on a product type.</summary>
    internal class ProductTypeToTextConverter : OneWayValueConverter
    {
        /// <summary>Gets or sets a value indicating whether door station should be displayed as camera.</summary>
        public bool TreatDoorStationAsCamera { get; set; }

        /// <summary>
        /// Converts the target value to the source value, given the
        /// source type, the conversion parameter and the explicit culture.
        /// </summary>
        /// <param name="value">The target value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Inputs that are not a ProductType, including null, leave the target unchanged.
            if (!(value is ProductType productType))
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            // The text comes from ToNiceName, and TreatDoorStationAsCamera is passed through to
            // it.
            return productType.ToNiceName(this.TreatDoorStationAsCamera);
        }
    }
}
