/*
 * Exception type raised when an access token is rejected.
 */
using System;

namespace Telvonex.Webrtc
{
    public class InvalidAccessTokenException : Exception
    {
        public InvalidAccessTokenException(string message) : base(message)
        {
        }
    }
}
