/*
 * A status that carries a ready-made description string instead of a status type of its own.
 */
namespace CameraCompanion.Media.Status
{
	internal class TextStatus : CameraStatusBase
	{
		public TextStatus(string description)
		{
			Description = description;
		}

		public string Description { get; private set; }
	}
}
