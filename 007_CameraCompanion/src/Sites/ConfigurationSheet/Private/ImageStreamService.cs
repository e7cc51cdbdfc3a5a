/*
 * Opens a packaged WPF resource by relative URI and returns its stream to the caller.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;

namespace CameraCompanion.Sites.ConfigurationSheet.Private
{
	internal class ImageStreamService
	{
		public static Stream GetImageStream(string path)
		{
			var uri = new Uri(path, UriKind.Relative);
			var resource = Application.GetResourceStream(uri);
			// Turns a null lookup into a FileNotFoundException that names the URI.
			if (resource == null)
				throw new FileNotFoundException(string.Format(CultureInfo.InvariantCulture, "Could not find image file: {0}", uri));

			return resource.Stream;
		}
	}
}
