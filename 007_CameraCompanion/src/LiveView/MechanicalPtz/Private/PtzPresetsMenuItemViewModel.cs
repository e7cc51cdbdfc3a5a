/*
 * Exposes a camera's PTZ presets as a bindable list for a menu item. UpdatePtzCapabilities records
 * the current camera and starts a background chain. The chain first gets capabilities from the
 * cache. Only when PTZ is supported does it fetch the preset list from the PTZ service, turning
 * each preset into a PtzPresetViewModel whose command moves the camera to that preset. Chains can
 * overlap when the camera changes quickly, so each step checks against currentCamera and drops
 * results for a camera that is no longer current. OnLoaded reruns the chain for the remembered
 * camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix;
using Telvonex.Vapix.Ptz;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Ptz;

namespace CameraCompanion.LiveView.MechanicalPtz.Private
{
    class PtzPresetsMenuItemViewModel : ViewModelBase, IPtzPresetsMenuItemViewModel
    {
        readonly IPtzService ptzService;
        private readonly IPtzCapabilitiesCache ptzCapabilitiesCache;
        /// <summary>
        /// Most recently requested camera; async results are applied only while they still match
        /// it, and OnLoaded reloads for it.
        /// </summary>
        Camera currentCamera;

        /// <summary>
        /// Shared empty result, so Presets is never null and HasAnyPreset reads false before any
        /// load, for a null camera, or when PTZ is not supported.
        /// </summary>
        readonly IReadOnlyCollection<PtzPresetViewModel> emptyPresetList = new List<PtzPresetViewModel>().AsReadOnly();

        public PtzPresetsMenuItemViewModel(IPtzCapabilitiesCache ptzCapabilitiesCache, IPtzService ptzService)
        {
            this.ptzCapabilitiesCache = ptzCapabilitiesCache;
            this.ptzService = ptzService;
            Presets = emptyPresetList;
        }

        public bool HasPtzSupport
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool HasAnyPreset
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public IEnumerable<PtzPresetViewModel> Presets
        {
            get => Get<IEnumerable<PtzPresetViewModel>>();
            private set
            {
                // Computed before storing so HasAnyPreset follows every new list; Any() enumerates
                // the incoming sequence once here.
                HasAnyPreset = value.Any();
                Set(value);
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            UpdatePtzCapabilities(currentCamera);
        }

        public void UpdatePtzCapabilities(Camera camera)
        {
            currentCamera = camera;

            if (camera is null)
            {
                Presets = emptyPresetList;
                return;
            }

            // Fire-and-forget; faults other than the two exceptions caught below surface through
            // FailOnFaulted.
            UpdatePtzCapabilitiesAsync(camera).FailOnFaulted();
        }

        private async Task UpdatePtzCapabilitiesAsync(Camera camera)
        {
            try
            {
                var parameters = await ptzCapabilitiesCache.GetPtzCapabilitiesAsync(camera.Id);
                await HandleParametersResponseAsync(parameters, camera);
            }
            catch (VapixException ex)
            {
                Log.Warn($"Failed to get parameters for camera {camera}, Error: {ex}");
            }
            catch (CameraRemovedException)
            {
                Log.Info($"Camera removed {camera}");
            }
        }

        async Task HandleParametersResponseAsync(PtzCapabilities ptzCapabilities, Camera camera)
        {
            // Drops the result if another camera was selected while capabilities were loading, so
            // a slow reply cannot overwrite newer state.
            if (camera != currentCamera)
            {
                return;
            }

            HasPtzSupport = ptzCapabilities.IsPtzSupported;

            if (!HasPtzSupport)
            {
                Presets = emptyPresetList;
                return;
            }

            await UpdatePtzPresetsAsync(camera);
        }

        private async Task UpdatePtzPresetsAsync(Camera camera)
        {
            var device = new PtzDevice(camera.Id, camera.SerialNumber, camera.VideoSourceIndex);

            try
            {
                // If the request throws a VapixException, the previous Presets list stays in
                // place.
                CreatePresetViewModelList(await ptzService.GetPresetsAsync(device, default), device);
            }
            catch (VapixException ex)
            {
                Log.Warn($"Could not get preset names for camera {camera}. Error: {ex}");
            }
        }

        private void CreatePresetViewModelList(PtzPreset[] presets, PtzDevice device)
        {
            // Second staleness check after the preset request, this time by camera Id; the camera
            // may also have been cleared to null meanwhile.
            if (currentCamera is null || device.Id != currentCamera.Id)
            {
                return;
            }

            // The Select is lazy, so each enumeration, including the Any() call in the setter,
            // builds new PtzPresetViewModel instances. Each command captures device and the
            // preset's PositionNumber, not currentCamera, so it targets the camera the list was
            // built for.
            Presets = presets.Select(preset => new PtzPresetViewModel(preset, () => GotoPresetAsync(device, preset.PositionNumber)));
        }

        private async Task GotoPresetAsync(PtzDevice device, int presetId)
        {
            try
            {
                await ptzService.GotoPresetAsync(device, presetId, default);
            }
            catch (VapixException ex)
            {
                // The message names currentCamera, which may differ from device if the selection
                // changed after the list was built.
                Log.Warn($"Could not go to preset for camera {currentCamera}. Result: {ex}");
            }
        }
    }

    internal class PtzPresetViewModel : ViewModelBase
    {
        public PtzPresetViewModel(PtzPreset preset, Func<Task> gotoPresetAsync)
        {
            Preset = preset;
            SelectPresetCommand = new RelayCommandAsync(gotoPresetAsync);
        }

        public PtzPreset Preset { get; }

        public ICommand SelectPresetCommand { get; }

        /// <summary>
        /// The preset name becomes the display text wherever the item is shown as a string.
        /// </summary>
        public override string ToString()
        {
            return Preset.Name;
        }
    }
}
