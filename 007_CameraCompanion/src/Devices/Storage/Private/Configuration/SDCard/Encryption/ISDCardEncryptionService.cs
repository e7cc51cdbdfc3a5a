/*
 * Enables or disables encryption on one SD card, identified by disk id, on a device of a given
 * product type. Only enabling takes a passphrase.
 */
using CameraCompanion.Devices.ProductInfo;
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard.Encryption
{
    interface ISDCardEncryptionService
    {
        Task EnableSDCardEncryptionAsync(Device device, ProductType productType, string sdCardDiskId, string passphrase, CancellationToken ct);
        Task DisableSDCardEncryptionAsync(Device device, ProductType productType, string sdCardDiskId, CancellationToken ct);
    }
}
