/*
 * Looks up a device's video source provider from stream storage, returning it as text.
 */
using Common;
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.VideoSourceProvider.Private
{
    internal interface IVideoSourceProviderFinder
    {
        Task<string> FindVideoSourceProviderByStreamStorageAsync(SerialNumber serialNumber);
    }
}
