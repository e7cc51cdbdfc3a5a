/*
 * Immutable record pairing a camera with the stream profiles that one device holds for it;
 * StreamProfilesCacheService builds one for the camera's own device and one for each NVR with
 * matching profiles.
 */
using System.Collections.Immutable;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Media.StreamProfiles;

namespace CameraCompanion.Configuration.Caching.CacheService
{
    public class CameraStreamProfile
    {
        public CameraStreamProfile(Device onDevice, CameraId cameraId, IImmutableList<StreamProfile> streamProfiles)
        {
            OnDevice = onDevice;
            CameraId = cameraId;
            StreamProfiles = streamProfiles;
        }

        public Device OnDevice { get; }
        public CameraId CameraId { get; }

        public IImmutableList<StreamProfile> StreamProfiles { get; }

        /// <summary>
        /// Returns a new instance with the same device and camera but the given profiles, leaving
        /// the current instance unchanged.
        /// </summary>
        public CameraStreamProfile With(IImmutableList<StreamProfile> profiles)
        {
            return new CameraStreamProfile(OnDevice, CameraId, profiles);
        }
    }
}
