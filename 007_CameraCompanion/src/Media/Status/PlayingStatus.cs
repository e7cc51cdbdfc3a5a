namespace CameraCompanion.Media.Status
{
	/// <summary>
	/// State notifying the live view or playback is playing
	/// </summary>
	internal class PlayingStatus : CameraStatusBase
	{
	}
}
