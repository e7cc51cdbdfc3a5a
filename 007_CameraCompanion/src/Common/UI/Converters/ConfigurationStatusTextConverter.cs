using System;
using System.Globalization;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Properties;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter for converting configuration status to text.</summary>
    public class ConfigurationStatusTextConverter : OneWayValueConverter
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
            // Only ConfigurationStatus values are turned into text; anything else returns
            // DoNothing.
            if (value is ConfigurationStatus status)
            {
                switch (status)
                {
                    case ConfigurationStatus.Ok:
                        return Resources.ConfigurationStatus_Ok;

                    // This state reuses the search-status resource text.
                    case ConfigurationStatus.InvalidCredentials:
                        return Resources.SearchStatus_InvalidCredentials;

                    case ConfigurationStatus.ConfigurationError:
                        return Resources.ConfigurationStatus_ConfigurationError;

                    // These states clear the text with an empty string, whereas DoNothing would
                    // leave the old text in place.
                    case ConfigurationStatus.Unknown:
                    case ConfigurationStatus.Loading:
                        return string.Empty;

                    // The general Error state uses the communication-error text taken from the
                    // device-status resources.
                    case ConfigurationStatus.Error:
                        return Resources.DeviceStatus_CommunicationError;

                    case ConfigurationStatus.NoContact:
                        return Resources.SearchStatus_NoContact;

                    // Any status without a case throws, so a new enum member must be added here.
                    default:
                        throw new ArgumentOutOfRangeException(nameof(value));
                }
            }

            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
