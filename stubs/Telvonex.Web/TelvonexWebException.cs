// Stand-in for the maker's Telvonex.Web library: the exceptions its web requests fail with.
using System;

namespace Telvonex.Web
{
    /// <summary>
    /// A web request of the library failed.
    /// </summary>
    public class TelvonexWebException : Exception
    {
        public TelvonexWebException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The server refused the credentials.
    /// </summary>
    public class InvalidCredentialsWebException : TelvonexWebException
    {
        public InvalidCredentialsWebException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The server answered with an error.
    /// </summary>
    public class TelvonexWebProtocolException : TelvonexWebException
    {
        public TelvonexWebProtocolException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The server could not be reached.
    /// </summary>
    public class NoContactWebException : TelvonexWebException
    {
        public NoContactWebException(string message)
            : base(message)
        {
        }
    }
}
