/*
 * Shows and toggles audio for one camera from a cached CameraAudioStatus supplied by the audio
 * configuration service. The status is fetched when the view loads. It is fetched again whenever a
 * completed configuration status notification arrives for this camera. Each fetch raises change
 * notifications for every property, because all four derived properties read the same field. The
 * toggle command sends the inverse of the current enabled state and relies on those later fetches
 * to update the cached value.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CollectionChanges;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Properties;

namespace CameraCompanion.Media.Audio.Configuration.Private 
{
    internal class AudioConfigurationViewModel : ViewModelBase, IAudioConfigurationViewModel, IDisposable
    {
        private readonly IAudioConfigurationService audioConfigurationService;
        private readonly Camera camera;
        private readonly IDisposable configurationStatusSubscription;

        private CameraAudioStatus audioStatus;

        public AudioConfigurationViewModel(Camera camera, IAudioConfigurationService audioConfigurationService, IConfigurationStatusService configurationStatusService, IDisposer disposer)
        {
            this.camera = camera;
            this.audioConfigurationService = audioConfigurationService;
            SwitchAudioOnOffCommand = new RelayCommandAsync(SwitchAudioOnOffAsync);
            // Only completed notifications for this camera's id trigger a refresh, and Dispose
            // releases this subscription.
            configurationStatusSubscription = configurationStatusService.CameraConfigurationStatusChanged.Where(n => n.CameraId == camera.Id && n.IsComplete).Subscribe(_ => HandleConfigurationStatusChangedAsync().FailOnFaulted());
            disposer.DisposeWhenCameraIsRemoved(this, camera.Id);
        }

        public IAsyncCommand SwitchAudioOnOffCommand { get; }

        public bool IsAudioAvailable => audioStatus != CameraAudioStatus.Unknown && audioStatus != CameraAudioStatus.NotSupported;

        public bool HasSupportedFirmware => audioStatus != CameraAudioStatus.OldFirmware;

        public bool IsAudioEnabled => audioStatus == CameraAudioStatus.Enabled;

        public string AudioToolTip => audioStatus == CameraAudioStatus.OldFirmware ? Resources.AudioConfigurationViewModel_UpgradeFirmware : null;

        public void Dispose()
        {
            configurationStatusSubscription?.Dispose();
        }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();
            await UpdateAudioStatusAsync().ConfigureAwait(false);
        }

        private async Task HandleConfigurationStatusChangedAsync()
        {
            await UpdateAudioStatusAsync();
        }

        private async Task SwitchAudioOnOffAsync()
        {
            // !IsAudioEnabled is true for every cached status except Enabled, so Disabled turns
            // audio on and Enabled turns it off; audioStatus itself is not changed here.
            await audioConfigurationService.SetAudioAsync(camera.Id, !IsAudioEnabled, CancellationToken.None).ConfigureAwait(false);
        }

        private async Task UpdateAudioStatusAsync()
        {
            audioStatus = await audioConfigurationService.GetAudioStatusAsync(camera.Id, CancellationToken.None);
            NotifyAllPropertiesChanged();
        }
    }
}
