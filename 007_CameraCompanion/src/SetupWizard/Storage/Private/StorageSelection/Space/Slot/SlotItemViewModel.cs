/*
 * Represents one slot of a storage space in the storage selection step. A slot starts Free. Assign
 * fills it from a WizardCamera, marks it Occupied or Locked, and starts a snapshot fetch that it
 * does not await, so the image arrives some time after Assign returns. Unassign returns the slot
 * to Free and clears the camera details and snapshot. SetUnavailable marks the slot Unavailable
 * and clears the same details except the pairing flag. CanBePaired relies on the pairing function
 * captured by Assign.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using Common;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot
{
    internal class SlotItemViewModel : ViewModelBase, ISlotItemViewModel
    {
        public SerialNumber SerialNumber
        {
            get => Get<SerialNumber>();
            private set => Set<SerialNumber>(value);
        }

        public string Name
        {
            get => Get<string>();
            private set => Set<string>(value);
        }

        public SlotType SlotType
        {
            get => Get<SlotType>();
            set => Set<SlotType>(value);
        }

        public bool IsHighlighted
        {
            get => Get<bool>();
            set => Set<bool>(value);
        }

        public bool IsSupported
        {
            get => Get<bool>();
            set => Set<bool>(value);
        }

        public ImageSource Snapshot
        {
            get => Get<ImageSource>();
            private set => Set<ImageSource>(value);
        }

        public HardwareId HardwareId
        {
            get => Get<HardwareId>();
            private set => Set<HardwareId>(value);
        }

        public bool RequiresPairing
        {
            get => Get<bool>();
            private set => Set<bool>(value);
        }

        /// <summary>
        /// Plain auto-property set only by Assign; unlike the other fields, it is not stored
        /// through Get and Set.
        /// </summary>
        public string Ipv4Address { get; private set; }

        public string UnsupportedStorageMessage
        {
            get => Get<string>();
            set => Set<string>(value);
        }

        private readonly ISnapshotService snapshotService;
        /// <summary>
        /// Captured from the assigned camera; it stays null until the first Assign, so CanBePaired
        /// must not be called before then, or invoking the null delegate throws.
        /// </summary>
        private Func<bool, PairingStatus> canBePaired;


        public SlotItemViewModel(ISnapshotService snapshotService)
        {
            this.snapshotService = snapshotService;
            SlotType = SlotType.Free;
        }

        public void Assign(WizardCamera cameraToAssign, uint videoSourceIndex, bool lockItem)
        {
            cameraToAssign.RequiresNotNull();

            // lockItem selects Locked instead of Occupied; the identity fields below are filled in
            // the same way for both.
            SlotType = lockItem ? SlotType.Locked : SlotType.Occupied;
            SerialNumber = cameraToAssign.SerialNumber;
            Name = cameraToAssign.Name;
            HardwareId = cameraToAssign.HardwareId;
            RequiresPairing = cameraToAssign.RequirePairing;
            canBePaired = cameraToAssign.CanPair;
            Ipv4Address = cameraToAssign.ConnectionInfo.Address;
            // The camera is built for the given video source index; the task is not awaited, so
            // Snapshot is filled in later, once the service returns an image.
            FetchSnapshotAsync(cameraToAssign.ToCamera(videoSourceIndex)).FailOnFaulted();
        }

        public void Unassign()
        {
            SlotType = SlotType.Free;
            // Clears the serial by casting an empty string to SerialNumber rather than setting
            // null.
            SerialNumber = (SerialNumber)string.Empty;
            Name = string.Empty;
            HardwareId = null;
            RequiresPairing = false;
            Snapshot = null;
        }

        public void SetUnavailable()
        {
            SlotType = SlotType.Unavailable;
            SerialNumber = (SerialNumber)string.Empty;
            Name = string.Empty;
            HardwareId = null;
            Snapshot = null;
        }

        public PairingStatus CanBePaired(bool recorderSupportsDiskCgi)
        {
            // The flag passed in tells the camera's function whether the recorder supports the
            // disk CGI.
            return canBePaired.Invoke(recorderSupportsDiskCgi);
        }

        private async Task FetchSnapshotAsync(Camera camera)
        {
            Log.Info($"Fetch snapshot from camera {camera.Id}");
            // Same fetch as in the camera entry; a null image leaves the current snapshot
            // untouched.
            var image = await snapshotService.TryGetSnapshotAsBitmapAsync(camera, CancellationToken.None, null);
            if (image != null)
            {
                Snapshot = image;
            }
        }
    }
}
