/*
 * Validation rule that passes only for a ResolutionViewModel whose Resolution is not Unknown; null
 * or any other type fails with the empty-resolution message.
 */
namespace CameraCompanion.Recordings.Profiles.Private
{
	using Telvonex.UI.Mvvm.Validation;
	using Media.StreamProfiles.Resolutions;
	using Resources = Properties.Resources;
	using ResolutionViewModel = CameraCompanion.Recordings.Profiles.ResolutionViewModel;

	internal class SelectedResolutionValidator : IValidationRule
	{
		public string ErrorMessage => Resources.ContinuousProfileDialog_EmptyResolution;
		public bool Validate(object value)
		{
			var viewModel = value as ResolutionViewModel;

			return viewModel != null && viewModel.Resolution != Resolution.Unknown;
		}
	}
}
