/*
 * Immutable bundle of everything the video settings dialog starts from. It holds the serial
 * number, the camera, the current high and low stream profiles and the supported resolutions. It
 * also carries flags for multistreaming support, multistreaming state and unlimited frame rate
 * support. OpenVideoSettingsDialogCommand receives it from the dialog service and passes it to the
 * provider that builds the dialog view model.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Common;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.StreamProfiles.Resolutions;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal class VideoSettingsDialogParameters
    {
        public VideoSettingsDialogParameters(SerialNumber serialNumber, Camera camera, StreamProfile highStreamProfile, StreamProfile lowStreamProfile,
            IEnumerable<Resolution> supportedResolutions, bool isMultistreamingSupported, bool isMultistreamingEnabled, bool isUnlimitedFpsSupported)
        {
            // Camera, both profiles and the resolution list must be non-null. The serial number is
            // not checked, and the resolution sequence is stored as passed rather than copied.
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(lowStreamProfile);
            Parameter.RequiresNotNull(highStreamProfile);
            Parameter.RequiresNotNull(supportedResolutions);

            SerialNumber = serialNumber;
            Camera = camera;
            LowStreamProfile = lowStreamProfile;
            HighStreamProfile = highStreamProfile;
            SupportedResolutions = supportedResolutions;
            IsMultistreamingSupported = isMultistreamingSupported;
            IsMultistreamingEnabled = isMultistreamingEnabled;
            IsUnlimitedFpsSupported = isUnlimitedFpsSupported;
        }

        public SerialNumber SerialNumber { get; }

        public Camera Camera { get; }
        public StreamProfile LowStreamProfile { get; }
        public StreamProfile HighStreamProfile { get; }
        public IEnumerable<Resolution> SupportedResolutions { get; }
        public bool IsMultistreamingSupported { get; }
        public bool IsMultistreamingEnabled { get; }
        public bool IsUnlimitedFpsSupported { get; }
    }
}
