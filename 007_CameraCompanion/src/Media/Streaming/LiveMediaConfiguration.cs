namespace CameraCompanion.Media.Streaming
{
	/// <summary>
	/// Configuration used to describe the connection strings the <see cref="LiveMediaSource"/> can use to connect to cameras and receive live video/audio.
	/// </summary>
	public class LiveMediaConfiguration : LiveViewMediaConfigurationBase
	{
		/// <summary>
		/// Live configuration with only a profile name and an optional audio switch, without frame
		/// rate or resolution.
		/// </summary>
		public LiveMediaConfiguration(string streamProfileName, bool audioDisabled = false)
			: base(streamProfileName, audioDisabled)
		{
		}
	}
}
