// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.Protocols.HttpAuthentication): a device refused the credentials a request was authenticated with.
using System;

namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication
{
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
