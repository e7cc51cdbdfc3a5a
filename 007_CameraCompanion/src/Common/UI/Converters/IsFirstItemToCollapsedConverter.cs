/*
 * Collapses a ListViewItem whose DataContext equals the first item of the given ListView and shows
 * every other item. Wrong input types or an empty list return Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
namespace CameraCompanion.Common.UI.Converters
{
	internal sealed class IsFirstItemToCollapsedConverter : OneWayMultiValueConverter
	{
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values[0] is not ListViewItem item || values[1] is not ListView listView || listView.Items.IsEmpty)
				return Binding.DoNothing;

			return listView.Items[0].Equals(item.DataContext) ? Visibility.Collapsed : Visibility.Visible;
		}
	}
}
