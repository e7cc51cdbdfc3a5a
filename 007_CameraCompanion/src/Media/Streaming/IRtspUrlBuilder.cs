using Common;
using CameraCompanion.Devices;
using CameraCompanion.LiveView;
using System;
using System.Threading.Tasks;

namespace CameraCompanion.Media.Streaming
{
    /// <summary>
    /// Provides rtsp urls pointing at devices and video streams.
    /// </summary>
    public interface IRtspUrlBuilder
    {
        /// <summary>
        /// Builds an rtsp url pointing to live media stream.
        /// </summary>
        /// <param name="cameraSerialNumber">Serial number of the camera which has the stream.</param>
        /// <param name="imageIndex">Index of the image source that the stream should originate from.</param>
        /// <returns>An rtsp url.</returns>
        Task<Uri> CreateLiveUrlAsync(string cameraSerialNumber, ImageIndex imageIndex, ILiveMediaConfiguration liveMediaConfiguration);

        /// <summary>
        /// Builds an rtsp url pointing to the device of a given serial number playing the media.
        /// </summary>
        /// <param name="cameraSerialNumber">Serial number of the camera or device that should play the stream.</param>
        /// <param name="recordingIdentifier">Identifier of the recording which is being played.</param>
        /// <param name="pull">Indicates whether or not the stream should be pulled.</param>
        /// <returns>An rtsp url.</returns>
        Task<Uri> CreatePlaybackUrlAsync(string cameraSerialNumber, string recordingIdentifier, bool pull = false);
        
        /// <summary>
        /// Builds an rtsp url pointing to the metadata stream of the camera stream with the specified serial number.
        /// </summary>
        /// <param name="serialNumber">Serial number of the camera from which the metadata stream originated.</param>
        /// <returns>An rtsp url.</returns>
        Uri CreateMetadataUrl(SerialNumber serialNumber);

        /// <summary>
        /// Builds an rtsp url pointing to a client session on the local device.
        /// </summary>
        /// <param name="query">query string of the rtsp url.</param>
        /// <returns>An rtsp url</returns>
        Uri CreateRtspClientSessionUrl(string query);
    }
}
