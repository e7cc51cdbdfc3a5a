/*
 * Builds the URL stream parameter dictionary from an optional profile name, frame rate, resolution
 * and audio flag. Each value is added only when it is set. For example, profile "p" with frame
 * rate 15 gives streamprofile=p and fps=15.
 */
namespace CameraCompanion.Media.Streaming
{
	using System;
	using System.Collections.Generic;

	using CameraCompanion.Media.StreamProfiles.Resolutions;

	public class LiveMediaConfigurationBase : ILiveMediaConfiguration
	{
		private readonly bool audioDisabled;
		private readonly int? frameRate;
		private readonly Resolution videoResolution;
		private readonly string streamProfileName;

		protected LiveMediaConfigurationBase(string streamProfileName = null, int? frameRate = null, Resolution videoResolution = default(Resolution), bool audioDisabled = false)
		{
			this.streamProfileName = streamProfileName;
			this.frameRate = frameRate;
			this.videoResolution = videoResolution;
			this.audioDisabled = audioDisabled;
		}

		public virtual IDictionary<string, string> GetUrlStreamParameters()
		{
			var dictionary = new Dictionary<string, string>();

			// A null, empty or whitespace-only profile name adds no parameter.
			if (!string.IsNullOrWhiteSpace(streamProfileName))
				dictionary.Add("streamprofile", streamProfileName);

			// A null, zero or negative frame rate adds no fps parameter.
			if (frameRate.HasValue && frameRate > 0)
				dictionary.Add("fps", frameRate.Value.ToInvariantString());

			// A resolution with a PixelCount of 0 is left out.
			if (videoResolution.PixelCount > 0)
				dictionary.Add("resolution", videoResolution.ToString());

			if (audioDisabled)
				dictionary.Add("audio", "0");

			return dictionary;
		}
	}
}
