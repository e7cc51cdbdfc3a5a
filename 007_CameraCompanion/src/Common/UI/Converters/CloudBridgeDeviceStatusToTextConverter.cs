using System;
using System.Globalization;
using CameraCompanion.NorraRia.CloudBridge;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter for getting cloud bridge status text.</summary>
    public class CloudBridgeDeviceStatusToTextConverter : OneWayValueConverter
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
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a CloudBridgeDeviceStatus, including null, gives an empty
            // string instead of DoNothing.
            var status = value as CloudBridgeDeviceStatus;
            if (status == null)
            {
                return string.Empty;
            }

            // Placeholder {4} is the newline, so one status renders as four lines. The timestamp
            // uses the invariant 24-hour "HH:mm:ss" format, and a missing protocol shows as "N/A".
            return "Serial: {0}{4}Communication mode: {1}{4}Protocol: {2}{4}Timestamp: {3}".FormatInvariant(
                status.SerialNumber, 
                status.CommunicationMode.ToInvariantString(), 
                status.Protocol.HasValue ? status.Protocol.ToString() : "N/A",
                status.Timestamp.ToString("HH:mm:ss", CultureInfo.InvariantCulture).ToUpperInvariant(),
                Environment.NewLine);
        }
    }
}
