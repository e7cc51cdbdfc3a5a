namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
	/// <summary>
	/// The kind of feedback the user sends; an error report gets a system report attached.
	/// </summary>
	internal enum FeedbackCategory
	{
		Information,
		Error
	}
}
