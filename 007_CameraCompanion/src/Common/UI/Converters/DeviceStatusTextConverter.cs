using System;
using System.Globalization;
using CameraCompanion.Devices.Status;
using CameraCompanion.Properties;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter for converting device status to text.</summary>
    public class DeviceStatusTextConverter : OneWayValueConverter
    {
        /// <summary>
        /// Converts the target value to the source value, given the
        /// source type, the conversion parameter and the explicit culture.
        /// </summary>
        /// <param name="value">The target value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        /// <exception cref="ArgumentOutOfRangeException">value</exception>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Inputs that are not a DeviceStatus skip the switch and return DoNothing.
            if (value is DeviceStatus status)
            {
                switch (status)
                {
                    case DeviceStatus.Ok:
                        return Resources.ConfigurationStatus_Ok;

                    // This reuses the search-status resource text for the no-contact state.
                    case DeviceStatus.NoContact:
                        return Resources.SearchStatus_NoContact;

                    // These two states produce no text, so the target keeps whatever it showed
                    // before.
                    case DeviceStatus.InMaintenance:
                    case DeviceStatus.Unknown:
                        return System.Windows.Data.Binding.DoNothing;

                    // Any DeviceStatus member without a case throws, so a new enum member needs a
                    // case here.
                    default:
                        throw new ArgumentOutOfRangeException(nameof(value));
                }
            }

            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
