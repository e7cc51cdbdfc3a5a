// Stand-in for the maker's Vapix errors: a device request that failed, and why.
using System;
using System.Net;

namespace Telvonex.Vapix
{
    public class VapixException : Exception
    {
        public VapixException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }

        public VapixException(string message, HttpStatusCode statusCode, Exception innerException = null)
            : base(message, innerException)
        {
            this.StatusCode = statusCode;
        }

        public HttpStatusCode? StatusCode { get; }

        public bool IsWebExceptionWithHttpStatusNotFound()
        {
            return this.StatusCode == HttpStatusCode.NotFound;
        }

        public bool IsGatewayTimeout()
        {
            return this.StatusCode == HttpStatusCode.GatewayTimeout;
        }
    }

    /// <summary>A device answered in a form the protocol does not allow.</summary>
    public class VapixProtocolException : VapixException
    {
        public VapixProtocolException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>A device did not answer within the request's time.</summary>
    public class HttpTimeoutException : VapixException
    {
        public HttpTimeoutException(string message, Exception innerException = null)
            : base(message, HttpStatusCode.RequestTimeout, innerException)
        {
        }
    }

    public class InvalidCredentialsException : VapixException
    {
        public InvalidCredentialsException(string message)
            : base(message, HttpStatusCode.Unauthorized)
        {
        }
    }

    /// <summary>A device that does not accept digest authentication.</summary>
    public class DigestNotSupportedException : VapixException
    {
        public DigestNotSupportedException(string message)
            : base(message, HttpStatusCode.Unauthorized)
        {
        }
    }

    public class UserSetupRequiredException : VapixException
    {
        public UserSetupRequiredException(string message)
            : base(message)
        {
        }
    }

    public class NoContactException : VapixException
    {
        public NoContactException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
