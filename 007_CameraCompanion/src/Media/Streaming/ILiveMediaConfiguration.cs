using System.Collections.Generic;

namespace CameraCompanion.Media.Streaming
{
    /// <summary>
    /// Provides parameters used when creating rtsp urls for live view.
    /// </summary>
    public interface ILiveMediaConfiguration
    {
        /// <summary>
        /// Get a list of parameters that will be included in the rtsp url.
        /// </summary>
        /// <returns>The parameters used for creating the url.</returns>
        IDictionary<string, string> GetUrlStreamParameters();
    }
}
