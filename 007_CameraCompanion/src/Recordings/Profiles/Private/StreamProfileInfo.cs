/*
 * Wraps a non-null stream profile for display and gives its resolution through a display string.
 */
namespace CameraCompanion.Recordings.Profiles.Private
{
	using System.Globalization;
	using Telvonex.Core.Contracts;
	using Media.StreamProfiles;
	using Resources = Properties.Resources;

	internal class StreamProfileInfo
	{
		public StreamProfileInfo(StreamProfile profile)
		{
			Parameter.RequiresNotNull(profile);

			Profile = profile;
		}

		public StreamProfile Profile { get; }

		/// <summary>
		/// A rate of 30 gives "30" regardless of culture, while 0 shows the maximum-frame-rate
		/// resource text instead of a number.
		/// </summary>
		public string FrameRate => Profile.FrameRate == 0
			                           ? Resources.MaxFrameRate
			                           : Profile.FrameRate.ToString(CultureInfo.InvariantCulture);

		public string Resolution => Profile.VideoResolution.ToDisplayString();
	}
}
