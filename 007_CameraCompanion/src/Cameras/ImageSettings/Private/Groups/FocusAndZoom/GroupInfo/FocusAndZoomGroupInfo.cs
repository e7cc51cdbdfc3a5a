/*
 * Cached group info for focus and zoom, pairing the camera's PTZ position with its optics setup
 * positions. The retriever can store a null Position when the PTZ query fails.
 * OpticsSetupPositions falls back to zeroes and is never null from that path.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom.GroupInfo
{
    using Telvonex.Vapix.Optics;
    using Telvonex.Vapix.Ptz;

    using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;

    internal class FocusAndZoomGroupInfo : IGroupInfo
    {
        public FocusAndZoomGroupInfo(PtzPosition position, OpticsSetupPositions opticsSetupPositions)
        {
            Position = position;
            OpticsSetupPositions = opticsSetupPositions;
        }

        public PtzPosition Position { get; }

        public OpticsSetupPositions OpticsSetupPositions { get; }
    }
}
