/*
 * Wraps one known Resolution as a selectable list item, exposing its display text and native flag.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Media.StreamProfiles.Resolutions;

namespace CameraCompanion.Recordings.Profiles
{
	internal class ResolutionViewModel : SelectableItemViewModelBase, IResolutionViewModel
	{
        public ResolutionViewModel(Resolution resolution)
		{
            // Resolution.Unknown is rejected, so every instance wraps a concrete resolution.
            Parameter.Requires(resolution != Resolution.Unknown);
            Resolution = resolution;
		}

		public Resolution Resolution { get; }

		public string ResolutionString => Resolution.ToDisplayString();

		/// <summary>
		/// Passed through unchanged, so null stays null rather than meaning false.
		/// </summary>
		public bool? IsNativeResolution => Resolution.IsNative;

        public override string ToString() => Resolution.ToString();
	}
}
