/*
 * Works out, for every NVR in the wizard configuration, what disk encryption step it needs. It
 * then collects the per-device encryption data into the configuration result. On activation it
 * queries the encryption service for all NVRs concurrently and keeps one item per device. It
 * pre-fills entries for devices that need a new passphrase and skips the page unless some device
 * must be unlocked with its current passphrase. Moving forward fills entries for the remaining
 * items. Changes to each item's ShouldFormat are tracked to keep AnyDeviceNeedFormat current.
 */
using System.Threading;
using System.Linq;
using Common.Mediating;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using System;
using System.Collections.Generic;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Devices.Nvr.Storage;
using System.Collections.Immutable;
using CameraCompanion.Wizard;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Common.Help;
using CameraCompanion.SetupWizard.SecureDevices;
using CameraCompanion.SetupWizard.Passphrase.Private.ViewModels.Parameters;
using CameraCompanion.Devices;
using System.ComponentModel;
using CameraCompanion.Properties;

namespace CameraCompanion.SetupWizard.Passphrase.Private.ViewModels
{
    internal sealed class PassphraseWizardPageViewModel : WizardPageBase<SetupConfigurationResult>, IPassphraseWizardPageViewModel
    {
        private readonly INvrDiskEncryptionService nvrDiskEncryptionService;

        public PassphraseWizardPageViewModel(
            IMediator mediator,
            INvrDiskEncryptionService nvrDiskEncryptionService,
            Func<Func<string, bool>, IPasswordViewModel> passphraseViewModelProvider
        ) : base(mediator)
        {
            this.nvrDiskEncryptionService = nvrDiskEncryptionService;
            PassphraseViewModel = passphraseViewModelProvider(_ => false);
            PassphraseItems = new ConcurrentObservableCollection<PassphraseItemViewModel>();
        }

        public override string PageTitle => Resources.WizardPage_Passphrase_Title;

        public override HelpId HelpId => HelpId.HelpId_WizardPage_Passphrase;

        public IConcurrentObservableCollection<PassphraseItemViewModel> PassphraseItems { get; }

        public IPasswordViewModel PassphraseViewModel { get; }

        public string Passphrase => PassphraseViewModel.Password;

        public bool AnyDeviceNeedsToBeUnlocked
        {
            get => Get<bool>(nameof(AnyDeviceNeedsToBeUnlocked));
            private set => Set(value, nameof(AnyDeviceNeedsToBeUnlocked));
        }

        public bool AnyDeviceNeedFormat
        {
            get => Get<bool>(nameof(AnyDeviceNeedFormat));
            private set => Set(value, nameof(AnyDeviceNeedFormat));
        }

        protected override string GuideText => Resources.WizardPage_Passphrase_GuideText;

        public override void Dispose()
        {
            base.Dispose();

            // Handlers are left attached when PassphraseItems is null or any item currently has
            // ShouldFormat set.
            if (PassphraseItems is null || AnyDeviceNeedFormat)
            {
                return;
            }

            foreach(var item in PassphraseItems)
            {
                item.PropertyChanged -= HandlePassphraseItemPropertyChanged;
            }
        }

        protected override bool OnValidate()
        {
            // A skipped page counts as valid whatever its items hold.
            if (IsSkipped)
            {
                return true;
            }

            // All stops at the first item that fails, and base validation runs only when every
            // item passes.
            return PassphraseItems.All(p => p.Validate()) && base.OnValidate();
        }

        protected override async Task OnActivatedAsync(WizardDirection direction)
        {
            // Reset on each activation so the skip decision is recomputed from fresh service
            // answers.
            IsSkipped = false;

            var devicesWithAction =
                (await Task.WhenAll(ConfigurationResult.WizardDevices.OfType<WizardNvr>().Select(d => DecideActionNeededAsync(d, CancellationToken.None))))
                .ToImmutableDictionary(x => x.Item1, x => x.Item2);

            var deviceWithDefaultOrNoEncryption = devicesWithAction
                .Where(v => v.Value == EncryptionAction.NewPassphrase)
                .ToImmutableArray();

            UpdatePassphraseItems(devicesWithAction);

            // Entries from an earlier activation are dropped here and then re-added below, so each
            // Add starts from an empty set.
            ConfigurationResult.DiskEncryptionInformation.Clear();

            // These entries use the configuration password. Because they are already present,
            // OnNavigateForward leaves them alone through its ContainsKey check.
            AddDeviceWithUnencryptedDiskToBeConfigured(deviceWithDefaultOrNoEncryption);

            AnyDeviceNeedsToBeUnlocked = devicesWithAction.Values.Any(v => v == EncryptionAction.UseCurrentPassphrase);

            // Example: with one device at NewPassphrase and one at NoAction, no device needs
            // unlocking and the page is skipped.
            if (!AnyDeviceNeedsToBeUnlocked)
            {
                IsSkipped = true;
            }
        }

