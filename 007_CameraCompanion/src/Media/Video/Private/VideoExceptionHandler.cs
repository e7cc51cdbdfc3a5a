/*
 * Turns video element exceptions into the ActualState shown for a failed video by testing category
 * and HRESULT pairs in a fixed order, so the first matching rule wins. Recognized cases are logged
 * as warnings with their category and code. Anything unmatched becomes RenderingError for the
 * video category and ConnectionError otherwise. One internal case goes to the fail-fast service
 * and is rethrown rather than mapped. The InvalidOperationException overload always reports
 * NotReady.
 */
using TelvonexVideoElementLib;
using Common.ExceptionHandling;
using Telvonex.Core.Logging;
using System;

namespace CameraCompanion.Media.Video.Private
{
    internal class VideoExceptionHandler : IVideoExceptionHandler
    {
        private readonly IFailFastService failFastService;

        public VideoExceptionHandler(IFailFastService failFastService)
        {
            this.failFastService = failFastService;
        }

        public ActualState GetErrorStateForException(TelvonexVideoException videoException)
        {
            // The same code that gives DecoderError under the network category gives
            // MediaComponentError under the license or video category further down.
            if (videoException.Category == TelvonexVideoErrorCategory._Network &&
                (videoException.HR == 0x80040154u || videoException.HR == 0x8007007Eu))
            {
                LogKnownException("Decoder error", videoException);
                return ActualState.DecoderError;
            }

            if (videoException.Category == TelvonexVideoErrorCategory._Network && videoException.HR == 0x80040241u)
            {
                LogKnownException("Connection error", videoException);
                return ActualState.ConnectionError;
            }

            // Video-category rules must come before the catch-all for that category near the end,
            // or they would all become plain RenderingError.
            if (videoException.Category == TelvonexVideoErrorCategory._Video && videoException.HR == 0x80040273u)
            {
                LogKnownException("VMR not available, assuming insufficient driver capabilities", videoException);
                return ActualState.RenderingError;
            }

            if (videoException.Category == TelvonexVideoErrorCategory._Caps && videoException.HR == 0x8876086Au)
            {
                LogKnownException("D3D9 failed, at least one graphic card lack some DirectX capabilities", videoException);
                return ActualState.RenderingError;
            }

            if (videoException.Category == TelvonexVideoErrorCategory._Render && videoException.HR == 1u)
            {
                LogKnownException("No hardware acceleration available", videoException);
                return ActualState.RenderingError;
            }

            // Unlike the warnings above, this case is logged at Info with only the message.
            if (videoException.Category == TelvonexVideoErrorCategory._Render && videoException.HR == 2u)
            {
                Log.Info("AVE connection error, can't open while closing: {0}", videoException.Message);
                return ActualState.ConnectionError;
            }

            // Only the one code is handled here; a license-category exception with any other code
            // matches no later rule and ends as ConnectionError.
            if (videoException.Category == TelvonexVideoErrorCategory._License || videoException.Category == TelvonexVideoErrorCategory._Video)
            {
                if (videoException.HR == 0x80040154u)
                {
                    LogKnownException("One or more DirectShow components is missing.", videoException);
                    return ActualState.MediaComponentError;
                }
            }

            if (videoException.Category == TelvonexVideoErrorCategory._Network && videoException.HR == 0x80040256u)
            {
                LogKnownException("No audio hardware available when trying to play video with audio.", videoException);
                return ActualState.NoAudioHardware;
            }

            if (videoException.Category == TelvonexVideoErrorCategory._Internal && videoException.HR == 0x8007000Eu)
            {
                Log.Error("Telvonex Video Element - Out of memory exception: {0}", videoException);
                failFastService.FailFast("Telvonex Video Element - Out of memory exception.", videoException);
                // The rethrow means this case never produces a state, whatever FailFast does.
                throw videoException;
            }

            if (videoException.Category == TelvonexVideoErrorCategory._Video)
            {
                Log.Error("Unknown VMR error: {0}", videoException);
                return ActualState.RenderingError;
            }

            // Reached by every category except video when no rule above matched.
            Log.Error("Unknown connection error: {0}", videoException);
            return ActualState.ConnectionError;
        }

        public ActualState GetErrorStateForException(InvalidOperationException exception)
        {
            Log.Info("The control was unloaded before the video was opened: {0}", exception);
            return ActualState.NotReady;
        }

        private static void LogKnownException(string errorMessage, TelvonexVideoException videoException)
        {
            // The code is printed as uppercase hex after a 0x prefix.
            Log.Warn("{0}. Category: {1}, HResult: 0x{2:X}", errorMessage,
                videoException.Category, videoException.HR);
        }

    }
}
