/*
 * Writes the user's storage choices onto the wizard cameras. Each camera in an occupied slot of an
 * NVR storage space gets a storage provider that refers to that space's NVR. Each camera listed as
 * unassigned gets unconfigured storage. Cameras are matched to slot items by serial number, and
 * NVRs are looked up by the space's serial number.
 */
using System.Collections.Generic;
using System.Linq;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot;
using Common;

namespace CameraCompanion.SetupWizard.Storage.Private {
    internal class UpdateWizardCameraWithStorageService : IUpdateWizardCameraWithStorageService {
        private readonly IStreamStorageFactory streamStorageFactory;
        
        public UpdateWizardCameraWithStorageService(IStreamStorageFactory streamStorageFactory) {
            this.streamStorageFactory = streamStorageFactory;
        }

        public void Update(IStorageSelectionViewModel storageSelectionViewModel,
                           IEnumerable<WizardCamera> wizardCameras,
                           IEnumerable<WizardNvr> wizardNvrs) {
            // ToDictionary throws if two NVRs share a serial number. Each camera's NVR is then
            // found by key rather than by scanning the list.
            Dictionary<SerialNumber, WizardNvr> selectableNvrs = wizardNvrs.ToDictionary(k => k.SerialNumber);
            
            foreach (INvrStorageSpaceViewModel nvrStorageSpace in storageSelectionViewModel.StorageSpaces.OfType<INvrStorageSpaceViewModel>()) {
                UpdateStorageByNvrStorageSpace(nvrStorageSpace, wizardCameras, selectableNvrs);
            }
            
            foreach (ISlotItemViewModel unassignedItem in storageSelectionViewModel.UnassignedItems) {
                // Unassigned items with no matching camera are skipped, and cameras not listed
                // anywhere keep their current provider.
                WizardCamera wizardCamera = wizardCameras.FirstOrDefault(c => c.SerialNumber == unassignedItem.SerialNumber);
                if (wizardCamera != null) {
                    wizardCamera.StorageInformationProvider =
                        new SimpleStorageProvider(new UnconfiguredStorageInformation());
                }
            }
        }
        
        private void UpdateStorageByNvrStorageSpace(INvrStorageSpaceViewModel nvrStorageSpace,
                                                    IEnumerable<WizardCamera> wizardCameras,
                                                    IReadOnlyDictionary<SerialNumber, WizardNvr> selectableNvrs) {
            // Only Occupied slots assign storage; every other slot type in the space is ignored.
            foreach (ISlotItemViewModel slotItemViewModel in nvrStorageSpace.Items.Where(i => i.SlotType == SlotType.Occupied)) {
                WizardCamera wizardCamera =
                    wizardCameras.FirstOrDefault(c => c.SerialNumber == slotItemViewModel.SerialNumber);
                // If the camera is not found, or the space's NVR is not among the selectable NVRs,
                // the camera is left unchanged.
                if (wizardCamera != null && selectableNvrs.TryGetValue(nvrStorageSpace.SerialNumber, out WizardNvr nvr)) {
                    // A stream storage from the factory is used when the camera requires pairing
                    // or the NVR supports disk CGI; otherwise NvrDeviceStorageInfo is used. For
                    // example, a camera without RequirePairing on an NVR with SupportsDiskCgi
                    // false gets NvrDeviceStorageInfo.
                    wizardCamera.StorageInformationProvider = 
                        new SimpleStorageProvider(
                            wizardCamera.RequirePairing || nvr.NvrInfo.NvrCapabilitiesInfo.SupportsDiskCgi
                                ? streamStorageFactory.Create(nvr.NvrInfo, nvr.NvrInfo.Ipv6Info, nvr.Name, wizardCamera.SerialNumber)
                                : new NvrDeviceStorageInfo(nvr.NvrInfo,
                                                           nvr.Name,
                                                           wizardCamera.SerialNumber));
                }
            }
        }
    }
}
