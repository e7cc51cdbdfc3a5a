/*
 * Asynchronous lookup, by serial number, of VMDLite support, which may be Unknown.
 */
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Recordings.MotionDetection.Private.Validation
{
    internal interface IVmdLiteSupportedCache
    {
        Task<VmdLiteSupport> TryGetAsync(SerialNumber serialNumber);
    }
}
