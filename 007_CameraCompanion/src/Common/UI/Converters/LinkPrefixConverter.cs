/*
 * Turns a string into a Uri whose scheme is forced to http or https according to UseHttps.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace CameraCompanion.Common.UI.Converters
{
	internal class LinkPrefixConverter : OneWayValueConverter
	{
		public bool UseHttps { get; set; }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			=> value is string str ? BuildUri(str) : Binding.DoNothing;

		private object BuildUri(string str)
		{
			try
			{
				var builder = new UriBuilder(str);
				// A plain host name is parsed as http on port 80. Clearing that default port means
				// that, with UseHttps set, the result is https on its own default port and not
				// https on port 80.
				if (builder.Uri.IsDefaultPort)
					builder.Port = -1;
				builder.Scheme = UseHttps ? Uri.UriSchemeHttps : Uri.UriSchemeHttp;
				return builder.Uri;
			}
			catch (UriFormatException)
			{
				return Binding.DoNothing;
			}
		}
	}
}
