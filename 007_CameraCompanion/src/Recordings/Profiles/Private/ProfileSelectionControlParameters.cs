/*
 * Carries the camera, the currently selected stream profile and the multi-port flag into the
 * profile selection control; construction fails if the camera or the profile is null.
 */
namespace CameraCompanion.Recordings.Profiles.Private
{
	using Telvonex.Core.Contracts;
	using Cameras;
	using Media.StreamProfiles;


	internal class ProfileSelectionControlParameters
	{
		public ProfileSelectionControlParameters(Camera camera, StreamProfile selectedStreamProfile, bool isMultiplePortDevice)
		{
			Parameter.RequiresNotNull(camera);
			Parameter.RequiresNotNull(selectedStreamProfile);

			Camera = camera;
			SelectedStreamProfile = selectedStreamProfile;
			IsMultiplePortDevice = isMultiplePortDevice;
		}

		public Camera Camera { get; }
		public bool IsMultiplePortDevice { get; }
		public StreamProfile SelectedStreamProfile { get; }
	}
}
