/*
 * Builds one child view model per SD-card storage configuration for the cameras that share the
 * given camera's serial number, and decides whether the setup can be accepted from card
 * repairability, camera-to-disk associations and encryption passphrase validation. The constructor
 * filters the configurations, runs camera assignment, seeds the shared association manager and
 * then creates the children, all from one dictionary. OnLoadedAsync reads disk capabilities and
 * encryption state, then subscribes to association changes; OnUnloaded removes that handler and
 * the slot collection handlers. Checkbox and passphrase changes push an encryption action to the
 * mediator, and FinishStorageConfigurationAsync rebuilds configurations from the current
 * associations, confirms them and starts the change without awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Common.UI.ValidationRules;
using CameraCompanion.Configuration;
using CameraCompanion.Devices.Storage.Private.Configuration.SDCard.Encryption;
using CameraCompanion.Devices.Storage.SDCard;
using CameraCompanion.Properties;
using Common;
using Common.Extensions;
using Telvonex.Core.Contracts;
using System.Windows.Input;
using Telvonex.Vapix.Disks;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal class SDCardStorageControlViewModel : ViewModelBase, ISDCardStorageControlViewModel
    {
        /// <summary>
        /// Per-card camera cap handed to the assignment service: 2 when more than one SD card is
        /// configured, effectively no cap with a single card.
        /// </summary>
        private const int MaximumCamerasOnCardForMultipleSdCards = 2;
        private const int MaximumCamerasOnCardForSingleSdCards = int.MaxValue;
        private readonly ICameraToDiskAssociationsManager cameraToDiskAssociationsManager;
        private readonly ISDCardAssignmentService sdCardAssignmentService;
        private readonly ISdCardControlViewModelFactory sdCardControlViewModelFactory;
        private readonly ICommand troubleshootingCommand;
        /// <summary>
        /// Cameras whose serial number equals that of the camera in the parameters; associated
        /// camera ids are mapped back to these, and the first one is the target of the
        /// configuration change.
        /// </summary>
        private readonly IReadOnlyList<Camera> camerasSameSerial;
        private readonly IDiskInfoService diskInfoService;
        private readonly ISDCardConfirmService sdCardConfirmService;
        private readonly IChangeSDCardStorageService changeSDCardStorageService;
        private readonly LocalDeviceStorage localDeviceStorage;
        private readonly int numberOfSdCards;
        private readonly Func<int> getMaxNumberOfDays;
        private readonly string serialOfSelectedCamera;
        /// <summary>
        /// Stays false until the passphrase is really entered; IsPassphraseOk requires it, so an
        /// untouched passphrase never counts as valid.
        /// </summary>
        private bool hasTypedPassphrase;
        
        public SDCardStorageControlViewModel(StorageControlParameters storageControlParameters, 
            ICameraService cameraService, 
            ICameraToDiskAssociationsManager cameraToDiskAssociationsManager, 
            ISDCardAssignmentService sdCardAssignmentService,
            ISdCardControlViewModelFactory sdCardControlViewModelFactory, 
            ICameraSelectionService cameraSelectionService,
            ISDCardEncryptionMediatorSetter sdCardEncryptionActionSetter,
            IDiskInfoService diskInfoService,
            ISDCardConfirmService sdCardConfirmService,
            IChangeSDCardStorageService changeSDCardStorageService)
        {
            Parameter.RequiresNotNull(storageControlParameters, nameof(storageControlParameters));
            Parameter.RequiresNotNull(storageControlParameters.Camera, nameof(storageControlParameters.Camera));

            this.cameraToDiskAssociationsManager = cameraToDiskAssociationsManager;
            this.sdCardAssignmentService = sdCardAssignmentService;
            this.sdCardControlViewModelFactory = sdCardControlViewModelFactory; 
            this.diskInfoService = diskInfoService;
            this.sdCardConfirmService = sdCardConfirmService;
            this.changeSDCardStorageService = changeSDCardStorageService;
            Passphrase = String.Empty;
            // Assigning Passphrase above goes through its setter, which sets the flag, so it is
            // reset here.
            hasTypedPassphrase = false;

            // Three rules are registered: the passphrase must be a non-empty credential, must not
            // be too long, and the confirmation must equal the passphrase.
            RegisterValidators(() => Passphrase, () => hasTypedPassphrase,
                new CredentialStringValidationRule(Resources.StorageDialogViewModel_EmptyEncryptionPassphrase)
            );
            RegisterValidators(() => Passphrase, () => hasTypedPassphrase,
                new PasswordLengthValidationRule(Resources.PasswordView_TooLongPassword)
            );
            RegisterValidators(() => ConfirmPassphrase, () => hasTypedPassphrase,
                new EqualStringValidationRule(() => Passphrase, Resources.StorageDialogViewModel_NotMatchingPassphrases)
            );

            // Null when the current storage is not a LocalDeviceStorage; IsStorageUsed reports
            // exactly that.
            localDeviceStorage = storageControlParameters.CurrentStorage as LocalDeviceStorage;          
            camerasSameSerial = cameraService.Cameras
                    .Where(c => c.SerialNumber == storageControlParameters.Camera.SerialNumber)
                    .ToList();
            SDCardControlViewModels = new List<ISDCardControlViewModel>();
            troubleshootingCommand = new RelayCommand(storageControlParameters.OpenStorageTroubleshooting);

            // Keeps only SD-card entries and copies each camera sequence into a new list.
            IDictionary<StorageConfiguration, IList<Camera>> storageConfigurations = storageControlParameters.StorageConfigurations
                .Where(c => c.Key.IsSDCard)
                .ToDictionary(k => k.Key, v => (IList<Camera>)v.Value.ToList());

            // Fixed at construction; used for the info message, passed to each child and to the
            // confirmation service.
            numberOfSdCards = storageConfigurations.Count;
            getMaxNumberOfDays = storageControlParameters.GetMaxNumberOfDays;

            // These three steps share the same dictionary in this order: assignment first, so
            // association seeding and child creation both see its result.
            UpdateStorageConfigurationsIfEmpty(storageConfigurations);
            InitializeAssociationService(storageConfigurations);
            InitializeSDCardControlViewModels(storageConfigurations);

            Camera selectedCamera = cameraService.TryGetCamera(cameraSelectionService.SelectedCameraId);
            SerialNumber? selectedSerialNumber = selectedCamera?.SerialNumber;
            // Null when no camera is selected, which makes OnLoadedAsync return without querying
            // the device.
            serialOfSelectedCamera = selectedSerialNumber.HasValue ? (string)selectedSerialNumber.Value : null;

            // Each change of the checkbox or passphrase recomputes the action, so the mediator
            // always holds the latest action and passphrase together.
            this.ToObservable(vm => vm.IsEncryptionCheckboxChecked).Subscribe(_ =>
            {
                sdCardEncryptionActionSetter.SetSDCardEncryptionInfo(GetEncryptionAction(), Passphrase);
            });
            this.ToObservable(vm => vm.Passphrase).Subscribe(passphrase =>
            {
                sdCardEncryptionActionSetter.SetSDCardEncryptionInfo(GetEncryptionAction(), passphrase);
            });
        }

        public IReadOnlyList<ISDCardControlViewModel> SDCardControlViewModels
        {
            get { return Get<IReadOnlyList<ISDCardControlViewModel>>(); }
            private set { Set(value); }
        }

        public bool ShouldDisplayInfoMessage
        {
            get
            {
                // Shown only with more than one card and when some card's configuration can be
                // repaired automatically while it has more than two cameras.
                return numberOfSdCards > 1 && SDCardControlViewModels.Any(vm => vm.StorageConfiguration.CanBeRepairedAutomatically() && vm.HasMoreThanTwoCameras);
            }
        }

        public string DisplayText
        {
            get { return Resources.CameraConfiguration_StorageSD; }
        }

        public bool CanSDCardsBeEncrypted
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public bool IsEncryptionCheckboxChecked
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                // Unchecking clears both passphrase fields and the typed flag, so a later re-check
                // starts validation from scratch.
                if (!value)
                {
                    ClearPassphraseFields();
                }
                NotifyAllPropertiesChanged();

            }
        }

        public bool AreSDCardsEncrypted
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        public string Passphrase
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
                // Any assignment marks the passphrase as typed; the notification re-evaluates
                // IsConfigurationOk and the validation state.
                hasTypedPassphrase = true;
                NotifyAllPropertiesChanged();
            }
        }

        public string ConfirmPassphrase
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsSDCardEncryptionSupported
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
        
        /// <summary>
        /// Requires at least one card and no unrepairable card still in use; the encryption term
        /// passes when encryption is unavailable, unchecked, already active, or the passphrase is
        /// valid. Example: encryptable cards, checkbox checked, not yet encrypted and nothing typed
        /// gives false.
        /// </summary>
        public bool IsConfigurationOk
        {
            get
            {
                return SDCardControlViewModels.Any()
                    && !HasUnrepairableUsedStorage() 
                    && (!CanSDCardsBeEncrypted || !IsEncryptionCheckboxChecked || AreSDCardsEncrypted || IsPassphraseOk());
            }
        }

        /// <summary>
        /// True when the checkbox differs from the device state, e.g. encrypted cards with the
        /// checkbox cleared.
        /// </summary>
        private bool HasEncryptionBeenToggled
        {
            get { return AreSDCardsEncrypted != IsEncryptionCheckboxChecked; }
        }

        public Task<bool> FinishStorageConfigurationAsync()
        {
            IDictionary<StorageConfiguration, IList<Camera>> storageConfigurations = GetSDCardStorageConfigurations();

            // Compared before UpdateMaxAge overwrites the value. With no configurations the
            // default pair has a null key, so the comparison is null != days and reports a change.
            bool maxAgeChanged = storageConfigurations.FirstOrDefault().Key?.CleanUpMaxAgeForDisk != getMaxNumberOfDays.Invoke();
            UpdateMaxAge(storageConfigurations, getMaxNumberOfDays.Invoke());

            // A declined confirmation returns false and nothing is applied.
            if (!sdCardConfirmService.ConfirmConfiguration(storageConfigurations, numberOfSdCards, SDCardControlViewModels))
            {
                return Task.FromResult(false);
            }

            // The change runs in the background with FailOnFaulted attached; the method reports
            // success as soon as it has started.
            changeSDCardStorageService.ChangeConfigurationAsync(camerasSameSerial.First(), CanSDCardsBeEncrypted, storageConfigurations, maxAgeChanged, CancellationToken.None).FailOnFaulted();
            return Task.FromResult(true);
        }

        public bool IsStorageUsed()
        {
            return localDeviceStorage != null;
        }

        public override async Task OnLoadedAsync()
        {
            // Without a selected camera no disk queries run and the association handler is not
            // attached.
            if (serialOfSelectedCamera == null)
            {
                return;
            }

            IsSDCardEncryptionSupported = await IsSDCardEncryptionSupportedAsync((SerialNumber)serialOfSelectedCamera);
            if (IsSDCardEncryptionSupported)
            {
                // Replaces the constructor's value, which came from the children, with whether the
                // device reports any encryptable disk.
                CanSDCardsBeEncrypted = await HasAnyEncryptableDisksAsync((SerialNumber)serialOfSelectedCamera);
                AreSDCardsEncrypted = await IsEncryptionCurrentlyEnabledAsync((SerialNumber)serialOfSelectedCamera);
                // Setting the checkbox to the device state makes the pushed action Nothing; when
                // false, its setter also clears the passphrase fields.
                IsEncryptionCheckboxChecked = AreSDCardsEncrypted;
            }

            NotifyAllPropertiesChanged();
            // Subscribed only after the initial state is loaded; every association change
            // refreshes all derived properties.
            cameraToDiskAssociationsManager.AssociationsChanged += HandleAssociationsChanged;

            await base.OnLoadedAsync();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            cameraToDiskAssociationsManager.AssociationsChanged -= HandleAssociationsChanged;
            foreach (var sdCardControlViewModel in SDCardControlViewModels)
            {
                // Detaches the handlers attached in CreateSdCardControlViewModel.
                sdCardControlViewModel.SDCardSlots.CollectionChanged -= SDCardSlotsOnCollectionChanged;
            }
        }

        public Task<bool> IsStorageAvailableAsync()
        {
            // Always reports the storage as available.
            return Task.FromResult(true);
        }
        
        private void ClearPassphraseFields()
        {
            Passphrase = string.Empty;
            ConfirmPassphrase = string.Empty;
            hasTypedPassphrase = false;
        }

        private bool IsPassphraseOk()
        {
            // All three must hold; the typed flag stops an untouched empty passphrase from
            // passing.
            return hasTypedPassphrase && IsValid(() => Passphrase) && IsValid(() => ConfirmPassphrase);
        }

        private async Task<bool> HasAnyEncryptableDisksAsync(SerialNumber serialNumber)
        {
            var disks = await diskInfoService.GetEncryptableDisksAsync(serialNumber);
            return disks.Any();
        }

        /// <summary>
        /// True only when at least one encryptable disk exists and all are encrypted: 2 of 2 gives
        /// true, 1 of 2 false, 0 disks false.
        /// </summary>
        private async Task<bool> IsEncryptionCurrentlyEnabledAsync(SerialNumber serialNumber)
        {
            var disks = await diskInfoService.GetEncryptableDisksAsync(serialNumber);
            var numOfEncryptedDisks = disks.Count(d => d.IsDiskEncrypted);
            if(numOfEncryptedDisks == 0)
            {
                return false;
            }
            return numOfEncryptedDisks == disks.Count;
        }

        /// <summary>
        /// Writes the same day limit into every configuration key; the objects are changed in
        /// place.
        /// </summary>
        private static void UpdateMaxAge(IDictionary<StorageConfiguration, IList<Camera>> storageConfigurations, int maxNumberOfDays)
        {
            foreach (var storageConfiguration in storageConfigurations.Keys)
            {
                storageConfiguration.CleanUpMaxAgeForDisk = maxNumberOfDays;
            }
        }

        private IDictionary<StorageConfiguration, IList<Camera>> GetSDCardStorageConfigurations()
        {
            // Camera lists come from the live associations, so edits made in the children since
            // construction are included.
            return SDCardControlViewModels.ToDictionary(vm => vm.StorageConfiguration, vm => ToCameras(cameraToDiskAssociationsManager.GetAssociatedCameraIds(vm.StorageConfiguration.DiskId)));
        }

        private IList<Camera> ToCameras(IReadOnlyCollection<CameraId> cameraIds)
        {
            // An id with no matching camera among the same-serial cameras becomes a null entry in
            // the list.
            return cameraIds.Select(c => camerasSameSerial.FirstOrDefault(c2 => c2.Id == c)).ToList();
        }

        /// <summary>
        /// Only cards that cannot be repaired automatically are checked; such a card blocks the
        /// configuration only while cameras are still associated with it.
        /// </summary>
        private bool HasUnrepairableUsedStorage()
        {
            foreach (var storageConfiguration in SDCardControlViewModels
                .Select(sdCardControlViewModel => sdCardControlViewModel.StorageConfiguration)
                .Where(storageConfiguration => !storageConfiguration.CanBeRepairedAutomatically()))
            {
                if (cameraToDiskAssociationsManager.GetAssociatedCameraIds(storageConfiguration.DiskId).Any())
                {
                    return true;
                }
            }

            return false;
        }

        private void HandleAssociationsChanged(object sender, EventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        private void InitializeSDCardControlViewModels(IDictionary<StorageConfiguration, IList<Camera>> storageConfigurations)
        {
            SDCardControlViewModels = storageConfigurations
                .Select(c => CreateSdCardControlViewModel(c.Key, c.Value))
                .ToList();
            CanSDCardsBeEncrypted = SDCardControlViewModels.All(sdCard => sdCard.CanBeEncrypted);
        }

        private ISDCardControlViewModel CreateSdCardControlViewModel(StorageConfiguration storageConfiguration, IEnumerable<Camera> associatedCameras)
        {
            // Serial of the first same-serial camera, or the default value when there is none.
            var serialNumber = camerasSameSerial.Select(c => c.SerialNumber).FirstOrDefault();
            var sdCardControlViewModel = sdCardControlViewModelFactory.Create(serialNumber, storageConfiguration, associatedCameras, troubleshootingCommand, numberOfSdCards);
            // Any slot change in a child refreshes this view model's derived properties.
            sdCardControlViewModel.SDCardSlots.CollectionChanged += SDCardSlotsOnCollectionChanged;
            return sdCardControlViewModel;
        }

        private void SDCardSlotsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            NotifyAllPropertiesChanged();
        }

        private void InitializeAssociationService(IDictionary<StorageConfiguration, IList<Camera>> storageConfigurations)
        {
            // Cleared first so associations left in the shared manager from earlier use do not
            // remain; entries without a disk id are skipped.
            cameraToDiskAssociationsManager.Clear();
            foreach (var pair in storageConfigurations.Where(entry => entry.Key.DiskId != null))
            {
                foreach (var cameraId in pair.Value)
                {
                    cameraToDiskAssociationsManager.Associate(cameraId.Id, pair.Key.DiskId);
                }
            }
        }

        private void UpdateStorageConfigurationsIfEmpty(IDictionary<StorageConfiguration, IList<Camera>> storageConfigurations)
        {
            // Returns early only when there are no SD configurations at all; otherwise assignment
            // always runs.
            if (!storageConfigurations.Values.Any())
            {
                return;
            }
            // The dictionary holds only SD-card entries, so this equals its count: e.g. 2 cards
            // give a cap of 2 cameras per card, 1 card gives no cap.
            var numberOfSdCardsWithCameras = storageConfigurations.Where(c => c.Key.IsSDCard).Count();
            var maximumCamerasOnCard = numberOfSdCardsWithCameras > 1 ? MaximumCamerasOnCardForMultipleSdCards : MaximumCamerasOnCardForSingleSdCards;
            sdCardAssignmentService.AssignSDCards(storageConfigurations, camerasSameSerial, maximumCamerasOnCard);
        }

        private async Task<bool> IsSDCardEncryptionSupportedAsync(SerialNumber serialNumber)
        {
            var capabilities = await diskInfoService.GetDiskCapabilitiesAsync(serialNumber);
            // No capabilities at all means no support.
            if (!capabilities.Any())
            {
                return false;
            }

            // Every SD-card entry must support encryption; with capabilities but no SD-card
            // entries, All returns true.
            return capabilities.Where(kvp => kvp.Key.IsSDCard).All(kvp => kvp.Value.IsEncryptionSupported);
        }

        private EncryptionAction GetEncryptionAction()
        {
            // Nothing when the checkbox matches the device state, otherwise Enable or Disable
            // following the checkbox.
            if (!HasEncryptionBeenToggled)
            {
                return EncryptionAction.Nothing;
            }
            return IsEncryptionCheckboxChecked ? EncryptionAction.Enable : EncryptionAction.Disable;
        }
    }
}
