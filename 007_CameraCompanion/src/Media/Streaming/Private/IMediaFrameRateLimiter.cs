using System;

namespace CameraCompanion.Media.Streaming.Private
{
    /// <summary>
    /// This class will limit the frame rate to the desired limit. In the constructor
    /// the limit is set to infinity, so any frame may pass the first time ShouldInclude is
    /// called. The timestamp from the last stepFrame can then be determined from the
    /// IsFrameRateLimited property, and the possibility to calculate a frame rate limit which
    /// the user should now change the limit to.
    /// </summary>
    internal interface IMediaFrameRateLimiter
    {
        /// <summary>
        /// Desired frame rate limit.
        /// </summary>
        double Limit { get; set; }

        /// <summary>
        /// True when a frame has passed, but not the next frame should pass.
        /// </summary>
        bool IsFrameRateLimited { get; }

        /// <summary>
        /// Include and Exclude record a decision that was made for a frame at this timestamp.
        /// </summary>
        void Include(DateTime timestamp, bool isSyncPoint);

        void Exclude(DateTime timestamp, bool isSyncPoint);

        /// <summary>
        /// isSyncPoint is passed so a key frame can be treated apart from other frames.
        /// </summary>
        bool ShouldInclude(DateTime timestamp, bool isSyncPoint);

        /// <summary>
        /// Per the class summary, the limit starts at infinity, so the first frame after
        /// construction passes.
        /// </summary>
        void Reset();
    }
}
