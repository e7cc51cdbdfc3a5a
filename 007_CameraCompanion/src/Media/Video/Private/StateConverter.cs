/*
 * Maps video element player states onto ActualState. Playing, paused and stopped map one to one,
 * and the none, opening and running states all become None.
 */
using TelvonexVideoElementLib;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Media.Video.Private
{
    internal static class StateConverter
    {
        public static ActualState ToActualState(VideoPlayerState videoPlayerState)
        {
            switch (videoPlayerState)
            {
                case VideoPlayerState._Playing:
                    return ActualState.Playing;
                case VideoPlayerState._Paused:
                    return ActualState.Paused;
                case VideoPlayerState._Stopped:
                    return ActualState.Stopped;
                case VideoPlayerState._None:
                case VideoPlayerState._Cld_Opening:
                case VideoPlayerState._Ld_Opening:
                case VideoPlayerState._Running:
                    return ActualState.None;
                default:
                    // Any other value fails through Asserter, with the value in the message,
                    // instead of being mapped.
                    throw Asserter.FailException("Unknown VideoPlayerState: " + videoPlayerState);
            }
        }
    }
}
