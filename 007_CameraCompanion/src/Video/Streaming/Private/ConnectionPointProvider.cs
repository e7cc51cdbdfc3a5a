/*
 * Builds live-stream connection points for a camera. The camera's serial number and video source
 * index identify the media server source, and the default stream profile service picks the profile
 * name for the requested quality. Each transformation report from the stream is turned into a WPF
 * Matrix and passed to the caller's action.
 */
namespace CameraCompanion.Video.Streaming.Private;

using Cameras;
using Media.Streaming;
using Media.StreamingSessions;
using Media.StreamProfiles;
using System;
using System.Linq;
using System.Windows.Media;

internal class ConnectionPointProvider : IConnectionPointProvider
{
    private readonly IDefaultStreamProfileService defaultStreamProfileService;

    public ConnectionPointProvider(IDefaultStreamProfileService defaultStreamProfileService)
    {
        this.defaultStreamProfileService = defaultStreamProfileService;
    }

    public ConnectionPoint GetLiveConnectionPoint(Camera camera, StreamProfileQuality quality, Action<Matrix> videoTransformationAction)
    {
        // The camera's numeric video source index is cast straight to LiveView.ImageIndex, so the
        // two numbering schemes must line up.
        var serverInformation = new MediaServerInformation(camera.SerialNumber, (LiveView.ImageIndex)camera.VideoSourceIndex);
        // Each call makes a fresh Guid, so two connection points for the same camera never share
        // an id. The second callback is left empty on purpose.
        return new LiveConnectionPoint(
            serverInformation,
            Guid.NewGuid(),
            vi => videoTransformationAction(ConvertToMatrix(vi)),
            _ => { },
            GetMediaConfiguration(camera, quality)
        );
    }

    /// <summary>
    /// Reads the transformation as rows of three values and keeps the first two of each row.
    /// Elements 0, 1, 3, 4, 6 and 7 become M11, M12, M21, M22, OffsetX and OffsetY, so the sequence
    /// must hold at least eight values.
    /// </summary>
    private static Matrix ConvertToMatrix(VideoInformation videoInformation)
    {
        var matrice = videoInformation.VideoTransformationMatrix.ToList();
        return new Matrix(matrice[0], matrice[1], matrice[3], matrice[4], matrice[6], matrice[7]);
    }

    private ILiveMediaConfiguration GetMediaConfiguration(Camera camera, StreamProfileQuality quality)
    {
        return new LiveMediaConfiguration(defaultStreamProfileService.GetDefaultProfileName(
            quality, camera.SerialNumber, camera.VideoSourceIndex
        ), true);
    }
}
