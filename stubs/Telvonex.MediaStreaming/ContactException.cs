// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming): the error of a stream
// whose device could not be reached.
using System;

namespace Telvonex.MediaStreaming
{
    public class ContactException : MediaException
    {
        public ContactException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
