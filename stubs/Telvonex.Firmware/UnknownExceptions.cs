// Stand-in for the maker's firmware information library (Telvonex.Firmware): the exceptions for a
// device or user that the service does not know, which the program's request policies never retry.
using System;

namespace Telvonex.Firmware
{
    public class UnknownDeviceException : Exception
    {
        public UnknownDeviceException(string message) : base(message)
        {
        }
    }

    public class UnknownUserException : Exception
    {
        public UnknownUserException(string message) : base(message)
        {
        }
    }
}
