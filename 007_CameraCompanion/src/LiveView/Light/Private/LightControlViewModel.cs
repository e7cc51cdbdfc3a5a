/*
 * Backs a menu item that shows and toggles a camera's LED light. UpdateCameraAsync records the
 * camera, asks whether it has a light and is not a door station, and if so reads the light's
 * state; results that arrive after a different camera was set are dropped. ToggleLedLampCommand
 * turns the light off or on based on the remembered IsLightOn.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.DoorStation;

namespace CameraCompanion.LiveView.Light.Private
{
    internal class LightControlViewModel : ViewModelBase, ILightControlViewModel
    {
        private readonly ILightControlService lightControlService;
        private readonly IDoorStationService doorStationService;
        /// <summary>
        /// Read from the setting once at construction, so later setting changes apply only to new
        /// instances.
        /// </summary>
        private readonly int lightLevel;
        private Camera camera;
        private bool hasLight;

        public LightControlViewModel(
            ILightControlService lightControlService,
            ILightLevelSetting lightLevelSetting,
            IDoorStationService doorStationService)
        {
            this.lightControlService = lightControlService;
            this.doorStationService = doorStationService;
            lightLevel = lightLevelSetting.Value;
            this.ToggleLedLampCommand = new RelayCommandAsync(ToggleLedLampAsync);
        }

        /// <summary>
        /// Computed rather than stored, so the view sees a change only when
        /// NotifyAllPropertiesChanged runs after hasLight is updated.
        /// </summary>
        public Visibility LedLampMenuItemVisibility => camera != null && hasLight
            ? Visibility.Visible
            : Visibility.Collapsed;

        public bool IsLightOn
        {
            get => Get<bool>();
            private set => Set<bool>(value);
        }

        public RelayCommandAsync ToggleLedLampCommand { get; }

        public async Task UpdateCameraAsync(Camera updatedCamera)
        {
            camera = updatedCamera;
            try
            {
                // Snapshot of the camera this call works for; comparing it with the field after
                // each await detects a newer UpdateCameraAsync call.
                var localCamera = camera;
                if (localCamera == null)
                {
                    return;
                }

                // Door stations are excluded even when they report light support; because of &&,
                // the door-station query runs only when a light exists.
                var localHasLight = await lightControlService.GetLightExistsAsync(localCamera) &&
                           !await doorStationService.IsDoorStationAsync(updatedCamera.Device);
                // Reference comparison; e.g. if camera A's lookup finishes after camera B was set,
                // A's result is discarded and B's own call sets hasLight.
                if (!ReferenceEquals(localCamera, camera))
                {
                    return;
                }

                hasLight = localHasLight;
                NotifyAllPropertiesChanged();
                if (hasLight)
                {
                    var localIsLightOn = await lightControlService.IsLightOnAsync(localCamera, CancellationToken.None);
                    if (ReferenceEquals(localCamera, camera))
                    {
                        IsLightOn = localIsLightOn;
                    }
                }
            }
            catch (VapixException ex)
            {
                // Only the exception type is logged, and IsLightOn keeps its previous value.
                Log.Info("Unable to get whether light exists: {0}", ex.GetType());
            }
            catch (CameraRemovedException)
            {
                Log.Info("Camera {0} removed", this.camera);
            }
        }

        private async Task ToggleLedLampAsync()
        {
            Log.Info("ControlEvent - Toggle Led Lamp");
            // Snapshot so the command targets the camera selected when it started, even if
            // UpdateCameraAsync runs meanwhile.
            var localCamera = camera;
            if (localCamera == null)
            {
                return;
            }

            try
            {
                if (IsLightOn)
                {
                    await lightControlService.TurnLightOffAsync(localCamera, CancellationToken.None);
                }
                else
                {
                    await lightControlService.TurnLightOnAsync(localCamera, lightLevel, CancellationToken.None);
                }

                // Flipped only after the call succeeds; on VapixException the state stays and the
                // next toggle repeats the same request.
                IsLightOn = !IsLightOn;

                Log.Info("Light has been set to {0}", IsLightOn);
            }
            catch (VapixException ex)
            {
                Log.Warn("Unable to toggle light: {0}", ex);
            }
        }
    }
}
