/*
 * Loads a camera's high and low stream profiles, lets the user pick one of the two, and opens a
 * video settings dialog that can replace both. The high and low flags behave as a pair: changing
 * either updates SelectedStreamProfile, which raises change notifications for every property so
 * FrameRate and Resolution refresh. The dialog's parameters are fetched from the camera behind a
 * progress dialog, and if camera or disk errors occur, the dialog is not opened.
 */
namespace CameraCompanion.Recordings.Profiles.Private
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using Telvonex.Core.Logging;
	using Telvonex.UI.Mvvm;
	using Telvonex.Vapix;
	using Cameras;
	using Common.UI.Progress;
	using Devices.Storage.Disks;
	using Media.StreamProfiles;
	using Profiles.Settings;
	using Resources = Properties.Resources;

	internal class ProfileSelectionControlViewModel : ViewModelBase, IProfileSelectionControlViewModel
	{
		private readonly Camera camera;
		private readonly StreamProfile selectedStreamProfile;
		private readonly Func<VideoSettingsDialogParameters, IVideoSettingsDialogViewModel> provider;
		private readonly IViewService viewService;
		private readonly IVideoSettingsDialogService videoSettingsDialogService;
		private readonly IProgressService progressService;
		private readonly IStreamProfileHelper streamProfileHelper;


		public ProfileSelectionControlViewModel(ProfileSelectionControlParameters parameters, Func<VideoSettingsDialogParameters, IVideoSettingsDialogViewModel> provider,
		                                        IViewService viewService, IVideoSettingsDialogService videoSettingsDialogService, IProgressService progressService,
		                                        IStreamProfileHelper streamProfileHelper)
		{
			this.provider = provider;
			this.viewService = viewService;
			this.videoSettingsDialogService = videoSettingsDialogService;
			this.progressService = progressService;
			this.streamProfileHelper = streamProfileHelper;
			this.camera = parameters.Camera;
			this.selectedStreamProfile = parameters.SelectedStreamProfile;
			OpenVideoQualitySettingsDialogCommand = new RelayCommandAsync(OpenVideoSettingsDialogAsync);
		}

		public RelayCommandAsync OpenVideoQualitySettingsDialogCommand { get; }

		public StreamProfileInfo HighStreamProfile { get; private set; }
		public StreamProfileInfo LowStreamProfile { get; private set; }

		public bool IsHighProfileSelected
		{
			get => this.Get<bool>();
			set
			{
				this.Set(value);
				// HighStreamProfile and LowStreamProfile must already exist when this runs;
				// OnLoadedAsync guarantees that by awaiting CreateProfilesAsync before setting the
				// flag.
				this.SelectedStreamProfile = value ? HighStreamProfile : LowStreamProfile;
			}
		}

		public bool IsLowProfileSelected
		{
			get => !this.IsHighProfileSelected;

			set
			{
				// Setting low to true sets high to false, which switches SelectedStreamProfile to
				// LowStreamProfile. The getter always returns the negation of the high flag.
				this.IsHighProfileSelected = !value;
				this.Set(value);
			}
		}

		public StreamProfileInfo SelectedStreamProfile
		{
			get => this.Get<StreamProfileInfo>();
			private set
			{
				this.Set(value);
				// Raises notifications for every property, so the derived FrameRate and Resolution
				// and both selection flags refresh together.
				base.NotifyAllPropertiesChanged();
			}
		}

		/// <summary>
		/// Yields an empty string while nothing is selected, for example before loading has
		/// finished.
		/// </summary>
		public string FrameRate => this.SelectedStreamProfile != null ? this.SelectedStreamProfile.FrameRate : string.Empty;

		public string Resolution => this.SelectedStreamProfile != null ? this.SelectedStreamProfile.Resolution : string.Empty;

		public IVideoSettingsDialogViewModel VideoSettingsDialogViewModel { get; private set; }
		public bool HasProfileSelectionBeenOpened { get; private set; }

		public override async Task OnLoadedAsync()
		{
			await base.OnLoadedAsync();

			await this.CreateProfilesAsync(CancellationToken.None);

			// Uses a substring match: a starting profile whose name contains the high profile's
			// name selects high, and any other name selects low.
			this.IsHighProfileSelected = this.selectedStreamProfile.Name.Contains(this.HighStreamProfile.Profile.Name);
		}

		private async Task OpenVideoSettingsDialogAsync()
		{
			Log.Info("ControlEvent - Opening video quality settings dialog.");

			var dialogParameters = await this.GetVideoSettingsDialogParametersAsync(CancellationToken.None);
			// A null result means fetching failed and was already logged, so no dialog is shown.
			if (dialogParameters == null)
			{
				return;
			}

			var dialogViewModel = this.provider(dialogParameters);
			this.VideoSettingsDialogViewModel = dialogViewModel;

			// Set as soon as the dialog view model exists, whether or not the user later confirms.
			this.HasProfileSelectionBeenOpened = true;

			var dialogResult = this.viewService.ShowDialog<VideoSettingsDialog>(this, dialogViewModel);

			// ShowDialog returns a nullable bool, and only an explicit true applies the new
			// profiles. False or null leaves everything unchanged.
			if (dialogResult == true)
			{
				var newHighStreamProfile = dialogViewModel.GetNewHighStreamProfile();
				var newLowStreamProfile = dialogViewModel.GetNewLowStreamProfile();
				var newHighStreamProfileInfo = new StreamProfileInfo(newHighStreamProfile);
				var newLowStreamProfileInfo = new StreamProfileInfo(newLowStreamProfile);

				// Keeps the user's high or low choice and swaps in the new profile of that same
				// tier before both tier properties are replaced.
				if (this.IsHighProfileSelected)
				{
					this.SelectedStreamProfile = newHighStreamProfileInfo;
				}
				else
				{
					this.SelectedStreamProfile = newLowStreamProfileInfo;
				}

				this.HighStreamProfile = newHighStreamProfileInfo;
				this.LowStreamProfile = newLowStreamProfileInfo;
			}
		}

		private async Task<VideoSettingsDialogParameters> GetVideoSettingsDialogParametersAsync(CancellationToken ct)
		{
			try
			{
				// Runs the fetch inside a progress dialog that carries its own failure text. The
				// token passed is None, so the fetch cannot be cancelled from here.
				return await this.progressService.ShowProgressDialogAsync(
					       this, this.videoSettingsDialogService.GetVideoSettingsDialogParametersAsync(this.camera, ct),
					       Resources.VideoSettingsDialog_ProgressTitle, Resources.VideoSettingsDialog_Progress, Resources.VideoSettingsDialog_CouldNotGetCameraConfiguration);
			}
			catch (VapixException ex)
			{
				// Only camera communication and device disk exceptions are caught and turned into
				// null; any other exception propagates to the command.
				Log.Warn($"Failed to get video settings dialog parameters from {this.camera}, {ex}");
				return null;
			}
			catch (DeviceDiskException ex)
			{
				Log.Warn($"Failed to get video settings dialog parameters from {this.camera}, {ex}");
				return null;
			}
		}

		private async Task CreateProfilesAsync(CancellationToken ct)
		{
			// Both profiles are fetched one after the other, high first.
			var highStreamProfile = await this.streamProfileHelper.GetHighStreamProfileAsync(this.camera, ct);
			var lowStreamProfile = await this.streamProfileHelper.GetLowStreamProfileAsync(this.camera, ct);

			this.HighStreamProfile = new StreamProfileInfo(highStreamProfile);
			this.LowStreamProfile = new StreamProfileInfo(lowStreamProfile);
		}
	}
}
