namespace CameraCompanion.Media.Status
{
	/// <summary>
	/// State notifying the playback is stopped
	/// </summary>
	internal class StoppedStatus : CameraStatusBase
	{
	}
}
