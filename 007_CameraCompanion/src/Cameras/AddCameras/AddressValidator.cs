using System;
using Telvonex.Core;
using Contracts = Telvonex.Core.Contracts;

namespace CameraCompanion.Cameras.AddCameras
{
    internal static class AddressValidator
    {
        private const char PortSeparator = ':';
        private const string AddressPrefix = "http://";
        private const string Slash = "/";

        public static bool IsValid(string address)
        {
            Contracts.Parameter.RequiresNotNull(address);
            if (address.StartsWith(AddressPrefix, StringComparison.OrdinalIgnoreCase))
            {
                address = address.Substring(AddressPrefix.Length);
            }
            
            if (address.EndsWith(Slash, StringComparison.OrdinalIgnoreCase))
            {
                address = address.Substring(0,address.Length - Slash.Length);
            }

            string[] parts = address.Split(PortSeparator);
            if (parts.Length > 2)
            {
                return false;
            }

            //Allow entering ip: until full address
            if (parts.Length == 2)
            {
                if (address.EndsWith(PortSeparator.ToString(), StringComparison.Ordinal))
                {
                    return IsValid(address.Substring(0, address.Length - 1));
                }
            }

            if (!ValidateAddress(parts[0]))
            {
                return false;
            }

            #pragma warning disable S2583 // Conditionally executed blocks should be reachable
            // Only reached with a non-empty port, because the trailing-colon case has already
            // returned above.
            if (parts.Length == 2 && !ValidatePort(parts[1]))
            {
                return false;
            }
            #pragma warning restore S2583 // Conditionally executed blocks should be reachable

            return true;
        }

        private static bool ValidateAddress(string address)
        {
            UriHostNameType hostNameType = Uri.CheckHostName(address);
            // Empty or malformed text gives Unknown, and Basic means a name not recognised as DNS,
            // IPv4 or IPv6, so both are rejected along with overly long names.
            if (hostNameType == UriHostNameType.Unknown || 
                hostNameType == UriHostNameType.Basic ||
                address.Length > 254)
            {
                return false;
            }

            return true;
        }

        private static bool ValidatePort(string port)
        {
            return int.TryParse(port, out int parsedPort) && (parsedPort >= 0) && (parsedPort <= 65535);
        }
    }
}
