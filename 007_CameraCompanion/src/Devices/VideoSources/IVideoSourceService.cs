/*
 * Synchronous Try lookups reporting success as a bool: the video sources for a device serial, and
 * a camera's name.
 */
using CameraCompanion.Cameras;
using Common;
using System.Collections.Immutable;


namespace CameraCompanion.Devices.VideoSources
{
    interface IVideoSourceService
    {
        bool TryGetVideoSourcesForDevice(SerialNumber serialNumber, out IImmutableList<VideoSourceModel> videoSources);
        bool TryGetName(Camera camera, out string name);
    }
}
