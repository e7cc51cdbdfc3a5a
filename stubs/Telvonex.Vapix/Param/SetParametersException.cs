// Stand-in for the maker's Vapix errors: a device that refused to set one or more of the parameters
// of an update request.
using System;

namespace Telvonex.Vapix
{
    public class SetParametersException : VapixException
    {
        public SetParametersException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
