/*
 * Declares building a live URI, or a playback URI at a position, from a Guid.
 */
using System;

namespace CameraCompanion.Media.Video
{
    internal interface IUrlBuilder
    {
        Uri CreateLiveUrl(Guid identifier);

        Uri CreatePlaybackUrl(Guid identifier, TimeSpan position);
    }
}
