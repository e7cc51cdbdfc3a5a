/*
 * View model for the SD card panel of one disk. It exposes status, size and visibility values
 * derived from the storage configuration. It also keeps a collection of slots: one per camera
 * associated with the disk, plus an empty slot while fewer than two exist. Slots are built on load
 * and then patched in place on each AssociationsChanged event, which keeps existing slot positions
 * stable. The handler is removed on unload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Name;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions;
using Telvonex.Vapix.Disks;
using CameraCompanion.Properties;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal class SDCardControlViewModel : ViewModelBase, ISDCardControlViewModel
    {
        private readonly IEnumerable<Camera> camerasSameSerial;
        private readonly IEnumerable<Camera> associatedCameras;
        private readonly ICameraToDiskAssociationsManager cameraToDiskAssociationsManager;
        private readonly bool isSingleCard;
        /// <summary>
        /// Slot count below which an empty slot is added; also the threshold for
        /// HasMoreThanTwoCameras.
        /// </summary>
        private const int AvailableSDCardSlots = 2;
        private readonly Func<string, RelayCommand, ISwitchableCameraViewModel> switchableProvider;
        private readonly Func<Camera, IEnumerable<Camera>, ISDCardCameraViewModel> sdCameraProvider;
        private readonly INameService nameService;

        public SDCardControlViewModel(
            SDCardViewModelParameters parameters,
            ICameraToDiskAssociationsManager cameraToDiskAssociationsManager,
            Func<string, RelayCommand, ISwitchableCameraViewModel> switchableProvider,
            Func<Camera, IEnumerable<Camera>, ISDCardCameraViewModel> sdCameraProvider,
            INameService nameService)
        {
            Parameter.RequiresNotNull(parameters);

            this.cameraToDiskAssociationsManager = cameraToDiskAssociationsManager;
            this.switchableProvider = switchableProvider;
            this.sdCameraProvider = sdCameraProvider;
            this.nameService = nameService;
            StorageConfiguration = parameters.SDCardConfiguration;
            camerasSameSerial = parameters.CamerasSameSerial;
            associatedCameras = parameters.AssociatedCameras;
            isSingleCard = parameters.IsSingleCard;
            DiskName = parameters.DiskDisplayName;
            TroubleshootingCommand = parameters.TroubleshootingCommand;
            SDCardSlots = new ObservableCollection<ISDCardSlot>();
        }

        public ObservableCollection<ISDCardSlot> SDCardSlots { get; }

        public ICommand TroubleshootingCommand { get; }

        public StorageConfiguration StorageConfiguration { get; }

        /// <summary>
        /// An empty slot is only added while the count is below two, so a count above two always
        /// means three or more camera slots.
        /// </summary>
        public bool HasMoreThanTwoCameras => SDCardSlots.Count > AvailableSDCardSlots;

        public string DiskName
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string StatusText
        {
            get
            {
                // A missing configuration or disk yields the not-available text without asking the
                // converter.
                if (StorageConfiguration?.Disk == null)
                {
                    return Resources.StorageDialogViewModel_StatusDiskNotAvailable;
                }

                return StorageStatusTextConverter.GetStatusText(StorageConfiguration);
            }
        }

        public string StorageSize
        {
            get
            {
                // Size text is given only for a mounted disk, the same condition SizeVisibility
                // uses, so the text and its visibility agree.
                if (StorageConfiguration?.Disk != null && StorageConfiguration.Disk.Status == DiskStatus.Mounted)
                {
                    return Resources.StorageDialog_StorageSizeGB
                        .FormatUI(StorageConfiguration.Disk.TotalSize/1000000);
                }
                return string.Empty;
            }
        }

        public Visibility SizeVisibility
        {
            get
            {
                if (StorageConfiguration?.Disk != null && StorageConfiguration.Disk.Status == DiskStatus.Mounted)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility SDCardSlotsVisibility
        {
            get
            {
                // Slots are shown only when the disk is not a single card and the configuration
                // reports that it can be repaired automatically.
                if (!isSingleCard && StorageConfiguration.CanBeRepairedAutomatically())
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public bool CanBeEncrypted => StorageConfiguration.CanBeEncrypted();

        public override void OnLoaded()
        {
            base.OnLoaded();
            AddSDCardSlots();
            cameraToDiskAssociationsManager.AssociationsChanged += HandleAssociationsChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            cameraToDiskAssociationsManager.AssociationsChanged -= HandleAssociationsChanged;
        }

        private void AddSDCardSlots()
        {
            SDCardSlots.Clear();
            // Ordering by VideoSourceIndex gives a fixed slot order on each full rebuild.
            foreach (var camera in associatedCameras.OrderBy(c => c.VideoSourceIndex))
            {
                SDCardSlots.Add(sdCameraProvider(camera, camerasSameSerial));
            }

            // The empty slot is added after the camera slots, so it sits last. The full property
            // notification then refreshes HasMoreThanTwoCameras and the derived texts.
            AddEmptySlotIfNeeded();
            NotifyAllPropertiesChanged();
        }

        private IEnumerable<ISwitchableCameraViewModel> GetAvailableCameras()
        {
            // The id list is fetched now, but the Where and Select below are deferred, so new
            // switchable view models are created each time the result is enumerated.
            var camerasForThisDisk = cameraToDiskAssociationsManager.GetAssociatedCameraIds(
                StorageConfiguration.DiskId);
            // Compared to empty slot this saw all camerasSameSerial except camera associated with this disk
            return camerasSameSerial
                .Where(camera => !camerasForThisDisk.Contains(camera.Id))
                .Select(camera => switchableProvider(nameService.GetNameOrEmpty(camera.Id),
                    new RelayCommand(() => cameraToDiskAssociationsManager.Associate(camera.Id, StorageConfiguration.DiskId))));
        }

        private void HandleAssociationsChanged(object sender, EventArgs e)
        {
            var associatedCameraIds = cameraToDiskAssociationsManager.GetAssociatedCameraIds(StorageConfiguration.DiskId);

            // Only camera slots are compared with the current associations; the empty slot is
            // dealt with afterwards.
            var cameraSlots = SDCardSlots.OfType<SDCardCameraViewModel>().ToList();
            var slotsToRemove = cameraSlots.Where(slot => !associatedCameraIds.Contains(slot.CameraId)).ToList();
            // Example: slots [A, B] and associations now [A, C]. B goes into slotsToRemove and C
            // into idsToAdd, so C's slot is inserted at B's old index while A stays in place.
            var idsToAdd = associatedCameraIds.Where(cameraId => !cameraSlots.Contains(s => s.CameraId == cameraId))
                .ToList();
            foreach (var slotToRemove in slotsToRemove)
            {
                var index = SDCardSlots.IndexOf(slotToRemove);
                SDCardSlots.RemoveAt(index);
                // A removed slot is replaced only when the first pending id matches a camera with
                // the same serial; otherwise the slot is just dropped.
                var idToAdd = idsToAdd.Any() ? camerasSameSerial.FirstOrDefault(c => c.Id == idsToAdd.First()) : null;
                if(idToAdd != null)
                {
                    var cameraSlot = sdCameraProvider(idToAdd, camerasSameSerial);
                    SDCardSlots.Insert(index, cameraSlot);
                    // NOTE: Remove only when inserted
                    idsToAdd.RemoveAt(0);
                }
            }

            foreach (var id in idsToAdd)
            {
                // Leftover ids take the empty slot's position. When there is no empty slot,
                // IndexOf returns -1 and the id is skipped.
                var oldSlot = SDCardSlots.FirstOrDefault(c => c is EmptySDCardSlotViewModel);
                var index = SDCardSlots.IndexOf(oldSlot);
                if (index >= 0)
                {
                    SDCardSlots.RemoveAt(index);
                    var newSlot = camerasSameSerial.FirstOrDefault(c => c.Id == id);
                    if (newSlot != null)
                    {
                        SDCardSlots.Insert(index, sdCameraProvider(newSlot, camerasSameSerial));
                    }
                }
            }
            // Removals may leave fewer than two slots, so an empty slot is added again if none is
            // present.
            AddEmptySlotIfNeeded();
        }

        private void AddEmptySlotIfNeeded()
        {
            // Example: one associated camera gives a count of one, so an empty slot is appended;
            // with two cameras nothing is added.
            if (SDCardSlots.Count < AvailableSDCardSlots)
            {
                var emptySlots = SDCardSlots.Any(c => c is EmptySDCardSlotViewModel);
                if (!emptySlots)
                {
                    // The empty slot's candidates come from GetAvailableCameras: the same-serial
                    // cameras not already on this disk.
                    SDCardSlots.Add(new EmptySDCardSlotViewModel(GetAvailableCameras(), StorageConfiguration.DiskId,
                        cameraToDiskAssociationsManager));
                }
            }
        }
    }
}
