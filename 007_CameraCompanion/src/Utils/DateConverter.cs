using System;
using System.Globalization;
using System.Windows.Data;
using CameraCompanion.Common.UI.Converters;

namespace CameraCompanion.Utils
{
	/// <summary>
	/// Shows a date as the culture's short date; the configuration sheet names it.
	/// </summary>
	internal sealed class DateConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			=> value is DateTime date ? date.ToString("d", culture) : Binding.DoNothing;
	}
}
