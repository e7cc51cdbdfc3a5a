/*
 * Drives the storage step of the setup wizard. On each forward activation it copies the site's
 * existing NVRs into the shared configuration result once. It then builds, or rebuilds, the
 * storage selection view model from the wizard cameras and the available NVRs, and decides whether
 * the page is skipped. When the user moves forward, cameras that require pairing and are still
 * unassigned block navigation. Any other unassigned items need the user's confirmation. The final
 * assignments are written back to the cameras by the update service.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Storage;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot;
using CameraCompanion.Wizard;
using CameraCompanion.Wizard.Dialog;
using Telvonex.Core.Threading;
using CameraCompanion.Properties;
using Common;
using Common.Help;
using Common.Mediating;

namespace CameraCompanion.SetupWizard.Storage.Private {
    internal sealed class StorageSetupWizardPageViewModel : WizardPageBase<SetupConfigurationResult>,
                                                            IStorageSetupWizardPageViewModel {
        /// <summary>
        /// Serializes AppendInSiteNvrsAsync so that overlapping activations cannot both see an
        /// empty ExistingNvrs list and add the site NVRs twice.
        /// </summary>
        private readonly AsyncLock asyncLock = new AsyncLock();
        private readonly IStorageSetupService storageSetupService;
        private readonly IStorageSelectionViewModelBuilder storageSelectionViewModelBuilder;
        private readonly IUpdateWizardCameraWithStorageService updateWizardCameraWithStorageService;
        private readonly ISiteNvrsToWizardNvrsService siteNvrsToWizardNvrsService;
        private readonly IDialogDisplayer dialogDisplayer;

        /// <summary>
        /// These hold the camera and NVR lists from an earlier forward activation and stay null
        /// until the first one. ShouldUpdateState compares new lists against them to decide whether
        /// the selection view model must be rebuilt.
        /// </summary>
        private IImmutableList<WizardCamera> selectedCameras;
        private IImmutableList<WizardNvr> availableNvrs;
        
        public StorageSetupWizardPageViewModel(IStorageSetupService storageSetupService,
                                              IStorageSelectionViewModelBuilder storageSelectionViewModelBuilder,
                                              IUpdateWizardCameraWithStorageService updateWizardCameraWithStorageService,
                                              ISiteNvrsToWizardNvrsService siteNvrsToWizardNvrsService,
                                              IDialogDisplayer dialogDisplayer,
                                              IMediator mediator) : base(mediator) {
            this.storageSetupService = storageSetupService;
            this.storageSelectionViewModelBuilder = storageSelectionViewModelBuilder;
            this.updateWizardCameraWithStorageService = updateWizardCameraWithStorageService;
            this.siteNvrsToWizardNvrsService = siteNvrsToWizardNvrsService;
            this.dialogDisplayer = dialogDisplayer;
        }

        public override string PageTitle => Resources.WizardPage_Storage_Title;
        public override HelpId HelpId => HelpId.Storage;
        public IStorageSelectionViewModel StorageSelectionViewModel {
            get => Get<IStorageSelectionViewModel>(nameof(StorageSelectionViewModel));
            private set => Set(value, nameof(StorageSelectionViewModel));
        }

        protected override bool OnValidate() {
            // Validation fails until a forward activation has built the selection view model.
            return StorageSelectionViewModel != null && base.OnValidate();
        }

        protected override async Task OnActivatedAsync(WizardDirection direction) {
            // Coming back from a later page keeps the current assignments and the previous
            // IsSkipped value; state is only recomputed when arriving forward.
            if (direction == WizardDirection.Backwards) {
                return;
            }

            IsSkipped = false;
            // Must finish before the NVR list below is built, because it fills ExistingNvrs, which
            // is concatenated into the available NVRs.
            await AppendInSiteNvrsAsync(ConfigurationResult);
            
            ImmutableArray<WizardCamera> mostRecentlySelectedCameras =
                ConfigurationResult.WizardDevices.OfType<WizardCamera>().ToImmutableArray();
            ImmutableArray<WizardNvr> mostRecentlyAvailableNvrs =
                ConfigurationResult.WizardDevices.OfType<WizardNvr>()
                                   .Concat(ConfigurationResult.ExistingNvrs)
                                   .ToImmutableArray();

            // The ?? only seeds the fields on the first activation. After that, ShouldUpdateState
            // overwrites them on every later forward activation.
            selectedCameras = selectedCameras ?? mostRecentlySelectedCameras;
            availableNvrs = availableNvrs ?? mostRecentlyAvailableNvrs;
            
            // This is computed on every forward activation but is only used when the view model is
            // created or rebuilt.
            IImmutableList<WizardCamera> initialStorageSetupResult = 
                storageSetupService.DetermineAndSetupStorage(mostRecentlySelectedCameras, mostRecentlyAvailableNvrs);
            
            // On first activation the page is skipped only when no camera needs pairing and
            // nothing is unassigned. The early return keeps the general skip rule further down
            // from applying to this pass.
            if (StorageSelectionViewModel == null) {
                StorageSelectionViewModel = storageSelectionViewModelBuilder.Create(initialStorageSetupResult, mostRecentlyAvailableNvrs);
                if (!UnassignedItemsThatRequireNvr() &&
                    !StorageSelectionViewModel.UnassignedItems.Any()) { 
                    IsSkipped = true;
                }
                return;
            } else if(ShouldUpdateState(mostRecentlySelectedCameras, mostRecentlyAvailableNvrs)) {
                UpdateState(initialStorageSetupResult, mostRecentlySelectedCameras, mostRecentlyAvailableNvrs);
            }
            
            // Example: two NVR spaces each with zero items and an empty unassigned list give a
            // skipped page. The page is also skipped whenever AllCamerasPreselected holds.
            IsSkipped = (StorageSelectionViewModel.StorageSpaces.All(s => s.Items.Count == 0) 
                && StorageSelectionViewModel.UnassignedItems.Count == 0) || AllCamerasPreselected();
        }

        private async Task AppendInSiteNvrsAsync(SetupConfigurationResult setupConfigurationResult) {
            using (await asyncLock.LockAsync(CancellationToken.None)) {
                if (setupConfigurationResult.ExistingNvrs.Any()) {
                    return;
                }
                
                // This is reached only when ExistingNvrs is empty. The site NVRs are added into
                // the shared result's own list, so later pages and activations see them.
                foreach (WizardNvr existingNvr in await siteNvrsToWizardNvrsService.GetWizardNvrsAsync()) {
                    setupConfigurationResult.ExistingNvrs.Add(existingNvr);
                }
            }
        }

        protected override bool ShouldNavigateForward() {
            // Unassigned cameras that require pairing are a hard stop: the dialog is shown and
            // navigation is refused regardless of the user's answer.
            if (UnassignedItemsThatRequireNvr()) {
                dialogDisplayer.ShowStorageSelectionRequiredDialog();
                return false;
            }

            // With no unassigned items the dialog is not shown. Otherwise the boolean returned by
            // the no-storage dialog decides whether navigation proceeds.
            return !StorageSelectionViewModel.UnassignedItems.Any() || dialogDisplayer.ShowNoStorageSelectedDialog();
        }

        protected override void OnNavigateForward() {
            IStorageSelectionViewModel storageSelectionViewModel = StorageSelectionViewModel;
            if (storageSelectionViewModel == null) {
                return;
            }
            
            // Camera and NVR lists are taken fresh from ConfigurationResult here, not from the
            // cached fields.
            IEnumerable<WizardCamera> wizardCameras = ConfigurationResult.WizardDevices.OfType<WizardCamera>();
            IEnumerable<WizardNvr> availableNvrs = ConfigurationResult.WizardDevices.OfType<WizardNvr>()
                                                                      .Concat(ConfigurationResult.ExistingNvrs);
            
            updateWizardCameraWithStorageService.Update(storageSelectionViewModel, wizardCameras, availableNvrs);
        }
        
        /// <summary>
        /// Joins unassigned slot items to configuration cameras by serial number; items without a
        /// matching camera drop out of the join. Returns true if any matched camera has
        /// RequirePairing. StorageSelectionViewModel must be non-null when this is called.
        /// </summary>
        private bool UnassignedItemsThatRequireNvr() {
            return StorageSelectionViewModel.UnassignedItems.Join(ConfigurationResult.WizardDevices.OfType<WizardCamera>(),
                                                                  slot => slot.SerialNumber,
                                                                  c => c.SerialNumber,
                                                                  (s, c) => c)
                                            .Any(c => c.RequirePairing);
        }

        private bool ShouldUpdateState(ImmutableArray<WizardCamera> mostRecentlySelectedCameras,
                                       ImmutableArray<WizardNvr> mostRecentlyAvailableNvrs) {
            // This is a guard only: the caller runs after the fields were seeded, so in that path
            // they are non-null.
            if (selectedCameras == null || availableNvrs == null) {
                return false;
            }
            
            // Set comparison ignores order and duplicates and relies on the element types'
            // equality. For example, the same two cameras in reversed order count as unchanged.
            bool cameraListSame =
                new HashSet<WizardCamera>(selectedCameras).SetEquals(new HashSet<WizardCamera>(mostRecentlySelectedCameras));
            bool nvrListSame =
                new HashSet<WizardNvr>(availableNvrs).SetEquals(new HashSet<WizardNvr>(mostRecentlyAvailableNvrs));
            
            selectedCameras = mostRecentlySelectedCameras;
            availableNvrs = mostRecentlyAvailableNvrs;
            
            return !cameraListSame || !nvrListSame;
        }

        /// <summary>
        /// Only NVR storage spaces are carried into the rebuild; spaces of any other type are not
        /// passed to the builder.
        /// </summary>
        private void UpdateState(IImmutableList<WizardCamera> initialStorageSetupResult,
                                 ImmutableArray<WizardCamera> cameras,
                                 ImmutableArray<WizardNvr> nvrs) {
            var storageSpaces = new List<NvrStorageSpaceViewModel>();
            foreach (IStorageSpaceViewModel space in StorageSelectionViewModel.StorageSpaces) {
                if (space is NvrStorageSpaceViewModel vm) {
                    storageSpaces.Add(vm);
                }
            }
            
            StorageSelectionViewModel = storageSelectionViewModelBuilder.CreateUpdatedViewModel(storageSpaces.ToImmutableList(),
                                                                                                initialStorageSetupResult,
                                                                                                cameras,
                                                                                                nvrs);
        }
        
        /// <summary>
        /// Holds when no slot item in any space is Occupied and nothing is unassigned. This lets
        /// the skip rule cover spaces that contain items, as long as none of those items are
        /// occupied slots.
        /// </summary>
        private bool AllCamerasPreselected() {
            return StorageSelectionViewModel.StorageSpaces.SelectMany(s => s.Items).All(i => !(i.SlotType == SlotType.Occupied))
                   && !StorageSelectionViewModel.UnassignedItems.Any();
        }
    }
}
