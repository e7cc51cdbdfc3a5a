/*
 * Adds motion detection event parameters to the base stream parameters. The event topic list names
 * the rule for the configured video source and one fixed internal rule.
 */
namespace CameraCompanion.Media.Streaming
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	/// <summary>
	/// Represents a particular stream configure taylored for live view
	/// </summary>
	public class MotionDetectionLiveMediaConfiguration : LiveMediaConfigurationBase
	{
		private readonly uint videoSourceIndex;

		/// <summary>
		/// Without an explicit frame rate, 15 is passed, so the parameters include fps=15.
		/// </summary>
		public MotionDetectionLiveMediaConfiguration(string streamProfileName, uint videoSourceIndex) : base(streamProfileName, 15)
		{
			this.videoSourceIndex = videoSourceIndex;
		}

		public MotionDetectionLiveMediaConfiguration(string streamProfileName, uint videoSourceIndex, int frameRate) : base(streamProfileName, frameRate)
		{
			this.videoSourceIndex = videoSourceIndex;
		}

		public override IDictionary<string, string> GetUrlStreamParameters()
		{
			IDictionary<string, string> dictionary = base.GetUrlStreamParameters();

			// Dictionary.Add throws on a duplicate key. The base never adds the event or
			// eventtopic keys, so these entries do not clash.
			foreach (KeyValuePair<string, string> parameter in GetEventDataParameters())
				dictionary.Add(parameter);

			return dictionary;
		}

		private IEnumerable<KeyValuePair<string, string>> GetEventDataParameters()
		{
			yield return new KeyValuePair<string, string>("event", "on");

			// The topic uses a one-based number, so videoSourceIndex 0 gives vmd3_video_1 in the
			// first topic.
			string eventTopicList = String.Format(CultureInfo.InvariantCulture, "onvif:RuleEngine/telvonex:VMD3/vmd3_video_{0}//.|onvif:RuleEngine/telvonex:VMD3/xinternal_1//.", videoSourceIndex + 1);
			yield return new KeyValuePair<string, string>("eventtopic", eventTopicList);
		}
	}
}
