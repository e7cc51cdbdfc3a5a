using System;
using System.Globalization;
using System.Windows.Data;
namespace CameraCompanion.Common.UI.Converters
{
	internal class LinkPrefixConverter : OneWayValueConverter
	{
		public bool UseHttps { get; set; }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			=> value is string str ? new UriBuilder(str) { Scheme = UseHttps ? Uri.UriSchemeHttps : Uri.UriSchemeHttp }.Uri : Binding.DoNothing;
	}
}
