/*
 * Shows a DateTime as its short time string in the current thread culture; any other value returns
 * Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace CameraCompanion.Common.UI.Converters
{
	internal sealed class DateTimeToShortTimeConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			=> value is DateTime date ? date.ToShortTimeString() : Binding.DoNothing;
	}
}
