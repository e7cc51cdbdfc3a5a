/*
 * Builds the storage selection view model, which places wizard cameras into storage spaces: one
 * space for each recorder, an SD card space, and an unassigned list. Create makes the recorder
 * spaces and sorts each camera by the first entry of its storage information. It then pads each
 * recorder with unavailable slots for devices already on it, and puts the SD card space first only
 * when it holds cameras. CreateUpdatedViewModel calls Create on the initial setup, then replays
 * occupied slots from the current recorder spaces for cameras that are still selected. When a
 * recorder has no free slot left, it moves that recorder's occupied slots to the unassigned list
 * instead.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr;
using CameraCompanion.Devices.Storage.SDCard;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot;
using Common;
using Common.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace CameraCompanion.SetupWizard.Storage.Private
{
    internal class StorageSelectionViewModelBuilder : IStorageSelectionViewModelBuilder
    {
        private readonly Func<IStorageSelectionViewModel> provider;
        private readonly Func<SdCardStorageSpaceViewModel> sdCardSpaceProvider;
        private readonly Func<NvrStorageSpaceViewModelParameters, NvrStorageSpaceViewModel> nvrSpaceProvider;
        private readonly Func<SlotItemViewModel> slotProvider;

        public StorageSelectionViewModelBuilder(
            Func<IStorageSelectionViewModel> provider,
            Func<SdCardStorageSpaceViewModel> sdCardSpaceProvider,
            Func<NvrStorageSpaceViewModelParameters, NvrStorageSpaceViewModel> nvrSpaceProvider,
            Func<SlotItemViewModel> slotProvider)
        {
            this.provider = provider;
            this.sdCardSpaceProvider = sdCardSpaceProvider;
            this.nvrSpaceProvider = nvrSpaceProvider;
            this.slotProvider = slotProvider;
        }

        public IStorageSelectionViewModel Create(IEnumerable<WizardCamera> wizardCameras, IEnumerable<WizardNvr> wizardNvrs)
        {
            IStorageSelectionViewModel storageSelectionViewModel = provider();
            // ToDictionary throws if two recorders share a serial number. wizardNvrs is enumerated
            // here and again below, so a lazy sequence runs twice.
            var wizardNvrPerSerial = wizardNvrs.ToDictionary(k => k.SerialNumber);
            List<NvrStorageSpaceViewModel> recorderSpaces = wizardNvrs.Select(nvr =>
                    nvrSpaceProvider(new NvrStorageSpaceViewModelParameters(nvr.SerialNumber, nvr.Name, nvr.NvrInfo.NvrCapabilitiesInfo.MaxDevices, nvr.NvrInfo.NvrCapabilitiesInfo.SupportsDiskCgi, nvr.NvrInfo.Ipv4Info)))
                .ToList();
            var storageSpaceList = new List<StorageSpaceViewModelBase>();
            storageSpaceList.AddRange(recorderSpaces);
            var sdCardSpace = sdCardSpaceProvider();

            foreach (var space in storageSpaceList)
            {
                storageSelectionViewModel.StorageSpaces.Add(space);
            }

            // Cameras must be placed before the unavailable slots are counted, because that count
            // subtracts cameras already in each recorder's items.
            AddCamerasToStorageSelectionViewModel(wizardCameras, storageSelectionViewModel, recorderSpaces, sdCardSpace);
            SetUnavailableSlots(wizardNvrPerSerial, recorderSpaces);

            // The SD card space was built but not added yet; when it holds no cameras it is left
            // out entirely.
            if (sdCardSpace.Items.Any())
            {
                // Should be shown first so the user sees this at the top.
                storageSelectionViewModel.StorageSpaces.Insert(0, sdCardSpace);
            }

            return storageSelectionViewModel;
        }

        public IStorageSelectionViewModel CreateUpdatedViewModel(
            IImmutableList<NvrStorageSpaceViewModel> currentStorageSpaces,
            IImmutableList<WizardCamera> initialStorageSetupResult,
            IImmutableList<WizardCamera> selectedCameras,
            IImmutableList<WizardNvr> availableNvrs)
        {
            Parameter.RequiresNotNull(currentStorageSpaces);
            Parameter.RequiresNotNull(initialStorageSetupResult);
            Parameter.RequiresNotNull(selectedCameras);
            Parameter.RequiresNotNull(availableNvrs);

            var newInitialStorageSetup = Create(initialStorageSetupResult, availableNvrs);

            foreach (NvrStorageSpaceViewModel nvrStorageSpace in currentStorageSpaces)
            {
                foreach (var item in nvrStorageSpace.Items)
                {
                    // Only Occupied slots are replayed, and only for cameras that are still
                    // selected; slots of other types in the current spaces are ignored.
                    if (item.SlotType == SlotType.Occupied && selectedCameras.Contains(c => c.SerialNumber == item.SerialNumber))
                    {
                        HandlePreviouslyAssignedDevice(newInitialStorageSetup, item, nvrStorageSpace);
                    }
                }
            }

            return newInitialStorageSetup;
        }

        private static void AddCamerasToStorageSelectionViewModel(
            IEnumerable<WizardCamera> wizardCameras,
            IStorageSelectionViewModel storageSelectionViewModel,
            List<NvrStorageSpaceViewModel> nvrs,
            StorageSpaceViewModelBase sdCardSpace)
        {
            uint initialSlot = 0;
            // DistinctBy keeps the first camera for each serial number, so a duplicate is placed
            // at most once.
            foreach (var wizardCamera in wizardCameras.DistinctBy(c => c.SerialNumber))
            {
                // Only the storage information at index 0 decides where the camera goes.
                var storageInformation = wizardCamera.StorageInformationProvider.Get(0);
                if (storageInformation is IStorageInformationWithNvrDevice nvrInfo)
                {
                    var nvrStorageSpace = nvrs.FirstOrDefault(nvr => nvr.SerialNumber == nvrInfo.NvrSerialNumber);
                    if (nvrStorageSpace != null)
                    {
                        nvrStorageSpace.TryAddOrReplace(wizardCamera, initialSlot, wizardCamera.Name);
                    }
                    else
                    {
                        // Such a camera is logged and placed nowhere, not even in the unassigned
                        // list.
                        Log.Warn($"Unable to find nvr storage space for {wizardCamera.SerialNumber}.");
                    }
                    continue;
                }

                if (storageInformation is SdCardStorageInformation)
                {
                    sdCardSpace.TryAddOrReplace(wizardCamera, initialSlot, wizardCamera.Name);
                }
                else if (storageInformation is UnconfiguredStorageInformation)
                {
                    // A storage information of any other type leaves the camera out of the view
                    // model.
                    storageSelectionViewModel.AddUnassignedItem(wizardCamera, initialSlot);
                }
            }
        }

        /// <summary>
        /// For each recorder, adds one unavailable slot for every device already on it that is not
        /// among the cameras in its items. Example: five existing devices, two of which appear in
        /// the slot items, give 5 - 2 = 3 unavailable slots. A negative count adds none.
        /// </summary>
        private void SetUnavailableSlots(Dictionary<SerialNumber, WizardNvr> wizardNvrPerSerial, List<NvrStorageSpaceViewModel> nvrs)
        {
            foreach (var nvr in nvrs)
            {
                // Every recorder space was built from wizardNvrs under the same serial number, so
                // this lookup finds its entry.
                var wizardNvr = wizardNvrPerSerial[nvr.SerialNumber];
                var maxDevices = wizardNvr.NvrInfo.ExistingDevices.Count;

                foreach (var slotItem in nvr.Items)
                {
                    if (wizardNvr.NvrInfo.IsDeviceInstalledOnNvr(slotItem.SerialNumber))
                    {
                        maxDevices--;
                    }
                }

                for (var i = 0; i < maxDevices; i++)
                {
                    var slot = slotProvider();
                    slot.SetUnavailable();
                    nvr.TryAddOrReplace(slot);
                }
            }
        }

        /// <summary>
        /// A camera that the rebuilt model holds in a Locked slot anywhere stays where it is.
        /// Otherwise the camera takes a free slot on the recorder it was on before and leaves the
        /// unassigned list. If that recorder has no free slot, all occupied slots of that recorder
        /// in the rebuilt model move to the unassigned list.
        /// </summary>
        private static void HandlePreviouslyAssignedDevice(IStorageSelectionViewModel newInitialStorageSetup, ISlotItemViewModel item, NvrStorageSpaceViewModel nvrStorageSpace)
        {
            if (IsCameraPreassigned(newInitialStorageSetup.StorageSpaces, item.SerialNumber))
            {
                return;
            }

            if (TryAddItemToRecorder(newInitialStorageSetup, item, nvrStorageSpace.SerialNumber))
            {
                RemoveFromUnassignedCameras(newInitialStorageSetup, item);
            }
            else
            {
                ClearManuallyAddedCameras(newInitialStorageSetup, nvrStorageSpace);
            }
        }

        private static bool IsCameraPreassigned(IEnumerable<IStorageSpaceViewModel> storageSpaces, string cameraSerialNumber)
        {
            return storageSpaces.SelectMany(s => s.Items).Any(i => i.SerialNumber == cameraSerialNumber && i.SlotType == SlotType.Locked);
        }

        private static bool TryAddItemToRecorder(IStorageSelectionViewModel newInitialStorageSetup, ISlotItemViewModel itemToAdd, string recorderSerialNumber)
        {
            foreach (var storageSpace in newInitialStorageSetup.StorageSpaces)
            {
                if (storageSpace is NvrStorageSpaceViewModel nvr && nvr.SerialNumber == recorderSerialNumber)
                {
                    // The item takes the position of the first Free slot, so the free slot is
                    // replaced in place and the slot order is kept; the same item object from the
                    // current spaces is inserted.
                    var index = nvr.Items.IndexOf(i => i.SlotType == SlotType.Free);

                    // With no free slot the loop goes on, but only a space with the same recorder
                    // serial number can match again.
                    if (index != -1)
                    {
                        nvr.Items.RemoveAt(index);
                        nvr.Items.Insert(index, itemToAdd);
                        return true;
                    }
                }
            }

            return false;
        }

        private static void RemoveFromUnassignedCameras(IStorageSelectionViewModel newInitialStorageSetup, ISlotItemViewModel item)
        {
            // Matched by serial number; if the camera is not in the unassigned list, nothing
            // changes.
            var itemToRemove = newInitialStorageSetup.UnassignedItems.FirstOrDefault(i => i.SerialNumber == item.SerialNumber);

            if (itemToRemove == null)
            {
                return;
            }

            newInitialStorageSetup.UnassignedItems.Remove(itemToRemove);
        }

        private static void ClearManuallyAddedCameras(IStorageSelectionViewModel newInitialStorageSetup, NvrStorageSpaceViewModel nvrStorageSpace)
        {
            var recorder = TryGetRecorder(newInitialStorageSetup.StorageSpaces, nvrStorageSpace.SerialNumber);
            if (recorder == null)
            {
                return;
            }

            foreach (var slot in recorder.Items)
            {
                // Slots of any other type stay on the recorder; only occupied slots move to the
                // unassigned list.
                if (slot.SlotType == SlotType.Occupied)
                {
                    recorder.Remove(slot);
                    newInitialStorageSetup.UnassignedItems.Add(slot);
                }
            }
        }

        /// <summary>
        /// Returns the first recorder space whose serial number matches, or null when none does.
        /// </summary>
        private static IStorageSpaceViewModel TryGetRecorder(IEnumerable<IStorageSpaceViewModel> storageSpaces, string recorderSerialNumber)
        {
            foreach (var storageSpace in storageSpaces)
            {
                if (storageSpace is NvrStorageSpaceViewModel nvr && nvr.SerialNumber == recorderSerialNumber)
                {
                    return nvr;
                }
            }

            return null;
        }
    }
}
