/*
 * View model for the PTZ presets tab of image settings. It loads the camera's preset list, moves
 * the camera when a preset is selected, and sets the home preset, removes presets or adds named
 * ones through the PTZ service. Every change of SelectedPresetIndex to a non-negative value sends
 * the camera to that preset in the background. Set-home and add-preset queue an action that
 * reselects a preset once the list is refreshed. Camera movements reported from elsewhere call
 * AbortAll on that queue and select the matching preset. The joystick camera and movement
 * subscription exist only between OnContentShown and OnContentHidden.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Threading;
using CameraCompanion.LiveView;
using CameraCompanion.LiveView.Joystick;
using CameraCompanion.LiveView.MechanicalPtz;
using CameraCompanion.Properties;
using CameraCompanion.SetupWizard.InstallCameras;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using AsyncLock = Telvonex.Core.Threading.AsyncLock;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Ptz
{
    internal class PtzControlViewModel : ImageSettingsGroupViewModelBase<PtzSettings>
    {
        /// <summary>
        /// Tag passed with this view model's goto requests; movement events carrying the same tag
        /// are ignored, so its own moves do not reselect presets.
        /// </summary>
        private const string Context = "PtzControlViewModel";

        /// <summary>
        /// Serializes set-home and remove, so their clear-selection, service call and refresh steps
        /// do not interleave.
        /// </summary>
        private readonly AsyncLock asyncLock = new AsyncLock();
        private readonly IImageSettingsErrorHandler imageSettingsErrorHandler;
        private readonly IPtzService ptzService;
        private readonly ICameraPtzPresetSender cameraPtzPresetSender;
        private readonly ICameraJoystickService cameraJoystickService;
        private readonly IPtzParametersInstallationService ptzParametersInstallationService;

        private readonly PtzDevice ptzDevice;
        /// <summary>
        /// Pending selection updates queued by set-home and add-preset, run by ExecuteAll after the
        /// preset list is refreshed.
        /// </summary>
        private readonly ConcurrentQueue<Action> abortableActionSetCurrentIndex = 
          new ConcurrentQueue<Action>();
        private readonly Camera camera;
        private IDisposable ptzMovementObserver;

        public PtzControlViewModel(ImageSettingsGroupParameters groupParameters,
                                   IImageSettingsGroupParser<PtzSettings> parser,
                                   IImageSettingsErrorHandler imageSettingsErrorHandler, IPtzService ptzService,
                                   ICameraPtzPresetSender cameraPtzPresetSender,
                                   ICameraJoystickService cameraJoystickService,
                                   IPtzParametersInstallationService ptzParametersInstallationService)
            : base(groupParameters, parser)
        {
            PtzPresetNameTextControlViewModel = new PtzPresetNameTextControlViewModel(HandleNewPresetNameAsync,
                                                                                     FindPresetName);
            this.imageSettingsErrorHandler = imageSettingsErrorHandler;
            this.ptzService = ptzService;
            this.cameraPtzPresetSender = cameraPtzPresetSender;
            this.cameraJoystickService = cameraJoystickService;
            this.ptzParametersInstallationService = ptzParametersInstallationService;

            ptzDevice = ToPtzDevice(groupParameters.Camera);
            camera = groupParameters.Camera;

            // Starts with no selection and an empty list; a negative index never triggers a move.
            SelectedPresetIndex = -1;
            Presets = new PtzPreset[0];

            IsSupported = groupParameters.PTZCapabilities.IsPtzSupported;
        }

        public override string Name => Resources.ImageSettings_Ptz;

        public override string TabSelectionAutomationId => "ptz_presets_tab";

        public override ImageSettingsGroup ImageSettingsGroup => ImageSettingsGroup.Ptz;

        public override bool IsSupported { get; }

        public PtzPresetNameTextControlViewModel PtzPresetNameTextControlViewModel { get; }

        /// <summary>
        /// A new command is built on each read; it is disabled when nothing is selected or when the
        /// selected preset is already home.
        /// </summary>
        public ICommand SetSelectedPresetAsHomeCommand => 
          new AsyncCommand(() => ExecuteSetHomePresetAsync(Presets.ElementAt(SelectedPresetIndex),
                                          CancellationToken.None),
                           () => SelectedPresetIndex >= 0 && !Presets.ElementAt(SelectedPresetIndex).IsHome);
        

        /// <summary>
        /// The home preset cannot be removed through this command, because the can-execute check
        /// excludes it.
        /// </summary>
        public ICommand RemoveSelectedPresetCommand => 
          new AsyncCommand(() => ExecuteRemovePresetAsync(Presets.ElementAt(SelectedPresetIndex),
                                          CancellationToken.None),
                           () => SelectedPresetIndex >= 0 && !Presets.ElementAt(SelectedPresetIndex).IsHome);

        public int SelectedPresetIndex
        {
            get { return Get<int>(); }
            set
            {
                // Reassigning the current index is ignored, so the camera is not sent to the same
                // preset again.
                if (value == SelectedPresetIndex)
                {
                    return;
                }

                Set(value);

                if (value >= 0)
                {
                    PtzPreset preset = Presets.ElementAt(value);
                    // Runs fire-and-forget on the thread pool so the setter returns at once;
                    // GotoPresetAsync logs and reports its own failures.
                    Task.Run(() => GotoPresetAsync(preset, CancellationToken.None)).FailOnFaulted();
                }
            }
        }

        public IEnumerable<PtzPreset> Presets
        {
            get { return Get<IEnumerable<PtzPreset>>(); }
            private set { Set(value); }
        }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            var ct = CancellationToken.None;

            // Unsupported cameras skip both the response-encoding update and the preset request.
            if (!IsSupported)
            {
                return;
            }

            // Passes the PtzResponseEncoding value from the group's parsed settings, which
            // PtzSettingsParser reads from the parameter tree.
            await ptzParametersInstallationService.TryUpdateResponseEncodingAsync(camera.Device,
                                                                                  ImageSettings.PtzResponseEncoding,
                                                                                  ct);

            await RefreshPresetListAsync(ct);
        }


        public override void OnContentShown(IImageSettingsDialogContext context)
        {
            base.OnContentShown(context);

            // Mouse PTZ and the joystick target this camera only while the tab is shown;
            // OnContentHidden undoes both.
            context.PtzMouseInteraction = true;
            cameraJoystickService.SetCamera(camera);

            // Replaced on every show and disposed in OnContentHidden, so OnContentHidden must not
            // run before OnContentShown, while the field is still null.
            ptzMovementObserver = ptzService.CameraMovedObservable.Subscribe(HandleCameraPTZMovement);
        }

        public override void OnContentHidden(IImageSettingsDialogContext context)
        {
            base.OnContentHidden(context);

            context.PtzMouseInteraction = false;
            cameraJoystickService.DeactivateJoystickSetCamera();
            ptzMovementObserver.Dispose();
        }

        private void HandleCameraPTZMovement((int, string) parameters)
        {
            // Item1 is the reported preset position number and Item2 is the context tag.
            if(parameters.Item2 == Context)
            {
                return;
            }
            
            abortableActionSetCurrentIndex.AbortAll();

            // Example: a move to position 3 from another source selects the preset with
            // PositionNumber 3. Through the setter, this also sends a goto request tagged with
            // Context.
            int newPresetIndex = Presets.IndexOf(p => p.PositionNumber == parameters.Item1);
            SelectedPresetIndex = newPresetIndex;
        }

        private async Task RefreshPresetListAsync(CancellationToken ct)
        {
            try
            {
                // On failure, the previous list is kept and the error is only logged.
                Presets = await ptzService.GetPresetsAsync(ptzDevice, ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not get preset list for camera {ptzDevice.SerialNumber}. Result: {ex}");
            }
        }

        private async Task GotoPresetAsync(PtzPreset ptzPreset, CancellationToken ct)
        {
            try
            {
                await ptzService.GotoPresetAsync(ptzDevice, ptzPreset.PositionNumber, ct, context: Context);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Could not go to preset for camera {ptzDevice.SerialNumber}. Result: {ex}");
                imageSettingsErrorHandler.NotifyError();
            }
        }

        


        private async Task ExecuteSetHomePresetAsync(PtzPreset ptzPreset, CancellationToken ct)
        {
            using (await asyncLock.LockAsync(ct))
            {
                try
                {
                    // Captured before the selection is cleared, so it can be restored once the
                    // list reloads.
                    int currentIndex = SelectedPresetIndex;
                    Action restoreCurrentIndex = () =>
                    {
                        SelectedPresetIndex = currentIndex;
                    };
                    abortableActionSetCurrentIndex.Enqueue(restoreCurrentIndex);

                    // Clearing to -1 first makes restoring currentIndex a real change, so the
                    // setter runs again after the refresh and sends the camera back to that
                    // preset.
                    SelectedPresetIndex = -1;
                    await ptzService.SetHomeAsync(ptzDevice, ptzPreset.PositionNumber, ct);
                    await RefreshPresetListAsync(ct);

                    // Runs the queued restore; a movement reported in the meantime will already
                    // have called AbortAll on the queue.
                    abortableActionSetCurrentIndex.ExecuteAll();
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Error($"Could not set home preset for camera {ptzDevice.SerialNumber}. Result: {ex}");
                    imageSettingsErrorHandler.NotifyError();
                }
            }
        }

        private async Task ExecuteRemovePresetAsync(PtzPreset ptzPreset, CancellationToken ct)
        {
            using (await asyncLock.LockAsync(ct))
            {
                try
                {
                    // The selection is cleared before removal and no reselection is queued here,
                    // so no preset is selected afterwards unless a movement event selects one.
                    SelectedPresetIndex = -1;

                    await ptzService.RemovePresetAsync(ptzDevice, ptzPreset.PositionNumber, ct);
                    await RefreshPresetListAsync(ct);

                    // After the local list is refreshed, the preset sender's cached list for this
                    // device is refreshed too.
                    await cameraPtzPresetSender.RefreshPresetListCacheAsync(ptzDevice, ct);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Error($"Could not remove preset for camera {ptzDevice.SerialNumber}. Result: {ex}");
                    imageSettingsErrorHandler.NotifyError();
                }
            }
        }

        private static PtzDevice ToPtzDevice(Camera camera)
        {
            // Carries the camera's id, serial number and video source index into every PTZ service
            // call.
            return new PtzDevice(camera.Id, camera.SerialNumber, camera.VideoSourceIndex);
        }

        private async Task HandleNewPresetNameAsync(string presetName, CancellationToken ct)
        {
            // Looks up the new preset by name in the refreshed list and selects it, which through
            // the setter also moves the camera there.
            Action ifPresetSelectedCouldNotBeCreatedSetToNone = () =>
            {
                SelectedPresetIndex =
                    Presets.IndexOf(e => e.Name == presetName);
            };

            abortableActionSetCurrentIndex.Enqueue(ifPresetSelectedCouldNotBeCreatedSetToNone);
            await CreatePresetAsync(presetName, ct);

            // Runs even when creation failed, since CreatePresetAsync catches non-fatal errors
            // itself.
            abortableActionSetCurrentIndex.ExecuteAll();
        }

        private async Task CreatePresetAsync(string presetName, CancellationToken ct)
        {
            try
            {
                await ptzService.AddPresetAsync(ptzDevice, presetName, ct);
                await RefreshPresetListAsync(ct);

                await cameraPtzPresetSender.RefreshPresetListCacheAsync(ptzDevice, ct);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Could not add new preset for camera " +
                          $"{ptzDevice.SerialNumber} with name {presetName}. Result: {e}");
                imageSettingsErrorHandler.NotifyError();
            }
        }

        private bool FindPresetName(string name)
        {
            // Exact, case-sensitive name match; a null list counts as no match.
            return Presets != null && Presets.Any(p => p.Name == name);
        }
    }
}
