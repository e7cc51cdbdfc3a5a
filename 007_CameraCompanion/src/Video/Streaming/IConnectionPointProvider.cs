/*
 * Returns a live ConnectionPoint for a Camera at a StreamProfileQuality, taking a callback that
 * receives a video transformation Matrix.
 */
using Telvonex.MediaEngine;
using Telvonex.Vapix.Media.Profile;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.StreamProfiles;
using System.Windows;
using System.Windows.Media;

namespace CameraCompanion.Video.Streaming
{
    public interface IConnectionPointProvider
    {
        ConnectionPoint GetLiveConnectionPoint(Camera camera, StreamProfileQuality quality, System.Action<Matrix> videoTransformationAction);
    }
}
