/*
 * Exception for WebRTC connection failures, optionally wrapping an underlying cause.
 */
using System;

namespace Telvonex.Webrtc
{
    public class WebrtcException : Exception
    {
        public WebrtcException(string message) : base(message)
        {
        }

        public WebrtcException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
