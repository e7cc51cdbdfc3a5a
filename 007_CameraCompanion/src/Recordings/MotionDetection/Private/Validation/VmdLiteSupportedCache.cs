using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.Recordings.MotionDetection.Private.Validation
{
    /// <summary>
    /// VMDLite support of a known device, as the support service reads and keeps it per serial
    /// number; an unknown device or a failed read gives Unknown.
    /// </summary>
    internal class VmdLiteSupportedCache : IVmdLiteSupportedCache
    {
        private readonly ICameraService cameraService;
        private readonly IVmdLiteSupportService vmdLiteSupportService;

        public VmdLiteSupportedCache(ICameraService cameraService, IVmdLiteSupportService vmdLiteSupportService)
        {
            this.cameraService = cameraService;
            this.vmdLiteSupportService = vmdLiteSupportService;
        }

        public async Task<VmdLiteSupport> TryGetAsync(SerialNumber serialNumber)
        {
            if (!cameraService.TryGetDevice(serialNumber, out var device))
            {
                return VmdLiteSupport.Unknown;
            }

            var response = await vmdLiteSupportService.SafeIsVmdLiteSupportedAsync(device, CancellationToken.None);
            if (!response.TryGetResult(out var isSupported))
            {
                return VmdLiteSupport.Unknown;
            }

            return isSupported ? VmdLiteSupport.Yes : VmdLiteSupport.No;
        }
    }
}
