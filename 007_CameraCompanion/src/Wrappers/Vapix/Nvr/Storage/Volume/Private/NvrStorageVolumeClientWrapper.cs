/*
 * Manages storage volumes on a recorder device, keyed by IDs made of the prefix storage_ and a
 * serial number. Create builds that ID, and Update and Delete take it back. List keeps only
 * prefixed IDs and splits the serial back out. Each call converts the Device and maps the client's
 * status to a boolean, and one specific error message from listing becomes an empty result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Nvr.Storage;
using Telvonex.Vapix.Nvr.Storage.Volume;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using Common;

namespace CameraCompanion.Wrappers.Vapix.Nvr.Storage.Volume.Private
{
  internal class NvrStorageVolumeClientWrapper : INvrStorageVolumeClientWrapper
  {
    /// <summary>
    /// The same prefix is used to build, filter and parse IDs. Changing it would hide volumes
    /// created under the old prefix from listing.
    /// </summary>
    private const string NvrStorageIdPrefix = "storage_";
    /// <summary>
    /// This text is compared case-insensitively with the exception message to recognise a device
    /// without the listing endpoint.
    /// </summary>
    private const string NvrStorageVolumeApiMissing = "Failed to list storage volumes: 140:Invalid request";

    private readonly IStorageVolumeClient storageVolumeClient;
    private readonly IToVapixDeviceConverter toVapixDeviceConverter;

    public NvrStorageVolumeClientWrapper(IStorageVolumeClient storageVolumeClient, IToVapixDeviceConverter toVapixDeviceConverter)
    {
      this.storageVolumeClient = storageVolumeClient;
      this.toVapixDeviceConverter = toVapixDeviceConverter;
    }

    public async Task<CreateStorageVolumeResult> CreateStorageVolumeAsync(Device device, SerialNumber serialNumber, int maxAge,
      System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);
      Parameter.Requires(maxAge > 0);

      // For serial ABC123 the ID is storage_ABC123.
      var storageId = NvrStorageIdPrefix + (string)serialNumber;

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      var result = await storageVolumeClient.CreateStorageVolumeAsync(vapixDevice, storageId, maxAge, ct);

      // A volume that already exists for this ID also counts as success, so repeating the call for
      // the same serial yields true with the same ID.
      return new CreateStorageVolumeResult(result.Status == NvrDiskResult.Ok
        || result.Status == NvrDiskResult.UnableToAddSameStorageTwice, storageId);
    }

    public async Task<bool> UpdateStorageVolumeAsync(Device device, string storageId, int maxAge, System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNullOrWhiteSpace(storageId);
      Parameter.Requires(maxAge > 0);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      var result = await storageVolumeClient.UpdateStorageVolumeAsync(vapixDevice, storageId, maxAge, ct);

      // Only an Ok status yields true, and any other status yields false.
      return result.Status == NvrDiskResult.Ok;
    }

    public async Task<System.Collections.Generic.IEnumerable<NvrStorageVolumeInfo>> ListStorageVolumesAsync(Device device,
      System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);

      try
      {
        var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
        var response = await this.storageVolumeClient.ListStorageVolumesAsync(vapixDevice, ct);

        // Where and Select are deferred, so filtering and building the infos happen when the
        // caller enumerates the result, after this try block has returned.
        return response.Data
          .Where(nvrVolume => IsAccCameraStorage(nvrVolume.StorageId))
          .Select(volume => new NvrStorageVolumeInfo(volume.StorageId, ParseSerialNumberFromStorageId(volume.StorageId), volume.MaxAge));
      }
      catch (System.Exception e) when (e.IsNotFatal())
      {
        // Only an exact message match is treated as a missing endpoint. Any other non-fatal error
        // is rethrown below with its stack trace intact.
        if (string.Equals(e.Message, NvrStorageVolumeApiMissing, System.StringComparison.OrdinalIgnoreCase))
        {
          Log.Info("NVR: Tried to call ListStorageVolumes API endpoint that doesn't exist. Most likely because of old firmware on NVR.");
          return Enumerable.Empty<NvrStorageVolumeInfo>();
        }

        throw;
      }
    }

    public async Task<bool> DeleteStorageVolumeAsync(Device device, string storageId, System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNullOrWhiteSpace(storageId);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      var result = await storageVolumeClient.DeleteStorageVolumeAsync(vapixDevice, storageId, ct);

      return result.Status == NvrDiskResult.Ok;
    }

    private static string ParseSerialNumberFromStorageId(string storageId)
    {
      // Drops the first 8 characters, so storage_ABC123 becomes ABC123. The only caller passes IDs
      // already matched by IsAccCameraStorage.
      return storageId.Substring(NvrStorageIdPrefix.Length);
    }

    private static bool IsAccCameraStorage(string storageId)
    {
      // The match is ordinal and case-sensitive, so Storage_ABC123 is not matched.
      return storageId.StartsWith(NvrStorageIdPrefix, System.StringComparison.Ordinal);
    }
  }
}
