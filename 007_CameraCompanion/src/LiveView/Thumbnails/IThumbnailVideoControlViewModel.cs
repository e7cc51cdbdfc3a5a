/*
 * State of a thumbnail video view model: selection, streaming on or off, volume, and the H.264
 * quality mode.
 */
using TelvonexVideoElementLib;

namespace CameraCompanion.LiveView.Thumbnails
{
    /// <summary>
    /// Implemented by ThumbnailVideoControlViewModel.
    /// </summary>
    internal interface IThumbnailVideoControlViewModel
    {
        bool IsSelected { get; set; }

        bool IsStreamingEnabled { get; set; }

        int Volume { get; set; }

        H264QualityMode QualityMode { get; set; }
    }
}
