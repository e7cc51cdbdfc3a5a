namespace CameraCompanion.Media.Status
{
	/// <summary>
	/// State notifying a stream isn't allowed for the recording being played back.
	/// </summary>
	internal class RecordingAvailableNoStreamingAllowedStatus : CameraStatusBase
	{
	}
}
