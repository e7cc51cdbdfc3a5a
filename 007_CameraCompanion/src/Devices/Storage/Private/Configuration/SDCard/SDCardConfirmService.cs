/*
 * Decides whether an SD card storage change may go ahead, and asks the user first when the change
 * is destructive. If the encryption mediator reports an encryption change, that takes priority,
 * and the prompt is about enabling or disabling encryption, worded for one card or for several.
 * Otherwise the user is warned about formatting only when an SD card in use needs that warning.
 * Returns true to continue, or else the user's answer from the warner.
 */
using CameraCompanion.Common.Service.Dialog.ContinueWarner;
using CameraCompanion.Devices.Storage.Private.Configuration.SDCard.Encryption;
using CameraCompanion.Devices.Storage.SDCard;
using CameraCompanion.Properties;
using Common.Telemetering;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Vapix.Disks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal class SDCardConfirmService : ISDCardConfirmService
    {
        private readonly ISDCardEncryptionMediatorGetter sdCardEncryptionGetter;
        private readonly IDoYouWantToContinueWarner doYouWantToContinueWarner;

        public SDCardConfirmService(ISDCardEncryptionMediatorGetter sdCardEncryptionGetter, IDoYouWantToContinueWarner doYouWantToContinueWarner)
        {
            this.sdCardEncryptionGetter = sdCardEncryptionGetter;
            this.doYouWantToContinueWarner = doYouWantToContinueWarner;
        }

        public bool ConfirmConfiguration(
            IDictionary<StorageConfiguration, IList<Camera>> storageConfigurations,
            int numberOfSdCards,
            IReadOnlyList<ISDCardControlViewModel> sdCardControlViewModels)
        {
            var encryptionAction = sdCardEncryptionGetter.GetSDCardEncryptionAction();
            
            // Any encryption action skips the format check, so a format warning is never shown
            // together with an encryption prompt.
            if (encryptionAction != EncryptionAction.Nothing)
                return ConfirmEncryptionToggling(encryptionAction, numberOfSdCards);

            // If no disk needs the format warning, no prompt appears and the result is true.
            return
                !GetDisksInUse(sdCardControlViewModels).Any(SdCardFormatWarningHelper.ShouldDisplayFormatWarning) ||
                    doYouWantToContinueWarner.Warn(Resources.StorageDialogViewModel_FormattingSdCardTitle, Resources.FormatSDCardWarning, TelemetryResources.FormatSdCard);
        }

        private bool ConfirmEncryptionToggling(EncryptionAction encryptionAction, int numberOfSDCards)
        {
            // Enabling encryption with a null or empty passphrase returns true without asking the
            // user.
            if (encryptionAction == EncryptionAction.Enable && string.IsNullOrEmpty(sdCardEncryptionGetter.GetSDCardPassphrase()))
                return true;

            return doYouWantToContinueWarner.Warn(
                Resources.SDCardEncryptionTitle,
                GetConfirmEncryptionTogglingMessage(encryptionAction, numberOfSDCards),
                TelemetryResources.SdCardEncryption);
        }

        private static IReadOnlyList<Disk> GetDisksInUse(IReadOnlyList<ISDCardControlViewModel> sdCardControlViewModels)
        {
            // A control counts as in use if at least one of its slots is not an
            // EmptySDCardSlotViewModel. A control with no slots at all is left out, because All
            // returns true for an empty sequence.
            return sdCardControlViewModels.Where(vm => !vm.SDCardSlots.All(slot => slot is EmptySDCardSlotViewModel)).Select(vm => vm.StorageConfiguration.Disk).ToList();
        }

        private static string GetConfirmEncryptionTogglingMessage(EncryptionAction encryptionAction, int numberOfSDCards)
        {
            if (encryptionAction == EncryptionAction.Enable)
                return GetEnableEncryptionConfirmationMessage(numberOfSDCards);

            return GetDisableEncryptionConfirmationMessage(numberOfSDCards);
        }

        private static string GetEnableEncryptionConfirmationMessage(int numberOfSDCards)
        {
            // Both zero cards and one card use the single-card wording.
            if (numberOfSDCards <= 1)
                return Resources.EnableSDcardEncryptionWarningSingle;
            return Resources.EnableSDcardEncryptionWarning;
        }

        private static string GetDisableEncryptionConfirmationMessage(int numberOfSDCards)
        {
            if (numberOfSDCards <= 1)
                return Resources.DisableSDcardEncryptionWarningSingle;
            return Resources.DisableSDcardEncryptionWarning;
        }
    }
}