        protected override void OnNavigateForward()
        {
            foreach (var item in PassphraseItems)
            {
                // Entries added on activation are kept. Only the other items are filled: those
                // with ShouldFormat use the configuration password, and the rest use the
                // passphrase typed on this page.
                if (!ConfigurationResult.DiskEncryptionInformation.ContainsKey(item.Device.SerialNumber))
                {
                    ConfigurationResult.DiskEncryptionInformation.Add(
                        item.Device.SerialNumber, 
                        item.ShouldFormat
                            ? item.ToDiskEncryptionInformation(ConfigurationResult.Password.ToString())
                            : item.ToDiskEncryptionInformation(Passphrase)
                    );
                }
            }
        }

        private async Task<(WizardNvr, EncryptionAction)> DecideActionNeededAsync(WizardNvr device, CancellationToken ct)
        {
            // A mounted disk gives NoAction without further queries. A VapixException from this
            // check is outside the try below, so it is not turned into Error.
            if (await nvrDiskEncryptionService.DiskNeedsToBeMountedAsync(device, ct))
            {
                return (device, EncryptionAction.NoAction);
            }

            Task<bool> shouldEnableEncryptionTask, diskNeedsToBeConfiguredTask, encryptionSupportedTask;
            try
            {
                // All three queries start before any await, so they run concurrently. A
                // VapixException from any of them makes this device Error without affecting the
                // others.
                shouldEnableEncryptionTask = nvrDiskEncryptionService.ShouldEnableEncryptionAsync(device, ct);
                diskNeedsToBeConfiguredTask = nvrDiskEncryptionService.DiskNeedsToBeConfiguredAsync(device, ct);
                encryptionSupportedTask = nvrDiskEncryptionService.DiskSupportsEncryptionAsync(device, ct);

                await Task.WhenAll(shouldEnableEncryptionTask, diskNeedsToBeConfiguredTask, encryptionSupportedTask);
            }
            catch (VapixException e)
            {
                Log.Warn($"Error when deciding action needed for {device}. {e}");
                return (device, EncryptionAction.Error);
            }

            // Results are checked in priority order. A device that both should enable encryption
            // and needs configuring gets NewPassphrase. Only a device with none of the three
            // conditions true gets NotSupported.
            if (await shouldEnableEncryptionTask)
            {
                return (device, EncryptionAction.NewPassphrase);
            }
            
            if (await diskNeedsToBeConfiguredTask)
            {
                return (device, EncryptionAction.UseCurrentPassphrase);
            }
            
            if (await encryptionSupportedTask)
            {
                return (device, EncryptionAction.NoAction);
            }

            return (device, EncryptionAction.NotSupported);
        }

        private void UpdatePassphraseItems(ImmutableDictionary<WizardNvr, EncryptionAction> devicesWithAction)
        {
            bool FoundNoMatchingItemInList(WizardNvr wizardNvr) 
                => PassphraseItems.All(p => !p.Device.Equals(wizardNvr));

            // Only devices without an existing item get a new one. An existing item keeps the
            // action it was created with, even if the service now reports a different one.
            foreach (var nvrAction in devicesWithAction.Where(kv => FoundNoMatchingItemInList(kv.Key)))
            {
                var device = nvrAction.Key;
                var action = nvrAction.Value;

                var item = new PassphraseItemViewModel(new PassphraseItemViewModelParameters(device, action));

                PassphraseItems.Add(item);

                // Once any item needs formatting, newly added items are not subscribed to.
                if (AnyDeviceNeedFormat)
                {
                    continue;
                }

                item.PropertyChanged += HandlePassphraseItemPropertyChanged;
            }

            bool NoItemsMatchingListOfCamerasWithAction(PassphraseItemViewModel i) =>
                devicesWithAction.Keys.All(k => !i.Device.Equals(k));

            // Items whose device no longer appears in the current results are removed.
            foreach (var notUnlockableCamera in PassphraseItems.Where(NoItemsMatchingListOfCamerasWithAction))
            {
                PassphraseItems.Remove(notUnlockableCamera);
            }
        }

        private void AddDeviceWithUnencryptedDiskToBeConfigured(ImmutableArray<KeyValuePair<WizardNvr, EncryptionAction>> anyDeviceWithDefaultedOrUnencryptedDisk)
        {
            foreach (var device in anyDeviceWithDefaultedOrUnencryptedDisk)
            {
                // Matched by serial number rather than by device equality.
                var item = PassphraseItems.FirstOrDefault(p => p.Device.SerialNumber == device.Key.SerialNumber);
                if (item is null)
                {
                    continue;
                }

                ConfigurationResult.DiskEncryptionInformation.Add(item.Device.SerialNumber, item.ToDiskEncryptionInformation(ConfigurationResult.Password.ToString()));
            }
        }

        private void HandlePassphraseItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ShouldFormat changes affect the flag.
            if (e.PropertyName != nameof(PassphraseItemViewModel.ShouldFormat))
            {
                return;
            }

            // Recomputed over every item, so the flag clears once the last item turns ShouldFormat
            // off.
            AnyDeviceNeedFormat = PassphraseItems.Any(v => v.ShouldFormat);
        }
    }
}
