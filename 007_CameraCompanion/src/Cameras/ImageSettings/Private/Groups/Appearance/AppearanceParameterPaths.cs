/*
 * Maps each appearance setting to its camera parameter path for one image source, by casting the
 * index to an int and reading the path off the Parameters tree.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Telvonex.Vapix;
using Parameters = Telvonex.Vapix.Parameters;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance
{
	class AppearanceParameterPaths : IAppearanceParameterPaths
	{
		/// <summary>
		/// Collects all six paths in a fixed order and copies them into an immutable array, so
		/// callers cannot change the list.
		/// </summary>
		public IImmutableList<string> GetAllParameterPaths(ImageSourceIndex imageSourceIndex)
		{
			return new List<string>
			{
				GetSaturationParameterPath(imageSourceIndex), GetContrastParameterPath(imageSourceIndex),
				GetBrightnessParameterPath(imageSourceIndex), GetSharpnessParameterPath(imageSourceIndex),
				GetWhiteBalanceParameterPath(imageSourceIndex), GetOrientationParameterPath(imageSourceIndex)
			}.ToImmutableArray();
		}
		
		public string GetSaturationParameterPath(ImageSourceIndex imageSourceIndex)
		{
			// Saturation is read from the sensor ColorLevel parameter, not from a parameter named
			// saturation.
			return Parameters.ImageSource.I((int)imageSourceIndex).Sensor.ColorLevel;
		}

		public string GetContrastParameterPath(ImageSourceIndex imageSourceIndex)
		{
			return Parameters.ImageSource.I((int)imageSourceIndex).Sensor.Contrast;
		}

		public string GetBrightnessParameterPath(ImageSourceIndex imageSourceIndex)
		{
			return Parameters.ImageSource.I((int)imageSourceIndex).Sensor.Brightness;
		}

		public string GetSharpnessParameterPath(ImageSourceIndex imageSourceIndex)
		{
			return Parameters.ImageSource.I((int)imageSourceIndex).Sensor.Sharpness;
		}

		public string GetWhiteBalanceParameterPath(ImageSourceIndex imageSourceIndex)
		{
			return Parameters.ImageSource.I((int)imageSourceIndex).Sensor.WhiteBalance;
		}

		public string GetOrientationParameterPath(ImageSourceIndex imageSourceIndex)
		{
			// Orientation is the one path taken from the Image branch rather than ImageSource,
			// using the same index.
			return Parameters.Image.I((int)imageSourceIndex).Appearance.Rotation;
		}
	}
}
