/*
 * Looks up a DewarpSupport value asynchronously by a device's SerialNumber.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration.Dewarp
{
    using global::Common;
    using System.Threading.Tasks;

    internal interface IDewarpSupportedCache
    {
        Task<DewarpSupport> GetAsync(SerialNumber serialNumber);
    }
}
