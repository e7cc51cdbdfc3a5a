/*
 * Backs the ready-to-install entry for a single camera, adding storage details, a warning message
 * and a live snapshot to the firmware data handled by DeviceViewModel. The constructor stores the
 * camera, its storage information and the unsupported-SD-card flag, then builds the warning text
 * once, so the warning never changes afterwards. The snapshot is fetched only when OnLoadedAsync
 * runs, so Snapshot stays unset until the view has loaded and the snapshot service returns an
 * image.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr;
using CameraCompanion.Devices.Storage.SDCard;
using CameraCompanion.Properties;

namespace CameraCompanion.SetupWizard.ReadyToInstall
{
    internal class CameraViewModel : DeviceViewModel
    {
        private readonly Camera camera;
        private readonly IStorageInformation storageInformation;
        /// <summary>
        /// Set when the camera's SD card is unsupported; it feeds only the warning message.
        /// </summary>
        private readonly bool containsUnsupportedSdCard;
        private readonly ISnapshotService snapshotService;

        public override string StorageText => storageInformation.StoragePresentationText;

        /// <summary>
        /// True only for SD card storage; any other storage kind, including NVR-backed storage,
        /// gives false.
        /// </summary>
        public bool IsStorageSdCard => storageInformation is SdCardStorageInformation;

        public bool IsStorageNvr => storageInformation is IStorageInformationWithNvrDevice;

        public ImageSource Snapshot
        {
            get => Get<ImageSource>();
            private set => Set<ImageSource>(value);
        }

        public string WarningMessage
        {
            get => Get<string>();
            private set => Set<string>(value);
        }

        public CameraViewModel(
            CameraViewModelParameters cameraViewModelParameters,
            ISnapshotService snapshotService,
            ISupportedFirmwareService supportedFirmwareService
            ) : base(cameraViewModelParameters.DeviceParameters, supportedFirmwareService)
        {
            this.snapshotService = snapshotService;

            camera = cameraViewModelParameters.Camera;
            storageInformation = cameraViewModelParameters.StorageInformation;
            containsUnsupportedSdCard = cameraViewModelParameters.ContainsUnsupportedSdCard;
            // Must come after the three fields are assigned, because BuildWarningMessage reads
            // them; RequiresPairing is already set by the base constructor, which runs first.
            WarningMessage = BuildWarningMessage();
        }

        public override async Task OnLoadedAsync()
        {
            await FetchSnapshotAsync();
        }

        private async Task FetchSnapshotAsync()
        {
            Log.Info($"Fetch snapshot from camera {camera.Id}");
            // Uses CancellationToken.None, so the request cannot be cancelled from here; a null
            // result leaves Snapshot as it was.
            var image = await snapshotService.TryGetSnapshotAsBitmapAsync(camera, CancellationToken.None, null);
            if (image != null)
            {
                Snapshot = image;
            }
        }

        /// <summary>
        /// The unsupported-SD-card case wins only when pairing is not required; otherwise the check
        /// falls through to the format warning. Example: unsupported card, no pairing,
        /// UnconfiguredStorageInformation gives the NoStorage message; the same storage with
        /// RequiresPairing true gives an empty string, because it is not UsableStorageInformation.
        /// </summary>
        private string BuildWarningMessage()
        {
            if (containsUnsupportedSdCard && !RequiresPairing)
            {
                if (storageInformation is not UnconfiguredStorageInformation)
                {
                    return Resources.CameraViewModel_WarningMessage_UnsupportedSdcard_NewStorage;
                }

                return Resources.CameraViewModel_WarningMessage_UnsupportedSdcard_NoStorage;
            }

            if (storageInformation is not UsableStorageInformation)
            {
                return string.Empty;
            }

            // The format warning appears only for usable storage and only when the helper reports
            // it is needed.
            if (!SdCardFormatWarningHelper.ShouldDisplayFormatWarning(storageInformation))
            {
                return string.Empty;
            }

            return Resources.ReadyToInstall_SdCardFormatWarning;
        }
    }
}
