/*
 * Sets Ext4 as the required file system on a device's SD cards when a card supports it. Disks are
 * listed first; only SD cards whose required file system is not already Ext4 are examined, and
 * each one's capabilities are queried before it is changed. VAPIX and disk failures are logged as
 * warnings and not rethrown.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Disks;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Wrappers.Vapix.Disks;

namespace CameraCompanion.Devices.Storage.SDCard.Private
{
    internal class SDCardAutoFormatService : ISDCardAutoFormatService
    {
        private readonly IDiskClientWrapper diskClientWrapper;

        public SDCardAutoFormatService(IDiskClientWrapper diskClientWrapper)
        {
            this.diskClientWrapper = diskClientWrapper;
        }

        public async Task SetAutoFormatAsync(Device device, ProductType productType, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // The try block wraps the whole loop, so the first VAPIX or disk failure stops the
            // remaining disks from being processed. Other exception types propagate.
            try
            {
                var disks = await diskClientWrapper.ListDisksAsync(device, productType, ct);
                foreach (var disk in disks.Where(disk => disk.IsSDCard && disk.RequiredFileSystem != RequiredFileSystem.Ext4))
                {
                    var diskCapabilities = await diskClientWrapper.GetCapabilitiesAsync(device, disk.Id, ct);
                    // Ext4 is set only if the capabilities list Ext4 with
                    // RequiredFileSystemSupported; other cards are left unchanged.
                    if (diskCapabilities.FileSystemCapabilities.Contains(d =>
                        d.FileSystem == DiskFileSystem.Ext4 && d.RequiredFileSystemSupported))
                    {
                        await diskClientWrapper.SetRequiredFileSystemAsync(device, disk.Id, RequiredFileSystem.Ext4, ct);
                    }
                }
            }
            catch (VapixException vapixException)
            {
                Log.Warn($"Failed to set required file system for device: {device}. Error {vapixException.Message}.");
            }
            catch (DeviceDiskException deviceDiskException)
            {
                Log.Warn($"Failed to set required file system for device: {device}. Error {deviceDiskException.Message}.");
            }
        }
    }
}
