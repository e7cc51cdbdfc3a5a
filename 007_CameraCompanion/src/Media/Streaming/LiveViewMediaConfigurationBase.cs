/*
 * Builds URL stream parameters from only a profile name and an audio flag. A fresh dictionary is
 * returned on each call.
 */
namespace CameraCompanion.Media.Streaming
{
	using System;
	using System.Collections.Generic;

	public class LiveViewMediaConfigurationBase : ILiveMediaConfiguration
	{
		private readonly bool audioDisabled;
		private readonly string streamProfileName;

		protected LiveViewMediaConfigurationBase(string streamProfileName, bool audioDisabled = false)
		{
			this.streamProfileName = streamProfileName;
			this.audioDisabled = audioDisabled;
		}

		public virtual IDictionary<string, string> GetUrlStreamParameters()
		{
			var dictionary = new Dictionary<string, string>();

			// A blank profile name is omitted rather than sent empty.
			if (!String.IsNullOrWhiteSpace(streamProfileName))
				dictionary.Add("streamprofile", streamProfileName);

			// Audio is turned off explicitly with audio=0. When audio is enabled, no audio key is
			// sent at all.
			if (audioDisabled)
				dictionary.Add("audio", "0");

			return dictionary;
		}
	}
}
