namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices.Private;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using global::Common;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using static Telvonex.Core.Contracts.Parameter;

/// <summary>
/// A service for determining which cameras share recordings with an NVR.
/// </summary>
internal class NvrRelatedDevicesCacheService : INvrRelatedDevicesCacheService
{
    private readonly ICameraService cameraService;
    private readonly INvrNetworkSharesCache nvrNetworkSharesCache;
    private readonly INvrDirectlyConnectedDevicesCache nvrDirectlyConnectedDevicesCache;
    private readonly ISelectedStorageService selectedStorageService;

    /// <summary>
    /// Initializes a new instance of the <see cref="NvrRelatedDevicesCacheService"/> class, for retrieving information about unique devices on an NVR.
    /// </summary>
    /// <param name="cameraService">The service that keeps track of all the cameras.</param>
    /// <param name="nvrNetworkSharesCache">Provides access to the network shares connected on an NVR.</param>
    /// <param name="nvrDirectlyConnectedDevicesCache">Provides access to the devices directly connected to an NVR.</param>
    /// <param name="selectedStorageService">Provides access to the storages selected for each device.</param>
    public NvrRelatedDevicesCacheService(ICameraService cameraService, INvrNetworkSharesCache nvrNetworkSharesCache, INvrDirectlyConnectedDevicesCache nvrDirectlyConnectedDevicesCache,
      ISelectedStorageService selectedStorageService)
    {
        this.cameraService = cameraService;
        this.nvrNetworkSharesCache = nvrNetworkSharesCache;
        this.nvrDirectlyConnectedDevicesCache = nvrDirectlyConnectedDevicesCache;
        this.selectedStorageService = selectedStorageService;
    }

    /// <summary>
    /// Gets a collection of all the devices that use an NVR.
    /// </summary>
    /// <param name="nvrSerialNumber">The serial number of the NVR we want to list its affected devices.</param>
    /// <returns>
    /// A collection capable of enumerating the <see cref="Device"/>s that use the NVR.
    /// </returns>
    public async Task<IImmutableList<Device>> GetAffectedDevicesAsync(SerialNumber nvrSerialNumber)
    {
      // The empty check runs first because both lookups below cast the serial to a string and
      // would otherwise receive an empty value.
      Requires(!nvrSerialNumber.IsEmpty);
      var connectedDevices = await GetConnectedDevicesAsync((string)nvrSerialNumber).ConfigureAwait(false);
      var streamStorageDevices = await GetDevicesWithStreamStorageAsync((string)nvrSerialNumber).ConfigureAwait(false);
      // A camera that is both plugged in and recording to the NVR as stream storage appears in
      // both lists; Distinct keeps one entry per device, relying on Device equality.
      return connectedDevices.Concat(streamStorageDevices).Distinct().ToImmutableArray();
    }

    /// <summary>
    /// Gets a collection of all the <see cref="DirectlyConnectedDevice"/>s that use the specified port on an NVR.
    /// </summary>
    /// <param name="nvrSerialNumber">The serial number of the NVR we want to list its affected devices.</param>
    /// <param name="portNumber">The port number that the devices are wanted for.</param>
    /// <returns>
    /// A collection capable of enumerating the <see cref="DirectlyConnectedDevice"/>s on the NVR.
    /// </returns>
    public async Task<IImmutableList<DirectlyConnectedDevice>> GetDevicesUsingPortAsync(SerialNumber nvrSerialNumber, uint portNumber)
    {
      RequiresNotNullOrWhiteSpace((string)nvrSerialNumber);

      var result = ImmutableArray.CreateBuilder<DirectlyConnectedDevice>();

      var connectedCameras = await this.nvrDirectlyConnectedDevicesCache.GetAsync(nvrSerialNumber).ConfigureAwait(false);
      foreach (var connectedDevice in connectedCameras)
      {
        // Devices the camera service does not know are skipped, so a port with only unknown
        // devices yields an empty list rather than an error.
        if (this.cameraService.TryGetDevice(connectedDevice.Device.SerialNumber, out var _) &&
            connectedDevice.Port == portNumber)
        {
          result.Add(connectedDevice);
        }
      }

      return result.ToImmutable();
    }

    private async Task<IImmutableList<Device>> GetConnectedDevicesAsync(string nvrSerialNumber)
    {
      RequiresNotNullOrWhiteSpace(nvrSerialNumber);

      var connectedDevices = await this.nvrDirectlyConnectedDevicesCache.GetAsync((SerialNumber)nvrSerialNumber);
      // Only entries whose serial matches a known unique camera count; other directly connected
      // devices are dropped here.
      var connectedCameras = connectedDevices.Where(d => this.cameraService.UniqueCameraDevices
              .Select(camera => camera.SerialNumber)
              .Contains(d.Device.SerialNumber));
      var connectedCamerasImmutable = connectedCameras.Select(connectedDevice => connectedDevice.Device).ToImmutableArray();
      var result = ImmutableArray.CreateBuilder<Device>();

      // Cameras already found as plugged in are excluded so each one is checked for a share only
      // once and added only once.
      var remainingCameras = this.cameraService.UniqueCameraDevices.Except(connectedCamerasImmutable);
      foreach (var remainingCamera in remainingCameras)
      {
        // Each remaining camera costs one share lookup on the NVR; the result order puts cameras
        // with shares before plugged-in ones.
        if (await this.HasDeviceShareOnNvrAsync(remainingCamera, nvrSerialNumber))
        {
          result.Add(remainingCamera);
        }
      }

      // Plugged-in cameras are appended after the loop, so they follow the cameras found through
      // shares.
      result.AddRange(connectedCamerasImmutable);

      return result.ToImmutable();
    }

    private async Task<bool> HasDeviceShareOnNvrAsync(Device device, string nvrSerialNumber)
    {
      RequiresNotNull(device);
      RequiresNotNullOrWhiteSpace(nvrSerialNumber);

      // The share list is fetched again for every camera checked, so its cost scales with the
      // number of cameras.
      var nvrShares = await this.nvrNetworkSharesCache.GetAsync((SerialNumber)nvrSerialNumber);
      return nvrShares.Any(s =>
      {
        // A share is matched to a camera by comparing its MAC address with the camera serial,
        // ignoring letter case; a serial in a different case still matches.
        return s.MacAddress.Equals((string)device.SerialNumber, StringComparison.OrdinalIgnoreCase);
      });
    }

    private async Task<IEnumerable<Device>> GetDevicesWithStreamStorageAsync(string nvrSerialNumber)
    {
      var cameraDevices = this.cameraService.UniqueCameraDevices;
      var devicesWithStreamStorage = new List<Device>();

      foreach (var device in cameraDevices)
      {
        // Only StreamStorage keys of the selected storages are considered; other storage kinds
        // never link a camera to the NVR.
        var storages = (await this.selectedStorageService.GetSelectedStoragesAsync(device.SerialNumber))
          .Keys.OfType<StreamStorage>();

        // The NVR serial is cast once per storage compared; an NVR with no matching storage adds
        // nothing.
        if (storages.Any(s => s.NvrSerial == (SerialNumber)nvrSerialNumber))
        {
          devicesWithStreamStorage.Add(device);
        }
      }

      return devicesWithStreamStorage;
    }
}
