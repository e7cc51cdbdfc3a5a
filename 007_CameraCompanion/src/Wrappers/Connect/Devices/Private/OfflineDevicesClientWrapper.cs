using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Common.Service;
using Common;
using Common.DependencyInjection;
using JetBrains.Annotations;

namespace CameraCompanion.Wrappers.Connect.Devices.Private
{
    [SingleInstance]
    [Offline]
    internal partial class OfflineDevicesClientWrapper : IDevicesClientWrapper
    {
        public Task<IImmutableList<NorraRiaDeviceInfo>> TryGetDevicesAsync(string folderId, CancellationToken ct)
        {
            // Callers get a completed task holding an empty immutable list, so enumeration yields
            // no devices and no null check is needed.
            return Task.FromResult<IImmutableList<NorraRiaDeviceInfo>>(ImmutableArray<NorraRiaDeviceInfo>.Empty);
        }

        public Task<ServiceResponse<NorraRiaDeviceInfo>> GetDeviceAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            // The lookup always reports failure, so callers must handle the failed response rather
            // than expect device info.
            return Task.FromResult(ServiceResponse<NorraRiaDeviceInfo>.FailedResponse);
        }

        public Task<bool> UpdateDeviceAsync(SerialNumber serialNumber, string folderId, CancellationToken ct, [CanBeNull] string name = null,
                                            [CanBeNull] string videoSourceProvider = null, [CanBeNull] string recordedVideoProvider = null,
                                            int? videoSourceCount = null, string certificateThumbprint = null, TiltOrientation? tiltOrientation = null)
        {
            // False means no update was applied, whichever optional fields were passed.
            return Task.FromResult(false);
        }
    }
}
