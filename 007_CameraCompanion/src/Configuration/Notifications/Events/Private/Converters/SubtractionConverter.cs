/*
 * Subtracts an invariant-culture number given as the binding parameter from a double value, never
 * returning less than Minimum.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CameraCompanion.Common.UI.Converters;

namespace CameraCompanion.Configuration.Notifications.Events.Private.Converters;

internal class SubtractionConverter : OneWayValueConverter
{
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is double doubleValue && parameter is string adjustment)
        {
            // The parameter must parse as an invariant-culture number such as "24". With value
            // 100, parameter "24" and Minimum 0 this returns 76. With value 10 it returns 0,
            // because -14 is clamped up to Minimum.
            return Math.Max(doubleValue - double.Parse(adjustment, CultureInfo.InvariantCulture), Minimum);
        }
        // Binding.DoNothing makes WPF leave the target unchanged when the value is not a double or
        // the parameter is not a string.
        return Binding.DoNothing;
    }

    public double Minimum { get; set; }
}
