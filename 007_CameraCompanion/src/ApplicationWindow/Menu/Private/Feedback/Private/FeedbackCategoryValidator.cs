/*
 * Validation rule that accepts any non-null value and otherwise reports the localized
 * feedback-category error message.
 */
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
	internal class FeedbackCategoryValidator : IValidationRule
	{
		public string ErrorMessage => Resources.FeedbackCategoryValidator_ErrorMessage;

		public bool Validate(object value)
		{
			return value != null;
		}
	}
}
