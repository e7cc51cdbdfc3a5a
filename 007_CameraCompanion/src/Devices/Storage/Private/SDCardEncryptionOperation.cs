/*
 * Encrypts or decrypts a device's SD cards as a configuration step, following the action and
 * passphrase supplied by the mediator getter. RunAsync reads the device's disks from the disk
 * cache and keeps only the SD cards. For Enable it encrypts each encryptable card that is not yet
 * encrypted, and for Disable it decrypts each encryptable card that is encrypted. Cards are
 * processed one at a time, each call awaited before the next.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core.Logging;
using Telvonex.Vapix.Disks;

using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Devices.Storage.Private.Configuration.SDCard;
using CameraCompanion.Devices.Storage.Private.Configuration.SDCard.Encryption;

using Common;

using static CameraCompanion.Devices.Storage.Private.Configuration.SDCard.Encryption.DiskEncryptionExtensions;

namespace CameraCompanion.Devices.Storage.Private {
    internal class SDCardEncryptionOperation : ISDCardEncryptionOperation {
        private readonly ISDCardEncryptionMediatorGetter sdCardEncryptionActionGetter;
        private readonly ISDCardEncryptionService sdCardEncryptionService;
        private readonly IDiskCache diskCache;
        private readonly IProductTypeService productTypeService;

        public SDCardEncryptionOperation(
            ISDCardEncryptionMediatorGetter sdCardEncryptionActionGetter,
            ISDCardEncryptionService sdCardEncryptionService,
            IDiskCache diskCache,
            IProductTypeService productTypeService) {
            this.sdCardEncryptionActionGetter = sdCardEncryptionActionGetter;
            this.sdCardEncryptionService = sdCardEncryptionService;
            this.diskCache = diskCache;
            this.productTypeService = productTypeService;
        }

        public string Description => Properties.Resources.ConfigurationProgress_Encrypting;

        public async Task RunAsync(Device device, CancellationToken ct) {
            var sdDisks = await GetSDCardDisksAsync(device.SerialNumber);

            await EncryptOrDecryptSDCardsIfNeededAsync(device, sdDisks, ct);
        }

        private async Task<System.Collections.Generic.IEnumerable<Disk>> GetSDCardDisksAsync(SerialNumber serialNumber) {
            var diskInfo = await diskCache.GetDiskInfoAsync(serialNumber);

            // The Where is deferred, so the filter is evaluated when
            // EncryptOrDecryptSDCardsIfNeededAsync enumerates it.
            return diskInfo.Disks.Where(disk => disk.IsSDCard);
        }

        private async Task EncryptOrDecryptSDCardsIfNeededAsync(Device device, System.Collections.Generic.IEnumerable<Disk> sdDisks, CancellationToken ct) {
            var action = sdCardEncryptionActionGetter.GetSDCardEncryptionAction();

            // Any action other than Enable or Disable leaves every card untouched.
            if (action == EncryptionAction.Enable) {
                var passphrase = sdCardEncryptionActionGetter.GetSDCardPassphrase();

                // A null, empty or whitespace passphrase stops the Enable path before any card is
                // changed, and only a log line records it.
                if (string.IsNullOrWhiteSpace(passphrase)) {
                    Log.Info("Not enabling encryption, passphrase missing.");
                    return;
                }

                var encryptableSdCards = sdDisks.Where(disk => disk.IsEncryptable() && !disk.IsDiskEncrypted);

                foreach (var encryptableSdCard in encryptableSdCards) {
                    // The product type is looked up again for every card, although the serial
                    // number is the same each time.
                    var productType = productTypeService.Get(device.SerialNumber);

                    // The token is passed to each call, and a failing card ends the loop, so later
                    // cards are not processed.
                    await sdCardEncryptionService.EnableSDCardEncryptionAsync(device, productType, encryptableSdCard.Id, passphrase, ct);
                }
            } else if (action == EncryptionAction.Disable) {
                var decryptableSdCards = sdDisks.Where(disk => disk.IsEncryptable() && disk.IsDiskEncrypted);

                foreach (var decryptableSdCard in decryptableSdCards) {
                    var productType = productTypeService.Get(device.SerialNumber);

                    await sdCardEncryptionService.DisableSDCardEncryptionAsync(device, productType, decryptableSdCard.Id, ct);
                }
            }
        }
    }
}
