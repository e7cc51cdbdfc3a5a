using System;

namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// Tells one shown video from another, for example the two previews of the video settings.
    /// </summary>
    public readonly struct VideoId
    {
        private readonly Guid id;

        private VideoId(Guid id)
        {
            this.id = id;
        }

        public static VideoId NewId() => new VideoId(Guid.NewGuid());
    }
}
