using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.MotionDetection.Private
{
	/// <summary>
	/// Class with information for VMD configuration
	/// </summary>
	internal static class VmdConfigurationHelper
	{
		/// <summary>
		/// Named as the default rotation for the VMD configuration.
		/// </summary>
		public const int DefaultRotation = 0;

		// Maximum number of exclude areas per profile
		public const int MaxNumberOfExcludeAreas = 3;

		/// <summary>
		/// Get the VMD profile index based on the video source index.
		/// </summary>
		/// <param name="videoSourceIndex">Index of channel</param>
		/// <returns>VMD configuration index</returns>
		public static int GetVmdProfileIndex(int videoSourceIndex)
		{
			Telvonex.Core.Contracts.Parameter.Requires(videoSourceIndex >= 0);

			// VmdProfileIndex is based on VideoSourceIndex.
			return videoSourceIndex + 1;
		}
	}
}
