/*
 * Turns encryption on or off for one SD card on a device. Both public methods validate their
 * arguments, log, and hand off to a shared routine. That routine re-lists the device's disks to
 * confirm the target can be encrypted, then unmounts it, changes encryption, formats it and mounts
 * it again. If the disk is missing or not encryptable, nothing happens and the task completes
 * without error.
 */
extern alias externalTelvonexCore;
extern alias externalTelvonexVapixDiskClient;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Wrappers.Vapix.Disks;
using externalTelvonexCore::Telvonex.Core.Contracts;
using externalTelvonexCore::Telvonex.Core.DependencyInjection;
using externalTelvonexCore::Telvonex.Core.Logging;
using externalTelvonexVapixDiskClient::Telvonex.Vapix.Disks;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard.Encryption;

internal class SDCardEncryptionService : ISDCardEncryptionService
{
    private readonly IDiskClientWrapper diskClientWrapper;

    public SDCardEncryptionService(IDiskClientWrapper diskClientWrapper)
    {
        this.diskClientWrapper = diskClientWrapper;
    }

    public Task EnableSDCardEncryptionAsync(Device device, ProductType productType, string sdCardDiskId, string passphrase, CancellationToken ct)
    {
        Parameter.RequiresNotNull(device, "device");
        Parameter.RequiresNotNull(sdCardDiskId, "sdCardDiskId");
        // Enabling requires a non-blank passphrase, while disabling passes null in its place.
        Parameter.RequiresNotNullOrWhiteSpace(passphrase, "passphrase");
        Log.Info($"Enabling encryption for {sdCardDiskId} on {device}.");
        return SetEncryptionAsync(device, productType, sdCardDiskId, enableEncryption: true, passphrase, ct);
    }

    public Task DisableSDCardEncryptionAsync(Device device, ProductType productType, string sdCardDiskId, CancellationToken ct)
    {
        Parameter.RequiresNotNull(device, "device");
        Parameter.RequiresNotNull(sdCardDiskId, "sdCardDiskId");
        Log.Info($"Disabling encryption for {sdCardDiskId} on {device}.");
        return SetEncryptionAsync(device, productType, sdCardDiskId, enableEncryption: false, null, ct);
    }

    private async Task SetEncryptionAsync(Device device, ProductType productType, string diskId, bool enableEncryption, string passphrase, CancellationToken ct)
    {
        // The check runs against a fresh disk list, so a card that was removed or locked since it
        // was selected is skipped silently instead of raising an error.
        if (await IsDiskEncryptableAsync(device, productType, diskId, ct))
        {
            // The card is reformatted after either change, so its previous contents are lost
            // whether encryption is being turned on or off.
            await diskClientWrapper.UnmountDiskAsync(device, diskId, ct);
            if (enableEncryption)
            {
                await diskClientWrapper.EnableEncryptionAsync(device, diskId, passphrase, ct);
            }
            else
            {
                await diskClientWrapper.DisableEncryptionAsync(device, diskId, ct);
            }
            // DiskFileSystem.Auto leaves the choice of file system to the device.
            await diskClientWrapper.FormatDiskAsync(device, diskId, DiskFileSystem.Auto, ct);
            // Each step is awaited in turn, so an exception from any step skips the rest, and the
            // card may then remain unmounted.
            await diskClientWrapper.MountDiskAsync(device, diskId, ct);
        }
    }

    private async Task<bool> IsDiskEncryptableAsync(Device device, ProductType productType, string diskId, CancellationToken ct)
    {
        // The disk is matched by exact Id. An unknown id yields null from FirstOrDefault, and the
        // null-coalescing operator turns that into false.
        return (await diskClientWrapper.ListDisksAsync(device, productType, ct)).FirstOrDefault((Disk disk) => disk.Id == diskId)?.IsEncryptable() ?? false;
    }
}
