namespace CameraCompanion.Media.Streaming
{
	using System.Collections.Generic;

	using CameraCompanion.Media.StreamProfiles.Resolutions;

	/// <summary>
	/// Represents a live media configuration where the profile name is given by the user
	/// </summary>
	public class CustomLiveMediaConfiguration : LiveMediaConfigurationBase
	{
		public CustomLiveMediaConfiguration(string streamProfileName, Resolution videoResolution = default(Resolution), int? frameRate = null)
			: base(streamProfileName, frameRate, videoResolution)
		{
		}

		public override IDictionary<string, string> GetUrlStreamParameters()
		{
			// Custom encoder settings disables all overlayed information by default.
			// Settings custom encoder settings makes temporal scrubbing less reliable
			// since the timestamps are not matching when removing overlays e.g. motion grid.

			var urlParameters = new Dictionary<string, string>(base.GetUrlStreamParameters())
			{
				{ "clock", "0" }, { "date", "0" }, { "text", "0" }, { "overlayimage", "0" }
			};

			return urlParameters;
		}
	}
}
