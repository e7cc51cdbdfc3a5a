/*
 * Moves the selected camera to stored PTZ presets in response to preset button indices. For a
 * camera with pan/tilt support, StartSendingGotoPresetAsync first loads the camera's preset list
 * into a local cache. SendGotoPresetAsync then takes each index from the waiter and goes to the
 * preset at that position in the list. Cancellation, VapixException while loading and
 * CameraRemovedException end a run with a log entry.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.Vapix;
using Telvonex.Vapix.Ptz;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Ptz;
using CameraCompanion.LiveView.MechanicalPtz;

namespace CameraCompanion.LiveView.Joystick.Private
{
    /// <summary>
    /// Single-instance, so the preset cache below is one list that each new camera run clears and
    /// refills.
    /// </summary>
    [SingleInstance]
    internal class CameraPtzPresetSender : ICameraPtzPresetSender
    {
        private readonly IPtzService ptzService;
        private readonly IPtzCapabilitiesCache ptzCapabilitiesCache;
        /// <summary>
        /// Button indices select from this list by position, not by preset number.
        /// </summary>
        private readonly ConcurrentObservableCollection<PtzPreset> ptzPresetsCache;

        public CameraPtzPresetSender(IPtzService ptzService, IPtzCapabilitiesCache ptzCapabilitiesCache)
        {
            this.ptzService = ptzService;
            this.ptzCapabilitiesCache = ptzCapabilitiesCache;
            this.ptzPresetsCache = new ConcurrentObservableCollection<PtzPreset>();
        }

        public async Task StartSendingGotoPresetAsync(Camera camera, IItemWaiter<int> presetIndexCollection,
            CancellationToken ct)
        {
            try
            {
                var ptzCapabilities = await ptzCapabilitiesCache.GetPtzCapabilitiesAsync(camera.Id);
                // Zoom-only cameras are skipped, as only PTZ support is checked here.
                if (ptzCapabilities.IsPtzSupported)
                {
                    var ptzDevice = new PtzDevice(camera.Id, camera.SerialNumber, camera.VideoSourceIndex);
                    // The list is read once per run; presets changed on the camera later are seen
                    // only when SetCamera starts a new run.
                    await RefreshPresetListCacheAsync(ptzDevice, ct);
                    await SendGotoPresetAsync(ptzDevice, presetIndexCollection, ct);
                }
            }
            catch (OperationCanceledException)
            {
                Log.Info("Stopped sending go to presets: {0}", camera);
            }
            catch (VapixException ex)
            {
                Log.Warn("Error when getting presets: {0}", ex);
            }
            catch (CameraRemovedException)
            {
                Log.Info("Camera removed: {0}", camera);
            }
        }
        
        public async Task RefreshPresetListCacheAsync(PtzDevice ptzDevice, CancellationToken ct)
        {
            var presets = await ptzService.GetPresetsAsync(ptzDevice, ct);
            ptzPresetsCache.Clear();
            ptzPresetsCache.AddRange(presets);
        }

        private async Task SendGotoPresetAsync(
            PtzDevice device,
            IItemWaiter<int> presetIndexCollection,
            CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                var presetId = await presetIndexCollection.TakeAsync();
                // Snapshot, so the length check and the lookup see the same list even if a refresh
                // runs meanwhile.
                var presetArray = ptzPresetsCache.ToArray();
                // Indices past the end are ignored; e.g. with three presets, buttons 0 to 2 work
                // and button 3 does nothing.
                if (presetArray.Length > presetId)
                {
                    try
                    {
                        var preset = presetArray[presetId];
                        Log.Info($"Go to preset {preset}.");
                        // The camera is sent the preset's own position number, found through its
                        // place in the list.
                        await ptzService.GotoPresetAsync(device, preset.PositionNumber, ct);
                        Log.Info($"Finished go to preset {preset}.");
                    }
                    catch (VapixException ex)
                    {
                        // A failed goto is logged and the loop keeps waiting for the next press.
                        Log.Warn($"Error when sending goto ptz preset to: {device}, Error: {ex}");
                    }
                }
            }
        }
    }
}
