/*
 * Formats a DateTime as a day label plus "d MMM" text in the current culture. The label is the
 * localized today or yesterday resource, or otherwise the weekday name.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CameraCompanion.Properties;
namespace CameraCompanion.Common.UI.Converters
{
	internal sealed class DateTimeToNiceTextConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is not DateTime date) return Binding.DoNothing;

			string dayOfWeek;
			if (date.Date == DateTime.Today)
			{
				dayOfWeek = Resources.Common_Today;
			}
			else if (date.Date == DateTime.Today.AddDays(-1))
			{
				dayOfWeek = Resources.Common_Yesterday;
			}
			else
			{
				// DayOfWeek.ToString returns the enum name, which does not follow the current
				// culture.
				dayOfWeek = date.DayOfWeek.ToString();
			}

			return string.Format(CultureInfo.CurrentCulture, "{0}, {1}", dayOfWeek, date.ToString("d MMM", CultureInfo.CurrentCulture));
		}
	}
}
