/*
 * Lists the single parameter path that the PTZ group reads.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Telvonex.Vapix;
using Parameters = Telvonex.Vapix.Parameters;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Ptz
{
	class PtzParameterPaths : IPtzParameterPaths
	{
		public IImmutableList<string> GetAllParameterPaths(ImageSourceIndex imageSourceIndex)
		{
			return new List<string>
			{
				GetPtzResponseEncodingPath(imageSourceIndex)
			}.ToImmutableArray();
		}
		
		public string GetPtzResponseEncodingPath(ImageSourceIndex imageSourceIndex)
		{
			// The index is ignored, so the response encoding path is the same for every image
			// source.
			return Parameters.PTZ.ResponseEncoding;
		}
	}
}
