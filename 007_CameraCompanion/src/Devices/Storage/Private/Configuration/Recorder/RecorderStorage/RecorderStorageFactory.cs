/*
 * Builds the recorder storage view model for the storage dialog only when the camera's device
 * agent serves that camera alone and the device attributes report network storage support.
 * Otherwise it returns null.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.Attributes;
using System;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.RecorderStorage
{
  internal class RecorderStorageFactory : IStorageControlFactory
  {
    private readonly IDeviceAttributesStore deviceAttributesStore;
    private readonly IDeviceService deviceService;
    private readonly Func<StorageControlParameters, IRecorderStorageViewModel> recorderStorageProvider;

    public RecorderStorageFactory(
      IDeviceAttributesStore deviceAttributesStore,
      IDeviceService deviceService,
      Func<StorageControlParameters, IRecorderStorageViewModel> recorderStorageProvider)
    {
      this.deviceAttributesStore = deviceAttributesStore;
      this.deviceService = deviceService;
      this.recorderStorageProvider = recorderStorageProvider;
    }

    public async Task<IStorageControlViewModel> TryCreateAsync(StorageControlParameters parameters)
    {
      Parameter.RequiresNotNull(parameters);
      // Short-circuiting means device attributes are fetched only for a device agent used by a
      // single device.
      return this.deviceService.IsDevicesAgentUsedByMultipleDevices(parameters.Camera.SerialNumber) || !(await this.deviceAttributesStore.GetAttributesAsync(parameters.Camera.Device, parameters.ProductType)).HasNetworkStorageSupport ? (IStorageControlViewModel) null : (IStorageControlViewModel) this.recorderStorageProvider(parameters);
    }
  }
}
