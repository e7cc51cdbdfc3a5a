/*
 * Lets the user pick a resolution and frame rate for both the high and the low stream profile, and
 * shows bitrate and storage estimate views for each video. The constructor builds the frame rate,
 * bitrate and storage estimate view models. It then fills the two resolution lists from the
 * supported resolutions and selects the entry that matches each current profile. Selecting a
 * resolution, or changing a frame rate once OnLoaded has run, sends a ProfileData pair of
 * resolution and frame rate to the settings observer. OnUnloaded detaches the selection handlers
 * and completes that observer. GetNewHighStreamProfile and GetNewLowStreamProfile copy the
 * original profiles with the chosen values.
 */
using Telvonex.UI.Mvvm;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.Profiles.Settings.Private.FrameRate;
using CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo;
using CameraCompanion.Recordings.Profiles.Settings.Private.Bitrate;
using CameraCompanion.Media.StreamingSessions;
using Telvonex.Core.Contracts;
using Common.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal class ProfileSettingsControlViewModel : ViewModelBase, IProfileSettingsControlViewModel
    {
        /// <summary>
        /// Upper bound and fallback for the low stream frame rate; GetLowFrameRate maps any value
        /// outside 1..9 to this.
        /// </summary>
        private const int MaxLowFrameRate = 10;

        /// <summary>
        /// Snapshot of the supported resolutions, taken once in the constructor; both
        /// AddHighResolutions and AddLowResolutions filter this same list.
        /// </summary>
        private readonly IImmutableList<Resolution> supportedResolutions;
        private readonly IProfileSettingsObserver profileSettingsObserver;
        /// <summary>
        /// Creates one view model per Resolution, both for the supported list and for a current
        /// profile resolution that the list lacks.
        /// </summary>
        private readonly Func<Resolution, IResolutionViewModel> resolutionViewModelProvider;
        /// <summary>
        /// The original profiles act as templates: GetNew*StreamProfile copies them and replaces
        /// only the frame rate and resolution, so every other setting carries over unchanged.
        /// </summary>
        private readonly StreamProfile highStreamProfile;
        private readonly StreamProfile lowStreamProfile;

        public ProfileSettingsControlViewModel(
            ProfileSettingsControlViewModelParameters parameters,
            IProfileSettingsObserver profileSettingsObserver,
            IFrameRateViewModelFactory frameRateViewModelFactory,
            Func<Resolution, IResolutionViewModel> resolutionViewModelProvider,
            Func<VideoId, Private.Bitrate.IBitrateViewModel> bitrateViewModelProvider,
            Func<VideoId, IStorageEstimateViewModel> storageEstimateProvider)
        {
            // Only the parameters object is checked here; the factories and the observer are used
            // without a null check.
            Parameter.RequiresNotNull(parameters);

            this.profileSettingsObserver = profileSettingsObserver;
            this.resolutionViewModelProvider = resolutionViewModelProvider;
            this.HighResolutions = new SelectableCollection<IResolutionViewModel>();
            this.LowResolutions = new SelectableCollection<IResolutionViewModel>();

            // ToImmutableArray enumerates the supplied sequence once and copies it, so later
            // filtering does not enumerate the caller's sequence again.
            supportedResolutions = parameters.SupportedResolutions.ToImmutableArray();

            // The low frame rate is clamped before the view model sees it, e.g. 7 stays 7, while 0
            // or 30 becomes 10.
            LowFrameRateViewModel = frameRateViewModelFactory.CreateLowFrameRateViewModel(
                GetLowFrameRate(parameters.LowStreamProfile.FrameRate));
            HighFrameRateViewModel = frameRateViewModelFactory.CreateHighFrameRateViewModel(
                parameters.HighStreamProfile.FrameRate, parameters.IsUnlimitedFpsSupported);

            highStreamProfile = parameters.HighStreamProfile;
            lowStreamProfile = parameters.LowStreamProfile;

            HighBitrateViewModel = bitrateViewModelProvider(parameters.HighVideoId);
            LowBitrateViewModel = bitrateViewModelProvider(parameters.LowVideoId);

            HighStorageEstimateViewModel = storageEstimateProvider(parameters.HighVideoId);
            LowStorageEstimateViewModel = storageEstimateProvider(parameters.LowVideoId);

            // The handlers are attached before InitializeResolutions runs, so they are already in
            // place when the initial selection is made.
            this.HighResolutions.SelectionChanged += OnSelectedHighResolutionChanged;
            this.LowResolutions.SelectionChanged += OnSelectedLowResolutionChanged;

            // Must run after highStreamProfile and lowStreamProfile are assigned, because it reads
            // their VideoResolution to choose the initial selection.
            InitializeResolutions();
        }

        public SelectableCollection<IResolutionViewModel> HighResolutions { get; }
        public SelectableCollection<IResolutionViewModel> LowResolutions { get; }
        /// <summary>
        /// Found by scanning for the first IsSelected entry; it is null when nothing is selected,
        /// which the dialog's OK check relies on.
        /// </summary>
        public IResolutionViewModel SelectedHighResolution
            => HighResolutions.FirstOrDefault(resolution => resolution.IsSelected);
        public IResolutionViewModel SelectedLowResolution
            => LowResolutions.FirstOrDefault(resolution => resolution.IsSelected);

        public IFrameRateViewModel HighFrameRateViewModel
        {
            get => Get<IFrameRateViewModel>();
            private set => Set(value);
        }

        public IFrameRateViewModel LowFrameRateViewModel
        {
            get => Get<IFrameRateViewModel>();
            private set => Set(value);
        }

        public Private.Bitrate.IBitrateViewModel HighBitrateViewModel
        {
            get => Get<Private.Bitrate.IBitrateViewModel>();
            private set => Set(value);
        }

        public Private.Bitrate.IBitrateViewModel LowBitrateViewModel
        {
            get => Get<Private.Bitrate.IBitrateViewModel>();
            private set => Set(value);
        }

        public IStorageEstimateViewModel HighStorageEstimateViewModel
        {
            get => Get<IStorageEstimateViewModel>();
            private set => Set(value);
        }

        public IStorageEstimateViewModel LowStorageEstimateViewModel
        {
            get => Get<IStorageEstimateViewModel>();
            private set => Set(value);
        }

        /// <summary>
        /// Frame rate changes are only forwarded once the view is loaded; resolution changes are
        /// forwarded from construction on.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();

            // The pushed frame rate comes from GetFrameRate on the view model rather than from the
            // emitted value, and it is paired with the currently selected low resolution.
            LowFrameRateViewModel
                .ToObservable(vm => vm.SelectedFrameRate)
                .Subscribe(frameRate => profileSettingsObserver.OnNext(
                    new ProfileData(SelectedLowResolution.Resolution, LowFrameRateViewModel.GetFrameRate())));

            HighFrameRateViewModel
                .ToObservable(vm => vm.SelectedFrameRate)
                .Subscribe(frameRate => profileSettingsObserver.OnNext(
                    new ProfileData(SelectedHighResolution.Resolution, HighFrameRateViewModel.GetFrameRate())));
        }

        /// <summary>
        /// The selection handlers are detached before OnCompleted, so a later selection change
        /// cannot call OnNext on an observer that has already completed.
        /// </summary>
        public override void OnUnloaded()
        {
            this.HighResolutions.SelectionChanged -= OnSelectedHighResolutionChanged;
            this.LowResolutions.SelectionChanged -= OnSelectedLowResolutionChanged;

            profileSettingsObserver.OnCompleted();

            base.OnUnloaded();
        }

        /// <summary>
        /// Needs a selected high resolution, because SelectedHighResolution is dereferenced
        /// directly.
        /// </summary>
        public StreamProfile GetNewHighStreamProfile()
        {
            return CreateStreamProfile(highStreamProfile, SelectedHighResolution.Resolution,
                HighFrameRateViewModel.GetFrameRate());
        }

        public StreamProfile GetNewLowStreamProfile()
        {
            return CreateStreamProfile(lowStreamProfile, SelectedLowResolution.Resolution,
                LowFrameRateViewModel.GetFrameRate());
        }

        /// <summary>
        /// Values of zero or below, and values of 10 or more, all collapse to 10; only 1 to 9 pass
        /// through unchanged.
        /// </summary>
        private static int GetLowFrameRate(int frameRate)
        {
            if (frameRate <= 0 || frameRate >= MaxLowFrameRate)
            {
                return MaxLowFrameRate;
            }

            return frameRate;
        }

        /// <summary>
        /// Uses named arguments so that only frame rate and resolution differ from the template
        /// profile.
        /// </summary>
        private static StreamProfile CreateStreamProfile(StreamProfile streamProfile,
            Resolution resolution, int frameRate)
        {
            return streamProfile.With(frameRate: frameRate, resolution: resolution);
        }

        private void OnSelectedHighResolutionChanged(object sender, SelectionStateChangedEventArgs e)
        {
            // Deselection events are ignored, so the observer only receives the newly selected
            // resolution, never the one being cleared.
            if (e.Action != SelectionAction.Selected)
            {
                return;
            }

            profileSettingsObserver.OnNext(
                new ProfileData(SelectedHighResolution.Resolution, HighFrameRateViewModel.GetFrameRate()));
        }

        private void OnSelectedLowResolutionChanged(object sender, SelectionStateChangedEventArgs e)
        {
            if (e.Action != SelectionAction.Selected)
            {
                return;
            }

            profileSettingsObserver.OnNext(
                new ProfileData(SelectedLowResolution.Resolution, LowFrameRateViewModel.GetFrameRate()));
        }

        /// <summary>
        /// The high list is built and selected first, then the low list; each current resolution
        /// goes through CreateForcedHigh or CreateForcedLow before it is matched against the list.
        /// </summary>
        private void InitializeResolutions()
        {
            AddHighResolutions();
            SetSelectedResolution(HighResolutions,
                Resolution.CreateForcedHigh(highStreamProfile.VideoResolution));

            AddLowResolutions();
            SetSelectedResolution(LowResolutions,
                Resolution.CreateForcedLow(lowStreamProfile.VideoResolution));
        }

        private void AddHighResolutions()
        {
            // Sorts by aspect ratio ascending, then by width and height descending. For example,
            // within one aspect ratio, 1920x1080 is listed before 1280x720.
            HighResolutions.AddRange(
                supportedResolutions
                    .Where(resolution => resolution.IsHigh)
                    .OrderBy(resolution => resolution.AspectRatio)
                    .ThenByDescending(resolution => resolution.Width)
                    .ThenByDescending(resolution => resolution.Height)
                    .Select(resolution => resolutionViewModelProvider(resolution)));
        }

        private void AddLowResolutions()
        {
            // Same ordering as the high list, but only resolutions with IsLow are included.
            LowResolutions.AddRange(
                supportedResolutions
                    .Where(resolution => resolution.IsLow)
                    .OrderBy(resolution => resolution.AspectRatio)
                    .ThenByDescending(resolution => resolution.Width)
                    .ThenByDescending(resolution => resolution.Height)
                    .Select(resolution => resolutionViewModelProvider(resolution)));
        }

        private void SetSelectedResolution(ICollection<IResolutionViewModel> resolutions,
            Resolution streamProfileResolution)
        {
            // Matching uses Resolution.Equals against the value passed in from
            // InitializeResolutions.
            var selectedResolution = resolutions.FirstOrDefault(resolution => resolution.Resolution.Equals(streamProfileResolution));

            // If the current profile resolution is not in the supported list, a view model is
            // created and appended at the end, so the current value can still be selected.
            if (selectedResolution is null)
            {
                selectedResolution = resolutionViewModelProvider(streamProfileResolution);
                resolutions.Add(selectedResolution);
            }

            selectedResolution.IsSelected = true;

            // Raises change notification for all properties, so bindings to the computed
            // SelectedHighResolution and SelectedLowResolution pick up the new selection; this
            // runs once per list.
            NotifyAllPropertiesChanged();
        }
    }
}
