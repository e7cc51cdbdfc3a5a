using System;

namespace Telvonex.MediaEngine.UI
{
    /// <summary>
    /// The idea is to add "magics" to a Window that contains MediaEngine content like video.
    /// </summary>
    public interface IMediaEngineWindow
    {
        /// <summary>
        /// Requests a size/position update on all render surfaces.
        /// </summary>
        event EventHandler RequestSizePositionUpdate;
    }
}
