/*
 * Answers whether a device by serial number can take audio transmission, sharing one cached lookup
 * per serial through the base class with IsAudioTransmissionSupportedParser, and supplying false
 * as the default value for any serial.
 */
using System.Threading.Tasks;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Configuration.Caching;
using Common;
using CameraCompanion.ApplicationStartup.Services;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.LiveView.Private.TwoWayAudio;

[SingleInstance]
internal class IsAudioTransmissionSupportedCache : DeviceParameterCacheBase<bool>, IIsAudioTransmissionSupportedCache
{
  public IsAudioTransmissionSupportedCache(IsAudioTransmissionSupportedParser parser,
                                           ITaskCache<SerialNumber, bool> taskCache)
    : base(parser, taskCache)
  {
  }

  public Task<bool> IsAudioTransmissionSupportedAsync(SerialNumber serialNumber) => GetCachedValueAsync(serialNumber);

  protected override bool GetDefaultValue(SerialNumber serialNumber) => false;
}
