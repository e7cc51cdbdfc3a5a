/*
 * Immutable entry for one feedback category shown in the dialog, pairing the category with a title
 * and a description; both strings are checked to be non-null and not whitespace.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
	internal class FeedbackItem
	{
		public FeedbackItem(FeedbackCategory category, string content, string inputInformation)
		{
			Parameter.RequiresNotNullOrWhiteSpace(content);
			Parameter.RequiresNotNullOrWhiteSpace(inputInformation);

			this.Category = category;
			this.Content = content;
			this.InputInformation = inputInformation;
		}

		public FeedbackCategory Category { get; private set; }

		public string Content { get; private set; }

		public string InputInformation { get; private set; }
	}
}
