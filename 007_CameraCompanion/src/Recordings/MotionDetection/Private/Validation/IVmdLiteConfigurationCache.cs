/*
 * Asynchronous lookup, keyed by serial number, of whether VMDLite motion detection is configured.
 */
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Recordings.MotionDetection.Private.Validation
{
    internal interface IVmdLiteConfigurationCache
    {
        Task<bool> IsVmdLiteConfiguredAsync(SerialNumber serialNumber);
    }
}
