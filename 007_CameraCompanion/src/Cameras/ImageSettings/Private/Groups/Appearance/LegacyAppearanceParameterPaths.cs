/*
 * Gives the older Video-branch parameter paths for the four integer appearance settings, which the
 * appearance parser reads when the Sensor-branch result is not supported.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Telvonex.Vapix;
using Parameters = Telvonex.Vapix.Parameters;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance
{
	class LegacyAppearanceParameterPaths : ILegacyAppearanceParameterPaths
	{
		/// <summary>
		/// Holds only four paths; white balance and orientation have no legacy counterpart, which
		/// matches the parser having no fallback for them.
		/// </summary>
		public IImmutableList<string> GetAllParameterPaths(ImageSourceIndex imageSourceIndex)
		{
			return new List<string>
			{
				GetSaturationParameterPath(imageSourceIndex), GetContrastParameterPath(imageSourceIndex),
				GetBrightnessParameterPath(imageSourceIndex), GetSharpnessParameterPath(imageSourceIndex)
			}.ToImmutableArray();
		}
		
		public string GetSaturationParameterPath(ImageSourceIndex imageSourceIndex)
		{
			// Uses the same index cast as the current paths, but under Video, where this parameter
			// is named Saturation.
			return Parameters.ImageSource.I((int)imageSourceIndex).Video.Saturation;
		}

		public string GetContrastParameterPath(ImageSourceIndex imageSourceIndex)
		{
			return Parameters.ImageSource.I((int)imageSourceIndex).Video.Contrast;
		}

		public string GetBrightnessParameterPath(ImageSourceIndex imageSourceIndex)
		{
			return Parameters.ImageSource.I((int)imageSourceIndex).Video.Brightness;
		}

		public string GetSharpnessParameterPath(ImageSourceIndex imageSourceIndex)
		{
			return Parameters.ImageSource.I((int)imageSourceIndex).Video.Sharpness;
		}
	}
}
